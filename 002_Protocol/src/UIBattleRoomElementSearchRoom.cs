/*
 * Fills and handles one entry of the secret room search list by its index into
 * BattleRoomData.Instance.searchRoomDatas, which the latest successful search reply set. A click
 * joins that room by its key through room.OnClick_EntryRoom.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIBattleRoomElementSearchRoom : MonoBehaviour {

    // widgets
    public UIBattleRoomMainRoom room;

    public UITamaNekoThumb icon;
    public Text userNameText;
    public Text userLevelText;



    // life-cycle
    // Use this for initialization
    void Start () {
        
    }



    // on call action
    public void OnRefresh(LayoutElementEco _item) {
        ProtocolBattle.SearchRoomData searchRoomData = BattleRoomData.Instance.searchRoomDatas[_item.index];

        icon.SetById(searchRoomData.host_user_data.profile_character_id);
        userNameText.text = searchRoomData.host_user_data.user_name;
        // Shows LV followed by the host's level, for example LV12.
        userLevelText.text = "LV" + searchRoomData.host_user_data.user_level;
    }

    public void OnClick(LayoutElementEco _item) {
        ProtocolBattle.SearchRoomData searchRoomData = BattleRoomData.Instance.searchRoomDatas[_item.index];

        room.OnClick_EntryRoom(searchRoomData.room_key);
    }

}
