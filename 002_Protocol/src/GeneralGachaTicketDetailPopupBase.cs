/*
 * Shows a gacha ticket's details in a popup and can switch to the gacha scene with that ticket.
 * OpenGachaTicketDetail loads the item info, fills in the name, thumbnail, description and owned
 * count, and pushes the popup. OnClickGacha then passes the stored item id to the scene change.
 * Open and Close both hide the HUD point displays, and the nav buttons either close the popup or
 * open the menu.
 */
using UnityEngine;

public class GeneralGachaTicketDetailPopupBase : PopupBase
{
    #region --- インスペクターパブリック値 ---

    [UnityEngine.Header("Widgets")]
    public PopupWindow window;                                          // 親となるウィンドウ.
    public UnityEngine.UI.Text gachaButtonText;

    [UnityEngine.Header("Extends")]
    public UnityEngine.Events.UnityEvent OnClickLeftButton;            // ボタンを押した際に拡張で呼び出されるイベント.
    public UnityEngine.Events.UnityEvent OnClickCenterButton;           // ボタンを押した際に拡張で呼び出されるイベント.
    public UnityEngine.Events.UnityEvent OnClickRightButton;            // ボタンを押した際に拡張で呼び出されるイベント.

    public bool isRoot;                                                 // フッターを非表示にするかどうか.
    public WidgetAccessor widgets;

    #endregion --- インスペクターパブリック値 ---

    /// <summary>
    /// アイテム情報.
    /// </summary>
    private PlayerData.ItemInfo itemInfo;

    /// <summary>
    /// 画面を表示.
    /// </summary>
    public virtual void Refresh()
    {
        this.blocksRaycasts = true;

        GeneralRoot.hud.UpsideButtons(true);
    }

    public override void Open()
    {
        base.Open();

        // HUD表示設定（ポイント消す）
        GeneralRoot.hud.UpsideButtons(true);
        GeneralRoot.hud.UpsidePoints(false, false, false, false);

        window.Open();
    }

    public override void Close(bool _quick = false)
    {
        base.Close(_quick);

        // HUD表示設定（ポイント消す）
        GeneralRoot.hud.UpsidePoints(false, false, false, false);

        window.Close(_quick);
    }

    public override void Closed() { }

    #region　--- ボタンイベント ---

    /// <summary>
    /// 左側のナビボタンリスナー
    /// </summary>
    public override void LeftButtonListener()
    {
        // パブから開いた場合は常に対象ポップは消していい
        GeneralRoot.popup.ClosePop();
    }

    /// <summary>
    /// 中央側のナビボタンリスナー
    /// </summary>
    public override void CenterButtonListener()
    {
    }

    /// <summary>
    /// 右側のナビボタンリスナー
    /// </summary>
    public override void RightButtonListener()
    {
        // メニューを開く
        GeneralRoot.popup.PushOpen("Menu");
    }

    #endregion　--- ボタンイベント ---

    /// <summary>
    /// アイテムの詳細を開く.
    /// </summary>
    public void OpenGachaTicketDetail(int _itemId)
    {
        // itemInfo is kept for OnClickGacha and stays null until this method runs.
        this.itemInfo = PlayerData.f_GetItemInfo(_itemId);

        this.widgets.SetText("Window/Panel/Widgets/Name", string.Format("{0}", this.itemInfo.name));

        var thumb = this.widgets.GetComponent<UIItemThumb>("Window/Panel/Widgets/UITextArea/UIItemThumb");
        thumb.id = _itemId;

        this.widgets.SetText("Window/Panel/Widgets/UITextArea/Explanation ", string.Format("{0}", ItemDB.f_GetLocalizeById(_itemId).text));
        this.widgets.SetText("Window/Panel/Widgets/UITextArea/ItemCount/Frame/Value", this.itemInfo.item_count.ToString());

        GeneralRoot.popup.PushOpen("GachaTicketDetail");
    }

    public void OnClickGacha()
    {
        // If no ticket has been opened, itemInfo is null and 0 is passed as the item id.
        SceneSequence.f_ChangeScene("Gacha", this.itemInfo != null ? this.itemInfo.item_id : 0);
    }
}
