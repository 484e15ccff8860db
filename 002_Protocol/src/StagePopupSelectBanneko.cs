/*
 * Popup for choosing the keeper character of the selected stage. SetParam fills the stage name,
 * stage thumbnail and factory icon for stage.selectStageID, then passes that ID to selectBanneko
 * and rebuilds its list, so the stage must have its selectStageID set first. Open and Close also
 * drive the window. Open and Refresh turn raycast blocking and the HUD's upper buttons on. Each
 * button listener turns blocking off before it closes the popup, confirms through the stage or
 * pushes the Menu popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class StagePopupSelectBanneko : PopupBase {

	//------------------------------------------------------
	//Widgets
	//------------------------------------------------------
	[Header( "Widgets" )]
	public PopupWindow window;
	public Transform widgetsRoot;

	//------------------------------------------------------
	//Extends
	//------------------------------------------------------
	[Header( "Extends" )]
	public GeneralStage stage;
	public StageSelectBanneko selectBanneko;

	//------------------------------------------------------
	//外部インターフェイス
	//------------------------------------------------------
	public void SetParam() {
		SetParamSelectBanneko();
	}

	/// <summary>
	/// Turns input back on the same way Open does, without reopening the window.
	/// </summary>
	public void Refresh() {
		blocksRaycasts = true;
		GeneralRoot.hud.UpsideButtons(true);
	}

	//-------------------------------------------------------------------
	//ポップアップオープン時の処理
	//-------------------------------------------------------------------
	public override void Open() {
		base.Open();

		blocksRaycasts = true;
		GeneralRoot.hud.UpsideButtons(true);

		window.Open();
	}

	public override void Close(bool _quick = false) {
		base.Close(_quick);

		window.Close(_quick);
	}

	//-------------------------------------------------------------------
	//ボタンのリスナー
	//-------------------------------------------------------------------
	public override void LeftButtonListener() {
		blocksRaycasts = false;
		GeneralRoot.hud.UpsideButtons(false);

		GeneralRoot.popup.ClosePop();
	}

	public override void CenterButtonListener() {
		blocksRaycasts = false;
		GeneralRoot.hud.UpsideButtons(false);

		stage.OnClick_BannekoButton_SelectBanneko();
	}

	public override void RightButtonListener() {
		blocksRaycasts = false;
		GeneralRoot.hud.UpsideButtons(true);

		GeneralRoot.popup.PushOpen("Menu");
	}

	//-------------------------------------------------------------------
	//ねこねこパネルのセットとか
	//-------------------------------------------------------------------
	void SetParamSelectBanneko() {
		PlayerData.StageInfo stage_info = PlayerData.f_GetStageInfo(stage.selectStageID);
		var stageNameTrans = widgetsRoot.Find("StageInfo/StageName");
		stageNameTrans.GetComponent<Text>().text = stage_info.stageText.GetLocalizeName();
		widgetsRoot.Find("BannekoInfo/UIStageThumb").GetComponent<UIStageThumb>().SetById(stage.selectStageID);

		PlayerData.StageFactoryInfo sf = PlayerData.f_GetStageFactoryInfo(stage.selectStageID);
		// Without factory info the icon is left as it was; type 1 shows a heart and any other type
		// a coin.
		if (sf != null) {
			widgetsRoot.Find("FactoryInfo/BG/FactoryIcon").GetComponent<ImageList>().Change((sf.factory_type == 1) ? "Heart" : "Coin");
		}

		// The stage ID is handed over before RefreshBannekoList, so the list is rebuilt after
		// selectBanneko has it.
		selectBanneko.SetParam(stage.selectStageID);
		selectBanneko.RefreshBannekoList();
	}
}
