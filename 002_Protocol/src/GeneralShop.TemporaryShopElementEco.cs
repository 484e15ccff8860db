/*
 * Draws one row of the temporary-shop list. OnRefresh reads the order at the element's index from
 * the popup's shared static _orderList, so the list must already be filled and sorted when rows
 * refresh. It first hides or resets every optional widget, then shows either a character or an
 * item thumbnail with prices, a count with a unit suffix and the order-type decoration. Finally it
 * adds either the bought mask or warnings for a short currency balance or a holding that would
 * exceed 9999.
 */
using UnityEngine;
using Extra;
using Extra.UI;
using UnityEngine.UI;

public class GeneralTemporaryShopElementEco : MonoBehaviour
{
    public GameObjectList shopTypeList;
    public WidgetAccessor widgets;
    /// <summary>
    /// This holds the player's current holding, which is checked against the 9999 cap below.
    /// </summary>
    int _item_count;
    private void Start()
    {

    }

    /// <summary>
    /// リフレッシュ
    /// </summary>
    /// <param name="_element"></param>
    public void OnRefresh(LayoutElementEco _element)
    {
        var _orderData = GeneralTemporaryShopPopupBase._orderList[_element.index];

        // The popup only adds orders with a nonzero item_id to the list, so the else branch is not
        // reached for rows built from it.
        if (_orderData.item_id != 0)
        {
            // Everything optional is reset first, so nothing from an earlier refresh of this row
            // carries over to another order.
            widgets.SetActive("UITamaNekoThumb", false);
            widgets.SetActive("UIItemThumb", false);
            widgets.SetActive("BuyPrice/Preferred/Strike", false);
            widgets.SetActive("Mask", false);
            widgets.SetText("WarningText", string.Empty);
            widgets.SetButton("BuyButton", true);

            if (_orderData.item_type == 11)
            {
                var tamanekoThumb = widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
                tamanekoThumb.id = _orderData.item_id;
                widgets.SetActive("UITamaNekoThumb", true);
                widgets.SetText("ItemName", CharacterDB.f_GetLocalizeById(_orderData.item_id).name);
                // For characters this counts all owned characters, not copies of this one.
                _item_count = PlayerData.dicCharacter.Values.Count;
            }
            else
            {
                var itemThumb = widgets.GetComponent<UIItemThumb>("UIItemThumb");
                itemThumb.id = _orderData.item_id;
                widgets.SetActive("UIItemThumb", true);
                widgets.SetText("ItemName", ItemDB.f_GetLocalizeById(_orderData.item_id).name);

                var _rare = widgets.GetComponent<ImageCount>("UIItemThumb/Rare");
                var _item = ItemDB.f_GetItemById(_orderData.item_id);

                _rare.SetCount(_item.rare);
                // Item type 21 is counted with f_GetOyatsuCount; every other item type uses
                // f_GetItemCount.
                _item_count = _orderData.item_type == 21 ? PlayerData.f_GetOyatsuCount(_orderData.item_id) : PlayerData.f_GetItemCount(_orderData.item_id);
            }
            widgets.GetComponent<ImageList>("BuyPrice/Preferred/Strike/StrikeLinePrice/Preferred/Icon").Change(_orderData.buy_type.ToString());
            widgets.GetComponent<ImageList>("BuyPrice/Preferred/Icon").Change(_orderData.buy_type.ToString());
            widgets.SetText("BuyPrice/Preferred/Strike/StrikeLinePrice", _orderData.buy_price.ToString());
            widgets.SetText("BuyPrice", _orderData.discount_price == 0 ? _orderData.buy_price.ToString() : _orderData.discount_price.ToString());
            // This is the same effective price as the text above: the discount price when it is
            // nonzero, otherwise the buy price.
            var _isPrice = _orderData.discount_price == 0 ? _orderData.buy_price : _orderData.discount_price;

            string _suffix = "個";
            // The default suffix 個 covers types 21 and 22 and any type not listed; 11 uses 匹 and
            // 23 uses 枚.
            switch (_orderData.item_type)
            {
                case 11: _suffix = "匹"; break;
                case 21:
                case 22: _suffix = "個"; break;
                case 23: _suffix = "枚"; break;
            }
            widgets.SetText("ItemCount", _orderData.item_count.ToString() + _suffix);
            shopTypeList.Change(_orderData.order_type.ToString());

            widgets.SetText("BuyButton/Image/Text", LocalizeDB.f_GetLocalize("shop", "List_BuyButton"));
            if (_orderData.order_type == 202)
            {
                widgets.SetActive(string.Format("BuyPrice/Preferred/Strike"), true);
                widgets.SetText("OrderTypeList/VipItem/FreeText", _orderData.free_text);
            }

            // A bought order shows only the mask, and the currency and cap checks are skipped.
            if (_orderData.buy_flg == 1)
            {
                widgets.SetActive("Mask", true);
                widgets.SetText("Mask/Text", LocalizeDB.f_GetLocalize("shop", "List_IsBought"));
            }
            else
            {
                // 物量が足りない場合
                switch (_orderData.buy_type)
                {
                    //小判
                    case 1:

                        // Only coin and diamond balances are checked here; medal orders (buy_type
                        // 3) get no currency warning in the row.
                        if (PlayerData.player.coin < _isPrice)
                        {
                            widgets.SetText("WarningText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_WarningAssetsMessage"), "小判"));
                        }
                        break;
                    //ダイヤ
                    case 2:
                        if (PlayerData.player.jewel < _isPrice)
                        {
                            widgets.SetText("WarningText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_WarningAssetsMessage"), "ダイヤ"));
                        }
                        break;
                }
                //所持数が上限を超える場合
                if (_item_count + _orderData.item_count + _orderData.bonus_count > 9999)
                {
                    // For example, holding 9990 with item_count 5 and bonus_count 5 gives 10000,
                    // so the button is disabled. This warning overwrites any currency warning.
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
}
