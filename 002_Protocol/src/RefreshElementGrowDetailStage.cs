/*
 * Fills one row of a growth-event stage list and handles its click. equipElement chooses the
 * source of the stage id, popupChara or popupEquip, and the same choice routes the click.
 * OnRefresh shows the stage thumbnail, name, heart cost, boost icons and six drop items. It masks
 * and disables the row when the player has fewer hearts than the stage costs.
 */
using UnityEngine;
using Extra.UI;

/// <summary>
/// イベントステージリストの要素の初期化クラス
/// </summary>
public class RefreshElementGrowDetailStage : MonoBehaviour
{
	// インスペクタ
	public bool					equipElement			= false;
	public WidgetAccessor		widgets					= null;

	public PopupCharaInfo		popupChara;
	public PopupEquipItem		popupEquip;

	// フィールド
	private int					stageID;
	//====================================================================================================
	/*!
		@brief	要素の初期化
	*/
	public void OnRefresh(LayoutElementEco _element){
		// The id is stored so OnClick opens the stage this row last showed.
		if (!equipElement)
			stageID = popupChara.GetElementStageID (_element.index);
		else
			stageID = popupEquip.GetStageID (_element.index);
		
		GrowthDB.Stage _stage = GrowthDB.f_GetStageDataByStageID(stageID);
		UIStageThumb thumb	= widgets.GetComponent<UIStageThumb>("UIStageThumb");
		if (thumb != null)
		{
			// The thumbnail is set from the stage's stage_icon field, not from the stage id.
			thumb.SetById(_stage.stage_icon);
		}
	
		widgets.SetText("AreaStageName", GetStageName(stageID));
		widgets.SetText("Nekocan/Count", _stage.use_heart_count.ToString() );

		// Holding exactly the cost counts as enough.
		bool	isEnough = PlayerData.player.heart >= _stage.use_heart_count;

		PlayerData.StageBoostInfo _boostInfo = PlayerData.f_GetStageBoostInfo (stageID);
		// The boost icon group is shown only when boost info exists for this stage.
		widgets.SetActive("BoostIcons", (_boostInfo != null));
		if (_boostInfo != null){
			widgets.ChangeObjectList("BoostIcons",_boostInfo.boost_type);
		}


		StageDropDB.Drop       drop        = StageDropDB.f_GetDropByStageId( stageID );

		// Six drop slots; drop.items needs at least six entries, and an id of 0 hides that slot.
		for ( int i = 0; i < 6; ++i )
		{
			int		itemID  = drop.items[ i ];

			widgets.SetActive("UIItems/Item" + i.ToString() + "/UIItemThumb", (itemID != 0));
			widgets.SetItemThumb("UIItems/Item" + i.ToString() + "/UIItemThumb", itemID);
		}

		// The mask covers rows the player cannot afford.
		widgets.SetActive("Mask", !isEnough);

		widgets.SetButton(string.Empty, isEnough);
	}

	//====================================================================================================
	/*!
		@brief	要素のクリック
	*/
	public void OnClick()
	{
		if (!equipElement)
			popupChara.OpenGrowEventStage(stageID);
		else
			popupEquip.OpenGrowEventStage(stageID);
	}

	#region Extension

	//====================================================================================================
	/*!
		@brief	ステージ名取得
		
		@param[in]	_stage_id	ステージID
		@return					ステージ名
	*/
	private string GetStageName(int _stage_id)
	{		
		return	GrowthDB.f_GetStageNameByStageID(_stage_id);
	}
	#endregion

}
