/*
 * Fills one row of the present history list from the PresentInfo that the owning view holds for
 * that row. The item id picks one of three thumbnails (tamaneko, maruneko or generic item) by
 * fixed id ranges, and the matching localization table supplies the name. The name is shown
 * through a format that also carries the count, and items are further split into currency, ticket,
 * medal and normal to choose the format key. The message and the receive date are then written.
 * OnRefresh is the only entry point and depends on the view's current page to locate its data.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Extra.UI;

public class PresentElementHistory : MonoBehaviour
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

    #endregion

    #region Control

    public PresentViewHistory view = null;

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
        // Inclusive bounds on both ends, e.g. 110000000 and 119999999 both count as tamaneko.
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
        // Currency, ticket and medal ranges all lie inside this range, so GetItemType tests it
        // first and then narrows.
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
        // _item.index is the position within the current page; PageOffsetIndex turns it into an
        // index into infos, so on page 1 row 5 reads infos[105].
        PlayerData.PresentInfo presentInfo = this.view.infos[this.view.PageOffsetIndex(_item.index)];

        string itemNameStr = System.String.Empty;

        /* たまにゃんかどうかを判定 */
        if (isTamanekoId(presentInfo.item_id))
        {
            // Exactly one thumbnail is activated per branch, so a row refreshed with another kind
            // of item shows no thumbnail left from before.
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
                // Without a localization entry the name falls back to the id in parentheses, e.g.
                // (110000123).
                itemNameStr = "(" + presentInfo.item_id + ")";
            }

            // The name goes in as format argument 0 and item_count as argument 1.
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
                // Integer division keeps the millions part and adds 1, so 291004500 becomes
                // 291000000 + 1 = 291000001. The collapsed id drives both the thumbnail and the
                // name lookup, while the displayed count still comes from item_count.
                itemId = itemId / 1000000 * 1000000 + 1;
            }

            /* Item-Thumbの表示 */
            this.itemThumb.SetById(itemId);

            // Because currency ids are collapsed above, every currency amount shares one localized
            // name.
            ItemDB.Localize itemLoca = ItemDB.f_GetLocalizeById(itemId);

            if (itemLoca != null)
            {
                itemNameStr = itemLoca.name;
            }
            else
            {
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
                // Ids outside every range (GetItemType's None) also land here and use the plain
                // item format.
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
        if (presentInfo.receive_date > 0)
        {
            // Only positive receive dates are converted; zero or a negative value leaves the field
            // blank and logs a warning.
            this.getDate.text = PlayerData.f_ConvertDateTime(presentInfo.receive_date).ToString("yyyy/MM/dd HH:mm:ss");
        }
        /* 受け取り日時が取得できなかったら仮表示 */
        else
        {
            this.getDate.text = String.Empty;

            Debug.LogWarning("Warning! Get Data Nothing!: " + presentInfo.receive_date);
        }
    }

    #endregion
};
