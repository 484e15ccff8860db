using UnityEngine;
using System.Collections.Generic;
using Extra.UI;
using System.Linq;

//===========================================================================
//! フレンドリクエストの一括処理
//===========================================================================
public class PopupMultiOperate : PopupBase {
    //-----------------------------------------------------------------------
    // 定数
    //-----------------------------------------------------------------------
    public enum OperateMode {
        /// <summary>
        /// Values are also used as the index of the header message object.
        /// </summary>
        MultiOperateOK,
        MultiOperateNG,
        MultiOperateCancel,
    };

    //-----------------------------------------------------------------------
    // インスペクター
    //-----------------------------------------------------------------------
    public SceneFriend sceneFriend;
    [Header("Widgets")]
    public PopupWindow window;
    public WidgetAccessor widgets;
    [Header("ListView")]
    public ItemScrollView scrollView;

    //-----------------------------------------------------------------------
    // メンバ変数
    //-----------------------------------------------------------------------
    OperateMode mode;
    List<string> listRequest;   // リクエストのopenIDs
    List<string> listMultiSelect = new List<string>();  // 選択している生徒のopenIDs

    int maxMultiSelect = 0;
    bool sendRequest;

	//-----------------------------------------------------------------------
	// インターフェース
	//-----------------------------------------------------------------------
	public static void OpenMultiSelect(OperateMode _mode) {
        // Mode is set before PushOpen so SetInfo in Open reads the new mode.
        var popup = (PopupMultiOperate)GeneralRoot.popup.Find("FriendMultiOperate");
        if (popup != null) {
            popup.mode = _mode;
            GeneralRoot.popup.PushOpen("FriendMultiOperate");
        }
    }

    // 受信リクエストのopenID (RefreshElementFriend参照用)
    public string GetRecvRequestID(int _index) {
        // Negative indexes are not checked.
        if (this.listRequest.Count > _index) {
            return this.listRequest[_index];
        }
        return null;
    }

    // 選択中の順番
    public int GetMultiCount(string _openID) {
        // Order of selection is returned 1-based, so 0 can mean unselected.
        if (this.listMultiSelect.Contains(_openID)) {
            return this.listMultiSelect.IndexOf(_openID) + 1;
        }

        // Selected rows keep their number even when the limit is reached; only unselected ones get
        // -1.
        if (this.listMultiSelect.Count >= this.maxMultiSelect) {
            return -1;  // 全選択不可
        }

        return 0;       // 未選択
    }

    // 選択していたら外す、していなかったら追加
    public void ClickMultiSelect(string _openID) {
        // No limit is checked here; rows at -1 are made non-clickable instead.
        if (this.listMultiSelect.Contains(_openID)) {
            this.listMultiSelect.Remove(_openID);

        } else {
            this.listMultiSelect.Add(_openID);
        }

        this.scrollView.RefreshElements();
    }

	//-----------------------------------------------------------------------
	// virtual override
	//-----------------------------------------------------------------------
	public override void Open() {
        base.Open();

        // Selection is cleared on every opening, so nothing carries over.
        this.listMultiSelect.Clear();
        this.sendRequest = false;

        SetInfo();

        window.Open();

        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_Expand, new NetworkManager.RecvCallback(this.RecvCallback_FriendExpand));
    }

    public override void Close(bool _quick = false) {
        base.Close(_quick);
        window.Close(_quick);

        NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_Expand, new NetworkManager.RecvCallback(this.RecvCallback_FriendExpand));
    }

    public override void Closed() {
        // The batch is sent only after the close finishes, and only when the center button closed
        // it.
        if (this.sendRequest) {
            this.MultiOperation();
        }
    }

    //-----------------------------------------------------------------------
    // ボタンイベント
    //-----------------------------------------------------------------------
    public override void LeftButtonListener() {
        this.sendRequest = false;
        GeneralRoot.popup.ClosePop();
    }

    public override void CenterButtonListener() {
        this.sendRequest = true;
        GeneralRoot.popup.ClosePop();
    }

    //-----------------------------------------------------------------------
    // コールバック
    //-----------------------------------------------------------------------
    void RecvCallback_FriendExpand(Protocol.NetworkRecvData _recv) {
        // Ignored while closing or closed, so a late reply does not rebuild the list.
        if (this.window.isClose || this.window.isClosed) {
            return;
        }

        var recv = _recv as ProtocolFriend.RecvFriendExpand;
        if (recv.apiSuccess) {
            this.SetInfo();
        }
    }

    //-----------------------------------------------------------------------
    // 内部
    //-----------------------------------------------------------------------
    void SetInfo() {
        if (this.mode == OperateMode.MultiOperateOK || this.mode == OperateMode.MultiOperateNG) {
			// Accept and refuse act on received requests; cancel acts on sent requests.
			this.listRequest = PlayerData.dicFriendRequest.Values.Where(_r => !_r.isSend).Select(_r => _r.open_user_id).ToList();
		} else {
			this.listRequest = PlayerData.dicFriendRequest.Values.Where(_r =>  _r.isSend).Select(_r => _r.open_user_id).ToList();
		}

        // 現在友達申請出来る数
        var cntFriend = PlayerData.dicFriend.Count +
            PlayerData.dicFriendRequest.Values.Where(_r => _r.isSend).Count();

		// ヘッダ部
		this.widgets.SetText("Top/FriendBox/Objects/Counter", string.Format("{0}/{1}", cntFriend, PlayerData.other.max_friend_count));
        this.widgets.ChangeObjectList("Top/Message", (int)this.mode);

        this.widgets.SetActive("Top/Counter", this.mode == OperateMode.MultiOperateOK);
		if (this.mode == OperateMode.MultiOperateOK) {
			// The cap is the friend limit shown in the header; a full or over-full list gives 0 or
			// less, blocking all picks.
			this.maxMultiSelect = PlayerData.other.max_friend_count - cntFriend;
			this.widgets.SetText("Top/Counter", string.Format("あと{0}人選べます", this.maxMultiSelect));
			this.widgets.SetText("Title", "まとめていいよ");

		} else {
            // Refuse and cancel can select every listed request.
            this.maxMultiSelect = this.listRequest.Count;
            this.widgets.SetText("Title", "まとめてダメ");
        }

        this.scrollView.CreateElements(this.listRequest.Count);
    }

    void MultiOperation() {
        switch (this.mode) {
            case OperateMode.MultiOperateOK:
                // The order sent is the order of selection.
                this.sceneFriend.SendResponseOK(this.listMultiSelect.ToArray());
                break;

            case OperateMode.MultiOperateNG:
                this.sceneFriend.SendResponseNG(this.listMultiSelect.ToArray());
                break;

            case OperateMode.MultiOperateCancel:
                this.sceneFriend.SendResponseCancel(this.listMultiSelect.ToArray());
                break;
        }
    }
}
