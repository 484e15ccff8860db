/*
 * Confirms the purchase of one temporary-shop order and sends it to the server. Open registers the
 * handler for the buy-item reply, stores the order and builds the view. SetInfo works out the
 * effective price, the player's balance in the matching currency and whether it covers the price;
 * SetItem and SetUI then draw from those values, so they must run after it. Yes first checks
 * whether the shop period has ended. It then either sends the request or, when the player cannot
 * pay, routes to the OK dialog or to the exchange dialog. The server reply closes this dialog and
 * shows the outcome, and Close releases the reply handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Protocol;
using Extra.UI;

public class GeneralTemporaryShopDialogBuy : MonoBehaviour
{
    public DialogBase dialog;
    public WidgetAccessor widgets;

    /// <summary>
    /// This is the order being shown. It is set in Open and read by every later step, including the
    /// reply handler.
    /// </summary>
    private GameData.TemporaryShopOrderData temporaryShopOrderData;
    private string _warningText = string.Empty;
    private string _exchangeText = string.Empty;
    /// <summary>
    /// This is the effective price: the discount price when it is nonzero, otherwise the normal buy
    /// price.
    /// </summary>
    private int _isPrice;
    private int _nowMoney;
    /// <summary>
    /// This is computed once in SetInfo from the balance at open time and is not checked again when
    /// Yes is pressed.
    /// </summary>
    private bool _canBuy;
    /// <summary>
    /// This is set by the Yes and No handlers. CheckRequestBuyItem only sends or reroutes when it
    /// is true.
    /// </summary>
    private bool buyFlg;
    private Action callbackBuyShop;

    /// <summary>
    /// 購入ダイアログを開く
    /// </summary>
    public void Open(GameData.TemporaryShopOrderData _temporaryShopOrderData)
    {
        dialog.Open();
        // The handler is registered before any request can be sent and released in Close, so the
        // reply reaches this dialog only while it is open.
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopBuyItem, RecvCallback_ShopBuyItem);
        temporaryShopOrderData = _temporaryShopOrderData;
        // SetInfo fills _isPrice, _nowMoney, _canBuy and the warning texts that SetItem and SetUI
        // read, so this order of calls is required.
        SetInfo();
        SetItem();
        SetUI();
    }

    /// <summary>
    /// 購入ダイアログを閉じる
    /// </summary>
    public void Close()
    {
        NetworkManager.f_ReleaseCallback(ProtocolShop.MsgType_ShopBuyItem, RecvCallback_ShopBuyItem);
        dialog.Close(false);
    }

    /// <summary>
    /// Yesを押したとき
    /// </summary>
    public void OnClickYes()
    {
        // Once the server time passes the next update time, the listed orders belong to an ended
        // period. The dialog and the root popup close and an end-time message shows instead of a
        // request being sent.
        if (GameData.nextUpdateTimeTemporaryShop < PlayerData.f_ServerUnixTime())
        {
            Close();
            GeneralRoot.popup.CloseRoot();
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeTitle"), LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeMessage"), null);
        }
        else
        {
            buyFlg = true;
            // The callback is empty because the purchase outcome is handled entirely in
            // RecvCallback_ShopBuyItem.
            CheckRequestBuyItem(() => { });
        }
    }
    /// <summary>
    /// Noを押したとき
    /// </summary>
    public void OnClickNo()
    {
        // The No button applies the same end-of-period check, so an expired shop is closed
        // whichever button is pressed.
        if (GameData.nextUpdateTimeTemporaryShop < PlayerData.f_ServerUnixTime())
        {
            Close();
            GeneralRoot.popup.CloseRoot();
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeTitle"), LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeMessage"), null);

        }
        else
        {
            buyFlg = false;
            Close();
        }
    }

    /// <summary>
    /// 商品購入のリクエスト
    /// </summary>
    private void CheckRequestBuyItem(Action _callback)
    {
        if (buyFlg)
        {
            if (_canBuy)
            {
                callbackBuyShop = _callback;
                RequestBuyTemporaryShop();
            }
            else
            {
                Close();
                // Medal orders (buy_type 3) have no exchange text and get a plain OK warning. Coin
                // and diamond orders open the exchange dialog with buy_type as its type, where 1
                // opens CoinList and 2 opens the payment screen.
                if (temporaryShopOrderData.buy_type == 3)
                {
                    GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), _warningText, null);
                }
                else
                {
                    GeneralRoot.shop.dialogExchange.OpenYesNo(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), _exchangeText, temporaryShopOrderData.buy_type);
                }
            }
        }
        else
        {
            _callback();
        }
    }

    /// <summary>
    /// サーバーに商品購入をリクエスト
    /// </summary>
    private void RequestBuyTemporaryShop()
    {
        // Only the order id is sent; the price is not part of the request.
        var t = new ProtocolShop.SendShopBuyItem(temporaryShopOrderData.order_id);
        NetworkManager.f_Request(t);
    }

    /// <summary>
    /// コールバックを受け取る
    /// </summary>
    /// <param name="_recv"></param>
    private void RecvCallback_ShopBuyItem(Protocol.NetworkRecvData _recv)
    {
        // Closing first releases the reply handler and hides this dialog before any result dialog
        // opens.
        Close();
        var recvData = _recv as ProtocolShop.RecvShopBuyItem;
        if (recvData.apiSuccess)
        {
            if (callbackBuyShop != null)
            {
                callbackBuyShop();
            }
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_SuccessMessage"), null);
            // RefreshElements re-sorts the shared order list by buy_flg and order id, so the row
            // for a bought order can change position.
            GeneralRoot.shop.generalTemporaryShop.RefreshElements();
        }
        else
        {
            // Result 2 shows the assets error with a currency label. Result 7 shows the
            // end-of-period message and closes the root popup. Any other result shows the generic
            // buy error.
            switch (recvData.result)
            {
                case 2:
                    // The label is chosen from buy_type: 3 gives メダル, 1 gives 小判, and any other
                    // value gives ダイヤ.
                    string _assetsName = temporaryShopOrderData.buy_type == 3 ? "メダル" : temporaryShopOrderData.buy_type == 1 ? "小判" : "ダイヤ";
                    GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), _assetsName), null);
                    break;
                case 7:
                    GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeTitle"), LocalizeDB.f_GetLocalize("shop", "TemporaryShop_EndTimeMessage"), null);
                    GeneralRoot.popup.CloseRoot();
                    break;
                default:
                    GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Buy_ErrorBuyMessage"), null);
                    break;
            }
        }
    }

    /// <summary>
    ///  情報セット
    /// </summary>
    private void SetInfo()
    {
        widgets.SetText("Title", LocalizeDB.f_GetLocalize("shop", "Buy_Title"));
        widgets.SetActive("Panel/UITamaNekoThumb", false);
        widgets.SetActive("Panel/UIItemThumb", false);
        widgets.SetActive("Panel/BuyPrice/Preferred/Strike", false);
        widgets.SetText("Panel/WarningText", string.Empty);

        // For example, buy_price 500 with discount_price 0 gives 500, and discount_price 300 gives
        // 300.
        _isPrice = temporaryShopOrderData.discount_price == 0 ? temporaryShopOrderData.buy_price : temporaryShopOrderData.discount_price;
        // buy_type selects the currency: 1 is coin, 2 is jewel and 3 is medal. Any other value
        // leaves these fields as they were from the previous open.
        switch (temporaryShopOrderData.buy_type)
        {
            case 1:
                _nowMoney = PlayerData.player.coin;
                _warningText = string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), "小判");
                _exchangeText = string.Format(LocalizeDB.f_GetLocalize("shop", "Exchange_AssetsError"), "小判", "交換");
                // _canBuy is true when the balance is at least the price; for example, 400 coins
                // against a price of 500 gives false.
                _canBuy = PlayerData.player.coin < _isPrice ? false : true;
                break;
            case 2:
                _nowMoney = PlayerData.player.jewel;
                _warningText = string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), "ダイヤ");
                _exchangeText = string.Format(LocalizeDB.f_GetLocalize("shop", "Exchange_AssetsError"), "ダイヤ", "購入");
                _canBuy = PlayerData.player.jewel < _isPrice ? false : true;
                break;
            case 3:
                _nowMoney = PlayerData.player.medal;
                _warningText = string.Format(LocalizeDB.f_GetLocalize("shop", "Buy_ErrorAssetsMessage"), "メダル");
                // Medal orders never open the exchange dialog, so no exchange text is needed.
                _exchangeText = string.Empty;
                _canBuy = PlayerData.player.medal < _isPrice ? false : true;
                break;
        }
    }

    /// <summary>
    ///  アイテム情報セット
    /// </summary>
    private void SetItem()
    {
        // Item type 11 is a character, as in the list element.
        if (temporaryShopOrderData.item_type == 11)
        {
            var tamanekoThumb = widgets.GetComponent<UITamaNekoThumb>("Panel/UITamaNekoThumb");
            tamanekoThumb.id = temporaryShopOrderData.item_id;
            widgets.SetActive("Panel/UITamaNekoThumb", true);
            widgets.SetText("Panel/ItemName", CharacterDB.f_GetLocalizeById(temporaryShopOrderData.item_id).name);
        }
        else
        {
            // Non-character items take their thumbnail, name and rarity count from ItemDB using
            // the same item id.
            var itemThumb = widgets.GetComponent<UIItemThumb>("Panel/UIItemThumb");
            itemThumb.id = temporaryShopOrderData.item_id;
            widgets.SetActive("Panel/UIItemThumb", true);
            widgets.SetText("Panel/ItemName", ItemDB.f_GetLocalizeById(temporaryShopOrderData.item_id).name);

            var _rare = widgets.GetComponent<ImageCount>("Panel/UIItemThumb/Rare");
            var _item = ItemDB.f_GetItemById(temporaryShopOrderData.item_id);
            _rare.SetCount(_item.rare);
        }
        // Both currency icons are switched by the buy_type number used as a key, so they match the
        // currency chosen in SetInfo.
        widgets.GetComponent<ImageList>("Panel/BuyPrice/Preferred/Strike/StrikeLinePrice/Preferred/Icon").Change(temporaryShopOrderData.buy_type.ToString());
        widgets.GetComponent<ImageList>("Panel/BuyPrice/Preferred/Icon").Change(temporaryShopOrderData.buy_type.ToString());
        // The original price is written here but stays hidden unless order_type is 202, because
        // SetInfo turned the Strike widget off.
        widgets.SetText("Panel/BuyPrice/Preferred/Strike/StrikeLinePrice", temporaryShopOrderData.buy_price.ToString());
        widgets.SetText("Panel/BuyPrice", _isPrice.ToString());

        // The item count is hidden for characters and shown for every other item type.
        widgets.SetActive("Panel/ItemCount", temporaryShopOrderData.item_type == 11 ? false : true);
        widgets.SetText("Panel/ItemCount", temporaryShopOrderData.item_count.ToString() + "個");
        // order_type, as a string, selects which child of OrderTypeList is shown.
        widgets.GetComponent<GameObjectList>("Panel/OrderTypeList").Change(temporaryShopOrderData.order_type.ToString());
        if (temporaryShopOrderData.order_type == 202)
        {
            widgets.SetActive(string.Format("Panel/BuyPrice/Preferred/Strike"), true);
            widgets.SetText("Panel/OrderTypeList/VipItem/FreeText", temporaryShopOrderData.free_text);
        }

    }

    /// <summary>
    /// UIのセット
    /// </summary>
    private void SetUI()
    {
        //説明文
        widgets.SetActive("Detail", temporaryShopOrderData.item_type == 11 ? false : true);
        // Characters get an empty, hidden detail panel; items show their localized description
        // text.
        widgets.SetText("Detail/UITextArea/Frame/Text", temporaryShopOrderData.item_type == 11 ? string.Empty : ItemDB.f_GetLocalizeById(temporaryShopOrderData.item_id).text);

        //物量変動
        if (!_canBuy)
        {
            // The Frame shows either the warning text or the before-and-after balance, depending
            // on _canBuy.
            widgets.GetComponent<GameObjectList>("Frame").Change("Warning");
            widgets.SetText("Frame/WarningText", _warningText);
        }
        else
        {
            widgets.GetComponent<GameObjectList>("Frame").Change("Price");
            widgets.GetComponent<ImageList>("Frame/Price/Icon").Change(temporaryShopOrderData.buy_type.ToString());
            widgets.SetText("Frame/Price/From/Text", _nowMoney.ToString());
            // For example, a balance of 1200 and a price of 500 show From 1200 and To 700.
            widgets.SetText("Frame/Price/To/Text", (_nowMoney - _isPrice).ToString());
        }

    }
}
