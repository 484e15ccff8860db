/*
 * Drives one row of a friend or friend-request list, with its behavior chosen by elementType. The
 * scroll view calls OnRefreshItem with a row index. The matching Refresh method resolves an open
 * user id from UIFriendList or PopupMultiOperate, looks up the record in PlayerData, and passes
 * its fields to SetWidgets. The stored openID then drives the row's buttons: OnClick opens a
 * profile or passes the id to the multi-operate popup, and OK, NG and Cancel send single-item
 * responses through SceneFriend. openID holds the id from the most recent refresh, so every click
 * acts on the entry that refresh displayed.
 */
using UnityEngine;
using Extra.UI;

//===========================================================================
//! 友達一覧・リクエスト一覧のリストビュー用
//===========================================================================
public class RefreshElementFriend : MonoBehaviour {
    //-----------------------------------------------------------------------
    // 定数
    //-----------------------------------------------------------------------
    public enum ElementType {
        Friend,
        SendRequest,
        RecvRequest,
        RecvRequestMultiOperate,
    }

    //-----------------------------------------------------------------------
    // インスペクター
    //-----------------------------------------------------------------------
    public ElementType elementType;
    public SceneFriend sceneFriend;
    public UIFriendList uiFriendList;

    [Header("Widget")]
    public WidgetAccessor widgets;

    [Header("Popup")]
    public PopupMultiOperate popupMultiOperate;
    

    //-----------------------------------------------------------------------
    // メンバ変数
    //-----------------------------------------------------------------------
    string openID;

    //-----------------------------------------------------------------------
    // アクセサ
    //-----------------------------------------------------------------------
    string TextWarningBox {
        get { return LocalizeDB.f_GetLocalize("friend", "Element_WarningBox"); }
    }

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
    // unity event
    //-----------------------------------------------------------------------
    void Awake() {
        if (this.widgets == null) {
            // Falls back to a WidgetAccessor on the same object when none is assigned in the
            // inspector.
            this.widgets = this.transform.GetComponent<WidgetAccessor>();
        }
    }

    //-----------------------------------------------------------------------
    // ボタンイベント
    //-----------------------------------------------------------------------
    // リスト用
    public void OnRefreshItem(LayoutElementEco _element) {
        switch (this.elementType) {
            case ElementType.Friend:
                this.RefreshFriend(_element.index);
                break;

            case ElementType.RecvRequest:
                this.RefreshRecvRequest(_element.index);
                break;

            case ElementType.SendRequest:
                this.RefreshSendRequest(_element.index);
                break;

            case ElementType.RecvRequestMultiOperate:
                this.RefreshRecvRequestMultiOperate(_element.index);
                break;
        }
    }

    // Buttonイベント用
    public void OnClick() {
        // Friend rows open the friend profile, and sent or received request rows open the profile
        // for others. Multi-operate rows hand the id to the popup's selection.
        switch (this.elementType) {
            case ElementType.Friend:
                PopupProfileFriend.OpenProfileFriend(openID);
                break;
            case ElementType.SendRequest:
            case ElementType.RecvRequest:
                PopupProfileOthers.OpenProfileOthers(openID);
                break;
            case ElementType.RecvRequestMultiOperate:
                this.popupMultiOperate.ClickMultiSelect(openID);
                break;
        }
    }

    public void OnClick_OK() {
        // Each response wraps the row's single id in a one-element array. The NG and Cancel
        // handlers below do the same.
        this.sceneFriend.SendResponseOK(new string[] { openID });
    }

    public void OnClick_NG() {
        this.sceneFriend.SendResponseNG(new string[] { openID });
    }

    public void OnClick_Cancel() {
        this.sceneFriend.SendResponseCancel(new string[] { openID });
    }

    //-----------------------------------------------------------------------
    // 内部
    //-----------------------------------------------------------------------
    void RefreshFriend(int _idx) {
        openID = uiFriendList.GetFriendID(_idx);

        var friend = PlayerData.f_GetFriendInfo(openID);
        // A request time of -1 leaves the request date untouched. The BadgeBan widget is shown
        // only when unread_message_count is above zero.
        this.SetWidgets(friend.open_user_id, friend.profile_character_id, friend.user_name, friend.user_level, friend.isNyacode, friend.last_login_time, -1L,
            false, 0, friend.unread_message_count > 0);
        
    }

    void RefreshRecvRequest(int _idx) {
        openID = uiFriendList.GetRecvRequestID(_idx);
        
        var request = PlayerData.f_GetFriendRequestInfo(openID);
        // Because 1 is subtracted before the check for a value above 0 in SetWidgets, an
        // expire_time of 0 or 1 leaves the request date unset.
        this.SetWidgets(request.open_user_id, request.profile_character_id, request.user_name, request.user_level, request.isNyacode, request.last_login_time, request.expire_time - 1L);
    }
    
    void RefreshSendRequest(int _idx) {
        openID = uiFriendList.GetSendRequestID(_idx);

        var request = PlayerData.f_GetFriendRequestInfo(openID);
        this.SetWidgets(request.open_user_id, request.profile_character_id, request.user_name, request.user_level, request.isNyacode, request.last_login_time, request.expire_time - 1L);
    }

    void RefreshRecvRequestMultiOperate(int _idx) {
        this.openID = popupMultiOperate.GetRecvRequestID(_idx);
        
        var request = PlayerData.f_GetFriendRequestInfo(openID);
        var multiCount = popupMultiOperate.GetMultiCount(openID);
        // Unlike the single-row cases, expire_time is passed unchanged, and multi mode is enabled
        // with the count obtained from the popup.
        this.SetWidgets(request.open_user_id, request.profile_character_id, request.user_name, request.user_level, request.isNyacode, request.last_login_time, request.expire_time, true, multiCount);
    }

    void SetWidgets(string _openID, int _id, string _name, int _level, bool _nyacode, long _lastTime, long _requestTime = -1L,
        bool _multi = false, int _multiCount = 0, bool _badge = false
    ) {
        widgets.SetTamanekoThumb("UITamaNekoThumb", _id);
        widgets.SetText("Name", _name);
		widgets.SetText("Level/Text", string.Format("Lv.{0}", _level));
		widgets.ChangeImageList("Rank/Icon", PlayerDB.f_GetRankByLevel(_level));
        widgets.SetActive("Nyacode", _nyacode);
        this.widgets.SetActive("BadgeBan", _badge);

        var lastTime = PlayerData.f_ConvertDateTime(_lastTime);
        var serverTime = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
        var span = serverTime - lastTime;

        var textLastLogin = string.Empty;
        // Same thresholds as the profile dialog: over 365 days gives the long-ago text, over 1 day
        // whole days, over 1 hour whole hours, and otherwise minutes clamped to at least 1. A span
        // of 50 hours shows 2 days.
        if (span.TotalDays > 365) {
            textLastLogin = this.TextLastLoginFormatLongAgo;

        } else if (span.TotalDays > 1) {
            textLastLogin = string.Format(this.TextLastLoginFormatDays, (int)span.TotalDays);

        } else if (span.TotalHours > 1) {
            textLastLogin = string.Format(this.TextLastLoginFormatHours, (int)span.TotalHours);

        } else {
            textLastLogin = string.Format(this.TextLastLoginFormatMinutes, Mathf.Max((int)span.TotalMinutes, 1));
        }

        this.widgets.SetText("LastLogin/Value", textLastLogin);

        // Only a positive request time writes the date as year/month/day; otherwise
        // RequestTime/Value is left as it was.
        if (_requestTime > 0L) {
            var requestTime = PlayerData.f_ConvertDateTime(_requestTime);
            this.widgets.SetText("RequestTime/Value", requestTime.ToString("yyyy/MM/dd"));
        }

        // The single-action buttons are hidden whenever the row is in multi mode.
        this.widgets.SetActive("Button-OK", !_multi);
        this.widgets.SetActive("Button-NG", !_multi);
        this.widgets.SetActive("Button-Cancel", !_multi);

        // In multi mode the count decides the mask. A positive count shows the number on Selected,
        // a negative count shows the warning-box text, and zero hides the mask. A negative count
        // also sets the row's root button to ignore input.
        if (_multi) {
            this.widgets.SetActive("Mask", _multiCount != 0);
            this.widgets.SetActive("Mask/Selected", _multiCount != 0);
            if (_multiCount > 0) {
                this.widgets.SetText("Mask/Selected", _multiCount.ToString());
            } else {
				this.widgets.SetText("Mask/Selected", this.TextWarningBox);
            }

            this.widgets.SetButtonIgnore(string.Empty, _multiCount < 0);
        } else {
            // Outside multi mode the mask is hidden and the ignore setting is cleared, so
            // multi-mode state does not carry over to this row.
            this.widgets.SetActive("Mask", false);
            this.widgets.SetButtonIgnore(string.Empty, false);
        }
    }
}
