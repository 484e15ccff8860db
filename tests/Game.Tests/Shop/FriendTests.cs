using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Shop
{
	// Friends (search, request, answer, expand, profile with messages and removal, the friend code) and their rules.
	public class FriendTests
	{
		// The requests' bodies, kept as the mock server reads them.
		class ResponseSent : ProtocolFriend.RecvFriendResponse
		{
			public static Protocol.NetworkSendData sent;
			public override void f_SetDebugData(Protocol.NetworkSendData _send) { sent = _send; base.f_SetDebugData(_send); }
		}
		class ExpandSent : ProtocolFriend.RecvFriendExpand
		{
			public static Protocol.NetworkSendData sent;
			public override void f_SetDebugData(Protocol.NetworkSendData _send) { sent = _send; base.f_SetDebugData(_send); }
		}
		class RequestSent : ProtocolFriend.RecvFriendRequest
		{
			public static Protocol.NetworkSendData sent;
			public override void f_SetDebugData(Protocol.NetworkSendData _send) { sent = _send; base.f_SetDebugData(_send); }
		}
		// A message list that the server refuses.
		class MessagesRefused : ProtocolFriend.RecvFriendMessageList
		{
			public override void f_SetDebugData(Protocol.NetworkSendData _send) { f_SetDebugStatus(ApiStatus.Failed); }
		}

		// The scene, open on its menu.
		static SceneFriend Enter()
		{
			ShopWorld.Login();
			SceneFriend _friend = ShopWorld.Scene<SceneFriend>("Friend");
			Assert.True(GameWorld.Run(() => _friend.uiFriendMenu.window.isOpened));
			return _friend;
		}

		static string Friend(string _key) { return LocalizeDB.f_GetLocalize("friend", _key); }

		// The search popup's id typed and its centre button, then the found profile's yes: the id asked for and requested.
		static string Search(SceneFriend _friend, string _typed)
		{
			_friend.popupFriendSearch.widgets.GetComponent<InputField>("Input").text = _typed;
			ShopWorld.Reply<ProtocolPlayer.RecvUserProfile>(ProtocolPlayer.MsgType_UserProfile, () => GameWorld.Tap(GeneralRoot.hud.centerButton.button));
			ShopWorld.Reply<ProtocolFriend.RecvFriendRequest>(ProtocolFriend.MsgType_SendRequest, _friend.popupFriendSearch.dialogProfile.OnClick_Yes);
			return ((Protocol.NetworkSendDataMini)RequestSent.sent).f_DebugGetData<string>("target_open_user_id");
		}

		[Fact]
		public void FriendsAreSearchedRequestedAnsweredAndTheirSlotsExpanded()
		{
			SceneFriend friend = Enter();
			NetworkManager.f_RegisterMessageType(ProtocolFriend.MsgType_SendRequest, typeof(RequestSent));
			NetworkManager.f_RegisterMessageType(ProtocolFriend.MsgType_SendResponse, typeof(ResponseSent));
			NetworkManager.f_RegisterMessageType(ProtocolFriend.MsgType_Expand, typeof(ExpandSent));
			PlayerData.FriendRequestInfo[] received = PlayerData.dicFriendRequest.Values.Where(_r => !_r.isSend).ToArray();
			// The list, and the HUD's back from it to the menu.
			friend.uiFriendMenu.OnClick_List();
			Assert.True(GameWorld.Run(() => friend.uiFriendList.window.isOpened));
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.True(GameWorld.Run(() => friend.uiFriendMenu.window.isOpened));

			// Search and request: the request is held as sent; the requests received stay received.
			friend.uiFriendMenu.OnClick_Search();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == friend.popupFriendSearch));
			Assert.Equal("Z-9876", Search(friend, " z9876 "));
			Assert.Equal(Friend("List_RequestResultSuccess"), GameWorld.Text(friend.dialogMessageOK.widgets, "Message"));
			Assert.True(PlayerData.dicFriendRequest["Z-9876"].isSend);
			Assert.All(received, _r => Assert.False(PlayerData.f_GetFriendRequestInfo(_r.open_user_id).isSend));

			// Answer: two received requests accepted in one request.
			friend.SendResponseOK(received.Take(2).Select(_r => _r.open_user_id).ToArray());
			ShopWorld.Reply<ProtocolFriend.RecvFriendResponse>(ProtocolFriend.MsgType_SendResponse, friend.dialogProfile.OnClick_Yes);
			var answer = (Protocol.NetworkSendDataMini)ResponseSent.sent;
			Assert.Equal(received.Take(2).Select(_r => _r.request_seq_num), answer.f_DebugGetDataArray<int>("request_seq_num"));
			Assert.Equal((int)ProtocolFriend.ResponseStatus.OK, answer.f_DebugGetData<int>("judge_type"));

			// Expand: the request carries the present limit; the reply raises it and takes the jewels; the analytics name it.
			PlayerData.player.jewel_data.free_jewel_count = 10;
			int max = PlayerData.other.max_friend_count;
			friend.OpenFriendExpand();
			ShopWorld.Reply<ProtocolFriend.RecvFriendExpand>(ProtocolFriend.MsgType_Expand, friend.dialogMessageYesNo.OnClickOk);
			Assert.Equal(max, ((Protocol.NetworkSendDataMini)ExpandSent.sent).f_DebugGetData<int>("now_max"));
			Assert.Equal(max + 5, PlayerData.other.max_friend_count);
			Assert.Equal(8, PlayerData.player.jewel);
			Assert.Equal(Friend("Common_ExpandSuccess"), GameWorld.Text(friend.dialogMessageOK.widgets, "Message"));
			Assert.Contains(":FriendExpand:", TapjoyUnity.Tapjoy.tracked.Last());
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void SearchedIdsAreTrimmedUpperCasedAndDashed()
		{
			SceneFriend friend = Enter();
			NetworkManager.f_RegisterMessageType(ProtocolFriend.MsgType_SendRequest, typeof(RequestSent));
			friend.uiFriendMenu.OnClick_Search();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == friend.popupFriendSearch));
			Assert.Equal("A-B12", Search(friend, " ab12\t"));
			Assert.Equal("C-3D", Search(friend, "c-3d"));
			// Nothing typed: nothing is asked.
			bool asked = false;
			NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_UserProfile, _r => asked = true);
			friend.popupFriendSearch.widgets.GetComponent<InputField>("Input").text = "   ";
			GameWorld.Tap(GeneralRoot.hud.centerButton.button);
			GameWorld.Run(() => asked, 2f);
			Assert.False(asked);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void AFriendsProfileSendsAMessageAndRemovesTheFriend()
		{
			ShopWorld.Login();
			PopupProfileFriend profile = GeneralRoot.profile.popupFriend;
			PlayerData.FriendInfo friend = PlayerData.dicFriend.Values.First();
			ShopWorld.Reply<ProtocolPlayer.RecvUserProfile>(ProtocolPlayer.MsgType_UserProfile, () => PopupProfileFriend.OpenProfileFriend(friend.open_user_id));
			Assert.Same(profile, GeneralRoot.popup.currentPopup);

			profile.widgets.GetComponent<InputField>("Tab/Panel/Widgets/Widgets-Tab2/Message/InputMessage/Input").text = " hello ";
			ShopWorld.Reply<ProtocolFriend.RecvFriendMessageShoot>(ProtocolFriend.MsgType_MessageShoot, profile.OnClick_ShootMessage);
			Assert.True(GameWorld.Run(() => PlayerData.f_GetMessageBox(friend.friend_seq_num)?.listMessage.Any(_m => _m.message == "hello") == true));

			profile.OnClick_RemoveFriend();
			ShopWorld.Reply<ProtocolFriend.RecvFriendRemove>(ProtocolFriend.MsgType_Remove, profile.dialogMessageYesNo.OnClickOk);
			Assert.Null(PlayerData.f_GetFriendInfo(friend.open_user_id));

			// Another friend's profile left while its messages are asked: the late reply builds no rows in the closed popup.
			PlayerData.FriendInfo other = PlayerData.dicFriend.Values.First();
			ShopWorld.Reply<ProtocolPlayer.RecvUserProfile>(ProtocolPlayer.MsgType_UserProfile, () => PopupProfileFriend.OpenProfileFriend(other.open_user_id));
			ShopWorld.Reply<ProtocolFriend.RecvFriendMessageList>(ProtocolFriend.MsgType_MessageList, () => GameWorld.Tap(GeneralRoot.hud.leftButton.button));
			Assert.DoesNotContain(profile.objectMessageContent.GetComponentsInChildren<RefreshElementMessage>(true), _r => _r.name.StartsWith("Message."));
			// Opened again (its profile kept) with no stage reached: no area name. Its message list refused, it is asked
			// again when the popup opens once more.
			GameData.GetUserProfileInfo(other.open_user_id, _p => _p.reached_stage_id = 0);
			NetworkManager.f_RegisterMessageType(ProtocolFriend.MsgType_MessageList, typeof(MessagesRefused));
			ShopWorld.Reply<MessagesRefused>(ProtocolFriend.MsgType_MessageList, () => PopupProfileFriend.OpenProfileFriend(other.open_user_id));
			Assert.Equal("", GameWorld.Text(profile.widgets, "PlayerInfo/AreaInfo/Name"));
			NetworkManager.f_RegisterMessageType(ProtocolFriend.MsgType_MessageList, typeof(ProtocolFriend.RecvFriendMessageList));
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.True(GameWorld.Run(() => profile.window.isClosed));
			ShopWorld.Reply<ProtocolFriend.RecvFriendMessageList>(ProtocolFriend.MsgType_MessageList, () => PopupProfileFriend.OpenProfileFriend(other.open_user_id));
			Assert.True(GameWorld.Run(() => profile.objectMessageContent.GetComponentsInChildren<RefreshElementMessage>(true).Any(_r => _r.name.StartsWith("Message."))));
			Assert.Empty(GameWorld.Errors);
		}

		// A code as the game writes it (its payload comma-separated, AES under the key, hex), read back the same way.
		static string Code(string[] _parts) { return DataConverter.f_ByteToHex(DataConverter.f_EncodeAesFromMemory(System.Text.Encoding.UTF8.GetBytes(string.Join(",", _parts)), PopupNyaCode.NyacodePassword, null), true); }
		static string[] Parts(string _code) { return System.Text.Encoding.UTF8.GetString(DataConverter.f_DecodeAesFromMemory(DataConverter.f_HexToByte(_code), PopupNyaCode.NyacodePassword, null)).Split(','); }

		[Fact]
		public void FriendCodesAreShownScannedAndChecked()
		{
			ShopWorld.Login();
			NetworkManager.f_RegisterMessageType(ProtocolFriend.MsgType_SendRequest, typeof(RequestSent));
			PopupNyaCode nyacode = GeneralRoot.profile.popupNyacode;

			// Shown: the player's code, from the server's special code, in eight fields and a trailing comma.
			ShopWorld.Reply<ProtocolFriend.RecvFriendSpecialCode>(ProtocolFriend.MsgType_SpecialCode, () => GeneralRoot.popup.PushOpen("NyaCode"));
			Assert.True(GameWorld.Run(() => jp.teldeno.mori.QrCodePlugin.shownCode != null));
			string[] mine = Parts(jp.teldeno.mori.QrCodePlugin.shownCode);
			Assert.Equal(9, mine.Length);
			Assert.Equal(new[] { "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ", PlayerData.player.displayID, "" }, new[] { mine[1], mine[2], mine[8] });

			// Scanned: another player's code, still valid, is shown and its yes sends a request with its special code.
			System.Func<string[], string, string> scan = (_parts, _path) =>
			{
				nyacode.OnClick_ChangeScanMode();
				Assert.True(GameWorld.Run(() => jp.teldeno.mori.QrCodePlugin.scanReceiver != null));
				Assert.True(jp.teldeno.mori.QrCodePlugin.ShowToCamera(_parts == null ? "00ff" : Code(_parts)));
				GameWorld.Run(() => false, 0.5f);
				return GameWorld.Text(nyacode.widgets, _path);
			};
			string[] other = (string[])mine.Clone();
			other[2] = "X-4242";
			Assert.Equal("X-4242", scan(other, "ScanResult/Success/FriendElement/Panel/OpenID/Value"));
			ShopWorld.Reply<ProtocolFriend.RecvFriendRequest>(ProtocolFriend.MsgType_SendRequest, nyacode.OnClick_ScanResultYes);
			Assert.Equal(new[] { "X-4242", other[1] }, new[] { "target_open_user_id", "special_code" }.Select(((Protocol.NetworkSendDataMini)RequestSent.sent).f_DebugGetData<string>));
			Assert.Equal(Friend("Code_RequestResultSuccess"), GameWorld.Text(nyacode.dialogOk.widgets, "Message"));

			// An expired code shows its time limit, not an error; one that cannot be read shows the error.
			other[3] = (PlayerData.f_ServerUnixTime() - 60).ToString();
			Assert.NotEqual("", scan(other, "ScanResult/TimeLimit/Limit"));
			Assert.Empty(GameWorld.Errors);
			scan(null, "ScanResult");
			Assert.Contains(GameWorld.Errors, _e => _e.StartsWith("Read Error."));
		}
	}
}
