/*
 * Fills one row of the result screen's drop list. OnRefresh takes the row index, shows that bonus
 * item with the matching thumbnail and count, and looks up an extra item with the same item_id in
 * the omake list. Depending on the result's isDispOmake and isAction flags, that extra is shown at
 * once, hidden, or animated in by StartBonus.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;
using System.Collections;

public class ResultElementDropItemIcon : MonoBehaviour
{
    public UIResultMainBase result;

    public GameObjectList thumbList;
    public UIItemThumb itemThumb;
    public UIMaruNekoThumb marunekoThumb;
    public Text amountText;

    public GameObject omakeItem;
    public ScaleTween omakeTween;
    public UIItemThumb omakeItemThumb;

    // UnityEvent functions.
    void Start()
    {
    }

    /// <summary>
    /// スクロールビュー用関数.
    /// 指定した順番に表示する.
    /// </summary>
    /// <param name="_item"></param>
    public void OnRefresh(LayoutElementEco _item)
    {
        ProtocolQuest.ItemData itemData;
        // アイテム情報を取得して登録.
        itemData = result.listBonusItem[_item.index];

        // アイテムかまる. まるの場合11, まるねこの場合13.
        if (((int)itemData.item_id) / 10000000 == 13)
        {
            thumbList.Change("MaruNeko");
            marunekoThumb.SetById((int)itemData.item_id);
        }
        // アイテムアイコン.
        else
        {
            thumbList.Change("Item");
            itemThumb.SetById((int)itemData.item_id);
        }
        
        amountText.text = "x" + itemData.item_count;

        // isDispOmake is checked first and shows any match at once. Otherwise, isAction false
        // hides the extra and true animates it.
        if (result.isDispOmake)
        {
            ProtocolQuest.ItemData item;
            item = result.listBonusOmakeItem.Find((_b) => { return _b.item_id == itemData.item_id; });

            if (item != null)
            {
                omakeItem.SetActive(true);
                omakeItemThumb.SetById((int)item.item_id);
                amountText.text = "x" + itemData.item_count + " <color=#FFA6D9>+" + item.item_count + "</color>";
            }
            else
            {
                omakeItem.SetActive(false);
            }
        }
        else if (result.isAction == false)
        {
            omakeItem.SetActive(false);
        }
        // おまけを一緒に表示.
        else
        {
            ProtocolQuest.ItemData item;
            item = result.listBonusOmakeItem.Find((_b) => { return _b.item_id == itemData.item_id; });

            if (item != null)
            {
                // Staggers rows by 0.05 seconds each, so row 4 waits 0.2 seconds before its extra
                // appears.
                StartCoroutine(StartBonus(0.05f * _item.index, item.item_id, itemData.item_count, item.item_count));
            }
        }
    }

    IEnumerator StartBonus(float _waitTime, int _itemID, int _itemCount, int _itemBonusCount)
    {
        // アイテムアイコン表示時間.
        yield return new WaitForSeconds(_waitTime);

        // オマケアイテムアイコン出現準備.
        omakeItem.SetActive(true);
        omakeItemThumb.SetById(_itemID);
        omakeTween.Play();

        // おまけ表示した後に個数を表示.
        yield return new WaitForSeconds(0.2f);
        // The count text gains the extra amount 0.2 seconds after the tween starts, e.g. "x3 +2"
        // with the bonus in pink.
        amountText.text = "x" + _itemCount + " <color=#FFA6D9>+" + _itemBonusCount + "</color>";
    }
}
