/*
 * Runs the friend screen as a mode machine. ChangeMode stores the new mode and closes the old
 * mode's window behind a backdrop; OnClosedWindow then opens the window for the stored mode and
 * drops the backdrop. Friend requests, replies to requests and list expansion go out through
 * NetworkManager, and their answers come to callbacks that f_OnInitializeScene registers and
 * f_OnDestroyScene releases. Before each send, the current friend sequence numbers are copied to
 * listFriendSeqTemp. After a successful answer, CheckFirstFriend and CheckFriendAchievement
 * compare that copy with PlayerData to show a first-friend message and the new friend's mission
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// フレンドシーン
/// </summary>
public class SceneFriend : SceneMain
{
	//=========================================================================
	const int ExpandJewelCount = 1;
	/// <summary>
	/// ExpandJewelCount and ExpandListCount only go into dialog text and the jewel check.
	/// ExpandMaxListCount is the limit at which OpenFriendExpand refuses to expand.
	/// </summary>
	const int ExpandListCount = 5;
	const int ExpandMaxListCount = 100;

	//=========================================================================
	public enum Mode
	{
		/// <summary>
		/// None means no window is open yet, which is the state after initialization.
		/// </summary>
		None,
		Menu,
		FriendList,
		Search,
		Nyacode,
		MultiOperate,
	}

	//=========================================================================
	public Extra.UI.ImageValue imageBadge;

	//=========================================================================
	// メニュー
	public UIFriendMenu uiFriendMenu;
	public UIFriendList uiFriendList;

	//=========================================================================
	// ポップアップ
	[Header("Popup")]
	public FriendPopupRoot popupRoot;
	public PopupFriendSearch popupFriendSearch;
	public PopupMultiOperate popupMultiOperate;

	//=========================================================================
	// ダイアログ
	[Header("Dialog")]
	public DialogBackdrop backdrop;
	public DialogMessage dialogMessageOK;
	public DialogMessage dialogMessageYesNo;
	public DialogFriendProfile dialogProfile;
	public DialogFriendMission dialogMission;

	//=========================================================================
	Mode mode = Mode.None;
	/// <summary>
	/// Snapshot of friend sequence numbers taken before a send or after a refresh. The first-friend
	/// and achievement checks compare it with the live list.
	/// </summary>
	List<int> listFriendSeqTemp = new List<int>();
	/// <summary>
	/// Target of the last request, or the first ID of a reply batch. While it is set, the
	/// achievement callback opens that friend's mission; the callback then clears it.
	/// </summary>
	string sendOpenID = string.Empty;

	// シーン終了フラグ
	bool sceneEnd = false;
	/// <summary>
	/// True only while a request sent from this scene waits for its answer;
	/// RecvCallback_FriendRequest drops answers that arrive otherwise.
	/// </summary>
	bool sendRequest = false;

	//=========================================================================
	// 文章準備
	string TextRequestTitle { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestTitle"); } }
	/// <summary>
	/// Each text is looked up again on every read.
	/// </summary>
	string TextRequestErrorMine { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorMine"); } }
	string TextRequestErrorFriend { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorFriend"); } }
	string TextRequestErrorSend { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorSend"); } }
	string TextRequestErrorRecv { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorSend"); } }
	string TextRequestResultTitle { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultTitle"); } }
	string TextRequestResultSuccess { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultSuccess"); } }
	string TextRequestResultFriend { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultFriend"); } }
	string TextRequestResultFriendSP { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultFriendSP"); } }
	string TextRequestResultErrorBox { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorBox"); } }
	string TextRequestResultErrorCode { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorCode"); } }
	string TextRequestResultErrorOther { get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorOther"); } }
	string Text_ResponseOK { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseOK"); } }
	string Text_ResponseNG { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseNG"); } }
	string Text_ResponseCancel { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseCancel"); } }
	string Text_ResponseResultTitle { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseResultTitle"); } }
	string Text_ResponseResultOKSuccess { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseResultOKSuccess"); } }
	string Text_ResponseResultOKError { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseResultOKError"); } }
	string Text_ResponseResultNG { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseResultNG"); } }
	string Text_ResponseResultCancelSuccess { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseResultCancelSuccess"); } }
	string Text_ResponseResultCancelError { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseResultCancelError"); } }
	string Text_ResponseResultErrorOther { get { return LocalizeDB.f_GetLocalize("friend", "List_ResponseResultErrorOther"); } }
	string Text_RefreshErrorTitle { get { return LocalizeDB.f_GetLocalize("friend", "List_RefreshErrorTitle"); } }
	string Text_RefreshErrorMessage { get { return LocalizeDB.f_GetLocalize("friend", "List_RefreshErrorMessage"); } }
	string Text_ExpandTitle { get { return LocalizeDB.f_GetLocalize("friend", "Common_ExpandTitle"); } }
	string Text_ExpandConfirmFormat { get { return LocalizeDB.f_GetLocalize("friend", "Common_ExpandConfirm"); } }
	string Text_ExpandSuccess { get { return LocalizeDB.f_GetLocalize("friend", "Common_ExpandSuccess"); } }
	string Text_ExpandMaxFormat { get { return LocalizeDB.f_GetLocalize("friend", "Common_ExpandMaxMessage"); } }
	string Text_ExpandJewelFormat { get { return LocalizeDB.f_GetLocalize("friend", "Common_ExpandJewelMessage"); } }
	string Text_FirstFriendTitle { get { return LocalizeDB.f_GetLocalize("friend", "List_FirstFriendTitle"); } }
	string Text_FirstFriendMessage { get { return LocalizeDB.f_GetLocalize("friend", "List_FirstFriendMessage"); } }

	//=========================================================================
	// フレンド一覧を開く
	public void OpenFriendList()
	{
		ChangeMode(Mode.FriendList);
	}

	// フレンド検索を開く
	public void OpenFriendSearch()
	{
		ChangeMode(Mode.Search);
	}

	// ニャコードを開く
	public void OpenFriendNyacode()
	{
		ChangeMode(Mode.Nyacode);
	}

	// フレンドミッションを開く
	public void OpenFriendMission()
	{
		SceneSequence.f_ChangeScene("Achieve", 2);
	}

	//=========================================================================
	// 戻るボタン処理
	public void OnBackButton()
	{
		// Back does nothing in Search, Nyacode or MultiOperate.
		switch (mode) {
		case Mode.None:
		case Mode.Menu:
			// マップへ
			SceneSequence.f_ChangeScene("World", 0);
			break;
		case Mode.FriendList:
			// メニューへ
			ChangeMode(Mode.Menu);
			break;
		}
	}

	// フレンド申請を送る
	public void SendRequestFriend(string _openID)
	{
		// Only OK sends anything; each other check result shows a reason, and special variants
		// share the normal text.
		PlayerData.FriendRequestCheck checkValue = PlayerData.f_CheckRequestFriend(_openID);

		switch (checkValue) {
		case PlayerData.FriendRequestCheck.OK:
			// 送信可能
			sendRequest = true;

			// フレンドリストコピー
			listFriendSeqTemp = PlayerData.dicFriend.Values.Select(_f => _f.friend_seq_num).ToList();

			// 送信先を記録
			sendOpenID = _openID;

			// The snapshot and target are stored before sending so the answer handler can detect a
			// newly added friend.
			NetworkManager.f_Request(new ProtocolFriend.SendFriendRequest(_openID));
			break;
		case PlayerData.FriendRequestCheck.Mine:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorMine);
			break;
		case PlayerData.FriendRequestCheck.Friend:
		case PlayerData.FriendRequestCheck.FriendSP:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorFriend);
			break;
		case PlayerData.FriendRequestCheck.SendRequest:
		case PlayerData.FriendRequestCheck.SendRequestSP:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorSend);
			break;
		case PlayerData.FriendRequestCheck.RecvRequest:
		case PlayerData.FriendRequestCheck.RecvRequestSP:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorRecv);
			break;
		}
	}

	// フレンド申請OKを送る
	public void SendResponseOK(string[] _openIDs)
	{
		// The dialog gets only the IDs that still have request info; its Yes callback sends the
		// reply, and the other action does nothing.
		dialogProfile.Open(Text_ResponseOK, string.Empty, GetFriendRequests(_openIDs), Callback_ResponseOK_Yes, (a) => { });
	}

	// フレンド申請NGを送る
	public void SendResponseNG(string[] _openIDs)
	{
		dialogProfile.Open(Text_ResponseNG, string.Empty, GetFriendRequests(_openIDs), Callback_ResponseNG_Yes, (a) => { });
	}

	// フレンド申請キャンセルを送る
	public void SendResponseCancel(string[] _openIDs)
	{
		dialogProfile.Open(Text_ResponseCancel, string.Empty, GetFriendRequests(_openIDs), Callback_ResponseCancel_Yes, (a) => { });
	}

	// フレンド件数拡張を送る
	public void OpenFriendExpand()
	{
		// The cap is checked first, so a player at 100 with no jewels sees the max message. With
		// fewer jewels than the cost, Yes opens payment instead of sending.
		if (PlayerData.other.max_friend_count >= ExpandMaxListCount) {
			dialogMessageOK.OpenOk(Text_ExpandTitle, string.Format(Text_ExpandMaxFormat, ExpandMaxListCount));
		} else if (PlayerData.player.jewel < ExpandJewelCount) {
			dialogMessageYesNo.OpenYesNo(Text_ExpandTitle, string.Format(Text_ExpandJewelFormat, ExpandJewelCount, ExpandListCount), ()=> {
				GeneralRoot.payment.OpenPayment(true);
			}, ()=> {	});
		} else {
			dialogMessageYesNo.OpenYesNo(Text_ExpandTitle, string.Format(Text_ExpandConfirmFormat, ExpandJewelCount, ExpandListCount), Callback_ResponseExpand_Yes, () => {	});
		}
	}

	//=========================================================================
	// シーン初期化
	public override void f_OnInitializeScene()
	{
		// The mode and flags are reset because this scene object may be initialized again.
		mode = Mode.None;

		// シーン終了フラグ
		sceneEnd = false;

		// リクエスト送信中フラグ
		sendRequest = false;

		// HUDを表示
		GeneralRoot.hud.DisplayDefault();

		// 背景表示
		GeneralRoot.background.display = true;

		// ポップアップ
		GeneralRoot.popup.Register(popupRoot);
		GeneralRoot.popup.Register(popupFriendSearch);
		GeneralRoot.popup.Register(popupMultiOperate);
		GeneralRoot.popup.Root("FriendRoot");

		// コールバック登録
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendRequest, RecvCallback_FriendRequest);
		// Each registration has a matching release with the same method group in f_OnDestroyScene;
		// delegates for the same target and method compare equal, so the release matches.
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendResponse, RecvCallback_FriendResponse);
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_Expand, RecvCallback_FriendExpand);
	}

	// シーン終了
	public override void f_OnDestroyScene()
	{
		// シーン終了フラグ
		sceneEnd = true;

		// ウインドウを閉じる
		uiFriendMenu.Close(true);
		// sceneEnd is already set, so if closing these windows reaches OnClosedWindow, it returns
		// without opening anything.
		uiFriendList.Close(true);

		// ポップアップ終了
		GeneralRoot.popup.Clear();
		GeneralRoot.popup.Unregister(popupRoot);
		GeneralRoot.popup.Unregister(popupFriendSearch);
		GeneralRoot.popup.Unregister(popupMultiOperate);

		// コールバック破棄
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendRequest, RecvCallback_FriendRequest);
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendResponse, RecvCallback_FriendResponse);
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_Expand, RecvCallback_FriendExpand);

		// 背景非表示
		GeneralRoot.background.display = false;
	}

	//=========================================================================
	// ルートポップアップを開いた時
	public void Callback_OpenRoot()
	{
		// In FriendList mode only the list is redrawn. Otherwise the friend data is fetched when
		// PlayerData reports it stale, and the menu is shown directly when it is not.
		if (mode == Mode.FriendList) {
			// フレンドリストを更新
			uiFriendList.RefreshFriendList();
		} else {
			// フレンドデータリストを更新
			if (PlayerData.IsRefreshFriendList) {
				PlayerData.f_RefreshFriendData(Callback_RefreshFriendList);
			} else {
				ChangeMode(Mode.Menu);
			}
		}
	}

	// フレンド情報更新後処理
	void Callback_RefreshFriendList(bool _result)
	{
		// On success the snapshot is taken again so later counts compare with fresh data. On
		// failure, confirming the error returns to the world map.
		if (_result) {
			// リストコピー
			listFriendSeqTemp = PlayerData.dicFriend.Values.Select(_f => _f.friend_seq_num).ToList();

			ChangeMode(Mode.Menu);
		} else {
			Debug.LogWarning("Get Friend List Error!!!");
			dialogMessageOK.OpenOk(Text_RefreshErrorTitle, Text_RefreshErrorMessage, ()=> {
				SceneSequence.f_ChangeScene("World", 0);
			});
		}
	}

	//=========================================================================
	// フレンド申請レスポンス
	void RecvCallback_FriendRequest(Protocol.NetworkRecvData _recv)
	{
		// The flag is cleared before handling, so a second answer to the same request is ignored.
		if (!sendRequest) {
			return;
		}

		//送信中フラグ下げる
		sendRequest = false;

		var recvData = _recv as ProtocolFriend.RecvFriendRequest;

		// Only results that add a friend chain CheckFirstFriend after the dialog closes; a
		// transport failure shows the generic error.
		if (recvData.httpSuccess) {
			switch (recvData.result) {
			case ProtocolFriend.RequestResult.Success:
				dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultSuccess);
				break;

			case ProtocolFriend.RequestResult.BecomeFriend:
				dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultFriend, CheckFirstFriend);
				break;

			case ProtocolFriend.RequestResult.BecomeSpecialFriend:
			case ProtocolFriend.RequestResult.UpdateSpecialFriend:
				dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultFriendSP, CheckFirstFriend);
				break;

			case ProtocolFriend.RequestResult.ErrorTargetBox:
				dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultErrorBox);
				break;

			case ProtocolFriend.RequestResult.ErrorSpecialCode:
				dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultErrorCode);
				break;

			case ProtocolFriend.RequestResult.ErrorMyBox:
			case ProtocolFriend.RequestResult.ErrorStatus:
			case ProtocolFriend.RequestResult.ErrorOther:
				dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultErrorOther);
				break;
			}
		} else {
			dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultErrorOther);
		}
	}

	// フレンド申請応答レスポンス
	void RecvCallback_FriendResponse(Protocol.NetworkRecvData _recv)
	{
		// Unlike request answers, reply answers are handled without a pending-send check.
		var recvData = _recv as ProtocolFriend.RecvFriendResponse;

		// api成功
		if (recvData.apiSuccess) {
			if (recvData.send_status == ProtocolFriend.ResponseStatus.OK) { // OK
				bool friend_message = false;
				bool other_message = false;

				// 結果を調べて、かぶっても一方を採用
				for (int i = 0; i < recvData.results.Length; i++) {
					ProtocolFriend.ResponseResultData r = recvData.results[i];

					switch (r.enumResult) {
					case ProtocolFriend.ResponseResult.BecomeFriend:
					case ProtocolFriend.ResponseResult.BecomeSpecialFriend:
						friend_message = true;
						break;

					default:
						other_message = true;
						break;
					}
				}

				if (friend_message) {
					dialogMessageOK.OpenOk(Text_ResponseResultTitle, Text_ResponseResultOKSuccess, CheckFirstFriend);
				} else if (other_message) {
					dialogMessageOK.OpenOk(Text_ResponseResultTitle, Text_ResponseResultOKError);
				}
			} else if (recvData.send_status == ProtocolFriend.ResponseStatus.NG) {
				dialogMessageOK.OpenOk(Text_ResponseResultTitle, Text_ResponseResultNG);
			} else if (recvData.send_status == ProtocolFriend.ResponseStatus.Cancel) {
				bool cancel_success = false;
				bool cancel_error = false;

				// Any entry other than ErrorAlreadyFriend counts as a success. The error text,
				// followed by a data refresh, appears only when every entry is ErrorAlreadyFriend.
				for (int i = 0; i < recvData.results.Length; i++) {
					ProtocolFriend.ResponseResultData r = recvData.results[i];

					switch (r.enumResult) {
					case ProtocolFriend.ResponseResult.ErrorAlreadyFriend:
						cancel_error = true;
						break;

					default:
						cancel_success = true;
						break;
					}
				}

				if (cancel_success) {
					dialogMessageOK.OpenOk(Text_ResponseResultTitle, Text_ResponseResultCancelSuccess);
				} else if (cancel_error) {
					dialogMessageOK.OpenOk(Text_ResponseResultTitle, Text_ResponseResultCancelError, () => {
						PlayerData.f_RefreshFriendData(Callback_RefreshFriendList);
					});
				}
			}
		} else {
			// After the error, the data refresh resets the snapshot and Callback_RefreshFriendList
			// switches to the menu.
			dialogMessageOK.OpenOk(Text_ResponseResultTitle, Text_ResponseResultErrorOther, () => {
				PlayerData.f_RefreshFriendData(Callback_RefreshFriendList);
			});
		}
	}

	// フレンド拡張レスポンス
	void RecvCallback_FriendExpand(Protocol.NetworkRecvData _recv)
	{
		var recvData = _recv as ProtocolFriend.RecvFriendExpand;

		// api成功
		if (recvData.apiSuccess) {
			// Only success shows a dialog; a failed expansion shows nothing here.
			dialogMessageOK.OpenOk(Text_ExpandTitle, Text_ExpandSuccess);
		}
	}

	//=========================================================================
	// モードを変える
	void ChangeMode(Mode _mode)
	{
		// Once the scene has ended, no window may open; the same guard sits in OnClosedWindow.
		if (sceneEnd) {
			Debug.Log("already scene end...");
			return;
		}

		// 背景を出して、モードを入れ替えてからOpenする
		backdrop.Open(true);

		// モードを変更（現在のウインドウを閉じる）
		var closeMode = mode;
		// The new mode is stored before the old window is closed so that OnClosedWindow opens the
		// right window when the close completes.
		mode = _mode;

		switch (closeMode) {
		case Mode.None:
			// With no window open, the next one opens at once.
			OnClosedWindow();
			break;

		case Mode.Menu:
			// Only Close is called here; the next window opens when OnClosedWindow is called after
			// the close.
			uiFriendMenu.Close(false);
			break;

		case Mode.FriendList:
			uiFriendList.Close(false);
			break;

		case Mode.Search:
		case Mode.Nyacode:
			// These are popups, so nothing is closed here; the next window opens after a fixed 0.3
			// s wait. MultiOperate has no case, so leaving it does not reach OnClosedWindow from
			// here.
			StartCoroutine(DelayCallback(0.3f, () => { OnClosedWindow(); }));
			break;
		}
	}

	// UIが完全に閉じたら
	public void OnClosedWindow()
	{
		if (sceneEnd) {
			Debug.Log("already scene end...");
			return;
		}

		// Search and Nyacode are pushed as popups by name. None and MultiOperate open nothing, but
		// the backdrop is closed in every case.
		switch (mode) {
		case Mode.None:
			break;

		case Mode.Menu:
			uiFriendMenu.Open();
			popupRoot.SetLeftButton(GeneralHudLeftButton.Label.ToMap);
			break;

		case Mode.FriendList:
			uiFriendList.Open();
			popupRoot.SetLeftButton(GeneralHudLeftButton.Label.Back);
			break;

		case Mode.Search:
			GeneralRoot.popup.PushOpen("FriendSearch");
			break;

		case Mode.Nyacode:
			GeneralRoot.popup.PushOpen("NyaCode");
			break;
		}

		backdrop.Close(false);
	}

	//=========================================================================
	void Callback_ResponseOK_Yes(string[] _openIDs)
	{
		// Yes callbacks from the profile dialog; each sends the chosen IDs with its status.
		SendResponse(_openIDs, ProtocolFriend.ResponseStatus.OK);
	}

	void Callback_ResponseNG_Yes(string[] _openIDs)
	{
		SendResponse(_openIDs, ProtocolFriend.ResponseStatus.NG);
	}

	void Callback_ResponseCancel_Yes(string[] _openIDs)
	{
		SendResponse(_openIDs, ProtocolFriend.ResponseStatus.Cancel);
	}

	/// <summary>
	/// The answer arrives at RecvCallback_FriendExpand.
	/// </summary>
	void Callback_ResponseExpand_Yes()
	{
		// The request carries the current friend limit and the current gem count.
		NetworkManager.f_Request(new ProtocolFriend.SendFriendExpand(PlayerData.other.max_friend_count, PlayerData.player.jewel));
	}

	void SendResponse(string[] _openIDs, ProtocolFriend.ResponseStatus _status)
	{
		// IDs without request info are skipped, so fewer request numbers than IDs may be sent.
		List<int> requestIDs = new List<int>();

		foreach (string id in _openIDs) {
			PlayerData.FriendRequestInfo info = PlayerData.f_GetFriendRequestInfo(id);
			if (info != null) {
				requestIDs.Add(info.request_seq_num);
			}
		}

		// フレンドリストコピー
		listFriendSeqTemp = PlayerData.dicFriend.Values.Select(_f => _f.friend_seq_num).ToList();

		// _openIDs must not be empty, because First() throws on an empty array. The snapshot above
		// feeds the first-friend check.
		sendOpenID = _openIDs.First();
		NetworkManager.f_Request(new ProtocolFriend.SendFriendResponse(requestIDs.ToArray(), _status));
	}

	/// <summary>
	/// Keeps the order of _openIDs and drops IDs that have no request info.
	/// </summary>
	PlayerData.FriendRequestInfo[] GetFriendRequests(string[] _openIDs)
	{
		List<PlayerData.FriendRequestInfo> requests = new List<PlayerData.FriendRequestInfo>();
		for (int i = 0; i < _openIDs.Length; i++) {
			PlayerData.FriendRequestInfo info = PlayerData.f_GetFriendRequestInfo(_openIDs[i]);
			if (info != null) {
				requests.Add(info);
			}
		}

		return requests.ToArray();
	}

	// 遅延実行
	IEnumerator DelayCallback(float _delay, System.Action _callback)
	{
		// WaitForSeconds runs on scaled time, and the coroutine stops if this component is
		// disabled or destroyed.
		yield return new WaitForSeconds(_delay);
		_callback();
	}

	// 初フレンド
	void CheckFirstFriend()
	{
		// An empty snapshot with at least one friend now, for example 0 before and 1 after, shows
		// the first-friend message before the achievement check.
		if (listFriendSeqTemp.Count == 0 && PlayerData.dicFriend.Count > 0) {
			Debug.Log("first friend!!!");
			dialogMessageOK.OpenOk(Text_FirstFriendTitle, Text_FirstFriendMessage, CheckFriendAchievement);
		} else {
			CheckFriendAchievement();
		}
	}

	void CheckFriendAchievement()
	{
		// Runs only when the friend count grew, for example from 3 in the snapshot to 4 now. The
		// backdrop opened here is closed in CallbackFriendAchievementList.
		if (listFriendSeqTemp.Count < PlayerData.dicFriend.Count) {
			backdrop.Open(false);
			PlayerData.GetFriendAchievementList(CallbackFriendAchievementList);
		}
	}

	void CallbackFriendAchievementList(Dictionary<int, PlayerData.FriendAchievementInfo> _dicAchievement)
	{
		// With a stored target, that friend's mission is shown. Otherwise every achievement key
		// missing from the snapshot counts as new: snapshot {10,12} and keys {10,12,15} give 15,
		// and only the first new one is opened.
		if (!string.IsNullOrEmpty(sendOpenID)) {
			PlayerData.FriendInfo friend = PlayerData.f_GetFriendInfo(sendOpenID);
			if (friend != null) {
				dialogMission.Open(friend.friend_seq_num, () => { });
			}
		} else {
			List<PlayerData.FriendAchievementInfo> listNewAchievement = new List<PlayerData.FriendAchievementInfo>();

			foreach (int key in _dicAchievement.Keys) {
				Debug.Log("Check friend[" + key + "]");

				if (!listFriendSeqTemp.Contains(key)) {
					// 新しいフレンドのみ
					listNewAchievement.Add(_dicAchievement[key]);
				}
			}

			if (listNewAchievement.Any()) {
				Debug.Log("Open new achievement");
				dialogMission.Open(listNewAchievement.First().friend_seq_num, () => { });
			}
		}

		// 送信先をクリア
		sendOpenID = string.Empty;
		// Clearing the target means a later check without a target falls back to scanning for new
		// friends.
		backdrop.Close(false);
	}
}
