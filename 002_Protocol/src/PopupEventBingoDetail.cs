/*
 * Opens the bingo detail popup through the popup stack and, on each open, loads the web page keyed
 * by the stored event ID. The left and right buttons both close the web view before going back or
 * to the menu.
 */
using UnityEngine;

public class PopupEventBingoDetail : PopupBase {

    [Header("Widgets")]
    //タイトル
    public PopupWindow window;

    //イベントID
    private int eventID = -1;

	//BINGO詳細を開く
	public void OpenBingoDetail(int _eventID, bool _isDispose)
    {
        // Open reads eventID, so it is stored before the popup is pushed.
        this.eventID = _eventID;

        if (_isDispose)
            GeneralRoot.popup.PushOpenDispose("EventBingoDetail");
        else
            GeneralRoot.popup.PushOpen("EventBingoDetail");
    }

    //==============================

    //開く
    public override void Open() {
        base.Open();

        window.Open();

        GeneralRoot.web.f_OpenWebByKey(string.Format("BingoEvent_{0}", eventID), null);
    }

    //閉じる
    public override void Close(bool _quick = false) {
        base.Close(_quick);
        window.Close(_quick);
    }

    //左ボタン（外部参照）
    public override void LeftButtonListener() {
        GeneralRoot.web.f_CloseWeb();
        GeneralRoot.popup.ClosePop();
    }

    //中央ボタン
    public override void CenterButtonListener() {

    }

    //右ボタン（外部参照）
    public override void RightButtonListener() {
        GeneralRoot.web.f_CloseWeb();
        GeneralRoot.popup.PushOpen("Menu");
    }
}
