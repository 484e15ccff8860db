/*
 * Fills one entry in the character list from its list index. It shows the thumbnail, name, level,
 * favourite and keeper marks, six equip slots, and, in sale mode, the selection or warning state.
 * Empty slots on a grade that is not final show the grade's required item as masked, with a plus
 * mark when it can be equipped, or with the level or count that is missing. Empty slots on the
 * final grade show a fixed item with no overlay. A click opens the character info screen, or in
 * sale mode toggles the character's sale selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region Annotation
using Extra.UI;
#endregion

/// <summary>
/// ねこ写真一覧更新アイテム
/// </summary>
public class RefreshItemChara : MonoBehaviour
{
	//====================================================================================================
	/*!
		@brief	インスペクタ
	*/
	public WidgetAccessor	widgets;
	
	//====================================================================================================
	/*!
		@brief	フィールド
	*/
	private int	index;												//!< リスト番号
	private int charaSerial;										//!< キャラクターシリアル
	
	//====================================================================================================
	/*!
		@brief	実体

		@note	ローカライズ
	*/
	private string FormatSellCoin			{ get { return LocalizeDB.f_GetLocalize("chara", "ListElement_SellCoinFormat");		} }
	private string FormatSellMedal			{ get { return LocalizeDB.f_GetLocalize("chara", "ListElement_SellMedalFormat");		} }
	private string TextWarningFavorite		{ get { return LocalizeDB.f_GetLocalize("chara", "ListElement_SellWarningFavorite"); 	} }
	private string TextWarningKeeper		{ get { return LocalizeDB.f_GetLocalize("chara", "ListElement_SellWarningKeeper"); 		} }
	private string TextWarningEvent			{ get { return LocalizeDB.f_GetLocalize("chara", "ListElement_SellWarningEvent");		} }
	private string TextWarningMin			{ get { return LocalizeDB.f_GetLocalize("chara", "ListElement_SellWarningMin");			} }

	//====================================================================================================
	/*!
		@brief	初期化
	*/
	private void Awake()
	{
		if (widgets == null)
		{
			// Falls back to a WidgetAccessor on the same object when none is set.
			widgets	= GetComponent<WidgetAccessor>();
		}
	}
	
	//====================================================================================================
	/*!
		@brief	要素更新
	*/
	public void OnRefreshItem(LayoutElementEco _element)
	{
		// The index is kept so OnClickCharacter can open the info screen at this position.
		index			= _element.index;
		charaSerial	= GeneralRoot.chara.popupCharaList.GetCharacterSerial(index);
		
		// 表示データ
		PlayerData.CharacterInfo	ci				= PlayerData.f_GetCharacterInfo(charaSerial);

		// イベント開催中のキャラクター情報
		bool isGrowEvent = GameData.IsGrowEventChara( ci.serial );
		
		// 最終段階かどうか
		bool	isLastGrade					= (ci.gradeDB.gradeup_character_id == 0);
		
		// キャラクター
		UITamaNekoThumb	thumb				= widgets.GetComponent<UITamaNekoThumb>("SelectElement/Panel/UITamaNekoThumb");
		thumb.id							= ci.character_id;
		widgets.SetText("SelectElement/Panel/Name", ci.name);
		widgets.SetImageValue("SelectElement/Panel/Lv/Value", ci.level);
		widgets.SetActive("SelectElement/Panel/UITamaNekoThumb/Favorite", ci.favorite);
		// A keeper_stage_id above zero marks the character as assigned to a stage.
		widgets.SetActive("SelectElement/Panel/Keeper", (ci.keeper_stage_id > 0));
		
		// 装備おやつ
		widgets.SetActive("SelectElement/Panel/Items", true);
		for (int i = 0; i < 6; ++i)
		{
			bool			isMask			= false;
			bool			isLevel			= false;
			bool			isCount			= false;
			bool			isPlus			= false;
			// The widget is that of position i + 1, as equips and the gradeDB arrays are indexed,
			// whatever order set_oyatsu_data comes in.
			string			keyItem			= string.Format("SelectElement/Panel/Items/Item{0}", i + 1);
			UIItemThumb		itemThumb		= widgets.GetComponent<UIItemThumb>(keyItem + "/UIItemThumb");
			
			// DBから初期表示アイテムを取得する
			int				newItemID		= ci.gradeDB.ItemID[i]; // 初期表示アイテム
			bool			setmask			= true;
			// Only grades that can still promote show the overlays for missing items.
			setmask = !isLastGrade;

			// An equipped slot shows the grade's item from the DB, with no overlay.
			if (ci.equips[i] > 0)
			{
				// 付けているアイテム
				itemThumb.id = newItemID;
			}
			else if(setmask)
			{

				isMask						= true;

				itemThumb.id				= newItemID;

				ItemDB.Oyatsu	oyatsuDB	= ItemDB.f_GetOyatsuById(newItemID);
				int				newCount	= ci.gradeDB.ItemCount[i];
				int				nowCount	= PlayerData.f_GetOyatsuCount(newItemID);
				// Characters in a running grow event skip the equip level requirement.
				bool			isOverLevel	= (isGrowEvent || oyatsuDB.equip_level <= ci.level);


				// The plus mark needs both a met level and enough owned items. For example, need
				// 3, own 5, equip_level 10 and level 12 shows Plus; need 3, own 1 and level 8
				// shows both "Lv10" and "1/3".
				if ((isOverLevel && (newCount <= nowCount)))
				{
					isPlus	= true;
				}
				else
				{
					if (!isOverLevel)
					{
						isLevel					= true;
						widgets.SetText(keyItem + "/Level", string.Format("Lv{0}", oyatsuDB.equip_level));
					}
					if (newCount > nowCount)
					{
						isCount					= true;
						widgets.SetText(keyItem + "/Count/NowValue", nowCount.ToString());
						widgets.SetText(keyItem + "/Count/MaxValue", newCount.ToString());
					}
				}
			}else{
				isMask						= false;
				// Empty slots on a final-grade character get this fixed id and no mask.
				itemThumb.id				= 200000000;
			}

			// All four overlays are written on every pass, so a reused row keeps none of its
			// earlier states.
			widgets.SetActive(keyItem + "/Mask", isMask);
			widgets.SetActive(keyItem + "/Level", isLevel);
			widgets.SetActive(keyItem + "/Count", isCount);
			widgets.SetActive(keyItem + "/Plus", isPlus);
		}
			
		// 売却関連表示
		if (GeneralRoot.chara.popupCharaList.SaleMode)
		{
			bool	btnState = true;
			bool	isMask	= false;
			bool	isSell	= false;
			bool	isWarn	= false;
			Color	colorWarn = Color.white;
			int	selectIndex	= GeneralRoot.chara.popupCharaList.GetSelectSaleIndex(charaSerial);
			// This check comes first, so an already selected row stays clickable for deselection
			// even when the limits below are reached.
			if (selectIndex >= 0)
			{
				// 売却対象セレクト
				isMask		= true;
				isSell		= true;
				isWarn		= true;
				// The selection order is shown 1-based.
				widgets.SetImageValue("SelectElement/SellSelect/Value", selectIndex + 1);
				// The coin price is preferred; the medal price is shown only when there is no coin
				// price, and otherwise the text is empty.
				if (ci.charaDB.sale_coin > 0)
				{
					widgets.SetText("SelectElement/MaskText", string.Format(FormatSellCoin, ci.charaDB.sale_coin));
				}
				else
				if (ci.charaDB.sale_medal > 0)
				{
					widgets.SetText("SelectElement/MaskText", string.Format(FormatSellMedal, ci.charaDB.sale_medal));
				}
				else
				{
					widgets.SetText("SelectElement/MaskText", string.Empty);
				}
			}
			else
			if (ci.favorite || ci.keeper_stage_id > 0 || isGrowEvent)
			{
				// お気に入り/見守りオーバー/イベント報酬
				btnState	= false;
				// Favourite, keeper and grow-event characters cannot be selected for sale.
				isMask		= true;
				isWarn		= true;
				colorWarn	= widgets.RedColor;

				// Every reason that applies is listed, one per line.
				List<string>	warnList	= new List<string>();
				if (ci.favorite)
				{
					warnList.Add(TextWarningFavorite);
				}
				if (ci.keeper_stage_id > 0)
				{
					warnList.Add(TextWarningKeeper);
				}
				if ( isGrowEvent )
				{
					warnList.Add(TextWarningEvent);
				}
				widgets.SetText("SelectElement/MaskText", string.Join("\n", warnList.ToArray()));
			}
			else
			if (PlayerData.dicCharacter.Count - GeneralRoot.chara.popupCharaList.GetSelectSaleCount() <= 3)
			{
				// 最低保持数
				btnState	= false;
				// Blocks selection when selling would leave three or fewer characters; for
				// example, 8 owned with 5 selected leaves 3, so the row is blocked.
				isMask		= true;
				isWarn		= true;
				colorWarn	= widgets.RedColor;

				widgets.SetText("SelectElement/MaskText", TextWarningMin);
			}
			else
			if (GeneralRoot.chara.popupCharaList.GetSelectSaleCount() >= 10)
			{
				// When ten are already selected, further rows are disabled without warning text.
				btnState	= false;
				isMask		= true;
			}
			widgets.SetButton("SelectElement", btnState);
			widgets.SetActive("SelectElement/SellSelect", isSell);
			widgets.SetActive("SelectElement/MaskText", isWarn);
			widgets.SetTextColor("SelectElement/MaskText", colorWarn);
	
			GameObjectList	list	= widgets.GetComponent<GameObjectList>("SelectElement");
			// The three list states are: selected for sale, blocked, or plain.
			if (isMask && isSell)
			{
				list.Change("MaskActive");
			}
			else
			if (isMask)
			{
				list.Change("MaskInactive");
			}
			else
			{
				list.Change("None");
			}
		}
		else
		{
			// Outside sale mode every row is clickable and the sale overlays are cleared.
			widgets.SetButton("SelectElement", true);
			widgets.SetActive("SelectElement/SellSelect", false);
			widgets.SetActive("SelectElement/MaskText", false);

			GameObjectList	list	= widgets.GetComponent<GameObjectList>("SelectElement");
			list.Change("None");
		}
	}
	
	//====================================================================================================
	/*!
		@brief	キャラクター選択時
	*/
	public void OnClickCharacter()
	{
		// The current list and this row's index are passed so the info screen opens at this
		// character.
		if (!GeneralRoot.chara.popupCharaList.SaleMode)
		{
			// キャラクターリストの取得
			List<PlayerData.CharacterInfo>	charaList		= GeneralRoot.chara.popupCharaList.GetCharacterList();

			// キャラクター情報画面
			PopupCharaInfo.OpenCharaInfo(charaList, index);
		}
		else
		{
			// In sale mode a click toggles the selection through the list popup, which tracks the
			// selection count and order.
			GeneralRoot.chara.popupCharaList.OnSelectSaleCharacter(charaSerial);
		}
	}
}
