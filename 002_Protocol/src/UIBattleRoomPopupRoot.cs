/*
 * Root popup of the room menu. Opening it blocks raycasts and shows the upper HUD buttons. Left
 * returns to the World scene, center only releases raycasts and hides those buttons, and right
 * opens the Menu popup while keeping them shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIBattleRoomPopupRoot : PopupBase {

    public override void Open() {
        base.Open();

        this.blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);
    }

    public override void Close(bool _quick = false) {
        base.Close(_quick);
    }

    public override void LeftButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);

        SceneSequence.f_ChangeScene("World");
    }

    public override void CenterButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);
    }

    public override void RightButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(true);

        GeneralRoot.popup.PushOpen("Menu");
    }
}
