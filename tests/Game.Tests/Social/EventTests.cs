using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
	// Events (PopupEventList, ElementEventList, GeneralEvents, PopupEventBingo, DialogEvent*, PopupEventGrowReceive, BingoDB, GrowthDB).
	public class EventTests
	{
		// The bingo server's reply after a stage: event 501001's sheet 1 as the test sets it.
		public class BingoReply : ProtocolEvent.RecvBingoEvent
		{
			public static GameData.BingoEventSheet sheet;
			public override void f_SetDebugData(Protocol.NetworkSendData _send)
			{
				base.f_SetDebugData(_send);
				var _data = new Dictionary<string, object>();
				MiniAccessor.f_SetClassArray(_data, "bingo_event_data", new[] { new GameData.BingoEventInfo { event_id = 501001, bingo_data = new[] { sheet } } });
				f_SetDebugDictionary(_data);
			}
		}

		// Login, then a screen with its popup root (Library) and the menu's event button.
		static PopupEventList OpenList()
		{
			Assert.NotNull(SocialWorld.Enter<SceneLibrary>("Library", _m => _m.OnClick_Library()));
			UnityEngine.Object.FindObjectOfType<PopupMenu>().OnClick_Event();
			PopupEventList _list = GeneralRoot.events.popupEventList;
			Assert.True(GameWorld.Run(() => _list.scrollView.elementCount == 2));
			return _list;
		}

		// The player's tap on the list's row.
		static void Tap(PopupEventList _list, int _index)
		{
			global::Extra.UI.LayoutElementEco _row = _list.scrollView.layoutGroupItem.elements[_index];
			_row.GetComponent<ElementEventList>().OnClick(_row);
		}

		// The event's level conditions as the server could send them: from _minLevel (its area, the offline reply's: area 2 opened).
		static void Conditions(int _eventID, int _minLevel)
		{
			GameData.EventInfo _event = GameData.GetEventInfo(_eventID);
			_event.need_min_user_level = _minLevel;
			_event.need_max_user_level = 99;
		}

		[Fact]
		public void ListThenTheBingoCard()
		{
			PopupEventList _list = OpenList();
			Assert.Equal(new[] { 501001, 502001 }, _list.listEventID);
			// An event whose condition the player does not meet shows it: the area to clear before area 2.
			Conditions(501001, 30);
			Tap(_list, 0);
			Assert.False(GeneralRoot.events.dialogEventCondition.window.isClosed);
			Assert.Equal("NeedPlayEvent エリア1", GeneralRoot.events.dialogEventCondition.conditionText.text);

			Conditions(501001, 1);
			PopupEventBingo _bingo = GeneralRoot.events.popupEventBingo;
			Tap(_list, 0);
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == _bingo));
			// Login's sheet: cells 1-8 stamped, so the lines through cell 9 are still open.
			Assert.Equal("1", _bingo.sheetNo.text);
			Assert.Equal(new[] { true, true, false, true, true, false, true, false }, _bingo.rewards.Select(_r => _r.stamp.gameObject.activeSelf));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void CellsClearedByAStageStampTheirLinesAndRewards()
		{
			Assert.NotNull(SocialWorld.Enter<SceneLibrary>("Library", _m => _m.OnClick_Library()));
			PopupEventBingo _bingo = GeneralRoot.events.popupEventBingo;
			// The bingo reply after a stage: cell 9 cleared too (the new cells are those not cleared before), the sheet complete.
			BingoReply.sheet = new GameData.BingoEventSheet { sheet_number = 1, status = 2, clear_mass_id = new int[0],
				cleared_mass_id = Enumerable.Range(1001, 9).ToArray(), not_cleared_mass_id = new int[0] };
			NetworkManager.f_RegisterMessageType(ProtocolEvent.MsgType_BingoData, typeof(BingoReply));
			NetworkManager.f_Request(new ProtocolEvent.SendBingoEvent(false));
			GameData.BingoEventInfo _info = null;
			Assert.True(GameWorld.Run(() => (_info = GameData.GetBingoEventInfo(501001)).bingo_data[0].status == 2));
			Assert.Equal(new[] { 1009 }, _info.bingo_data[0].currentClearMassIDs);

			// The result screen's bingo info: the stamp, then a dialog for each reward, closed by the player.
			bool _done = false;
			GeneralRoot.events.OpenBingoInfo(true, () => _done = true);
			GeneralEvents _events = GeneralRoot.events;
			Assert.True(GameWorld.Run(() => !_events.dialogEventGetCardReward.window.isClosed));
			Assert.Equal(new[] { 8 }, _events.dialogEventGetCardReward.rewards.Select(_r => _r.massIndex));
			_events.dialogEventGetCardReward.OnClick_CloseButton();
			// The lines completed this time: those through cell 9 (row 3, column 3, diagonal), with their cells' places on the card.
			Assert.True(GameWorld.Run(() => !_events.dialogEventGetBingoReward.window.isClosed));
			Assert.Equal(new[] { 3, 6, 8 }, _events.dialogEventGetBingoReward.rewards.Select(_r => _r.lineID));
			Assert.Equal(new[] { "6,7,8", "2,5,8", "0,4,8" }, _events.dialogEventGetBingoReward.rewards.Select(_r => string.Join(",", _r.massIndexes)));
			_events.dialogEventGetBingoReward.OnClick_CloseButton();
			Assert.True(GameWorld.Run(() => !_events.dialogEventGetCompReward.window.isClosed));
			_events.dialogEventGetCompReward.OnClick_CloseButton();
			Assert.True(GameWorld.Run(() => _bingo.window.isOpened));
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.True(GameWorld.Run(() => _done));
			Assert.True(_info.isPlayedStamp);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void GrowthEventShowsItsCharacterAndGivesIt()
		{
			PopupEventList _list = OpenList();
			// Its row first shows the event's page; closing the page opens the character to receive.
			Tap(_list, 1);
			DialogWebView _web = GeneralRoot.web.dialogWeb;
			Assert.False(_web.dialog.window.isClosed);
			_web.OnClickClose();
			PopupEventGrowReceive _grow = GeneralRoot.events.popupEventGrowReceive;
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == _grow && _grow.window.isOpened));
			// The event's character (GrowthDB) at the event's grade limit.
			Assert.Equal(CharacterDB.f_GetLocalizeById(110001003).name, GameWorld.Text(_grow.widgets, "Name"));

			// Receive: the character joins and its info opens; the receive popup closes and stops listening.
			int _had = PlayerData.dicCharacter.Count;
			GameWorld.Tap(GeneralRoot.hud.centerButton.button);
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "CharaInfo"));
			Assert.True(GameData.GetGrowEventInfo(502001).isCharaReceive);
			Assert.Equal(_had + 1, PlayerData.dicCharacter.Count);
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			NetworkManager.f_Request(new ProtocolEvent.SendGrowAccept(502001));
			Assert.False(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "CharaInfo", 3f));
			Assert.Empty(GameWorld.Errors);
		}
	}
}
