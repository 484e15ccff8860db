/*
 * Draws one character row on the character tab of the oyatsu detail popup. The row shows the
 * character's thumbnail, level, name, favorite and keeper marks, and each of its 6 grade slots
 * with what is needed to fill it. OnRefresh takes the character from the popup's filtered list by
 * row index, then reads its current data by serial. OnClick opens that character's info using the
 * same serial.
 */
using UnityEngine;
using Extra.UI;

/// <summary>
/// おやつ詳細（キャラタブ）上で使われる要素情報.
/// </summary>
public class GeneralOyatsuDetailTabCharaElementEco : MonoBehaviour
{
    public WidgetAccessor widgets;
    public GeneralOyatsuDetailPopupBase oyatsuDetail;

    private int serial;
    private PlayerData.CharacterInfo charaInfo;

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Awake()
    {
        if (null == this.widgets)
        {
            // Falls back to a WidgetAccessor on this object when none is assigned in the
            // inspector.
            this.widgets = this.transform.GetComponent<WidgetAccessor>();
        }
    }

    /// <summary>
    /// 更新.
    /// </summary>
    /// <param name="element"></param>
    public void OnRefresh(LayoutElementEco _element)
    {
        // The row index must be within the popup's filtered list, which is the list the scroll
        // view is sized from.
        this.charaInfo = this.oyatsuDetail.GetLocalChara(_element.index);
        this.serial = charaInfo.serial;

        var info = PlayerData.f_GetCharacterInfo(this.serial);

        var thumb = this.widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
        thumb.id = info.character_id;

        this.widgets.SetImageValue("Lv/Value", info.level);
        //名前
        this.widgets.SetText("Name", info.name);

        this.widgets.SetActive("Favorite", info.favorite);
        this.widgets.SetActive("Keeper", info.keeper_stage_id > 0);

        // Characters in the grow event skip the equip level check below.
        bool isEvent = GameData.IsGrowEventChara(this.charaInfo.serial);

        int equips = 0;

        this.widgets.SetActive("Items", true);
        // Each of the 6 grade slots is drawn to the widget of its position, index + 1, as equips
        // is indexed, whatever order set_oyatsu_data comes in.
        for (int i = 0; i < 6; i++)
        {
            bool isUpDown = false; // おやつをつけれるならばフタを開けます
            bool isLevel = false;
            bool isCount = false;
            bool isButton = false;
            bool isPlus = false;
            //おやつアイテムの位置に応じた名前を作る
            var oyatsuName = string.Format("Items/Item{0}", i + 1);
            var itemThumb = this.widgets.GetComponent<UIItemThumb>(oyatsuName + "/UIItemThumb");

            int itemID = info.gradeDB.ItemID[i];
            // A filled slot shows only the item thumbnail, with every overlay turned off.
            if (info.equips[i] > 0)
            {
                itemThumb.id = itemID;
                ++equips;
            }
            else
            {
                // gradeinfo.ItemIDに基づいたアイテムがここで「装備出来る」ものとして認識されます
                // コードの並び順に注意
                ItemDB.Oyatsu oyatsu = ItemDB.f_GetOyatsuById(itemID);
                int needCount = info.gradeDB.ItemCount[i];
                int ownCount = PlayerData.f_GetOyatsuCount(itemID);

                // イベントキャラはレベルに関係なく装備できる。
                bool isEquipLv = isEvent || oyatsu.equip_level <= info.level;

                // An empty slot shows Plus when the level check passes and enough items are owned.
                // Otherwise, Level shows the required level and Count shows owned over needed, for
                // example 1 and 3 when 1 of 3 is owned. Both can show at once.
                if (isEquipLv && needCount <= ownCount)
                {
                    isPlus = true;
                }
                else
                {
                    if (!isEquipLv)
                    {
                        isLevel = true;
                        this.widgets.SetText(oyatsuName + "/Level", string.Format("Lv{0}", oyatsu.equip_level));
                    }
                    if (needCount > ownCount)
                    {
                        isCount = true;
                        this.widgets.SetText(oyatsuName + "/Count/NowValue", ownCount.ToString());
                        this.widgets.SetText(oyatsuName + "/Count/MaxValue", needCount.ToString());
                    }
                }
                // Every empty slot opens its Mask and becomes a button, whether or not it can be
                // filled.
                isUpDown = true;
                isButton = true;
                itemThumb.id = itemID;
            }

            this.widgets.SetActive(oyatsuName + "/Mask", isUpDown);
            this.widgets.SetActive(oyatsuName + "/Level", isLevel);
            this.widgets.SetActive(oyatsuName + "/Count", isCount);
            this.widgets.SetActive(oyatsuName + "/Plus", isPlus);

            this.widgets.SetButton(oyatsuName, isButton);
        }
    }

    public void OnClick(LayoutElementEco _element)
    {
        // Uses the serial saved in OnRefresh, so the row must have been refreshed first.
        PopupCharaInfo.OpenCharaInfo(this.serial);
    }
}
