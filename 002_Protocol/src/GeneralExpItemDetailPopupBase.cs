/*
 * Backs the exp-item popup. It lists every player character as a row and keeps the chosen item's
 * id and remaining count in static fields, which the rows read and lower. Each row's uses are
 * collected per character serial until they are sent. Open registers the response handler and
 * clears the pending uses, Close clears them again, and Closed releases the handler. The left and
 * right nav buttons go through CheckRequestExpItem. That method sends the pending uses first and
 * navigates only after a successful reply, or navigates at once when nothing is pending.
 */
using UnityEngine;
using System;
using Extra.UI;
using System.Collections.Generic;
using System.Linq;

public class GeneralExpItemDetailPopupBase : PopupBase
{
    #region --- インスペクターパブリック値 ---

    [UnityEngine.Header("Widgets")]
    public PopupWindow window;                                          // 親となるウィンドウ.

    [UnityEngine.Header("Extends")]
    public UnityEngine.Events.UnityEvent OnClickLeftButton;             // ボタンを押した際に拡張で呼び出されるイベント.
    public UnityEngine.Events.UnityEvent OnClickCenterButton;           // ボタンを押した際に拡張で呼び出されるイベント.
    public UnityEngine.Events.UnityEvent OnClickRightButton;            // ボタンを押した際に拡張で呼び出されるイベント.

    public bool isRoot;                                                 // フッターを非表示にするかどうか.
    public LayoutElementEco element;
    public ItemScrollView itemScrollView;
    public GeneralExpItemDetailElementEco generalExpItemDetailElementEco;
    public WidgetAccessor widgets;

    #endregion --- インスペクターパブリック値 ---

    /// <summary>
    /// キャラクターリスト
    /// </summary>
    public List<PlayerData.CharacterInfo> listCharacter = new List<PlayerData.CharacterInfo>();

    /// <summary>
    /// ソートタイプ
    /// </summary>
    private UtilSort.CharacterSortType sortType;

    /// <summary>
    /// アイテムを使った回数
    /// </summary>
    private Dictionary<int, int> _dicUseItemCount = new Dictionary<int, int>();
    /// <summary>
    /// アイテムを使った回数
    /// </summary>
    public static Dictionary<int, ProtocolItem.UseItem> _dicUseItem = new Dictionary<int, ProtocolItem.UseItem>();

    /// <summary>
    /// アイテムが使い終わった時のコールバック
    /// </summary>
    private System.Action callbackUseItem;

    /// <summary>
    /// 開いているアイテムのID
    /// </summary>
    public static int itemID;

    /// <summary>
    /// アイテムの個数
    /// </summary>
    public static int itemCount = 0;




    public virtual void Refresh()
    {
        this.blocksRaycasts = true;

        GeneralRoot.hud.UpsideButtons(true);
    }

    public override void Open()
    {
        base.Open();

        // HUD表示設定（ポイント消さない）
        GeneralRoot.hud.UpsideButtons(true);
        GeneralRoot.hud.UpsidePoints(true, false, false, false);

        // The handler stays registered until Closed releases it. Replies that arrive while the
        // window is closing are ignored in RecvCallback_UseItem.
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_UseExpItem, RecvCallback_UseItem);

        // Pending uses from an earlier opening are dropped here, so rows neither preview them nor
        // send them.
        _dicUseItem.Clear();
        _dicUseItemCount.Clear();

        window.Open();
    }

    public override void Close(bool _quick = false)
    {
        base.Close(_quick);

        _dicUseItem.Clear();
        _dicUseItemCount.Clear();

        // HUD表示設定（ポイント消す）
        GeneralRoot.hud.UpsidePoints(false, false, false, false);

        window.Close(_quick);
    }

    public override void Closed()
    {
        NetworkManager.f_ReleaseCallback(ProtocolItem.MsgType_UseExpItem, RecvCallback_UseItem);
    }

    #region　--- ボタンイベント ---

    /// <summary>
    /// 左側のナビボタンリスナー
    /// </summary>
    public override void LeftButtonListener()
    {
        // Leaving by the left button sends any pending uses first, and the popup is closed only
        // from the success reply.
        CheckRequestExpItem(()
            =>
            {
                // パブから開いた場合は常に対象ポップは消していい
                GeneralRoot.popup.ClosePop();
            }, element);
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
        CheckRequestExpItem(() =>
        {
            // メニューを開く
            GeneralRoot.popup.PushOpen("Menu");
        }, element);
    }

    #endregion　--- ボタンイベント ---

    /// <summary>
    /// 戻る場合も一段階余計に戻ってしまったりしないか注意すること！
    /// </summary>
    public void CheckRequestExpItem(Action _callback, LayoutElementEco _element)
    {
        // When uses are pending, the callback is stored and runs only from RecvCallback_UseItem on
        // a successful reply. On failure, the popup closes instead and the callback does not run.
        if (_dicUseItem.Count > 0)
        {
            this.callbackUseItem = _callback;

            this.RequestUseItem(_element);
        }
        else
        {
            _callback();
        }
    }

    /// <summary>
    /// アイテムを使用リクエスト
    /// </summary>
    /// <param name="_element"></param>
    public void RequestUseItem(LayoutElementEco _element)
    {
        ProtocolItem.SendUseExpItem param = new ProtocolItem.SendUseExpItem();

        PlayerData.ItemInfo itemInfo = PlayerData.f_GetItemInfo(GeneralExpItemDetailPopupBase.itemID);
        int itemCount = PlayerData.f_GetItemCount(itemInfo.item_id);
        // An owned count above the remaining preview count means at least one item was used, for
        // example 10 owned and 7 left. Only then is the pending list attached, but the request is
        // sent in either case.
        if (itemCount > GeneralExpItemDetailPopupBase.itemCount)
        {
            param.SetUseItemList(_dicUseItem);
        }

        NetworkManager.f_Request(param);
    }

    /// <summary>
    /// コールバック(アイテム使う)
    /// </summary>
    /// <param name="_recv"></param>
    public void RecvCallback_UseItem(Protocol.NetworkRecvData _recv)
    {
        // ポップアップ自体が白くなるので、
        if (window.isClose || window.isClosed)
        {
            return;
        }

        ProtocolItem.RecvUseExpItem useItem = _recv as ProtocolItem.RecvUseExpItem;
        // On success the stored navigation callback runs. On failure a warning is logged and the
        // popup is closed.
        if (useItem.apiSuccess)
        {
            if (callbackUseItem != null)
            {
                callbackUseItem();
            }
        }
        else
        {
            Debug.LogWarning("use exp item error.");
            GeneralRoot.popup.ClosePop();
        }
    }

    /// <summary>
    /// キャラクターリストからシリアルを取得
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    public int GetCharacterSerial(int _index)
    {
        // An index past the end of the list returns -1 rather than throwing. Rows look up their
        // serial through this method on each refresh.
        if (_index < this.listCharacter.Count)
        {
            return this.listCharacter[_index].serial;
        }

        return -1;
    }

    /// <summary>
    /// お経験値アイテムの詳細を開く.
    /// </summary>
    public void OpenExpItem(int _itemId)
    {
        itemID = _itemId;

        // A new snapshot of the player's characters is taken on each opening. Rows index into it,
        // so it must be sorted before the elements are refreshed.
        this.listCharacter = new List<PlayerData.CharacterInfo>(PlayerData.dicCharacter.Values);

        PlayerData.ItemInfo itemInfo = PlayerData.f_GetItemInfo(itemID);

        var thumb = widgets.GetComponent<UIItemThumb>("UITextArea/UIItemThumb");
        thumb.id = itemID;
        this.widgets.SetText("Name", string.Format("{0}", itemInfo.name));
        // itemCount starts at the owned count and is lowered by each row use. RequestUseItem later
        // compares it with the owned count.
        itemCount = itemInfo.item_count;
        this.widgets.SetText("UITextArea/ItemCount/Frame/Value", itemCount.ToString());
        this.widgets.SetText("UITextArea/Explanation ", string.Format("{0}", ItemDB.f_GetLocalizeById(itemID).text));

        // Elements are created for every character before sorting and refreshing, so row index i
        // shows listCharacter[i] in sorted order.
        this.itemScrollView.CreateElements(this.listCharacter.Count());
 
        this.SortList();

        //--- UIの更新処理開始 ---
        this.itemScrollView.layoutGroupItem.RefreshElements(false);
        //--- UIの更新処理終了 ---

        GeneralRoot.popup.PushOpen("ExpItemDetail");
    }

    /// <summary>
    /// ソートボタン.
    /// </summary>
    public void OnClickSort()
    {
        // Moves the sort type through 0 to 5 and wraps around; for example, 5 becomes (5 + 1 + 6)
        // % 6 = 0. The list is then re-sorted and the rows are redrawn.
        this.sortType = (UtilSort.CharacterSortType)(((int)this.sortType + 1 + 6) % 6);

        this.SortList();
        //--- ソートの種類を更新処理開始 ---
        this.SetSortButtonText();
        //--- ソートの種類を更新処理終了 ---

        this.itemScrollView.layoutGroupItem.RefreshElements(false);
    }

    /// <summary>
    /// Counts uses per character serial (not per row index, which a sort re-orders) and stores
    /// them by character serial.
    /// </summary>
    public void AddDic(LayoutElementEco element)
    {
        int value = 0;
        // value ends as the running total for this serial; for example, the third use on one
        // character gives 3.
        int serial = GetCharacterSerial(element.index);
        if (this._dicUseItemCount.ContainsKey(serial))
        {
            value = this._dicUseItemCount[serial] + 1;
            this._dicUseItemCount[serial] = value;
        }
        else
        {
            value = this._dicUseItemCount[serial] = 1;
            this._dicUseItemCount[serial] = value;
        }
        // The pending entry for the serial is replaced with the new total and the popup's current
        // item id, so each character has at most one entry.
        GeneralExpItemDetailPopupBase._dicUseItem[GetCharacterSerial(element.index)] = new ProtocolItem.UseItem()
        {
            character_seq_num = GetCharacterSerial(element.index),
            item_id = GeneralExpItemDetailPopupBase.itemID,
            item_count = value
        };
    }

    /// <summary>
    /// リストのソート.
    /// </summary>
    private void SortList()
    {
        UtilSort.SortCharacter(listCharacter, sortType);
    }

    /// <summary>
    /// ソートの種類を設定する.
    /// </summary>
    private void SetSortButtonText()
    {
        widgets.SetText("UITabWindow-Popup/Panel/Widgets/Widgets-Tab3/SortButton/Image/Text", UtilSort.GetCharacterSortName(sortType));
    }

}
