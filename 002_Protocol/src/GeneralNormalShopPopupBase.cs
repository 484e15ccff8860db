/*
 * Runs the normal-shop popup with two tabs, one for coin and jewel orders and one for medal
 * orders, and owns the shared order lists their rows read. Open sets up the HUD and calls SetInfo,
 * which hides the window and asks GameData for the shop list. CallbackNormalShopList then rebuilds
 * listTab1 and listTab2 and sizes both scroll views, and SetUI fills the reset buttons and shows
 * the window again. OnTab, OnReset and OnBuy each run CheckUpdateTime first and stop once the
 * shop's update time has passed. After a purchase, RefreshElements either re-sorts the lists in
 * place or reloads everything.
 */
using Extra;
using Extra.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GeneralNormalShopPopupBase : PopupBase
{
    [Header("Widgets")]
    public new PopupWindow window;

    [Header("Extends")]
    public UnityEvent OnClickLeftButton;

    public UnityEvent OnClickCenterButton;

    public UnityEvent OnClickRightButton;

    public bool isRoot;

    /// <summary>
    /// Static, so row components such as GeneralNormalShopMedalElementEco can index them directly;
    /// CallbackNormalShopList refills them with orders whose item_id is non-zero.
    /// </summary>
    public static List<GameData.NormalShopOrderData> listTab1 = new List<GameData.NormalShopOrderData>();

    public static List<GameData.NormalShopOrderData> listTab2 = new List<GameData.NormalShopOrderData>();

    public WidgetAccessor widgets;

    public ItemScrollView coinDiaScrollView;

    public ItemScrollView medalScrollView;

    public UnityEngine.UI.Toggle coinDiaToggle;

    public UnityEngine.UI.Text coinDiaText;

    public UnityEngine.UI.Toggle medalToggle;

    public UnityEngine.UI.Text medalText;

    public override void Open()
    {
        base.Open();
        this.window.Open();
        GeneralRoot.hud.UpsideButtons(true);
        this.widgets.SetText("Title", LocalizeDB.f_GetLocalize("shop", "NormalShop_Title"));
        this.coinDiaText.text = LocalizeDB.f_GetLocalize("shop", "NormalShop_TabCoinDia");
        this.medalText.text = LocalizeDB.f_GetLocalize("shop", "NormalShop_TabMedal");
        // Which HUD points are shown depends on the active tab; OnTab applies the same two setups
        // when the tab changes.
        if (this.coinDiaToggle.isOn)
        {
            GeneralRoot.hud.UpsidePoints(false, true, true, false);
            GeneralRoot.hud.InteractablePoints(false, true, true, true);
        }
        else
        {
            GeneralRoot.hud.UpsidePoints(false, false, true, false);
            GeneralRoot.hud.InteractablePoints(false, true, true, true);
        }
        // Runs last; the window stays hidden until the shop list arrives and SetUI shows it.
        this.SetInfo();
    }

    public override void Close(bool _quick = false)
    {
        base.Close(_quick);
        GeneralRoot.hud.UpsidePoints(false, false, false, false);
        this.window.Close(_quick);
    }

    public override void LeftButtonListener()
    {
        GeneralRoot.popup.ClosePop();
    }

    public override void CenterButtonListener()
    {
    }

    public override void RightButtonListener()
    {
        GeneralRoot.popup.PushOpen("Menu");
    }

    public virtual void Refresh()
    {
        this.blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);
    }

    public void OnTab(int _tabType)
    {
        if (!this.CheckUpdateTime())
        {
            if (_tabType == 1)
            {
                GeneralRoot.hud.UpsidePoints(false, true, true, false);
                GeneralRoot.hud.InteractablePoints(false, true, true, true);
            }
            else
            {
                GeneralRoot.hud.UpsidePoints(false, false, true, false);
                GeneralRoot.hud.InteractablePoints(false, true, true, true);
            }
        }
    }

    public void OnReset(int _tabType)
    {
        if (!this.CheckUpdateTime())
        {
            // A tab with no resets left gets an error message instead of the reset dialog; SetUI
            // likewise enables the reset button only while reset_count is above 0.
            if (GameData.GetNormalShopInfo(_tabType).reset_count != 0)
            {
                GeneralRoot.shop.dialogNormalShopReset.OpenYesNo(GameData.GetNormalShopInfo(_tabType).need_reset_jewel_count, _tabType);
            }
            else
            {
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "List_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "List_ErrorResetCountMessage"), null);
            }
        }
    }

    public void OnBuy(GameData.NormalShopOrderData _orderData)
    {
        if (!this.CheckUpdateTime())
        {
            // An order already bought (buy_flg 1) is refused here with a message instead of
            // opening the buy dialog.
            if (_orderData.buy_flg == 1)
            {
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "List_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "List_ErrorIsBoughtMessage"), null);
            }
            else
            {
                GeneralRoot.shop.dialogNormalShopBuy.Open(_orderData);
            }
        }
    }

    /// <summary>
    /// Returns true only when both GameData times are equal and that time is earlier than the
    /// server clock; it then shows the refresh message and requests new boost info. Callers treat
    /// true as a reason to stop. When the two times differ it returns false without checking the
    /// clock.
    /// </summary>
    public bool CheckUpdateTime()
    {
        if (GameData.dateLineTimeNormalShop != GameData.nextUpdateTimeNormalShop)
        {
            return false;
        }
        bool num = GameData.nextUpdateTimeNormalShop < PlayerData.f_ServerUnixTime();
        if (num)
        {
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "List_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "List_ErrorRefreshMessage"), null);
            GameData.UpdateShopBoostInfo();
        }
        return num;
    }

    public void UpdateShopList()
    {
        this.SetInfo();
    }

    public void RefreshElements()
    {
        // Once the update time has passed, the whole list is fetched again rather than re-sorting
        // old data.
        if (GameData.nextUpdateTimeNormalShop < PlayerData.f_ServerUnixTime())
        {
            this.SetInfo();
            return;
        }
        // Orders by buy_flg ascending, so unbought (0) rows come before bought (1), then by
        // order_id descending, e.g. 2005 before 2001; the subtraction only supplies the sign the
        // sort needs.
        listTab1.Sort((Comparison<GameData.NormalShopOrderData>)((GameData.NormalShopOrderData _c1, GameData.NormalShopOrderData _c2) => 
            _c1.buy_flg != _c2.buy_flg ? _c1.buy_flg - _c2.buy_flg : _c2.order_id - _c1.order_id));
        listTab2.Sort((Comparison<GameData.NormalShopOrderData>)((GameData.NormalShopOrderData _c1, GameData.NormalShopOrderData _c2) =>
            _c1.buy_flg != _c2.buy_flg ? _c1.buy_flg - _c2.buy_flg : _c2.order_id - _c1.order_id));
        // Rows read their orders by index, so refreshing after the sort shows them in the new
        // order.
        this.coinDiaScrollView.layoutGroupItem.RefreshElements(false);
        this.medalScrollView.layoutGroupItem.RefreshElements(false);
        // Only the medal count is rewritten here, because a purchase may have changed it.
        this.widgets.SetText("Window/UITabWindow-Popup/Panel/Widgets/Widgets-Tab2/Medal/Count", $"{PlayerData.player.medal}");
    }

    private void SetInfo()
    {
        // The window stays hidden until SetUI shows it at the end of CallbackNormalShopList.
        this.widgets.SetActive("Window", false);
        GameData.GetNormalShopList(new GameData.RecvShopData(this.CallbackNormalShopList));
        GameData.UpdateShopBoostInfo();
    }

    private void CallbackNormalShopList(Dictionary<int, GameData.NormalShopInfo> _listShop)
    {
        listTab1.Clear();
        listTab2.Clear();
        // Entries are read by key from 1 up to Count, so the keys must run from 1 without gaps, or
        // the lookup throws KeyNotFoundException.
        for (int i = 1; i <= _listShop.Count(); i++)
        {
            // tab_type 1 goes to listTab1 and the coin and jewel view; every other tab_type goes
            // to listTab2 and the medal view. If several entries share a tab, its list keeps
            // growing and its view is recreated with the larger count.
            if (_listShop[i].tab_type == 1)
            {
                foreach (GameData.NormalShopOrderData order_datum in _listShop[i].order_data)
                {
                    if (order_datum.item_id != 0)
                    {
                        listTab1.Add(order_datum);
                    }
                }
                listTab1.Sort((Comparison<GameData.NormalShopOrderData>)((GameData.NormalShopOrderData _c1, GameData.NormalShopOrderData _c2) => 
                    _c1.buy_flg != _c2.buy_flg ? _c1.buy_flg - _c2.buy_flg : _c2.order_id - _c1.order_id));
                this.coinDiaScrollView.CreateElements(listTab1.Count);
                continue;
            }
            foreach (GameData.NormalShopOrderData order_datum2 in _listShop[i].order_data)
            {
                if (order_datum2.item_id != 0)
                {
                    listTab2.Add(order_datum2);
                }
            }
            listTab2.Sort((Comparison<GameData.NormalShopOrderData>)((GameData.NormalShopOrderData _c1, GameData.NormalShopOrderData _c2) => 
                _c1.buy_flg != _c2.buy_flg ? _c1.buy_flg - _c2.buy_flg : _c2.order_id - _c1.order_id));
            UnityEngine.MonoBehaviour.print(listTab2.Count());
            this.medalScrollView.CreateElements(listTab2.Count());
        }
        this.coinDiaScrollView.layoutGroupItem.RefreshElements(false);
        this.medalScrollView.layoutGroupItem.RefreshElements(false);
        this.SetUI();
    }

    private void SetUI()
    {
        this.widgets.SetText("Window/ShopChara/Fukidashi/Text", GameData.charaTextNormalShop);
        this.widgets.SetText("Window/UITabWindow-Popup/Panel/Widgets/ResetTimeText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_ResetTime"), 0, 0));
        // Tab widgets are addressed by number (Widgets-Tab1, Widgets-Tab2), so
        // GetNormalShopInfo(i) must exist for every i up to dicNormalShop.Count; each reset button
        // is enabled only while its reset_count is above 0.
        for (int i = 1; i <= GameData.dicNormalShop.Count; i++)
        {
            this.widgets.SetText($"Window/UITabWindow-Popup/Panel/Widgets/Widgets-Tab{i}/ResetButton/Image/Text", string.Format(LocalizeDB.f_GetLocalize("shop", "List_ResetButton"), GameData.GetNormalShopInfo(i).reset_count, GameData.GetNormalShopInfo(i).max_reset_count));
            this.widgets.SetButton($"Window/UITabWindow-Popup/Panel/Widgets/Widgets-Tab{i}/ResetButton", (GameData.GetNormalShopInfo(i).reset_count > 0) ? true : false);
        }
        this.widgets.SetText("Window/UITabWindow-Popup/Panel/Widgets/VipHelp/Image/Text", LocalizeDB.f_GetLocalize("shop", "List_VipHelpButton"));
        // The medal count is written only on the medal tab's widgets.
        this.widgets.SetText("Window/UITabWindow-Popup/Panel/Widgets/Widgets-Tab2/Medal/Count", $"{PlayerData.player.medal}");
        this.widgets.SetActive("Window", true);
    }
}
