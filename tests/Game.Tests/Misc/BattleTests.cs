using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ApiStatus = Protocol.NetworkRecvDataHttp.ApiStatus;

namespace Game.Tests.Misc
{
	// Battle rooms and the battle map (SceneBattleRoom, BattleRoomData, UIBattleRoomMain*, SceneBattleMap, BattleMapData, SpaceBattleMap).
	public class BattleTests
	{
		// The mock's own replies, shaped: the battle status where given, the room's entrants (their statuses, the player first),
		// the sender of the map's first message, failing where asked; and the search request's password as sent.
		static int? status;
		static int[] entrants;
		static string sender;
		static bool fail;
		static string password;
		static T Shape<T>(string _key, T _val)
		{
			if (_key == "room_data" && entrants != null)
				((Dictionary<string, object>)(object)_val)["entry_user_data"] = entrants.Select((_s, _i) => new Dictionary<string, object> {
					{ "open_user_id", _i == 0 ? PlayerData.player.player_id : "B-" + _i }, { "user_name", "P" + _i }, { "status", _s } }).ToArray();
			if (_key == "message_log" && sender != null)
				((List<Dictionary<string, object>>)(object)_val)[0]["open_user_id"] = sender;
			return _val;
		}
		class Status : ProtocolBattle.RecvBattleStatus
		{
			public override void f_Debug_AddData<T>(string _key, T _val) { base.f_Debug_AddData(_key, _key == "battle_status" && status != null ? (T)(object)status.Value : _val); }
		}
		class QuickRoom : ProtocolBattle.RecvEntryQuickRoom
		{
			public override void f_Debug_AddData<T>(string _key, T _val) { base.f_Debug_AddData(_key, Shape(_key, _val)); }
		}
		class PolledRoom : ProtocolBattle.RecvRoomData
		{
			public override void f_Debug_AddData<T>(string _key, T _val) { base.f_Debug_AddData(_key, Shape(_key, _val)); }
		}
		class ReadyRoom : ProtocolBattle.RecvReadyBattle
		{
			public override void f_Debug_AddData<T>(string _key, T _val) { base.f_Debug_AddData(_key, Shape(_key, _val)); }
			public override void f_SetDebugStatus(ApiStatus _status, int _detail = -1) { base.f_SetDebugStatus(fail ? ApiStatus.Failed : _status, _detail); }
		}
		class MapData : ProtocolBattle.RecvBattleData
		{
			public override void f_Debug_AddData<T>(string _key, T _val) { base.f_Debug_AddData(_key, Shape(_key, _val)); }
		}
		class SearchRooms : ProtocolBattle.RecvSearchSecretRoom
		{
			public override void f_SetDebugData(Protocol.NetworkSendData _send)
			{
				password = ((Protocol.BaseSendData)_send).f_DebugGetData<string>("password");
				base.f_SetDebugData(_send);
			}
		}

		// The replies of each battle message type, counted.
		readonly Dictionary<string, int> replies = new Dictionary<string, int>();

		// Login (its popups closed), the sub-menu's battle button, until the lobby has started; with the replies shaped as above.
		SceneBattleRoom Lobby(int? _status = null)
		{
			status = _status;
			entrants = null;
			sender = null;
			fail = false;
			password = null;
			MiscWorld.World();
			MiscWorld.Shown();
			NetworkManager.f_RegisterMessageType(ProtocolBattle.MsgType_BattleStatus, typeof(Status));
			NetworkManager.f_RegisterMessageType(ProtocolBattle.MsgType_EntryQuickRoom, typeof(QuickRoom));
			NetworkManager.f_RegisterMessageType(ProtocolBattle.MsgType_RoomData, typeof(PolledRoom));
			NetworkManager.f_RegisterMessageType(ProtocolBattle.MsgType_ReadyBattle, typeof(ReadyRoom));
			NetworkManager.f_RegisterMessageType(ProtocolBattle.MsgType_SearchSecretRoom, typeof(SearchRooms));
			NetworkManager.f_RegisterMessageType(ProtocolBattle.MsgType_BattleData, typeof(MapData));
			foreach (string _type in new[] { ProtocolBattle.MsgType_EntryQuickRoom, ProtocolBattle.MsgType_SearchSecretRoom, ProtocolBattle.MsgType_RoomData,
				ProtocolBattle.MsgType_ReadyBattle, ProtocolBattle.MsgType_StartBattle, ProtocolBattle.MsgType_BattleData })
				NetworkManager.f_RegisterCallback(_type, _r => replies[_r.recvType] = Count(_r.recvType) + 1);
			Object.FindObjectOfType<PopupSubMenu>().OnClick_Battle();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("BattleRoom")));
			return Object.FindObjectOfType<SceneBattleRoom>();
		}
		int Count(string _type) { return replies.TryGetValue(_type, out int _n) ? _n : 0; }

		[Fact]
		public void LobbyShowsTheLastResultThenQuickEntryReadyAndStartLeadToTheMap()
		{
			SceneBattleRoom _scene = Lobby();
			// The mock's status is a finished battle: its result board, ranked, the player's row with the reward.
			Assert.Equal("BattleRoomResultRoot", GeneralRoot.popup.currentPopup.popupName);
			Transform _first = _scene.result.playerRoot.Find("Player1");
			Assert.Equal(PlayerData.player.name, _first.Find("UserName").GetComponent<Text>().text);
			Assert.Equal("400000", _first.Find("PlayList/Play/TotalScore/ScoreText").GetComponent<Text>().text);
			Assert.Equal("40", _first.Find("RewardGoodList/Reward/CountText").GetComponent<Text>().text);
			Assert.Equal("abcsan3", _scene.result.playerRoot.Find("Player4/UserName").GetComponent<Text>().text);
			// The HUD's centre, the result checked: the lobby anew, now with no battle under way, at its room list.
			status = 0;
			GameWorld.Tap(GeneralRoot.hud.centerButton.button);
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("BattleRoom") && GeneralRoot.popup.currentPopup.popupName == "BattleRoomRoot"));
			_scene = Object.FindObjectOfType<SceneBattleRoom>();

			// Quick entry: the player alone in a quick room, whose popup opens; polling from 5 s later brings the others.
			_scene.room.OnClick_PlayArea(201001);
			Assert.True(GameWorld.Run(() => BattleRoomData.Instance.entryRoom != null));
			Assert.Equal(1, BattleRoomData.Instance.entryRoom.room_type);
			Assert.Equal("BattleRoomRoom", GeneralRoot.popup.currentPopup.popupName);
			GameWorld.Later(5);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_RoomData) == 1));
			Assert.Equal(2, BattleRoomData.Instance.entryRoom.entry_user_data.Length);
			Assert.Equal(PlayerData.player.name, _scene.room.popupBattleRoom.playerRoot.Find("Player2/UserName").GetComponent<Text>().text);

			// Ready: everyone ready in the reply, so the battle starts; its id is kept and the map is built from the battle data, its
			// area's art loaded.
			_scene.room.OnClick_StartBattle();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("BattleMap"), 10f));
			Assert.Equal("ab123456ab", BattleCtx.instanceID);
			Assert.Equal(201001, SpaceBattleMap.area.areaID);
			Assert.Equal(9, SpaceBattleMap.area.dicStage.Count);
			Assert.Equal(BattleMapData.Instance.battleUserDatas.Select(_u => _u.open_user_id), Object.FindObjectsOfType<SpaceBattleMapPlayer>().Select(_p => _p.name));
			// The first reply's stage log is merged into the layout, with the clearer's player number.
			Assert.Equal(1, BattleMapData.Instance.GetStageInfo(2).stageData.playerNumber);
			// A poll whose message comes from someone not in the battle is taken, and polling goes on.
			sender = "Z-9";
			GameWorld.Later(10);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_BattleData) == 2));
			GameWorld.Later(10);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_BattleData) == 3));

			// The same area again is kept; another area is built anew, the old players gone with the old area.
			SpaceBattleMapArea _area = SpaceBattleMap.area;
			SpaceBattleMapPlayer[] _players = Object.FindObjectsOfType<SpaceBattleMapPlayer>();
			SpaceBattleMap.ChangeArea(201001);
			Assert.Same(_area, SpaceBattleMap.area);
			SpaceBattleMap.ChangeArea(201002);
			EngineHost.RunFrames(1);
			Assert.True(_area == null && _players.All(_p => _p == null));
			Assert.Equal(201002, SpaceBattleMap.area.areaID);
			Assert.Equal(4, Object.FindObjectsOfType<SpaceBattleMapPlayer>().Length);
			// The HUD's menu, and its missions, lead out of the map.
			GameWorld.Tap(GeneralRoot.hud.rightButton.button);
			Object.FindObjectOfType<PopupMenu>().OnClick_Achieve();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("Achieve")));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void QuickRoomReadiesWhenFullAndStartsOnlyWhenAllAreReady()
		{
			SceneBattleRoom _scene = Lobby();
			// The result board's HUD left leads back to the map; the sub-menu's battle button to the lobby again.
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World")));
			Object.FindObjectOfType<PopupSubMenu>().OnClick_Battle();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("BattleRoom") && GeneralRoot.popup.currentPopup.popupName == "BattleRoomResultRoot"));
			_scene = Object.FindObjectOfType<SceneBattleRoom>();
			// Three in a quick room: no ready request.
			entrants = new[] { 0, 0, 0 };
			_scene.room.OnClick_PlayArea(201001);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_EntryQuickRoom) == 1));
			GameWorld.Run(() => false, 1f);
			Assert.Equal(0, Count(ProtocolBattle.MsgType_ReadyBattle));
			// A guest's HUD centre shows the start, off: only a secret room's host, with another player in, starts the battle.
			Assert.Equal("BattleRoomRoom", GeneralRoot.popup.currentPopup.popupName);
			Assert.False(GeneralRoot.hud.centerButton.button.IsInteractable());

			// Four, the player not ready: the ready request goes by itself; its reply fails but still carries the room, which is kept.
			entrants = new[] { 0, 1, 1, 1 };
			fail = true;
			_scene.room.OnClick_PlayArea(201001);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_ReadyBattle) == 1));
			Assert.Equal(new[] { 0, 1, 1, 1 }, BattleRoomData.Instance.entryRoom.entry_user_data.Select(_u => _u.status));
			// A reply with one still waiting: no start.
			entrants = new[] { 1, 1, 0, 1 };
			fail = false;
			_scene.room.OnClick_StartBattle();
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_ReadyBattle) == 2));
			GameWorld.Run(() => false, 1f);
			Assert.Equal(0, Count(ProtocolBattle.MsgType_StartBattle));
			// The next poll shows all four ready: the start is asked for and the map follows.
			entrants = new[] { 1, 1, 1, 1 };
			GameWorld.Later(5);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_StartBattle) == 1));
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "BattleMap"));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void LockNeedsAFriendAndAPasswordThenSearchesAndCreatesSecretRooms()
		{
			// No battle under way: the lobby shows the room list, one row per battle area.
			SceneBattleRoom _scene = Lobby(0);
			Assert.Equal("BattleRoomRoot", GeneralRoot.popup.currentPopup.popupName);
			// Its HUD left leads back to the map; the sub-menu's battle button to the lobby again.
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World")));
			Object.FindObjectOfType<PopupSubMenu>().OnClick_Battle();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("BattleRoom") && GeneralRoot.popup.currentPopup.popupName == "BattleRoomRoot"));
			_scene = Object.FindObjectOfType<SceneBattleRoom>();
			UIBattleRoomMainRoom _room = _scene.room;
			Assert.Equal(new[] { 201001, 201002 }, _room.areas.Select(_a => _a.area_id));
			Assert.Equal(2, _room.areaScrollView.elementCount);
			PlayerData.dicFriend.Clear();
			// No friend: the lock stays off, so the area is joined by quick entry.
			_room.OnClick_LockToggle();
			Assert.False(_room.lockButton.interactable || _room.inputPassword.interactable);
			_room.OnClick_PlayArea(201001);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_EntryQuickRoom) == 1));

			// A friend but no password: still off. A password typed: the lock can be set, and the area searches secret rooms.
			PlayerData.dicFriend["A-1"] = new PlayerData.FriendInfo { open_user_id = "A-1" };
			_room.OnValueChange_Password();
			Assert.True(_room.inputPassword.interactable);
			Assert.False(_room.lockButton.interactable);
			_room.inputPassword.text = "42";
			_room.OnValueChange_Password();
			Assert.True(_room.lockButton.interactable);
			_room.OnClick_LockToggle();
			_room.OnClick_PlayArea(201001);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_SearchSecretRoom) == 1));
			Assert.Equal("000042", password);
			Assert.Single(BattleRoomData.Instance.searchRoomDatas);
			Assert.Equal("BattleRoomSearch", GeneralRoot.popup.currentPopup.popupName);

			// A password that is not a number is refused without a request.
			_room.inputPassword.text = "4a";
			_room.OnClick_PlayArea(201001);
			GameWorld.Run(() => false, 1f);
			Assert.Equal(1, Count(ProtocolBattle.MsgType_SearchSecretRoom));
			Assert.True(GameWorld.Errors.Remove("Error Password: 4a"));

			// Creating a room uses the area and password of the search: a secret room hosted by the player.
			_room.OnClick_CreateRoom();
			Assert.True(GameWorld.Run(() => BattleRoomData.Instance.entryRoom != null && BattleRoomData.Instance.entryRoom.room_type == 2));
			Assert.Equal("BattleRoomRoom", GeneralRoot.popup.currentPopup.popupName);
			Assert.Equal(1, Count(ProtocolBattle.MsgType_EntryQuickRoom));
			// A friend joins (the next poll): the host's HUD centre starts the battle (the ready request).
			entrants = new[] { 0, 0 };
			GameWorld.Later(5);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_RoomData) == 1));
			GameWorld.Tap(GeneralRoot.hud.centerButton.button);
			Assert.True(GameWorld.Run(() => Count(ProtocolBattle.MsgType_ReadyBattle) == 1));
			Assert.Empty(GameWorld.Errors);
		}
	}
}
