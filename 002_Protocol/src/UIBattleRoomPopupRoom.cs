/*
 * Popup that lists the users in the current room and sends its footer buttons to the room menu.
 * Left cancels the entry. Center starts the battle only for the local host of a room_type 2 room
 * with more than one user, and UpdateFooterButton applies the same rule to the button's look.
 * RefreshEntryUser redraws both from BattleRoomData.Instance.entryRoom on each room update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class UIBattleRoomPopupRoom : PopupBase {

    // references
    [HeaderAttribute("Current")]

    public SceneBattleRoom scene;

    public GeneralHudCenterButton.Ctx secretHostCenterButton;



    // References
    [HeaderAttribute("Widgets")]

    public PopupWindow window;

    public Transform playerRoot;



    // define
    public bool isOpen { get { return !window.isClosed; } }



    // request.
    public void RefreshEntryUser() {
        UpdateEntryUser();
        UpdateFooterButton();
    }



    // widget event
    public override void Open() {
        base.Open();

        UpdateFooterButton();

        this.blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);

        window.Open();

        SetAreaInfo();
    }

    public override void Close(bool _quick = false) {
        base.Close(_quick);

        window.Close(_quick);
    }

    public override void LeftButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);

        scene.room.OnClick_CancelRoom();
    }

    public override void CenterButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);

        // The length check runs first, so IsSecretRoomHost reads entry index 0 only when there are
        // at least two entries.
        if(BattleRoomData.Instance.entryRoom.entry_user_data.Length > 1 && IsSecretRoomHost()) {
            scene.room.OnClick_StartBattle();
        }
    }

    public override void RightButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(true);
    }



    // method
    private void SetAreaInfo() {
        // Nothing.
    }



    private void UpdateEntryUser() {
        // Always fills four slots; with 2 users, Player3 and Player4 show the placeholder.
        for(int i = 0; i < 4; i++) {
            Transform userRoot = playerRoot.Find("Player" + (i + 1));
            Text userNameText = userRoot.Find("UserName").GetComponent<Text>();

            if(i < BattleRoomData.Instance.entryRoom.entry_user_data.Length) {
                userNameText.text = BattleRoomData.Instance.entryRoom.entry_user_data[i].user_name;
            }
            else {
                userNameText.text = "?????????";
            }
        }
    }

    private void UpdateFooterButton() {
        if(BattleRoomData.Instance.entryRoom.entry_user_data.Length > 1 && IsSecretRoomHost()) {
            GeneralRoot.hud.centerButton.Setting(CenterButtonListener, this.secretHostCenterButton);
        }
        else {
            // Falls back to the centerButton settings inherited from PopupBase.
            GeneralRoot.hud.centerButton.Setting(CenterButtonListener, this.centerButton);
        }
    }

    private bool IsSecretRoomHost() {
        // Treats the first entry user as the host and compares it with the local player.
        return BattleRoomData.Instance.entryRoom.room_type == 2 &&
            BattleRoomData.Instance.entryRoom.entry_user_data[0].open_user_id == PlayerData.player.player_id;
    }
}
