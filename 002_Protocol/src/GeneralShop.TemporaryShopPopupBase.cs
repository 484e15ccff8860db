/*
 * Popup that lists the temporary shop's orders with a countdown, a reset entry point and a buy
 * entry point. Open and UpdateShopList call SetInfo, which asks GameData for the shop data through
 * a callback. CallbackTemporaryShopList then rebuilds the static _orderList from the tab-type-1
 * shop, sorts it, stores that tab's info and creates the scroll elements, whose rows read
 * _orderList by index. Update recomputes the remaining time every frame. The buy and reset
 * handlers first check whether the period has ended and close the popup if it has.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using System;
using Extra;
using Extra.UI;

public class GeneralTemporaryShopPopupBase : PopupBase
{
    [HeaderAttribute("Widgets")]
    public PopupWindow window;

    [HeaderAttribute("Extends")]
    public UnityEngine.Events.UnityEvent OnClickLeftButton;
    public UnityEngine.Events.UnityEvent OnClickCenterButton;
    public UnityEngine.Events.UnityEvent OnClickRightButton;
    public bool isRoot = false; // RootPopupの場合はtrue

    public WidgetAccessor widgets;
    public ItemScrollView temporaryShopScrollView;
    /// <summary>
    /// This list is shared through a static field with the row script and with OnBuyButton. Both
    /// index it by element index, so its order must not change without the rows being refreshed.
    /// </summary>
    public static List<GameData.TemporaryShopOrderData> _orderList = new List<GameData.TemporaryShopOrderData>();
    /// <summary>
    /// Update formats this text and UpdateStayTime and SetUI write it to the same label.
    /// </summary>
    string stayTime;
    /// <summary>
    /// This stays null until the first shop-list callback, and SetUI does nothing while it is null.
    /// </summary>
    private GameData.TemporaryShopInfo _info;

    /// <summary>
    /// POPUPを開く
    /// </summary>
    public override void Open()
    {
        base.Open();
        window.Open();
        GeneralRoot.hud.UpsidePoints(false, true, true, false);
        widgets.SetText("Title", LocalizeDB.f_GetLocalize("shop", "TemporaryShop_Title"));
        SetInfo();
        // SetInfo has already started the data request when an ended period closes the popup here.
        if (GameData.nextUpdateTimeTemporaryShop < PlayerData.f_ServerUnixTime())
        {
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeTitle"), LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeMessage"), null);
            GeneralRoot.popup.ClosePop();
        }
    }

    /// <summary>
    /// POPUPを閉じる
    /// </summary>
    /// <param name="_quick"></param>
    public override void Close(bool _quick = false)
    {
        base.Close(_quick);
        GeneralRoot.hud.UpsidePoints(false, false, false, false);
        window.Close(_quick);
    }

    /// <summary>
    /// 左のボタンが押されたとき
    /// </summary>
    public override void LeftButtonListener()
    {
        GeneralRoot.popup.ClosePop();
    }

    /// <summary>
    /// 真ん中のボタンが押されたとき
    /// </summary>
    public override void CenterButtonListener()
    {
    }

    /// <summary>
    /// 右のボタンが押されたとき
    /// </summary>
    public override void RightButtonListener()
    {
        GeneralRoot.popup.PushOpen("Menu");
    }

    /// <summary>
    /// Update関数
    /// </summary>
    protected override void Update()
    {
        base.Update();
        var t = GameData.nextUpdateTimeTemporaryShop - PlayerData.f_ServerUnixTime();
        // Once the time runs out the label keeps its last text, because nothing is formatted for
        // negative values.
        if (t >= 0)
        {
            // Total minutes and seconds are shown, for example 3725 s shows as 62 and 5.
            stayTime = string.Format(LocalizeDB.f_GetLocalize("shop", "TemporaryShop_StayTime"), t / 60, t % 60);
            UpdateStayTime();
        }
    }

    /// <summary>
    /// リフレッシュ
    /// </summary>
    public virtual void Refresh()
    {
        blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);
    }

    /// <summary>
    /// リセットボタンを押したとき
    /// </summary>
    public void OnResetButton()
    {
        if (GameData.nextUpdateTimeTemporaryShop < PlayerData.f_ServerUnixTime())
        {
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeTitle"), LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeMessage"), null);
            GeneralRoot.popup.ClosePop();
        }
        else if (GameData.GetTemporaryShopInfo(1).reset_count != 0)
        {
            GeneralRoot.shop.dialogTemporaryShopReset.OpenYesNo(_info.need_reset_jewel_count, _info.tab_type);
        }
        else
        {
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "List_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "List_ErrorResetCountMessage"), null);
        }
    }

    /// <summary>
    /// 購入ボタンを押したとき
    /// </summary>
    /// <param name="_element"></param>
    public void OnBuyButton(LayoutElementEco _element)
    {
        if (GameData.nextUpdateTimeTemporaryShop < PlayerData.f_ServerUnixTime())
        {
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeTitle"), LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeMessage"), null);
            GeneralRoot.popup.ClosePop();
        }
        else
        {
            // The element index points into the same sorted _orderList the row was drawn from, so
            // the dialog gets the order the player tapped.
            GeneralRoot.shop.dialogTemporaryShopBuy.Open(_orderList[_element.index]);
        }
    }

    /// <summary>
    /// データアップデート前のUIアップデート
    /// </summary>
    public void UpdateShopList()
    {
        SetInfo();
    }

    /// <summary>
    /// リフレッシュエレメント
    /// </summary>
    public void RefreshElements()
    {
        // After the period ends, the whole list is fetched again; otherwise the existing list is
        // only re-sorted and redrawn.
        if (GameData.nextUpdateTimeTemporaryShop < PlayerData.f_ServerUnixTime())
        {
            SetInfo();
        }
        else
        {
            // Lower buy_flg comes first, and within the same buy_flg the higher order_id comes
            // first. For example, (0,5), (1,9), (0,7) sorts to (0,7), (0,5), (1,9).
            _orderList.Sort((_c1, _c2) => _c1.buy_flg != _c2.buy_flg ? _c1.buy_flg - _c2.buy_flg : _c2.order_id - _c1.order_id);
            temporaryShopScrollView.layoutGroupItem.RefreshElements(false);
        }
    }

    /// <summary>
    /// 情報をセット
    /// </summary>
    private void SetInfo()
    {
        GameData.GetTemporaryShopList((_listShop) => CallbackTemporaryShopList(_listShop));
    }

    /// <summary>
    /// コールバックを返す
    /// </summary>
    /// <param name="_listShop"></param>
    private void CallbackTemporaryShopList(Dictionary<int, GameData.TemporaryShopInfo> _listShop)
    {

        // The list is cleared first so that orders from an earlier fetch do not remain.
        _orderList.Clear();
        // The loop expects the dictionary keys to run from 1 to Count, because the indexer throws
        // KeyNotFoundException for a missing key.
        for (int _tab = 1; _tab <= _listShop.Count(); _tab++)
        {

            // Only the shop with tab_type 1 contributes orders, and orders with item_id 0 are
            // dropped.
            if (_listShop[_tab].tab_type == 1)
            {
                foreach (GameData.TemporaryShopOrderData _order in _listShop[_tab].order_data)
                {
                    if (_order.item_id != 0)
                    {
                        _orderList.Add(_order);
                    }
                }
                _orderList.Sort((_c1, _c2) => _c1.buy_flg != _c2.buy_flg ? _c1.buy_flg - _c2.buy_flg : _c2.order_id - _c1.order_id);

                _info = GameData.GetTemporaryShopInfo(1);
                // The elements are created after sorting, so each row index matches the sorted
                // order.
                temporaryShopScrollView.CreateElements(_orderList.Count);
            }
        }

        SetUI();
    }

    /// <summary>
    /// UIのセット
    /// </summary>
    private void SetUI()
    {
        if (_info != null)
        {
            widgets.SetText("ShopChara/Fukidashi/Text", GameData.charaTextTemporaryShop);
            widgets.SetText("UITabWindow-Popup/Panel/Widgets/StayTime/Text", stayTime);
            // The button text shows the remaining reset_count against max_reset_count.
            widgets.SetText("UITabWindow-Popup/Panel/Widgets/Widgets-Tab1/Panel/ResetButton/Image/Text", string.Format(LocalizeDB.f_GetLocalize("shop", "List_ResetButton"), _info.reset_count, _info.max_reset_count));
            // The reset button is enabled only while reset_count is above zero.
            widgets.SetButton("UITabWindow-Popup/Panel/Widgets/Widgets-Tab1/Panel/ResetButton", _info.reset_count > 0 ? true : false);
            widgets.SetText("UITabWindow-Popup/Panel/Widgets/VipHelp/Image/Text", LocalizeDB.f_GetLocalize("shop", "List_VipHelpButton"));
        }
    }

    /// <summary>
    /// 時間更新
    /// </summary>
    private void UpdateStayTime()
    {
        widgets.SetText("UITabWindow-Popup/Panel/Widgets/StayTime/Text", stayTime);
    }
}
