/*
 * Fills one row of the normal shop list from GeneralNormalShopPopupBase.listTab1 and forwards its
 * purchase. OnRefresh uses the element's index to pick an order and caches it in
 * normalShopOrderData. It then resets the widgets it may change and sets the thumbnail, name,
 * price, unit and order-type extras. Last, it decides whether the buy button stays enabled and
 * which warning shows. OnClick hands the cached order to the general shop, so it relies on
 * OnRefresh having run for this row first.
 */
using UnityEngine;
using Extra.UI;

public class GeneralNormalShopCoinDiaElementEco : MonoBehaviour {

    public GameObjectList shopTypeList;

    public WidgetAccessor widgets;

    /// <summary>
    /// Order shown by this row. Each OnRefresh sets it and OnClick reads it, so it stays unset
    /// until the first refresh.
    /// </summary>
    private GameData.NormalShopOrderData normalShopOrderData;
    /// <summary>
    /// How much the player already holds for this row's type: all characters for character orders,
    /// this item's count otherwise. Only the ownership cap check at the end of OnRefresh reads it.
    /// </summary>
    private int _item_count = 0;

    private void Start()
    {

    }

    /// <summary>
    /// 表示の更新.
    /// </summary>
    /// <param name="_element">Element.</param>
    public void OnRefresh(LayoutElementEco _element)
    {
        // The element index is used directly as a position in listTab1, so the row count has to
        // match that list.
        normalShopOrderData = GeneralNormalShopPopupBase.listTab1[_element.index];

        // An item id of 0 marks an empty order. The widgets are then left as they were and only a
        // debug print runs, though the order is still cached for OnClick.
        if (normalShopOrderData.item_id != 0)
        {
            // Resets every widget a previous call may have changed, so nothing from an earlier
            // order on this row carries over: the strike price, both thumbnails and the bought
            // mask are hidden, the warning is cleared and the buy button is enabled.
            widgets.SetActive("BuyPrice/Preferred/Strike", false);
            widgets.SetActive("UITamaNekoThumb", false);
            widgets.SetActive("UIItemThumb", false);
            widgets.SetActive("Mask", false);
            widgets.SetText("WarningText", string.Empty);
            widgets.SetButton("BuyButton", true);

            // Character orders show the character thumbnail and name. Their held count is the
            // number of entries in PlayerData.dicCharacter, not a count for this item id.
            if (normalShopOrderData.item_type == 11) // タマネコ
            {
                var thumb = widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
                thumb.id = normalShopOrderData.item_id;
                widgets.SetActive("UITamaNekoThumb", true);

                widgets.SetText("ItemName", CharacterDB.f_GetLocalizeById(normalShopOrderData.item_id).name);

                _item_count = PlayerData.dicCharacter.Values.Count;
            }
            else // アイテム
            {
                // Other types show the item thumbnail with its rarity count taken from the item
                // table.
                var thumb = widgets.GetComponent<UIItemThumb>("UIItemThumb");
                thumb.id = normalShopOrderData.item_id;
                widgets.SetActive("UIItemThumb", true);

                widgets.SetText("ItemName", ItemDB.f_GetLocalizeById(normalShopOrderData.item_id).name);

                var rare = widgets.GetComponent<Extra.UI.ImageCount>("UIItemThumb/Rare");
                var _item_status = ItemDB.f_GetItemById(normalShopOrderData.item_id);
                rare.SetCount(_item_status.rare);

                // 該当アイテムの保有を求める.
                _item_count = normalShopOrderData.item_type == (int)NormalShopOrderListDB.ItemType.Oyatsu ? PlayerData.f_GetOyatsuCount(normalShopOrderData.item_id) : PlayerData.f_GetItemCount(normalShopOrderData.item_id);
            }

            // 価格.
            widgets.GetComponent<Extra.UI.ImageList>("BuyPrice/Preferred/Strike/StrikeLinePrice/Preferred/Icon").Change(normalShopOrderData.buy_type.ToString());
            // Both the struck-through price icon and the current price icon switch to the image
            // named after buy_type.
            widgets.GetComponent<Extra.UI.ImageList>("BuyPrice/Preferred/Icon").Change(normalShopOrderData.buy_type.ToString());

            widgets.SetText("BuyPrice/Preferred/Strike/StrikeLinePrice", normalShopOrderData.buy_price.ToString());
            // A discount price of 0 means no discount. For example, buy_price 100 with discount 0
            // shows 100; with discount 80 it shows 80, and 100 goes into the strike line, which
            // only Free and TimeSale orders make visible.
            var _price = normalShopOrderData.discount_price == 0 ? normalShopOrderData.buy_price : normalShopOrderData.discount_price;
            widgets.SetText("BuyPrice", _price.ToString());

            // Item types not listed in the switch keep this default counter suffix.
            string _units = "個";
            switch (normalShopOrderData.item_type)
            {
                case (int)NormalShopOrderListDB.ItemType.Tamaneko:
                    _units = "匹";
                    break;

                case (int)NormalShopOrderListDB.ItemType.Oyatsu:
                case (int)NormalShopOrderListDB.ItemType.Item:
                    _units = "個";
                    break;

                case (int)NormalShopOrderListDB.ItemType.Ticket:
                    _units = "枚";
                    break;

            }

            // The quantity is item_count with the unit appended, e.g. 3 on a ticket order gives
            // "3枚".
            widgets.SetText("ItemCount", normalShopOrderData.item_count.ToString() + _units);

            // Shows the decoration object named after order_type.
            shopTypeList.Change(normalShopOrderData.order_type.ToString());

            widgets.SetText("BuyButton/Image/Text", LocalizeDB.f_GetLocalize("shop", "List_BuyButton"));


            switch (normalShopOrderData.order_type)
            {
                case (int)NormalShopOrderListDB.OrderType.Free:

                    widgets.SetActive(string.Format("BuyPrice/Preferred/Strike"), true);
                    widgets.SetText("OrderTypeList/VipItem/FreeText", normalShopOrderData.free_text);
                    break;

                // Time sale shows the discount rate and puts the end hour and minute of
                // GameData.timeSaleEndTimeNormalShop in WarningText. A funds or cap warning
                // further down can overwrite it.
                case (int)NormalShopOrderListDB.OrderType.TimeSale:
                    widgets.SetActive(string.Format("BuyPrice/Preferred/Strike"), true);
                    widgets.SetText("OrderTypeList/TimeSaleItem/DiscountRateText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_DiscountRate"), normalShopOrderData.discount_rate));
                    var _limit_txt = string.Empty;

                    var _t = PlayerData.f_ConvertDateTime(GameData.timeSaleEndTimeNormalShop);
                    _limit_txt = string.Format(LocalizeDB.f_GetLocalize("shop", "List_TimeSaleEndTime"), _t.Hour, _t.Minute);

                    widgets.SetText("WarningText", _limit_txt);
                    break;

                case (int)NormalShopOrderListDB.OrderType.Limited:
                    // Limited orders show limited_text; when it is empty, they show the localized
                    // count format filled with limited_count.
                    widgets.SetText("OrderTypeList/LimitedItem/FreeText", normalShopOrderData.limited_text == string.Empty ? string.Format(LocalizeDB.f_GetLocalize("shop", "List_LimitedCount"), normalShopOrderData.limited_count) : normalShopOrderData.limited_text);
                    break;
            }

            // buy_flg 1 marks the order as already bought. The mask with the bought text covers
            // the row, and none of the limit, funds or cap checks run.
            if (normalShopOrderData.buy_flg == 1)
            {
                widgets.SetButton("BuyButton", true);
                widgets.SetText("Mask/Text", LocalizeDB.f_GetLocalize("shop", "List_IsBought"));
                widgets.SetActive("Mask", true);
            }
            else
            {
                if (normalShopOrderData.order_type == (int)NormalShopOrderListDB.OrderType.Limited)
                {
                    // A limited order with a remaining count of 0 cannot be bought.
                    widgets.SetButton("BuyButton", normalShopOrderData.limited_count == 0 ? false : true);
                }

                switch(normalShopOrderData.buy_type)
                {
                    case (int)NormalShopOrderListDB.BuyType.Coin:
                        // Funds are compared with the shown price, discount included. Lacking
                        // funds only sets a warning and leaves the button as it is.
                        if(PlayerData.player.coin < _price)
                            widgets.SetText("WarningText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_WarningAssetsMessage"), "小判" ));
                        break;

                    case (int)NormalShopOrderListDB.BuyType.Jewel:
                        if (PlayerData.player.jewel < _price)
                            widgets.SetText("WarningText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_WarningAssetsMessage"), "ダイヤ" ));
                        break;
                }

                // This is the ownership cap. For example, owning 95, buying 5 with 1 bonus against
                // a cap of 100 disables the button, and this warning replaces any earlier one.
                // Characters are held up to the character list cap, items up to the item cap.
                if (_item_count + normalShopOrderData.item_count + normalShopOrderData.bonus_count > (normalShopOrderData.item_type == (int)NormalShopOrderListDB.ItemType.Tamaneko ? GameDB.GetMaxCharacterList() : GameDB.GetMaxItemCount()))
                {
                    widgets.SetButton("BuyButton", false);
                    widgets.SetText("WarningText", LocalizeDB.f_GetLocalize("shop", "List_WarningUnitOverMessage"));
                }
            }
        }
        else
        {
            print("null");
        }
    }

    /// <summary>
    /// 購入ボタン押下. 
    /// </summary>
    /// <param name="_element">Element.</param>
    public void OnClick(LayoutElementEco _element)
    {

        // Buys whatever order the last OnRefresh cached; the element argument is not used.
        GeneralRoot.shop.generalNormalShop.OnBuy(normalShopOrderData);
    }
}
