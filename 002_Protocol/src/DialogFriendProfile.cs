/*
 * Shows a confirmation dialog for one or more users taken from one of three arrays: user profiles,
 * friends or friend requests. Each public Open overload forwards to the private Open, which stores
 * the texts, the two callbacks and the one array given, then fills the widgets and opens the
 * DialogBase. SetInfo collects the open user ids and, for exactly one user, fills a detailed
 * panel; for any other count it has the scroll view create that many elements. GetElementProfile
 * turns an index into a common ElementProfile whatever the source. When the dialog reports Closed,
 * the yes or no callback receives the collected ids, depending on whether OnClick_Yes ran.
 */
using UnityEngine;
using System.Linq;
using Extra.UI;

public class DialogFriendProfile : MonoBehaviour {
    //-----------------------------------------------------------------------
    // インスペクター
    //-----------------------------------------------------------------------
    public DialogBase dialog;

    public WidgetAccessor widgets;

    [Header("ListView")]
    public ItemScrollView scrollView;

	//-----------------------------------------------------------------------
	// メンバ変数
	//-----------------------------------------------------------------------
	private string title = string.Empty;
	private string message = string.Empty;
	System.Action<string[]> callbackYes = null;
	System.Action<string[]> callbackNo = null;
    GameData.UserProfileInfo[] profileInfos = null;
    PlayerData.FriendInfo[] friendInfos = null;
    PlayerData.FriendRequestInfo[] requestInfos = null;
    /// <summary>
    /// Rebuilt by SetInfo from whichever array is set. If all three arrays are null, it keeps the
    /// value from an earlier Open.
    /// </summary>
    string[] openIDs;
	/// <summary>
	/// Reset to false by every Open, so any close not started by OnClick_Yes routes to callbackNo.
	/// </summary>
	bool clickYes = false;

    //-----------------------------------------------------------------------
    // 定数
    //-----------------------------------------------------------------------
    public class ElementProfile {
        public string user_id;
        public int profile_id;
        public string name;
        public int level;
        public long lastTime;
    };

    //-----------------------------------------------------------------------
    // アクセサ
    //-----------------------------------------------------------------------
    string TextLastLoginFormatDays {
        get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeFormatDays"); }
    }

    string TextLastLoginFormatHours {
        get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeFormatHours"); }
    }

    string TextLastLoginFormatMinutes {
        get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeFormatMinutes"); }
    }

    string TextLastLoginFormatLongAgo {
        get { return LocalizeDB.f_GetLocalize("friend", "Element_TimeLongAgo"); }
    }

    //-----------------------------------------------------------------------
    // Public
    //-----------------------------------------------------------------------
    public ElementProfile GetElementProfile(int _idx) {
        // The arrays are checked in the same order SetInfo uses, so _idx indexes the same array
        // whose length SetInfo passed to the scroll view. An index past its length throws from the
        // array access.
        if (this.profileInfos != null) {
            var p = this.profileInfos[_idx];
            return new ElementProfile {
                user_id = p.open_user_id,
                name = p.user_name,
                profile_id = p.profile_character_id,
                level = p.user_level,
                lastTime = p.last_login_time
            };
        }
        if (this.friendInfos != null) {
            var f = this.friendInfos[_idx];
            return new ElementProfile {
                user_id = f.open_user_id,
                name = f.user_name,
                profile_id = f.profile_character_id,
                level = f.user_level,
                lastTime = f.last_login_time
            };
        }
        if (this.requestInfos != null) {
            var r = this.requestInfos[_idx];
            return new ElementProfile {
                user_id = r.open_user_id,
                name = r.user_name,
                profile_id = r.profile_character_id,
                level = r.user_level,
                lastTime = r.last_login_time
            };
        }

        // Reached only when no array is set; returns fixed placeholder values.
        return new ElementProfile {
            user_id = "unknown",
            name = "-----",
            profile_id = -1,
            level = 1,
            lastTime = -1L
        };
    }

    //-----------------------------------------------------------------------
	// インターフェース
	//-----------------------------------------------------------------------
    public void Open(string _title, string _message, GameData.UserProfileInfo[] _profiles,
        System.Action<string[]> _callbackYes, System.Action<string[]> _callbackNo
	) {
        this.Open( _title, _message, _callbackYes, _callbackNo, _profiles, null, null);
	}

    public void Open(string _title, string _message, PlayerData.FriendInfo[] _friends,
        System.Action<string[]> _callbackYes, System.Action<string[]> _callbackNo
	) {
        this.Open(_title, _message, _callbackYes, _callbackNo, null, _friends, null);
    }

    public void Open(string _title, string _message, PlayerData.FriendRequestInfo[] _requests,
        System.Action<string[]> _callbackYes, System.Action<string[]> _callbackNo
    ) {
        this.Open(_title, _message, _callbackYes, _callbackNo, null, null, _requests);
    }

	/// <summary>
	/// All three arrays are overwritten on every call. This keeps an array from a previous Open
	/// from winning the null checks in SetInfo and GetElementProfile.
	/// </summary>
	void Open(string _title, string _message,
        System.Action<string[]> _callbackYes, System.Action<string[]> _callbackNo,
        GameData.UserProfileInfo[] _profiles,
        PlayerData.FriendInfo[] _friends,
        PlayerData.FriendRequestInfo[] _requests
    ) {
		this.title = _title;
		this.message = _message;
		this.profileInfos = _profiles;
        this.friendInfos = _friends;
        this.requestInfos = _requests;
		this.callbackYes = _callbackYes;
		this.callbackNo = _callbackNo;
		this.clickYes = false;

		SetInfo();

		// SetInfo has already run, so the dialog opens with its texts and its element or list in
		// place.
		dialog.Open();
	}

	public void Close() {
		dialog.Close();
	}

	//-----------------------------------------------------------------------
	// コールバック
	//-----------------------------------------------------------------------
	public void Closed() {
		// The same openIDs array goes to either callback, so the receiver learns which users were
		// shown whichever way the dialog ended.
		if (this.clickYes) {
			this.callbackYes(this.openIDs);
		} else {
			this.callbackNo(this.openIDs);
		}
	}

	//-----------------------------------------------------------------------
	// ボタンイベント
	//-----------------------------------------------------------------------
	public void OnClick_Yes() {
		// The flag is set before Close because Closed reads it once the dialog finishes closing.
		this.clickYes = true;
		Close();
	}

	//-----------------------------------------------------------------------
	// 内部
	//-----------------------------------------------------------------------
	void SetInfo() {
		this.widgets.SetText("Title", this.title);
		this.widgets.SetText("Message", this.message);

        // cnt stays 0 when no array is set. That hides FriendElement, shows the List, and creates
        // zero elements.
        int cnt = 0;
        if (this.profileInfos != null) {
            cnt = this.profileInfos.Length;
            this.openIDs = this.profileInfos.Select(_p => _p.open_user_id).ToArray();

        } else if (this.friendInfos != null) {
            cnt = this.friendInfos.Length;
            this.openIDs = this.friendInfos.Select(_f => _f.open_user_id).ToArray();

        } else if (this.requestInfos != null) {
            cnt = this.requestInfos.Length;
            this.openIDs = this.requestInfos.Select(_r => _r.open_user_id).ToArray();
        }

        // Exactly one user gets the detailed FriendElement panel. Zero users, or two or more, use
        // the List instead.
        this.widgets.SetActive("FriendElement", cnt == 1);
        this.widgets.SetActive("List", cnt != 1);
        if (cnt == 1) {
            // Reading index 0 through GetElementProfile lets the single-user panel work for all
            // three sources.
            this.SetInfo(this.GetElementProfile(0));

        } else {
            this.scrollView.CreateElements(cnt);
        }
    }

    void SetInfo(ElementProfile _profile) {
        this.widgets.SetText("FriendElement/Panel/OpenID/Value", _profile.user_id);

		this.widgets.SetTamanekoThumb("FriendElement/Panel/UITamaNekoThumb", _profile.profile_id);

		this.widgets.SetText("FriendElement/Panel/Name", _profile.name);
		this.widgets.SetText("FriendElement/Panel/Level/Text", string.Format("Lv.{0}", _profile.level));
		this.widgets.ChangeImageList("FriendElement/Panel/Rank/Icon", PlayerDB.f_GetRankByLevel(_profile.level));

		var lastTime = PlayerData.f_ConvertDateTime(_profile.lastTime);
		var serverTime = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
		var span = serverTime - lastTime;

		var textLastLogin = string.Empty;
		// Thresholds run from coarsest to finest. Over 365 days shows the long-ago text, over 1
		// day shows whole days, and over 1 hour shows whole hours. For example, 30 hours gives
		// TotalDays 1.25 and shows 1 day, and 90 minutes shows 1 hour.
		if (span.TotalDays > 365) {
			textLastLogin = TextLastLoginFormatLongAgo;

		} else if (span.TotalDays > 1) {
			textLastLogin = string.Format(TextLastLoginFormatDays, (int)span.TotalDays);

		} else if (span.TotalHours > 1) {
			textLastLogin = string.Format(TextLastLoginFormatHours, (int)span.TotalHours);

		} else {
			// Minutes are clamped to at least 1. A login seconds ago, or a last-login time later
			// than server time (a negative span), shows 1 minute.
			textLastLogin = string.Format(TextLastLoginFormatMinutes, Mathf.Max((int)span.TotalMinutes, 1));
		}

		this.widgets.SetText("FriendElement/Panel/LastLogin/Value", textLastLogin);
	}
}
