/*
 * Lets the player type another user's ID, look up that profile, and offer to send a friend
 * request. CenterButtonListener normalizes the input through CheckSearchID and asks GameData for
 * the profile. The result either opens DialogFriendProfile with that single profile or shows the
 * Warning widget. Confirming the dialog sends the request through SceneFriend. While the popup is
 * open, a network callback clears the input when a friend-request response reports HTTP success.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class PopupFriendSearch : PopupBase {
    //-----------------------------------------------------------------------
    // インスペクター
    //-----------------------------------------------------------------------
    public SceneFriend sceneFriend;
    [Header("Widgets")]
    public PopupWindow window;
    public WidgetAccessor widgets;
    [Header("Dialog")]
    public DialogFriendProfile dialogProfile;

	//-----------------------------------------------------------------------
	// アクセサ
	//-----------------------------------------------------------------------
	string TextSearchSuccessTitle {
		get { return LocalizeDB.f_GetLocalize("friend", "Search_SuccessTitle"); }
	}

	string TextSearchSuccessMessage {
		get { return LocalizeDB.f_GetLocalize("friend", "Search_SuccessMessage"); }
	}

    //-----------------------------------------------------------------------
    // virtual override
    //-----------------------------------------------------------------------
    public override void Open() {
        base.Open();

        this.SetInfo();
        window.Open();

        // A fresh delegate for the same instance method compares equal to this one. Close relies
        // on that when it releases the registration made here on each Open.
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendRequest,
            new NetworkManager.RecvCallback(this.RecvCallback_FriendRequest));
    }

    public override void Close(bool _quick = false) {
        base.Close(_quick);
        window.Close(_quick);

        NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendRequest,
            new NetworkManager.RecvCallback(this.RecvCallback_FriendRequest));
    }

    //-----------------------------------------------------------------------
    // ボタンイベント
    //-----------------------------------------------------------------------
    public override void LeftButtonListener() {
        GeneralRoot.popup.ClosePop();
    }

    public override void CenterButtonListener() {
		InputField input = widgets.GetComponent<InputField>("Input");
		var openID = this.CheckSearchID(input.text);
		// An empty result from CheckSearchID skips the lookup entirely, so blank input shows no
		// warning.
		if (string.IsNullOrEmpty(openID) == false) {
			GameData.GetUserProfileInfo(openID, this.CallbackUserProfile, false);
		}
    }

    public override void RightButtonListener() {
        GeneralRoot.popup.PushOpen("Menu");
    }

    //-----------------------------------------------------------------------
    // コールバック
    //-----------------------------------------------------------------------
    void RecvCallback_FriendRequest(Protocol.NetworkRecvData _recv) {
        var recv = _recv as ProtocolFriend.RecvFriendRequest;
        // Only a successful response clears the input; a failed one leaves the typed ID in place.
        if (recv.httpSuccess) {
            InputField input = widgets.GetComponent<InputField>("Input");
            input.text = string.Empty;
        }
    }

    //-----------------------------------------------------------------------
    // 内部
    //-----------------------------------------------------------------------
    void SetInfo() {
        this.widgets.SetText("MyUserID", PlayerData.player.player_id);
        InputField input = widgets.GetComponent<InputField>("Input");
        input.text = string.Empty;
        this.widgets.SetActive("Warning", false);
    }

    void CallbackUserProfile(GameData.UserProfileInfo _info) {
        if (_info != null) {
            this.dialogProfile.Open(this.TextSearchSuccessTitle, this.TextSearchSuccessMessage, 
                new GameData.UserProfileInfo[] { _info }, 
                this.CallbackYes, this.CallbackNo);
            // Hides any warning left over from an earlier failed search.
            this.widgets.SetActive("Warning", false);
        } else {
            this.widgets.SetActive("Warning", true);
        }
    }

    void CallbackYes(string[] _openIDs) {
        // The dialog was opened with exactly one profile, so one id is expected; any other count
        // sends nothing.
        if (_openIDs.Length == 1) {
            this.sceneFriend.SendRequestFriend(_openIDs[0]);
        }
    }

    void CallbackNo(string[] _openIDs) {
    }

    //-----------------------------------------------------------------------
    // ※仮確認
    //-----------------------------------------------------------------------
    string CheckSearchID(string _input) {
        if (string.IsNullOrEmpty(_input)) {
            return string.Empty;
        }

        // For example, " ab123 " becomes "AB123", and since it has no hyphen one is inserted after
        // the first character, giving "A-B123". Input that already contains a hyphen is only
        // trimmed and upper-cased.
        string id = _input.Trim().ToUpper();
        // Whitespace-only input trims to empty and is rejected like null. This check also keeps
        // Insert(1, ...) from running on an empty string, where index 1 is out of range.
        if (id.Length == 0) {
            return string.Empty;
        }
        if (!id.Contains("-")) {
			id = id.Insert(1, "-");
        }

        return id;
    }
}
