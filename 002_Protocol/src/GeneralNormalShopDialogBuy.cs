/*
 * Shows a purchase confirmation for one normal-shop order and sends the buy request when the
 * player confirms. Open stores the order, registers the buy-response handler, then fills the
 * dialog in a fixed order. SetInfo works out the effective price, the player's balance in the
 * order's currency and whether it covers the price; SetItem and SetUI draw from those fields.
 * OnClickYes goes through CheckRequestbuyItem to either RequestBuyNormalShop or a shortage
 * message. The server reply arrives in RecvCallback_ShopBuyItem, which closes the dialog, adjusts
 * cached order counts, shows the outcome and asks the shop popup to refresh its lists.
 */
using Extra;
using Extra.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GeneralNormalShopDialogBuy : MonoBehaviour
{
    public DialogBase dialog;

    public WidgetAccessor widgets;

    /// <summary>
    /// Set true by OnClickYes and false by OnClickNo; CheckRequestbuyItem sends a request only
    /// while it is true and otherwise just runs its callback.
    /// </summary>
    public bool buyFlg;

    private GameData.NormalShopOrderData orderData;

    /// <summary>
    /// Price actually charged, set in SetInfo: discount_price when it is non-zero, otherwise
    /// buy_price.
    /// </summary>
    private int _isPrice;

    private int _nowMoney;

    /// <summary>
    /// Whether _nowMoney is at least _isPrice. It decides between sending the request and showing a
    /// shortage notice, and between the Warning and Price frames in SetUI.
    /// </summary>
    private bool _canBuy;

    /// <summary>
    /// Kept by CheckRequestbuyItem and invoked on a successful buy response, before the local count
    /// update and the success message.
    /// </summary>
    private System.Action callbackBuyShop;

    /// <summary>
    /// Both texts are filled per currency in SetInfo; _exchangeText stays empty for buy_type 3,
    /// which is shown only _warningText.
    /// </summary>
    private string _warningText = string.Empty;

    private string _exchangeText = string.Empty;

    public void Open(GameData.NormalShopOrderData _orderData)
    {
        this.dialog.Open();
        // The handler is registered before any request can be sent, and Close releases the same
        // handler again.
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopBuyItem, new NetworkManager.RecvCallback(this.RecvCallback_ShopBuyItem));
        this.orderData = _orderData;
        // SetInfo must run first, because SetItem and SetUI read _isPrice, _nowMoney, _canBuy and
        // _warningText, which it computes.
        this.SetInfo();
        this.SetItem();
        this.SetUI();
    }

    public void Close()
    {
        NetworkManager.f_ReleaseCallback(ProtocolShop.MsgType_ShopBuyItem, new NetworkManager.RecvCallback(this.RecvCallback_ShopBuyItem));
        this.dialog.Close(false);
    }

    public void OnClickYes()
    {
        // When CheckUpdateTime returns true it has already shown the refresh message and requested
        // new shop data, so the purchase is dropped and the dialog just closes.
        if (GeneralRoot.shop.generalNormalShop.CheckUpdateTime())
        {
            this.Close();
        }
        else
        {
            this.buyFlg = true;
            // The empty callback means a successful purchase does nothing beyond what
            // RecvCallback_ShopBuyItem already does.
            this.CheckRequestbuyItem(delegate ()
            {
            });
        }
    }

    public void OnClickNo()
    {
        this.buyFlg = false;
        this.Close();
    }

    /// <summary>
    /// With buyFlg false the callback runs at once and nothing is sent. With buyFlg true and enough
    /// currency, the callback is stored for the response handler and the request goes out; without
    /// enough currency the dialog closes and a shortage notice takes its place.
    /// </summary>
    private void CheckRequestbuyItem(System.Action _callback)
    {
        if (this.buyFlg)
        {
            if (this._canBuy)
            {
                this.callbackBuyShop = _callback;
                this.RequestBuyNormalShop();
            }
            else
            {
                this.Close();
                // buy_type 3 gets a plain OK message with the warning text; any other buy_type
                // opens the exchange dialog, which is passed the exchange text and the buy_type.
                if (this.orderData.buy_type == 3)
                {
                    GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), this._warningText, null);
                }
                else
                {
                    GeneralRoot.shop.dialogExchange.OpenYesNo(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), this._exchangeText, this.orderData.buy_type);
                }
            }
        }
        else
        {
            _callback();
        }
    }

    private void RequestBuyNormalShop()
    {
        NetworkManager.f_Request(new ProtocolShop.SendShopBuyItem(this.orderData.order_id));
    }

    private void RecvCallback_ShopBuyItem(Protocol.NetworkRecvData _recv)
    {
        // Closing first also releases this handler, so further buy responses are not routed here
        // until Open registers it again.
        this.Close();
        ProtocolShop.RecvShopBuyItem recvShopBuyItem = _recv as ProtocolShop.RecvShopBuyItem;
        if (recvShopBuyItem.apiSuccess)
        {
            if (this.callbackBuyShop != null)
            {
                this.callbackBuyShop();
            }
            // Integer division keeps the millions part of the order_id: for 104000123, 104000123 /
            // 1000000 = 104, so the cached order's limited_count is reduced by one.
            if (recvShopBuyItem.order_id / 1000000 == 104)
            {
                GameData.GetNormalShopOrderData(recvShopBuyItem.order_id).limited_count--;
            }
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_SuccessMessage"), null);
        }
        else
        {
            // The result code picks the failure message; any code not listed here falls to the
            // generic buy error.
            switch (recvShopBuyItem.result)
            {
            case 2:
                {
                    // The currency name follows buy_type: 3 and 1 have their own names, and every
                    // other value, including 2, gets the last one.
                    string currency = (this.orderData.buy_type != 3) ? ((this.orderData.buy_type != 1) ? "ダイヤ" : "小判") : "メダル";
                    GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), currency), null);
                    break;
                }
            case 3:
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTimeSaleEndMessage"), null);
                break;
            case 4:
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_ErrorLimitedItemEndMessage"), null);
                break;
            case 5:
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_ErrorLimitedItemSoldOutMessage"), null);
                // The cached order is set to none left, so the list redrawn by RefreshElements
                // below shows the sold-out state.
                GameData.GetNormalShopOrderData(recvShopBuyItem.order_id).limited_count = 0;
                break;
            case 6:
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_ErrorRefreshMessage"), null);
                break;
            default:
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_ErrorBuyMessage"), null);
                break;
            }
        }
        // Runs after success and after every failure, so the shop lists are re-sorted, or fully
        // reloaded when the update time has passed.
        GeneralRoot.shop.generalNormalShop.RefreshElements();
    }

    private void SetInfo()
    {
        this.widgets.SetText("Title", LocalizeDB.f_GetLocalize("shop", "Buy_Title"));
        this.widgets.SetActive("Panel/UITamaNekoThumb", false);
        this.widgets.SetActive("Panel/UIItemThumb", false);
        this.widgets.SetActive("Panel/BuyPrice/Preferred/Strike", false);
        this.widgets.SetText("Panel/WarningText", string.Empty);
        // For buy_price 300 and discount_price 240 the price is 240; with discount_price 0 it is
        // 300.
        this._isPrice = ((this.orderData.discount_price != 0) ? this.orderData.discount_price : this.orderData.buy_price);
        // A buy_type other than 1, 2 or 3 matches no case, so _nowMoney, both texts and _canBuy
        // keep whatever values the previous Open left.
        switch (this.orderData.buy_type)
        {
        case 1:
            this._nowMoney = PlayerData.player.coin;
            this._warningText = string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), "小判");
            this._exchangeText = string.Format(LocalizeDB.f_GetLocalize("shop", "Exchange_AssetsError"), "小判", "交換");
            this._canBuy = ((PlayerData.player.coin >= this._isPrice) ? true : false);
            break;
        case 2:
            this._nowMoney = PlayerData.player.jewel;
            this._warningText = string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), "ダイヤ");
            this._exchangeText = string.Format(LocalizeDB.f_GetLocalize("shop", "Exchange_AssetsError"), "ダイヤ", "購入");
            this._canBuy = ((PlayerData.player.jewel >= this._isPrice) ? true : false);
            break;
        case 3:
            this._nowMoney = PlayerData.player.medal;
            this._warningText = string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), "メダル");
            this._exchangeText = string.Empty;
            this._canBuy = ((PlayerData.player.medal >= this._isPrice) ? true : false);
            break;
        }
    }

    private void SetItem()
    {
        // item_type 11 is drawn with the character thumbnail and the CharacterDB name; every other
        // type uses the item thumbnail, the ItemDB name and its rarity.
        if (this.orderData.item_type == 11)
        {
            UITamaNekoThumb tamanekoThumb = this.widgets.GetComponent<UITamaNekoThumb>("Panel/UITamaNekoThumb");
            tamanekoThumb.id = this.orderData.item_id;
            this.widgets.SetActive("Panel/UITamaNekoThumb", true);
            this.widgets.SetText("Panel/ItemName", CharacterDB.f_GetLocalizeById(this.orderData.item_id).name);
        }
        else
        {
            UIItemThumb itemThumb = this.widgets.GetComponent<UIItemThumb>("Panel/UIItemThumb");
            itemThumb.id = this.orderData.item_id;
            this.widgets.SetActive("Panel/UIItemThumb", true);
            this.widgets.SetText("Panel/ItemName", ItemDB.f_GetLocalizeById(this.orderData.item_id).name);
            ImageCount rare = this.widgets.GetComponent<ImageCount>("Panel/UIItemThumb/Rare");
            ItemDB.Item item = ItemDB.f_GetItemById(this.orderData.item_id);
            rare.SetCount(item.rare);
        }
        // Both currency icons are chosen by using the buy_type number as the ImageList key.
        this.widgets.GetComponent<ImageList>("Panel/BuyPrice/Preferred/Strike/StrikeLinePrice/Preferred/Icon").Change(this.orderData.buy_type.ToString());
        this.widgets.GetComponent<ImageList>("Panel/BuyPrice/Preferred/Icon").Change(this.orderData.buy_type.ToString());
        // The original price is always written, but its Strike container stays hidden (SetInfo
        // turned it off) unless order_type is 102 or 103.
        this.widgets.SetText("Panel/BuyPrice/Preferred/Strike/StrikeLinePrice", this.orderData.buy_price.ToString());
        this.widgets.SetText("Panel/BuyPrice", this._isPrice.ToString());
        // The item count is hidden for item_type 11, though its text is still written.
        this.widgets.SetActive("Panel/ItemCount", (this.orderData.item_type != 11) ? true : false);
        this.widgets.SetText("Panel/ItemCount", this.orderData.item_count.ToString() + "個");
        // OrderTypeList shows the child keyed by order_type, and the switch below fills the text
        // inside that child.
        this.widgets.GetComponent<GameObjectList>("Panel/OrderTypeList").Change(this.orderData.order_type.ToString());
        switch (this.orderData.order_type)
        {
        case 102:
            this.widgets.SetActive("Panel/BuyPrice/Preferred/Strike", true);
            this.widgets.SetText("Panel/OrderTypeList/VipItem/FreeText", this.orderData.free_text);
            break;
        case 103:
            this.widgets.SetActive("Panel/BuyPrice/Preferred/Strike", true);
            this.widgets.SetText("Panel/OrderTypeList/TimeSaleItem/DiscountRateText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_DiscountRate"), this.orderData.discount_rate));
            {
                // The end time comes from the shared GameData.timeSaleEndTimeNormalShop rather
                // than from the order, and only its hour and minute are shown.
                DateTime dateTime = PlayerData.f_ConvertDateTime(GameData.timeSaleEndTimeNormalShop);
                string endTimeText = string.Format(LocalizeDB.f_GetLocalize("shop", "List_TimeSaleEndTime"), dateTime.Hour, dateTime.Minute);
                this.widgets.SetText("Panel/WarningText", endTimeText);
            }
            break;
        case 104:
            // A non-empty limited_text is shown as is; otherwise the remaining limited_count is
            // formatted into the localized count text.
            this.widgets.SetText("Panel/OrderTypeList/LimitedItem/FreeText", (!(this.orderData.limited_text == string.Empty)) ? this.orderData.limited_text : string.Format(LocalizeDB.f_GetLocalize("shop", "List_LimitedCount"), this.orderData.limited_count));
            break;
        }
    }

    private void SetUI()
    {
        // The description area is shown only for items; for item_type 11 it is hidden and its text
        // cleared.
        this.widgets.SetActive("Detail", (this.orderData.item_type != 11) ? true : false);
        this.widgets.SetText("Detail/UITextArea/Frame/Text", (this.orderData.item_type != 11) ? ItemDB.f_GetLocalizeById(this.orderData.item_id).text : string.Empty);
        if (!this._canBuy)
        {
            this.widgets.GetComponent<GameObjectList>("Frame").Change("Warning");
            this.widgets.SetText("Frame/WarningText", this._warningText);
        }
        else
        {
            this.widgets.GetComponent<GameObjectList>("Frame").Change("Price");
            this.widgets.GetComponent<ImageList>("Frame/Price/Icon").Change(this.orderData.buy_type.ToString());
            this.widgets.SetText("Frame/Price/From/Text", this._nowMoney.ToString());
            // Shows the balance before and after: with 500 coins and a price of 120 the two texts
            // read 500 and 380.
            this.widgets.SetText("Frame/Price/To/Text", (this._nowMoney - this._isPrice).ToString());
        }
    }
}
