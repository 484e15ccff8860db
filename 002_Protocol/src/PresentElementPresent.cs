/*
 * Fills one row of the pending present list from the PresentInfo that the owning view holds for
 * that row. The item id selects the tamaneko, maruneko or generic item thumbnail by fixed id
 * ranges, and the matching localization table gives the name. The item subtype (currency, ticket,
 * medal or normal) picks the name-and-count format. The message, the get date and the expiry date
 * are then written, with a localized unlimited text when no expiry is set. OnRefresh is the only
 * entry point and takes its row index relative to the view's current page.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Extra.UI;

public class PresentElementPresent : MonoBehaviour
{
    #region Inner Classes

    /* アイテムの大分類 */
    enum ItemType
    {
        Normal,  // 何らかのアイテム
        Currency,  // 幻銀貨
        Ticket,  // セットガチャ券
        Medal,  // ネコキャッスル マルネッコメダル
        None   // どれにも該当しない
    };

    #endregion

    #region Fields

    #region Widgets

    [Header("Widgets")]
    public UITamaNekoThumb tamanekoThumb = null;
    public UIMaruNekoThumb marunekoThumb = null;
    public UIItemThumb itemThumb = null;
    public Text itemName = null;
    public Text message = null;
    public Text getDate = null;
    public Text limitDate = null;
    public Button getButton = null;

    #endregion

    #region Control

    /// <summary>
    /// Source of the infos list and of the page offset that OnRefresh reads.
    /// </summary>
    public PresentViewPresent view = null;

    #endregion

    #endregion

    #region MonoBehaviour functions

    void Start()
    {
    }

	#endregion

    #region Private functions

    /* たまにゃん判定 */
    private bool isTamanekoId(int _id)
    {
        // Inclusive bounds; the tamaneko and maruneko ranges both sit below the 200000000 item
        // range and never overlap it.
        return (110000000 <= _id && _id <= 119999999);
    }

    /* まるにゃん判定 */
    private bool isMarunekoId(int _id)
    {
        return (130000000 <= _id && _id <= 139999999);
    }

    /* アイテムのIDか */
    private bool isItemId(int _id)
    {
        // The currency, ticket and medal ranges are subsets of this one, which is why GetItemType
        // checks it before them.
        return (200000000 <= _id && _id <= 299999999);
    }

    /* 幻銀貨のIDか */
    private bool isCurrencyId(int _id)
    {
        return (291000000 <= _id && _id <= 291999999);
    }

    /* セットガチャ券のIDか */
    private bool isTicketId(int _id)
    {
        return (230000000 <= _id && _id <= 239999999);
    }

    /* ネコキャッスルのマルネッコ専用メダルか */
    private bool isMedalId(int _id)
    {
        return (293000000 <= _id && _id <= 293999999);
    }

    /* 現在表示している情報のItemType取得 */
    private ItemType GetItemType(int _id)
    {
        /* アイテムか */
        if (isItemId(_id))
        {
            /* 幻銀貨か */
            if (isCurrencyId(_id))
            {
                return ItemType.Currency;
            }
            /* セットガチャ券等 */
            else if (isTicketId(_id))
            {
                return ItemType.Ticket;
            }
            /* ネコキャッスル専用メダルか */
            else if (isMedalId(_id))
            {
                return ItemType.Medal;
            }
            /* それ以外 */
            else
            {
                return ItemType.Normal;
            }
        }

        /* どれにも該当しない */
        return ItemType.None;
    }

    #endregion

    #region Functions for Event trigger

    public void OnRefresh(LayoutElementEco _item)
    {
        // _item.index counts from the top of the current page; PageOffsetIndex maps it to the
        // absolute position in view.infos.
        PlayerData.PresentInfo presentInfo = this.view.infos[this.view.PageOffsetIndex(_item.index)];

        string itemNameStr = System.String.Empty;

        /* たまにゃんかどうかを判定 */
        if (isTamanekoId(presentInfo.item_id))
        {
            // Activating one thumbnail per branch keeps a row from showing a thumbnail left over
            // from an earlier item of another kind.
            this.tamanekoThumb.gameObject.SetActive(true);
            this.marunekoThumb.gameObject.SetActive(false);
            this.itemThumb.gameObject.SetActive(false);

            this.tamanekoThumb.SetById(presentInfo.item_id);

            CharacterDB.Localize charLoca = CharacterDB.f_GetLocalizeById(presentInfo.item_id);

            if (charLoca != null)
            {
                itemNameStr = charLoca.name;
            }
            else
            {
                // Missing localization shows the raw id in parentheses instead of an empty name.
                itemNameStr = "(" + presentInfo.item_id + ")";
            }

            // The name is format argument 0 and item_count is argument 1.
            this.itemName.text = string.Format(LocalizeDB.f_GetLocalize("present", "NekoNameAmount"), itemNameStr, presentInfo.item_count);
        }
        /* 他、マルにゃん基板、マルにゃんチケットかどうか判定 */
        else if (isMarunekoId(presentInfo.item_id))
        {
            this.tamanekoThumb.gameObject.SetActive(false);
            this.marunekoThumb.gameObject.SetActive(true);
            this.itemThumb.gameObject.SetActive(false);

            this.marunekoThumb.SetById(presentInfo.item_id);

            NekoDB.LocalizeMaruneko marunekoLoca = NekoDB.f_GetLocalizeMarunekoById(presentInfo.item_id);

            if (marunekoLoca != null)
            {
                itemNameStr = marunekoLoca.name;
            }
            else
            {
                itemNameStr = "(" + presentInfo.item_id + ")";
            }

            this.itemName.text = string.Format(LocalizeDB.f_GetLocalize("present", "NekoNameAmount"), itemNameStr, presentInfo.item_count);
        }
        /* たまにゃんでも、マルにゃんでもなかったらアイテム */
        else
        {
            this.tamanekoThumb.gameObject.SetActive(false);
            this.marunekoThumb.gameObject.SetActive(false);
            this.itemThumb.gameObject.SetActive(true);

            int itemId = presentInfo.item_id;

            /* 幻銀貨かどうか判定 * 
             * 幻銀貨は複数量存在するが、サムネイルは共通の物を使用する。 */
            ItemType type = this.GetItemType(itemId);
            if (type == ItemType.Currency)
            {
                // All currency amounts share one thumbnail and name: integer division keeps the
                // millions part, so 291004500 becomes 291000001. The shown count still comes from
                // item_count.
                itemId = itemId / 1000000 * 1000000 + 1;
            }

            /* Item-Thumbの表示 */
            this.itemThumb.SetById(itemId);

            ItemDB.Localize itemLoca = ItemDB.f_GetLocalizeById(itemId);

            if (itemLoca != null)
            {
                itemNameStr = itemLoca.name;
            }
            else
            {
                // For currency this fallback shows the collapsed id, not the original one.
                itemNameStr = "(" + itemId + ")";
            }

            // アイテム名の表示
            switch (type)
            {
                case ItemType.Currency:
                {
                    this.itemName.text = string.Format(LocalizeDB.f_GetLocalize("present", "KobanNameAmount"), itemNameStr, presentInfo.item_count);
                    break;
                }
                case ItemType.Ticket:
                {
                    this.itemName.text = string.Format(LocalizeDB.f_GetLocalize("present", "TicketNameAmount"), itemNameStr, presentInfo.item_count);
                    break;
                }
                case ItemType.Medal:
                {
                    this.itemName.text = string.Format(LocalizeDB.f_GetLocalize("present", "MedalNameAmount"), itemNameStr, presentInfo.item_count);
                    break;
                }
                case ItemType.Normal:
                // Also reached for ItemType.None, meaning ids outside the item range.
                default:
                {
                    this.itemName.text = string.Format(LocalizeDB.f_GetLocalize("present", "ItemNameAmount"), itemNameStr, presentInfo.item_count);
                    break;
                }
                    
            }
        }

        // Message.
        this.message.text = presentInfo.message;

        // 受け取り日時
        if (presentInfo.get_date > 0)
        {
            // Only positive get dates are formatted; otherwise the text is blanked and a warning
            // is logged.
            this.getDate.text = PlayerData.f_ConvertDateTime(presentInfo.get_date).ToString("yyyy/MM/dd HH:mm:ss");
        }
        /* 受け取り日時が取得できなかったら仮表示 */
        else
        {
            this.getDate.text = String.Empty;

            Debug.LogWarning("Warning! Get Data Nothing!: " + presentInfo.get_date);
        }

        // Presnt期限
        if (presentInfo.limit_date > 0)
        {
            // The LimitDate format receives the formatted expiry as argument 0.
            this.limitDate.text = 
                String.Format(LocalizeDB.f_GetLocalize("present", "LimitDate"), PlayerData.f_ConvertDateTime(presentInfo.limit_date).ToString("yyyy/MM/dd HH:mm:ss"));
        }
        else
        {
            // A limit of zero or less is treated as having no expiry.
            this.limitDate.text = LocalizeDB.f_GetLocalize("present", "UnlimitedDate");
        }
    }

	#endregion
};
