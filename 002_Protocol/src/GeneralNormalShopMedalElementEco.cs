/*
 * Fills one row of the medal tab's scrolling list and forwards a click on it to the shop popup's
 * purchase flow. OnRefresh receives a layout element whose index selects an order from the static
 * GeneralNormalShopPopupBase.listTab2, so the row shows whatever that list holds at that position
 * after its latest sort. It resets the row's widgets, draws a character or item thumbnail, prices,
 * a unit suffix and order-type extras. It then decides whether buying is allowed from the bought
 * flag, inventory or character capacity and the medal balance. OnClick passes the stored order to
 * OnBuy, which runs its own checks before opening the buy dialog.
 */
using Extra;
using Extra.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GeneralNormalShopMedalElementEco : MonoBehaviour
{
    public Extra.UI.GameObjectList shopTypeList;

    public WidgetAccessor widgets;

    private GameData.NormalShopOrderData normalShopOrderData;

    /// <summary>
    /// True when the row shows an item rather than a character (item_type 11); it picks which
    /// capacity check OnRefresh applies.
    /// </summary>
    private bool _itemFlg;

    /// <summary>
    /// Count of the row's item the player already owns, set only in the item branch: the oyatsu
    /// count for item_type 21, the general item count otherwise.
    /// </summary>
    private int _item_count;

    private void Start()
    {
    }

    public void OnRefresh(Extra.UI.LayoutElementEco _element)
    {
        this.normalShopOrderData = GeneralNormalShopPopupBase.listTab2[_element.index];
        if (this.normalShopOrderData.item_id != 0)
        {
            // A row can be refreshed for a different order, so every widget an earlier order may
            // have changed (strike price, button state, thumbnails, warning text) is reset first.
            this.widgets.SetActive("BuyPrice/Preferred/Strike", false);
            this.widgets.GetComponent<UnityEngine.UI.Button>("BuyButton").interactable = true;
            this.widgets.SetActive("UITamaNekoThumb", false);
            this.widgets.SetActive("UIItemThumb", false);
            this.widgets.SetText("WarningText", string.Empty);
            if (this.normalShopOrderData.item_type == 11)
            {
                UITamaNekoThumb tamanekoThumb = this.widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
                tamanekoThumb.id = this.normalShopOrderData.item_id;
                this.widgets.SetActive("UITamaNekoThumb", true);
                this.widgets.SetText("ItemName", CharacterDB.f_GetLocalizeById(this.normalShopOrderData.item_id).name);
                this._itemFlg = false;
            }
            else
            {
                UIItemThumb itemThumb = this.widgets.GetComponent<UIItemThumb>("UIItemThumb");
                itemThumb.id = this.normalShopOrderData.item_id;
                this.widgets.SetActive("UIItemThumb", true);
                this.widgets.SetText("ItemName", ItemDB.f_GetLocalizeById(this.normalShopOrderData.item_id).name);
                ImageCount rare = this.widgets.GetComponent<ImageCount>("UIItemThumb/Rare");
                ItemDB.Item item = ItemDB.f_GetItemById(this.normalShopOrderData.item_id);
                rare.SetCount(item.rare);
                this._itemFlg = true;
                this._item_count = ((this.normalShopOrderData.item_type != 21) ? PlayerData.f_GetItemCount(this.normalShopOrderData.item_id) : PlayerData.f_GetOyatsuCount(this.normalShopOrderData.item_id));
            }
            this.widgets.SetText("BuyPrice/Preferred/Strike/StrikeLinePrice", this.normalShopOrderData.buy_price.ToString());
            // Effective price: buy_price unless discount_price is non-zero; 400 and 0 give 400,
            // while 400 and 320 give 320.
            int num = (this.normalShopOrderData.discount_price == 0) ? this.normalShopOrderData.buy_price : this.normalShopOrderData.discount_price;
            this.widgets.SetText("BuyPrice", num.ToString());
            this.widgets.SetText("BuyButton/Image/Text", LocalizeDB.f_GetLocalize("shop", "List_BuyButton"));
            this.shopTypeList.Change(this.normalShopOrderData.order_type.ToString());
            // The default suffix is the same one used for 21 and 22, so item types not listed in
            // the switch share it.
            string unit = "個";
            switch (this.normalShopOrderData.item_type)
            {
            case 11:
                unit = "匹";
                break;
            case 21:
            case 22:
                unit = "個";
                break;
            case 23:
                unit = "枚";
                break;
            }
            this.widgets.SetText("ItemCount", this.normalShopOrderData.item_count.ToString() + unit);
            switch (this.normalShopOrderData.order_type)
            {
            case 102:
                this.widgets.SetActive("BuyPrice/Preferred/Strike", true);
                this.widgets.SetText("OrderTypeList/VipItem/FreeText", this.normalShopOrderData.free_text);
                break;
            case 103:
                this.widgets.SetActive("BuyPrice/Preferred/Strike", true);
                this.widgets.SetText("OrderTypeList/TimeSaleItem/DiscountRateText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_DiscountRate"), this.normalShopOrderData.discount_rate));
                {
                    string endTimeText = string.Empty;
                    // The end time is the shared GameData.timeSaleEndTimeNormalShop, not a value
                    // from the order; only hour and minute are shown.
                    DateTime dateTime = PlayerData.f_ConvertDateTime(GameData.timeSaleEndTimeNormalShop);
                    endTimeText = string.Format(LocalizeDB.f_GetLocalize("shop", "List_TimeSaleEndTime"), dateTime.Hour, dateTime.Minute);
                    this.widgets.SetText("WarningText", endTimeText);
                }
                break;
            case 104:
                this.widgets.SetText("OrderTypeList/LimitedItem/FreeText", (!(this.normalShopOrderData.limited_text == string.Empty)) ? this.normalShopOrderData.limited_text : string.Format(LocalizeDB.f_GetLocalize("shop", "List_LimitedCount"), this.normalShopOrderData.limited_count));
                break;
            }
            // buy_flg 1 covers the row with the bought mask and skips every warning; the button
            // keeps the interactable state set at the top.
            if (this.normalShopOrderData.buy_flg == 1)
            {
                this.widgets.SetActive("Mask", true);
                this.widgets.SetText("Mask/Text", LocalizeDB.f_GetLocalize("shop", "List_IsBought"));
            }
            else
            {
                this.widgets.SetActive("Mask", false);
                if (this._itemFlg)
                {
                    // Buying is blocked when the purchase would pass the item cap, with the bonus
                    // counted in: 95 owned, item_count 10, bonus_count 0 and a cap of 99 give 105
                    // > 99, so the button is disabled.
                    if (this._item_count + this.normalShopOrderData.item_count + this.normalShopOrderData.bonus_count > GameDB.GetMaxItemCount())
                    {
                        this.widgets.GetComponent<UnityEngine.UI.Button>("BuyButton").interactable = false;
                        this.widgets.SetText("WarningText", LocalizeDB.f_GetLocalize("shop", "List_WarningUnitOverMessage"));
                    }
                    else if (PlayerData.player.medal < num)
                    {
                        // A medal shortage only shows a warning; the button stays usable, and the
                        // buy dialog then shows its own shortage notice.
                        this.widgets.SetText("WarningText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_WarningAssetsMessage"), "メダル"));
                    }
                }
                else if (PlayerData.dicCharacter.Values.Count >= GameDB.GetMaxCharacterList())
                {
                    // For characters the cap is on the number of owned characters and is already
                    // reached at equality; reaching it disables the button like the item cap.
                    this.widgets.GetComponent<UnityEngine.UI.Button>("BuyButton").interactable = false;
                    this.widgets.SetText("WarningText", LocalizeDB.f_GetLocalize("shop", "List_WarningUnitOverMessage"));
                }
                else if (PlayerData.player.medal < num)
                {
                    this.widgets.SetText("WarningText", string.Format(LocalizeDB.f_GetLocalize("shop", "List_WarningAssetsMessage"), "メダル"));
                }
            }
        }
        else
        {
            UnityEngine.MonoBehaviour.print("null");
        }
    }

    public void OnClick(Extra.UI.LayoutElementEco _element)
    {
        // The current order goes to OnBuy, which checks the update time and the bought flag again
        // before opening the buy dialog.
        GeneralRoot.shop.generalNormalShop.OnBuy(this.normalShopOrderData);
    }
}
