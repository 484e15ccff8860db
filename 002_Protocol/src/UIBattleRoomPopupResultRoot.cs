/*
 * Root popup of the result screen. Opening it blocks raycasts and shows the upper HUD buttons. Its
 * footer buttons go to the World scene, reload the BattleRoom scene or open the Menu popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIBattleRoomPopupResultRoot : PopupBase {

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

        SceneSequence.f_ChangeScene("BattleRoom");
    }

    public override void RightButtonListener() {
        this.blocksRaycasts = false;
        // Unlike the other two buttons, this one keeps the upper HUD buttons shown while the Menu
        // popup opens.
        GeneralRoot.hud.UpsideButtons(true);

        GeneralRoot.popup.PushOpen("Menu");
    }
}
