/*
 * Shows the item one of a character's grade slots needs, checks whether the character can take it,
 * and sends the request to use it. OpenEquipItem sets the character serial and slot before the
 * popup opens; Open then fills the item panel and either a list of stages that drop the item or,
 * during a growth event, the event's playable stages. For a growth event the window opens only
 * after GrowthDB finishes loading. The center button runs the checks, asks for confirmation when
 * the experience would go past the player's character level cap, and sends the request; the reply
 * closes the popup or shows an error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Extra.UI;

public class PopupEquipItem : PopupBase
{
	// ----------------------------------------------

	// Widgets.
	[Header("Widgets")]
	public PopupWindow window;
	public WidgetAccessor widgets;

	// Dialogs.
	[Header("Dialogs")]
	public DialogMessage dialogMessageYesNo = null;
	public DialogMessage dialogMessageOk = null;

	// List view.
	[Header("ListView")]
	public ItemScrollView scrollView = null;
	/// <summary>
	/// Used instead of scrollView during a growth event; only one of the two lists is filled at a
	/// time.
	/// </summary>
	public ItemScrollView scrollViewEvent = null;
	
	// ----------------------------------------------

	// Data.
	private int charaSerial = 0;
	/// <summary>
	/// Zero-based slot into the grade's ItemID, ItemCount and BonusExp arrays.
	/// </summary>
	private int equipIndex = 0;
	private int itemID = 0;
	/// <summary>
	/// A value of zero or less means no growth event for this character.
	/// </summary>
	private int eventID = -1;
	private bool enableEquip = false;
	/// <summary>
	/// True when the slot's bonus experience would push the character past the experience allowed
	/// at the player's level cap; set by SetEquipInfo.
	/// </summary>
	private bool overExp = false;

	// Flag.
	private bool refreshList = true;

	// List.
	private List<int> listStageID = new List<int>();
	
	// ----------------------------------------------

	// Message.
	string FormatWarningLevel { get { return LocalizeDB.f_GetLocalize( "chara", "Equip_WarningLevelFormat" ); } }
	string FormatWarningCount { get { return LocalizeDB.f_GetLocalize( "chara", "Equip_WarningCountFormat" ); } }
	string TextConfirmTitle { get { return LocalizeDB.f_GetLocalize( "chara", "Equip_ConfirmTitle" ); } }
	string TextConfirmMessage { get { return LocalizeDB.f_GetLocalize( "chara", "Equip_ConfirmMessage" ); } }
	string TextErrorTitle { get { return LocalizeDB.f_GetLocalize( "chara", "Equip_ErrorTitle" ); } }
	string TextErrorMessage { get { return LocalizeDB.f_GetLocalize( "chara", "Equip_ErrorMessage" ); } }

	// ----------------------------------------------

	// 外部から使用.
	public static void OpenEquipItem( int _charaSerial, int _index )
	{
		// Does nothing when no popup is registered as "EquipItem".
		var p = (PopupEquipItem)GeneralRoot.popup.Find( "EquipItem" );
		if( p != null )
		{
			p.charaSerial = _charaSerial;
			p.equipIndex = _index;
			p.refreshList = true;
			GeneralRoot.popup.PushOpen( "EquipItem" );
		}
	}

    public int GetStageID( int _index )
	{
		if( _index < listStageID.Count )
		{
			return listStageID[ _index ];
		}
		// Returns 0 for an index past the end of the list.
		return 0;
	}

	public void OpenGrowEventStage( int _stageID )
	{
		GeneralRoot.stage.OpenGrowthCharacter( eventID, _stageID, charaSerial );
	}

	// -------------------------------------------------------

	// オープン.
	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints( false, false, false, true );
		GeneralRoot.hud.InteractablePoints( false, false, false, true );

		eventID = GameData.GetGrowEventID( charaSerial );

		// Without an event the panels are filled and the window opened at once; with one they wait
		// for Callback_LoadGrowthDB.
		if( eventID <= 0 )
		{
			GeneralRoot.hud.UpsideButtons( true ); // HUD, upside only.

			SetEquipInfo();
			SetStageList();
			window.Open();
		}
		else
		{
			GeneralRoot.hud.UpsideButtons( false ); // HUD, upside only.

			GrowthDB.Connect( eventID, Callback_LoadGrowthDB );
		}

		// callback.
		NetworkManager.f_RegisterCallback( ProtocolChara.MsgType_EquipItem, RecvCallback_EquipItem ); // 経験値書を装着
	}

	public override void Close( bool _quick = false )
	{
		base.Close( _quick );

		GeneralRoot.hud.UpsidePointsDefault();
		window.Close( _quick );
	}

	public override void Closed()
	{
		// callback.
		NetworkManager.f_ReleaseCallback( ProtocolChara.MsgType_EquipItem, RecvCallback_EquipItem ); // 経験値書を装着
	}


	// -------------------------------------------------------

	// 左ボタン（戻る）.
	public override void LeftButtonListener()
	{
		// 戻る.
		GeneralRoot.popup.ClosePop();
	}

	// 中ボタン（装着）.
	public override void CenterButtonListener()
	{
		CheckRequestEquipItem();
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen( "Menu" );
	}

	// -------------------------------------------------------

	// 経験値書を装着.
	private void RecvCallback_EquipItem( Protocol.NetworkRecvData _recv )
	{
		// 子ポップアップがopen時
		if( window.isClose || window.isClosed ){ return; }

		var recv = _recv as ProtocolChara.RecvEquipItem;
		if( recv.apiSuccess )
		{
			// A successful use closes this popup.
			GeneralRoot.popup.ClosePop();
		}
		else
		{
			Debug.LogWarning( "use exp item error." );
			dialogMessageOk.OpenOk( TextErrorTitle, TextErrorMessage, () => {
				// After the error dialog, character data is reloaded and the item panel
				// recomputed, since the item count or level may have changed.
				PlayerData.f_WarningRefreshCharacter( (bool a) => {
					SetEquipInfo();
				});
			});
		}
	}

	// -----------------------------------------------

	private void CallbackOverExpYes()
	{
		RequestEquipItem();
	}

	private void CallbackOverExpNo()
	{
	}

	// -------------------------------------------------------

	private void Callback_LoadGrowthDB()
	{
		SetEquipInfo();
		SetStageListEvent();

		GeneralRoot.hud.UpsideButtons( true ); // HUD, upside only.

		window.Open();
	}

	// -------------------------------------------------------

	private void SetEquipInfo()
	{
		enableEquip = false;
		var info = PlayerData.f_GetCharacterInfo( charaSerial );
		// Reads the item, the number needed and the experience gained from the same slot of the
		// character's grade data.
		itemID = info.gradeDB.ItemID[ equipIndex ];
		int useCount = info.gradeDB.ItemCount[ equipIndex ];
		int exp = info.gradeDB.BonusExp[ equipIndex ];

		var oyaD = ItemDB.f_GetItemById( itemID );
		var oyaS = ItemDB.f_GetOyatsuById( itemID );
		var loca = ItemDB.f_GetLocalizeById( itemID );
		int count = PlayerData.f_GetOyatsuCount( itemID );

		// キャラ最終レベルに経験値を与えた場合のオーバーフロー確認.
		var lvT = PlayerDB.f_GetLevelTableByLevel( PlayerData.player.level );
		// Looks up the experience table for the level just above the player's character level cap;
		// total_exp - 1 there is the most experience a capped character can hold. With total_exp
		// 1000, current exp 950 and bonus 100, 1050 > 999, so overExp is true.
		var expT = CharacterDB.f_GetExpTableByTypeLevel( info.charaDB.exp_type, lvT.max_character_level + 1 );
		if( expT != null )
		{
			overExp = info.exp + exp > expT.total_exp - 1;
		}
		else
		{
			overExp = false;
		}

		widgets.SetText( "Name", loca.name );
		widgets.SetText( "Explanation ", loca.text );
		var thumb = widgets.GetComponent<UIItemThumb>( "UIItemThumb" );
		thumb.id = itemID;
		// Shows one star per rarity point, up to five: rarity 3 shows Star1 to Star3 and hides
		// Star4 and Star5.
		for( int i=1; i<=5; ++i )
		{
			widgets.SetActive( string.Format( "Rarity/Star{0}", i ), (i <= oyaD.rare ) );
		}

		// 成長イベント中はレベル条件スルー.
		bool growthEvent = GameData.IsGrowEventChara( info.serial );
		// レベル
		bool enableLv = ( growthEvent ) ? true : ( info.level >= oyaS.equip_level );
		// 経験値書の個数
		bool enableSeat = ( count >= useCount );

		// Both the level condition (skipped in a growth event) and enough owned items are needed.
		enableEquip = ( enableLv && enableSeat );

		widgets.SetText( "MinLevel/Value", oyaS.equip_level.ToString() ); // 装着レベル条件.
		widgets.SetText( "UseCount/Value", useCount.ToString() ); // 消費数.
		widgets.SetText( "GetExp/Value", exp.ToString() ); // 獲得経験値.

		widgets.SetActive( "TotalCount", enableEquip ); 
		widgets.SetActive( "WarningText", !enableEquip );
		if( enableEquip )
		{
			widgets.SetText( "TotalCount/CountBefore/Text", count.ToString() ); // 所持数.
			widgets.SetText( "TotalCount/CountAfter/Text", (count - useCount).ToString() ); // 残り所持数.
		}else
		{
		   // When both conditions fail, the level warning is shown rather than the count warning.
		   if( !enableLv ) { widgets.SetText( "WarningText", string.Format( FormatWarningLevel, info.level ) ); }
		   else            { widgets.SetText( "WarningText", string.Format( FormatWarningCount, count ) ); }
		}

		widgets.SetTextColor( "MinLevel/Value", (enableLv   ) ? widgets.MainColor : widgets.RedColor );
		widgets.SetTextColor( "UseCount/Value", (enableSeat ) ? widgets.MainColor : widgets.RedColor );

		centerButton.interactable = enableEquip ;

		SetButtons();

		// ステージパネル変更
		widgets.SetActive( "StagePanel", eventID <= 0 );
		widgets.SetActive( "StagePanelEvent", eventID > 0 );
	}

	private void SetStageList()
	{
		// On a reopen without refreshList the existing elements are only refreshed, keeping the
		// earlier stage list.
		if( !refreshList )
		{
			scrollView.layoutGroupItem.RefreshElements( false );
        	return;
		}

		scrollView.CreateElements( 0 );
		scrollViewEvent.CreateElements( 0 );

		listStageID.Clear();

		var items = StageDropDB.f_GetStageIdByItemId( itemID );
		for( int i=0; i < items.Length; ++i )
		{
			// キャラ進化チュートリアルは除外（クリエイター様確認済み）.
			if( items[i].stage_id == 101000001 || items[i].stage_id == 101000002 ) { continue; }

			var stage = PlayerData.f_GetStageInfo( items[i].stage_id );
			// Stages the player has no info for are left out.
			if( stage != null )
			{
				// 編成不可のステージは除外（クリエイター様確認済み）.
				if( stage.stageDB.boss_stage_flg == 1 && stage.status == 2 ) { continue; }

				// クリアカウント上限に達しているかどうか判定.
				for( int j=0; j<10; ++j )
				{
					// Checks the first ten drop slots; the stage is added once, at the first slot
					// holding this item whose count does not exceed the player's mission clear
					// count there.
					if( items[i].items[j] == itemID && items[i].counts[j] <= stage.mission_clear_count )
					{
						var _stage = TourDB.f_GetStageDataByStageID( items[i].stage_id );
						listStageID.Add( _stage.stage_id );
						break;
					}
				}
			}
		}

		// Stage IDs are shown in ascending order.
		listStageID.Sort();

		scrollView.CreateElements( listStageID.Count );
		refreshList = false;
	}

	private void SetStageListEvent()
	{
		if( !refreshList )
		{
			scrollViewEvent.layoutGroupItem.RefreshElements( false );
        	return;
		}

		scrollView.CreateElements( 0 ); // 安全
		scrollViewEvent.CreateElements( 0 ); // 安全

		listStageID.Clear();

		var info = PlayerData.f_GetCharacterInfo( charaSerial );
		// The event list holds every playable event stage for the character's current grade, with
		// no drop filtering.
		var stages = GrowthDB.f_GetPlayableStageArrayByGrade( info.grade );
		for( int i=0; i<stages.Length; i++ )
		{
			listStageID.Add( stages[ i ].stage_id );
		}

		scrollViewEvent.CreateElements( listStageID.Count );
		refreshList = false;
	}

	// -------------------------------------------------------

	// 経験値書装着確認.
	private void CheckRequestEquipItem()
	{
		// 装着条件を満たしていなければ空処理.
		if( !enableEquip ) { return; }

		// キャラ最終レベルに経験値を与える場合.
		if( overExp )
		{
			// Yes sends the request; No does nothing and leaves the popup open.
			dialogMessageYesNo.OpenYesNo( TextConfirmTitle, TextConfirmMessage, CallbackOverExpYes, CallbackOverExpNo );
		}else
		{
			RequestEquipItem();
		}
	}

	// 経験値書を装着.
	private void RequestEquipItem()
	{
		// The slot is sent one-based, so equipIndex 0 goes out as 1.
		NetworkManager.f_Request( new ProtocolChara.SendEquipItem( charaSerial, equipIndex + 1, itemID ) );
	}
}
