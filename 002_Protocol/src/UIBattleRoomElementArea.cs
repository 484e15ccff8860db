/*
 * Fills and handles one entry of the area list using the element's index into room.areas.
 * room.Initialize fills that array before it creates the elements.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIBattleRoomElementArea : MonoBehaviour {

    // widgets.
    public UIBattleRoomMainRoom room;

    public Text titleText;
    public GameObjectList buttonList;
    public Text lockText;



    // life-cycle
    // Use this for initialization
    void Start () {
        
    }



    // on call action
    public void OnRefresh(LayoutElementEco _item) {
        BattleDB.Area area = room.areas[_item.index];

        BattleDB.AreaLocalize areaLocalize = BattleDB.f_GetAreaLocalizeDataByAreaID(area.area_id);
        titleText.text = areaLocalize.GetLocalizeName();

        // A level equal to the requirement can play; with a requirement of 10 and level 9, the
        // lock view shows LV10.
        if(area.need_user_level <= PlayerData.player.level) {
            buttonList.Change("Play");
        }
        else {
            buttonList.Change("Lock");
            lockText.text = string.Format("LV{0}", area.need_user_level);
        }
    }

    public void OnClick(LayoutElementEco _item) {
        BattleDB.Area area = room.areas[_item.index];

        // Passes the area ID to the room menu, which joins directly or searches, depending on the
        // lock toggle.
        room.OnClick_PlayArea(area.area_id);
    }
}
