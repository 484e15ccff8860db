/*
 * Shows another user's profile, chosen by open id, with an info area and a message tab for
 * chatting with that friend. OpenProfileFriend stores the id and pushes the popup; Open looks up
 * friendInfo and asks GameData for the profile, and Callback_ProfileInfo either fills the widgets
 * and starts the message polling coroutine or shows the error view. Polling asks for the message
 * box every 10 seconds while the message tab is active and every 60 otherwise, with requestMessage
 * keeping one request in flight, and new messages are appended as prefab instances. The same
 * coroutine checks the input focus and slides the tab panel up or down. Handlers for good, message
 * send and friend removal are registered in Open and released in Closed, while Close destroys the
 * model and messages and stops polling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class PopupProfileFriend : PopupBase
{
	/// <summary>
	/// Poll intervals in seconds, picked by whether the message tab is active.
	/// </summary>
	private const int PollingTimeActive = 10;
	private const int PollingTimeInActive = 60;

	public GameObjectList objList;

	public GameObject objectMessageContent;
	public GameObject prefabSend;
	public GameObject prefabRecv;
	public InputField inputMessage;

	public PositionTween tabTween;
	public GameObject objectAvatar;

	[Header("Widgets")]
	public PopupWindow window;

	public WidgetAccessor widgets;

	[Header("Dialogs")]
	public DialogBackdrop backdrop;

	public DialogMessage dialogMessageYesNo;

	/// <summary>
	/// Set by OpenProfileFriend before the popup opens; used to find friendInfo and to match this
	/// user in the ranking lists.
	/// </summary>
	private string profileID;

	private PlayerData.FriendInfo friendInfo;

	private GameData.UserProfileInfo profile;

	private System.Action callbackAvatar;

	private CharacterModel charaModel;

	private PlayerData.FriendMessageBox messageBox;

	/// <summary>
	/// True while a message-box request is waiting for its reply; UpdateFriendMessage sends no
	/// second one meanwhile.
	/// </summary>
	private bool requestMessage;

	private bool activeMessageTab;

	private bool showKeyboard;

	/// <summary>
	/// Time.fixedTime after which CheckPolling asks again; Close sets float.MaxValue so no poll
	/// fires.
	/// </summary>
	private float pollingTime = -1f;

	/// <summary>
	/// Keeps the unread badge off for the first message load after the profile arrives.
	/// </summary>
	private bool firstRequest = true;

	/// <summary>
	/// Earliest Time.fixedTime for the next focus check: 2 seconds after the profile loads, then
	/// every 0.5 seconds.
	/// </summary>
	private float keyboardTime = -1f;

	/// <summary>
	/// One element per message already built, in listMessage order; its count tells
	/// SetElementMessage where new messages start.
	/// </summary>
	private List<RefreshElementMessage> listElementMessage = new List<RefreshElementMessage>();
	
	private string TextIDFormat
	{
		get { return LocalizeDB.f_GetLocalize("friend", "Profile_IDFormat"); }
	}

	private string TextGoodFormat
	{
		get { return LocalizeDB.f_GetLocalize("friend", "Profile_GoodFormat"); }
	}

	private string TextScoreFormat
	{
		get { return LocalizeDB.f_GetLocalize("friend", "Profile_ScoreFormat"); }
	}

	private string TextRemoveTitle
	{
		get { return LocalizeDB.f_GetLocalize("friend", "Profile_RemoveTitle"); }
	}

	private string TextRemoveMessage
	{
		get { return LocalizeDB.f_GetLocalize("friend", "Profile_RemoveMessage"); }
	}

	//--------------------------------------------------
	// External Functions
	//--------------------------------------------------

	public static void OpenProfileFriend(string _openID)
	{
		PopupProfileFriend popup = ((PopupProfileFriend)GeneralRoot.popup.Find("ProfileFriend"));
		if (popup != null)
		{
			popup.profileID = _openID;
			GeneralRoot.popup.PushOpen("ProfileFriend");
		}
	}

	//--------------------------------------------------
	// Life Cycle
	//--------------------------------------------------

	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints(true, false, false, false);
		// HUD buttons stay hidden until Callback_ProfileInfo, which runs on success and failure
		// alike, shows them.
		GeneralRoot.hud.UpsideButtons(false);

		// Null when the id is not in the friend data, which Callback_ProfileInfo treats as a load
		// error.
		friendInfo = PlayerData.f_GetFriendInfo(profileID);
		GameData.GetUserProfileInfo(profileID, Callback_ProfileInfo, false);

		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_SendGoodNyan, RecvCallback_GoodNyan);
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_MessageShoot, RecvCallback_MessageShoot);
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_Remove, RecvCallback_RemoveFriend);

		// Puts the tab panel back in its lowered position for each open.
		InitKeyboardPosition();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		GeneralRoot.hud.UpsidePointsDefault();

		window.Close(_quick);

		if (charaModel != null)
		{
			GameObject.Destroy(charaModel.gameObject);
			charaModel = null;
		}

		messageBox = null;
		ClearElementMessage();

		// The string form matches StartCoroutine("CoroutinePolling"), which is needed to stop it
		// by name.
		StopCoroutine("CoroutinePolling");
		pollingTime = float.MaxValue;
		keyboardTime = float.MaxValue;
	}

	public override void Closed()
	{
		NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_SendGoodNyan, RecvCallback_GoodNyan);
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_MessageShoot, RecvCallback_MessageShoot);
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_Remove, RecvCallback_RemoveFriend);
	}

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}

	//--------------------------------------------------
	// UI Action
	//--------------------------------------------------

	public void OnClick_Good()
	{
		// Good can be sent only once; after that isEnableGood is false and the click does nothing.
		if (profile.isEnableGood == false)
		{
			return;
		}

		NetworkManager.f_Request(new ProtocolPlayer.SendGoodNyan(profile.open_user_id));
	}

	public void OnClick_ShootMessage()
	{
		ShootFriendMessage();
	}

	public void OnClick_RemoveFriend()
	{
		// On yes, the backdrop blocks input and removal is requested for this friend's seq num;
		// RecvCallback_RemoveFriend closes the backdrop and, on success, the popup.
		dialogMessageYesNo.OpenYesNo(TextRemoveTitle, TextRemoveMessage, () =>
		{
			backdrop.Open(false);
			NetworkManager.f_Request(new ProtocolFriend.SendFriendRemove(new int[] { friendInfo.friend_seq_num }));
		}
		, null);
	}

	public void OnValueChanged_MessageTab(bool _active)
	{
		activeMessageTab = _active;
		// Any change of the tab toggle hides the unread badge.
		widgets.SetActive("Tab/Panel/TabFrame/TabButton-2/BadgeBan", false);
	}

	public void OnEndEdit_InputMessage(string _text)
	{
		// Ending the edit always lowers the tab panel.
		MoveKeyboardPosition(false);
	}

	public void OnValueChange_InputMessage(string _text)
	{
		// The filtered text is written back only when it differs; writing it raises this handler
		// again, which then finds no change and stops.
		string text = GeneralRoot.profile.CheckInputString(_text);

		if (_text.Equals(text) == false)
		{
			InputField field = widgets.GetComponent<InputField>("Tab/Panel/Widgets/Widgets-Tab2/Message/InputMessage/Input");
			field.text = text;
		}
	}

	//--------------------------------------------------
	// Callbacks
	//--------------------------------------------------
	private void RecvCallback_GoodNyan(Protocol.NetworkRecvData _recv)
	{
		if (window.isClose || window.isClosed)
		{
			return;
		}

		ProtocolPlayer.RecvGoodNyan recvData = _recv as ProtocolPlayer.RecvGoodNyan;
		
		// The count is updated only when both the call and its result succeed.
		if (recvData.apiSuccess && recvData.result)
		{
			UpdateGoodNyan(recvData.good_count);
		}
	}

	private void RecvCallback_MessageShoot(Protocol.NetworkRecvData _recv)
	{
		if (window.isClose || window.isClosed)
		{
			return;
		}

		ProtocolFriend.RecvFriendMessageShoot recvData = _recv as ProtocolFriend.RecvFriendMessageShoot;

		if (recvData.apiSuccess)
		{
			// Sending a message reloads the box at once, which also restarts the poll timer.
			UpdateFriendMessage();
		}
	}

	private void RecvCallback_RemoveFriend(Protocol.NetworkRecvData _recv)
	{
		if (window.isClose || window.isClosed)
		{
			return;
		}

		// The backdrop opened by OnClick_RemoveFriend closes before the success check, so a failed
		// removal also frees the screen.
		backdrop.Close(false);

		ProtocolFriend.RecvFriendRemove recvData = _recv as ProtocolFriend.RecvFriendRemove;

		if (recvData.apiSuccess)
		{
			GeneralRoot.popup.ClosePop();
		}
	}

	//--------------------------------------------------
	// Private functions
	//--------------------------------------------------
	private void Callback_ProfileInfo(GameData.UserProfileInfo _profile)
	{
		// Both the profile and the friend entry are needed; a missing one shows the error view
		// instead.
		if (_profile != null && friendInfo != null)
		{
			profile = _profile;

			SetProfile();

			// The first message load shows no badge, and focus checks wait 2 seconds before
			// starting.
			firstRequest = true;
			keyboardTime = UnityEngine.Time.fixedTime + 2f;
			UpdateFriendMessage();
			StartCoroutine("CoroutinePolling");
		}
		else
		{
			LoadError();
		}

		// The window opens on both paths, so the error view is shown too.
		window.Open();

		GeneralRoot.hud.UpsideButtons(true);
	}

	private void Callback_FriendMessage(PlayerData.FriendMessageBox _messageBox)
	{
		// Cleared before any check, so a rejected or late reply still lets the next poll send.
		requestMessage = false;
		// A failed request (no box), a reply that comes after Close, or one for the friend shown
		// before the popup reopened, builds nothing.
		if (_messageBox == null || window.isClose || window.isClosed || friendInfo == null || _messageBox.friend_seq_num != friendInfo.friend_seq_num)
		{
			return;
		}
		messageBox = _messageBox;

		SetElementMessage();

		firstRequest = false;
	}

	private void SetProfile()
	{
		objList.Change("Info");

		widgets.SetText("BaseInfo/Name", profile.user_name);
		widgets.SetText("BaseInfo/ID", string.Format("ID:{0}", profile.open_user_id));
		widgets.SetActive("BaseInfo/Nyacode", friendInfo != null && friendInfo.isNyacode);
		
		var canvasGO = widgets.GetGameObject("Avatar/TamanekoModel/CanvasLayerSpace");

		if (charaModel != null)
		{
			GameObject.Destroy(charaModel.gameObject);
			charaModel = null;
		}

		charaModel = CharacterModel.NewByCharaID(
			profile.profile_character_id,
			canvasGO.transform,
			Vector3.zero,
			new Vector3(2.5f, 2.5f, 2.5f),
			true,
			string.Empty
			);
		
		//ユーザーレベル
		widgets.SetImageValue("PlayerInfo/LevelInfo/Level/Value", profile.user_level);

		//ユーザーランク
		widgets.ChangeImageList("PlayerInfo/LevelInfo/Rank/Icon", PlayerDB.f_GetRankByLevel(profile.user_level));

		//現在踏破ステージ
		string stageName;
		int stageIndex;
		// The stage name comes from the area that the reached stage belongs to.
		GetStageNameAndIndex(profile.reached_stage_id, out stageName, out stageIndex);
		widgets.SetText("PlayerInfo/AreaInfo/Name", stageName);
		widgets.SetImageValue("PlayerInfo/AreaInfo/Name/Preferred/IconStage", stageIndex);

		//総合ハイスコア
		SetScore("Total", profile.high_score, profile.high_score_stage_id);

		//週間ハイスコア
		var weekly = PlayerData.GetWeeklyRankingData.rankingData.Where((_w) => { return _w.open_user_id == profileID; }).FirstOrDefault();

		if (weekly == null || weekly.score <= profile.weekly_high_score)
		{
			SetScore("Weekly", profile.weekly_high_score, profile.weekly_high_score_stage_id);
		}
		else
		{
			SetScore("Weekly", weekly.score, weekly.stage_id);
		}

		//日間ハイスコア
		var daily = PlayerData.GetDailyRankingData.rankingData.Where((_d) => { return _d.open_user_id == profileID; }).FirstOrDefault();

		if (daily == null || daily.score <= profile.daily_high_score)
		{
			SetScore("Daily", profile.daily_high_score, profile.daily_high_score_stage_id);
		}
		else
		{
			// Daily ranking entries use the stage id of the whole daily ranking rather than one
			// per entry.
			SetScore("Daily", daily.score, PlayerData.GetDailyRankingData.stage_id);
		}

		//いいの数
		widgets.SetText("Good/Count/Score/Text", string.Format("<Color=red>{0:#,0}</Color>", profile.good_count));

		//GOODボタン
		widgets.SetActive("Good/Already", !profile.isEnableGood);

		ButtonEx button = widgets.GetComponent<ButtonEx>("Good/GoodButton");
		// A good already sent makes the button ignore clicks.
		button.ignore = !profile.isEnableGood;

		//Message
		InputField field = widgets.GetComponent<InputField>("Tab/Panel/Widgets/Widgets-Tab2/Message/InputMessage/Input");
		field.text = string.Empty;

		//バッヂ
		widgets.SetActive("Tab/Panel/TabFrame/TabButton-2/BadgeBan", friendInfo.unread_message_count > 0 && activeMessageTab == false);
	}

	private void SetScore(string _type, int _score, int _stageID)
	{
		// For "Total" the path is "Tab/Panel/Widgets/Widgets-Tab1/HighScore/Total/".
		string path = string.Format("Tab/Panel/Widgets/Widgets-Tab1/HighScore/{0}/", _type);
		widgets.ChangeObjectList(path + "Score", _score > 0 ? "Play" : "NoPlay");

		if (_score > 0)
		{
			widgets.SetText(path + "Score/Play/Stage", GetStageName(_stageID));
			widgets.SetText(path + "Score/Play/Score/Text", string.Format("<Color=red>{0:#,0}</Color> 点", _score));
		}
	}

	private void UpdateGoodNyan(int _good)
	{
		widgets.SetText("Good/Count/Score/Text", string.Format("<Color=red>{0:#,0}</Color>", _good));
		// After a successful good, the button locks the same way SetProfile does when it was
		// already sent.
		widgets.SetActive("Good/Already", true);
		
		ButtonEx button = widgets.GetComponent<ButtonEx>("Good/GoodButton");
		button.ignore = true;

		AudioManager.f_PlaySE("MarunekoGet", 1f);
	}
	
	private void SetElementMessage()
	{
		if (messageBox == null)
		{
			ClearElementMessage();
			return;
		}

		//メッセージに変化がなければ処理しない
		if (messageBox.listMessage.Count == listElementMessage.Count)
		{
			return;
		}

		ScrollRect scrollRect = widgets.GetComponent<ScrollRect>("Tab/Panel/Widgets/Widgets-Tab2/Message/History/ScrollRect");

		Vector2 position = scrollRect.normalizedPosition;

		RectTransform rect = (RectTransform)objectMessageContent.transform;

		float height = 0;

		// With nothing built yet the height starts from 0 instead of the 266 that
		// ClearElementMessage sets.
		if (listElementMessage.Count > 0)
		{
			height = rect.sizeDelta.y;
		}

		for (int i = listElementMessage.Count; i < messageBox.listMessage.Count; ++i)
		{
			height += GetMessagePrefab(messageBox.listMessage[i]);
			// Each message adds its own height plus 20 of spacing.
			height += 20;
		}

		rect.sizeDelta = new Vector2(0, height);

		//ポジションが０の場合は一番下まで自動でスクロールさせる
		if (position == Vector2.zero)
		{
			scrollRect.normalizedPosition = Vector2.zero;
		}

		//最初のリクエスト以外、Messageタブを開いていない場合はバッジを表示する
		if (firstRequest == false && activeMessageTab == false)
		{
			widgets.SetActive("Tab/Panel/TabFrame/TabButton-2/BadgeBan", true);
		}
	}
	
	private void ClearElementMessage()
	{
		for (int i = 0; i < listElementMessage.Count; ++i)
		{
			// Destroy takes effect later in the frame, so detaching first takes the element out of
			// the content right away.
			listElementMessage[i].transform.SetParent(null);
			GameObject.Destroy(listElementMessage[i].gameObject);
		}

		listElementMessage.Clear();
		((RectTransform)objectMessageContent.transform).sizeDelta = new Vector2(0, 266);
	}
	
	private float GetMessagePrefab(PlayerData.FriendMessage _message)
	{
		GameObject go;

		if (_message.isSend)
		{
			go = GameObject.Instantiate(prefabSend);
		}
		else
		{
			go = GameObject.Instantiate(prefabRecv);
		}

		go.name = string.Format("Message.{0}", _message.message_seq_num);
		// The message takes the content's layer so it renders with the rest of the list.
		go.layer = objectMessageContent.layer;

		go.transform.SetParent(objectMessageContent.transform);
		go.transform.localScale = Vector3.one;
		go.SetActive(true);

		RefreshElementMessage message = go.GetComponent<RefreshElementMessage>();
		listElementMessage.Add(message);
		// SetFriendMessage returns the element's height, which SetElementMessage adds to the
		// content size.
		return message.SetFriendMessage(_message.message, _message.send_time);
	}
	
	private void LoadError()
	{
		objList.Change("Error");
	}

	private string GetStageName(int _stage_id)
	{
		TourDB.StageLocalize stage = TourDB.f_GetStageLocalizeDataByStageID(_stage_id);
		return (stage != null) ? stage.GetLocalizeName() : string.Empty;
	}

	private void GetStageNameAndIndex(int _stage_id, out string _stageName, out int _index)
	{
		TourDB.Stage stageData = TourDB.f_GetStageDataByStageID(_stage_id);
		// The area id is the stage id divided by 1000 with integer division, so stage 3005 looks
		// up area 3.
		TourDB.AreaLocalize areaData = TourDB.f_GetAreaLocalizeDataByAreaID(_stage_id / 1000);

		_stageName = (areaData != null) ? areaData.GetLocalizeName() : string.Empty;

		// A stage not in the table, or a stage number outside 1 to 6, gives an index of -1.
		if (stageData == null || stageData.stage_num < 1 || stageData.stage_num > 6)
		{
			_index = -1;
		}
		else
		{
			_index = stageData.stage_num;
		}
	}

	//--------------------------------------------------
	// フレンドメッセージ
	//--------------------------------------------------
	private void ShootFriendMessage()
	{
		InputField field = widgets.GetComponent<InputField>("Tab/Panel/Widgets/Widgets-Tab2/Message/InputMessage/Input");

		// Surrounding spaces are removed, and a blank message is not sent.
		string message = field.text.Trim();

		if (string.IsNullOrEmpty(message))
		{
			return;
		}

		// Sent in the background; RecvCallback_MessageShoot reloads the box when the reply
		// arrives.
		NetworkManager.f_RequestBackground(new ProtocolFriend.SendFriendMessageShoot(friendInfo.friend_seq_num, message));

		// The input is cleared as soon as the request goes out, without waiting for the reply.
		field.text = string.Empty;
	}

	//--------------------------------------------------
	// Polling
	//--------------------------------------------------

	private IEnumerator CoroutinePolling()
	{
		while (true)
		{
			// Every 0.1 seconds both the poll timer and the keyboard focus are checked; Close
			// stops the loop.
			yield return new WaitForSeconds(0.1f);
			CheckPolling();
			CheckKeyboard();
		}
	}

	private void CheckPolling()
	{
		if (pollingTime < Time.fixedTime)
		{
			UpdateFriendMessage();
		}
	}

	private void UpdateFriendMessage()
	{
		// The next poll time is pushed back before the in-flight check, so a skipped call also
		// waits a full interval.
		pollingTime = Time.fixedTime + (activeMessageTab ? PollingTimeActive : PollingTimeInActive);

		if (requestMessage)
		{
			Debug.Log("wait callback...");
			return;
		}

		requestMessage = true;

		PlayerData.f_RequestMessageBox(friendInfo.friend_seq_num, Callback_FriendMessage);
	}

	//--------------------------------------------------
	// Keyboard
	//--------------------------------------------------

	private void CheckKeyboard()
	{
		if (activeMessageTab)
		{
			// Focus is checked at most every 0.5 seconds and only on the message tab.
			if (keyboardTime < Time.fixedTime)
			{
				keyboardTime = Time.fixedTime + 0.5f;

				if (inputMessage.isFocused != showKeyboard)
				{
					MoveKeyboardPosition(inputMessage.isFocused);
				}
			}
		}
	}

	private void MoveKeyboardPosition(bool _show)
	{
		// No change of state means no tween is replayed.
		if (showKeyboard == _show)
		{
			return;
		}

		if (_show)
		{
			// -499 is the lowered position and -94 the raised one; the avatar is hidden while the
			// panel is raised.
			tabTween.from = new Vector2(0f, -499f);
			tabTween.to = new Vector2(0f, -94f);
		}
		else
		{
			tabTween.from = new Vector2(0f, -94f);
			tabTween.to = new Vector2(0f, -499f);
		}

		tabTween.Play();
		objectAvatar.SetActive(!_show);

		showKeyboard = _show;
	}

	private void InitKeyboardPosition()
	{
		// Stops any running tween and snaps the panel to the lowered position with the avatar
		// shown.
		tabTween.Stop();
		objectAvatar.SetActive(true);
		((RectTransform)tabTween.gameObject.transform).anchoredPosition = new Vector2(0f, -499f);
	}
}
