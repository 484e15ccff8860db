/*
 * Popup that shows another player's profile by ID and lets the viewer send a like or a friend
 * request. OpenProfileOthers stores the ID and pushes the popup. Open then requests the profile
 * and registers the two network callbacks, which Closed releases. The window opens only once
 * Callback_ProfileInfo has the result, showing either the profile or an error view. Both reply
 * callbacks ignore replies once the window is closing or closed. The friend reply is also ignored
 * unless this popup sent a request.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// おともデータを表示するポップアップ.
/// </summary>
public class PopupProfileOthers : PopupBase
{
	[Header("Widgets")]
	public PopupWindow window;

	public WidgetAccessor widgets;

	public GameObjectList objList;

	[Header("Dialog")]
	public DialogMessage dialogMessageOK;

	// ポップアップ呼び出し元から変数を受け取る.
	private string profileID;

	// おともデータ.
	private GameData.UserProfileInfo profile;

	// プロフィール情報を取得した後の処理.
	private System.Action callbackAvatar;

	/// <summary>
	/// 3D model of the profile character under the avatar canvas. SetProfile replaces it on each
	/// call and Close destroys it.
	/// </summary>
	private CharacterModel charaModel;
    
    /// <summary>
    /// Set when this popup sends a friend request, so RecvCallback_FriendRequest shows a result
    /// only after one was sent from here.
    /// </summary>
    private bool sendRequest;

	////////////////////////////////////////////////
	// テキストローカライズ用.

	private string TextRequestTitle  				{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestTitle"); } }
	private string TextRequestErrorMine  			{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorMine"); } }
	private string TextRequestErrorFriend  			{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorFriend"); } }
	private string TextRequestErrorSend  			{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorSend"); } }
	private string TextRequestErrorRecv  			{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestErrorSend"); } }
	private string TextRequestResultTitle  			{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultTitle"); } }
	private string TextRequestResultSuccess  		{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultSuccess"); } }
	private string TextRequestResultFriend  		{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultFriend"); } }
	private string TextRequestResultFriendSP  		{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultFriendSP"); } }
	private string TextRequestResultErrorBox  		{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorBox"); } }
	private string TextRequestResultErrorCode  		{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorCode"); } }
	private string TextRequestResultErrorOther  	{ get { return LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorOther"); } }

	////////////////////////////////////////////////
	// GeneralPopup.

	/// <summary>
	/// ポップアップを開く.
	/// </summary>
	public static void OpenProfileOthers(string _openID)
	{
		// Does nothing if no popup is registered under that name, so the ID is not stored either.
		PopupProfileOthers popup = (PopupProfileOthers)GeneralRoot.popup.Find("ProfileOthers");
		if(popup != null)
		{
			// おともIDをセットする.
			popup.profileID = _openID;

			GeneralRoot.popup.PushOpen("ProfileOthers");
		}
	}

	public override void Open()
	{
		base.Open();
				
		// While loading, only the first point display is shown and the header buttons stay hidden
		// until the profile reply arrives.
		GeneralRoot.hud.UpsidePoints(true, false, false, false);
		GeneralRoot.hud.UpsideButtons(false);

		// The profile is requested asynchronously, and the window stays closed until
		// Callback_ProfileInfo runs.
		GameData.GetUserProfileInfo(profileID, Callback_ProfileInfo, false);

		// Callbacks are registered on every Open and released in Closed, so each open pairs with
		// one release.
		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_SendGoodNyan, RecvCallback_GoodNyan);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendRequest, RecvCallback_FriendRequest);
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		GeneralRoot.hud.UpsidePointsDefault();

		// ウインドウを閉じる.
		window.Close(_quick);

		// The character model is destroyed here, as soon as closing starts, rather than in Closed.
		if (charaModel != null)
		{
			Destroy(charaModel.gameObject);
			charaModel = null;
		}
	}

	public override void Closed()
	{
		NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_SendGoodNyan, RecvCallback_GoodNyan);
        NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendRequest, RecvCallback_FriendRequest);
    }

	////////////////////////////////////////////////
	// クリックイベント.

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}

	public void OnClick_Good()
	{
		// The request is sent only when the profile allows a like. The count and button state
		// change later, in RecvCallback_GoodNyan.
		if(profile.isEnableGood)
		{
			// いいねをリクエストする.
			NetworkManager.f_Request(new ProtocolPlayer.SendGoodNyan(profile.open_user_id));
		}
	}

	public void OnClick_InviteFriend()
	{
		// Checks against the player's own friend data before any request. Only an OK result
		// reaches the server; each other listed outcome opens an error dialog instead.
		var check = PlayerData.f_CheckRequestFriend(profile.open_user_id);
		switch(check)
		{
		case PlayerData.FriendRequestCheck.OK:
            // Marks that a reply to this popup's request is expected, so
            // RecvCallback_FriendRequest will show it.
            sendRequest = true;
            NetworkManager.f_Request(new ProtocolFriend.SendFriendRequest(profile.open_user_id));
			break;
		case PlayerData.FriendRequestCheck.Mine:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorMine);
			break;
		case PlayerData.FriendRequestCheck.FriendSP:
		case PlayerData.FriendRequestCheck.Friend:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorFriend);
			break;
		case PlayerData.FriendRequestCheck.SendRequestSP:
		case PlayerData.FriendRequestCheck.SendRequest:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorSend);
			break;
		case PlayerData.FriendRequestCheck.RecvRequestSP:
		case PlayerData.FriendRequestCheck.RecvRequest:
			dialogMessageOK.OpenOk(TextRequestTitle, TextRequestErrorRecv);
			break;
		}
	}

	////////////////////////////////////////////////
	// UI連携処理.

	/// <summary>
	/// いいねリクエストの送信を受け取る.
	/// </summary>
	/// <param name="_recv">Recv.</param>
	private void RecvCallback_GoodNyan(Protocol.NetworkRecvData _recv)
	{
		// ポップアップウインドウが閉じる状態だったら抜ける.
		if(window.isClose || window.isClosed) return;

		// The count updates only when both the API call and its result succeed; otherwise nothing
		// changes on screen.
		var recv = _recv as ProtocolPlayer.RecvGoodNyan;
		if(recv.apiSuccess && recv.result)
		{
			UpdateGoodNyan(recv.good_count);
		}
	}
    
    private void RecvCallback_FriendRequest(Protocol.NetworkRecvData _recv)
	{
		if(window.isClose || window.isClosed) return;
        // Replies that arrive before this popup has sent a request are ignored.
        if(!sendRequest) return;

        var recv = _recv as ProtocolFriend.RecvFriendRequest;
		// An HTTP failure shows the generic error. Result codes not listed below show no dialog.
		if(recv.httpSuccess)
		{
			switch(recv.result)
			{
			case ProtocolFriend.RequestResult.Success:
                dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultSuccess);
				break;
			case ProtocolFriend.RequestResult.BecomeFriend:
                dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultFriend);
				break;
			case ProtocolFriend.RequestResult.BecomeSpecialFriend:
			case ProtocolFriend.RequestResult.UpdateSpecialFriend:
                dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultFriendSP);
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
		}
		else
		{
			dialogMessageOK.OpenOk(TextRequestResultTitle, TextRequestResultErrorOther);
		}
	}

	/// <summary>
	/// おともデータを受け取る.
	/// </summary>
	/// <param name="_profile">おともデータ.</param>
	private void Callback_ProfileInfo(GameData.UserProfileInfo _profile)
	{
		// A null profile switches to the error view, but the window is opened in both cases.
		if(_profile != null)
		{
			// おともデータを保存.
			profile = _profile;

			// 表示.
			SetProfile();
		}
		else
		{
			// エラー表示に切り替え.
			LoadError();
		}
		
		// ウインドウを開く.
		window.Open();
		
		// The header buttons come back only after the reply, undoing the hide in Open.
		GeneralRoot.hud.UpsideButtons(true);
	}

	/// <summary>
	/// おともデータをウインドウに表示.
	/// </summary>
	private void SetProfile()
	{
		// 表示を切り替える.
		objList.Change("Info");

		////////////////////////////////////////////////
		// 情報.

		// プレイヤーの名前.
		widgets.SetText("BaseInfo/Name", profile.user_name);

		// プレイヤーID.
		widgets.SetText("BaseInfo/ID", string.Format("ID:{0}", profile.open_user_id));

		// キャラクター画像.
		var objCharacter = widgets.GetGameObject("Avatar/TamanekoModel/CanvasLayerSpace"); 
		// Drops any model from an earlier profile so only one stays attached to the avatar space.
		if(charaModel != null)
		{
			Destroy(charaModel.gameObject);
			charaModel = null;
		}
		charaModel = CharacterModel.NewByCharaID(
			profile.profile_character_id,
			objCharacter.transform,
			Vector3.zero,
			new Vector3(2.5f, 2.5f, 2.5f),
			true,//collider
			string.Empty
		);

		// プレイヤーレベル.
		widgets.SetText("PlayerInfo/OtherInfo1/LevelInfo/Level/Text", string.Format("Lv.{0}", profile.user_level));

		// プレイヤーランク.
		widgets.ChangeImageList("PlayerInfo/OtherInfo1/LevelInfo/Rank/Icon", PlayerDB.f_GetRankByLevel(profile.user_level));

		////////////////////////////////////////////////
		// 統計.

		// 到達ステージ.
		string stageName;
		int stageIndex;
		// The reached stage gives the area name and a stage icon index from 1 to 6, or -1.
		GetStageNameAndIndex(profile.reached_stage_id, out stageName, out stageIndex);
		widgets.SetText("PlayerInfo/OtherInfo1/AreaInfo/Name", stageName);
		widgets.SetImageValue("PlayerInfo/OtherInfo1/AreaInfo/Name/Preferred/IconStage", stageIndex);

		// ハイスコア(通常ランキング).
		SetScore("Total", profile.high_score, profile.high_score_stage_id);

		// ハイスコア(デイリーランキング).
		// ランキング情報のプレイヤーリストから該当プレイヤーの情報を取り出す.
		var sortData = PlayerData.GetDailyRankingData.rankingData.Where(_d => _d.open_user_id == profileID).FirstOrDefault();
		// Uses the daily ranking entry for this profile ID when it is higher than the profile's
		// own daily score. For example, a ranking score of 5200 against a profile score of 5000
		// shows 5200 with the ranking's stage. A tie or a missing entry uses the profile values.
		if(sortData != null && sortData.score > profile.daily_high_score)
		{
			// ランキング情報からプレイヤーデータの方が更新が早い場合、
			// ランキング情報から読み込み.
			SetScore("Daily", sortData.score, PlayerData.GetDailyRankingData.stage_id);
		}
		else
		{
			// プレイヤーデータからハイスコア情報を呼び出す.
			SetScore("Daily", profile.daily_high_score, profile.daily_high_score_stage_id);
		}

		// いいねカウントの表示.
		widgets.SetText("Good/Count/Score/Text", string.Format("<Color=red>{0:#,0}</Color>", profile.good_count));
		// The "already liked" mark and the ignore flag on the like button both follow
		// isEnableGood, so they always agree.
		widgets.SetActive("Good/Already", !profile.isEnableGood);
		ButtonEx btnEx = widgets.GetComponent<ButtonEx>("Good/GoodButton");
		btnEx.ignore = !profile.isEnableGood;
	}

    /// <summary>
    /// スコア情報を表示.
    /// </summary>
    /// <param name="_type">Type.</param>
    /// <param name="_score">スコア.</param>
    /// <param name="_stageID">ステージID.</param>
    private void SetScore(string _type, int _score, int _stageID)
	{
		// _type picks the Total or Daily subtree, so both scores share one layout. A score of 0 or
		// less shows the NoPlay view and skips the texts below.
		string basePath = string.Format("HighScore/{0}/", _type);

		// スコアによって表示を切り替える.
		widgets.ChangeObjectList(basePath + "Score", _score > 0 ? "Play" : "NoPlay");

		// スコアを表示する場合は値を取得して表示するテキストを更新する.
		if(_score > 0)
		{
			// The score uses thousands separators, e.g. 12345 becomes 12,345.
			widgets.SetText(basePath + "Score/Play/Stage", GetStageName(_stageID));
			widgets.SetText(basePath + "Score/Play/Score/Text", string.Format("<Color=red>{0:#,0}</Color> 点", _score));
		}
	}

	/// <summary>
	/// ニャいいねを表示を更新.
	/// </summary>
	/// <param name="_good">ニャいいね数.</param>
	private void UpdateGoodNyan(int _good)
	{
		// いいね数を更新.
		widgets.SetText("Good/Count/Score/Text", string.Format("<Color=red>{0:#,0}</Color>", _good));
		// After a successful like, the button is disabled without rechecking the profile, and the
		// count shown comes from the reply.
		widgets.SetActive("Good/Already", true );
		ButtonEx btnEx = widgets.GetComponent<ButtonEx>("Good/GoodButton");
		btnEx.ignore = true;
		
		AudioManager.f_PlaySE("MarunekoGet", 1.0f);
	}

	/// <summary>
	/// 読込に失敗した場合の表示.
	/// </summary>
	private void LoadError()
	{
		// エラー表示に切り替え.
		objList.Change("Error");
	}

	/// <summary>
	/// ステージ名を取得する.
	/// </summary>
	/// <returns>ステージ名.</returns>
	/// <param name="_stage_id">ステージID.</param>
	private string GetStageName(int _stage_id)
	{
		var loc = TourDB.f_GetStageLocalizeDataByStageID(_stage_id);
		// Unknown stage IDs give an empty name.
		return loc != null ? loc.GetLocalizeName() : string.Empty;
	}

	/// <summary>
	/// エリア名とステージ番号を取得する.
	/// </summary>
	/// <param name="_stage_id">ステージID</param>
	/// <param name="_stageName">エリア名(out)</param>
	/// <param name="_index">ステージ番号(範囲外は-1)</param>
	private void GetStageNameAndIndex(int _stage_id, out string _stageName, out int _index)
	{
		var stage = TourDB.f_GetStageDataByStageID(_stage_id);
		// The area ID is the stage ID integer-divided by 1000, e.g. 3004 gives area 3.
		var area = TourDB.f_GetAreaLocalizeDataByAreaID(_stage_id / 1000);
		_stageName = area != null ? area.GetLocalizeName() : string.Empty;
		// Only stage numbers 1 to 6 are kept; anything else, e.g. 0 or 7, or a stage not in the
		// table, becomes -1.
		_index = (stage == null || stage.stage_num < 1 || stage.stage_num > 6) ? -1 : stage.stage_num;
	}
}
