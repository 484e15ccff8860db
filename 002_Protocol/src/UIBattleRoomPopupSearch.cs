/*
 * Popup that lists battle room search results. Open turns on raycast blocking, shows the HUD
 * upside buttons, opens the window and builds one scroll element per entry in BattleRoomData's
 * searchRoomDatas. RefreshRoom rebuilds the list the same way. Each HUD button turns raycast
 * blocking off and sets the upside buttons before acting.
 */
using UnityEngine;
using Extra.UI;

public class UIBattleRoomPopupSearch : PopupBase {

    [Header("Current")]
    public SceneBattleRoom scene;
    public ItemScrollView roomScrollView;

    [Header("Widgets")]
    public PopupWindow window;

    //-----------------------------------------------------------------------
    // アクセサ（Getのみ）
    //-----------------------------------------------------------------------
    public bool isOpen {
        // Reads the window's state rather than the popup base, so it follows window.Open and
        // window.Close.
        get { return !this.window.isClosed; }
    }
    //-----------------------------------------------------------------------
    // Public
    //-----------------------------------------------------------------------

    public void RefreshRoom() {
        this.UpdateRoom();
    }


	//-----------------------------------------------------------------------
	// virtual override
	//-----------------------------------------------------------------------
	public override void Open() {
        base.Open();
        this.blocksRaycasts = true;

        GeneralRoot.hud.UpsideButtons(true);
        this.window.Open();
        this.UpdateRoom();

    }

    public override void Close(bool _quick = false) {
        base.Close(_quick);
        this.window.Close(_quick);
        
    }

	//-----------------------------------------------------------------------
	// ボタンイベント
	//-----------------------------------------------------------------------
	public override void LeftButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);

        GeneralRoot.popup.ClosePop();
    }

    /// <summary>
    /// The center button only releases raycast blocking and hides the upside buttons; the popup
    /// stays open.
    /// </summary>
    public override void CenterButtonListener() {
        this.blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);
    }

    public override void RightButtonListener() {
        this.blocksRaycasts = false;
        // Unlike the left button, this keeps the upside buttons shown while the Menu popup is
        // pushed.
        GeneralRoot.hud.UpsideButtons(true);

        GeneralRoot.popup.PushOpen("Menu");
    }

    //-----------------------------------------------------------------------
    // 更新
    //-----------------------------------------------------------------------
    private void UpdateRoom() {
        // Creates as many elements as there are search results, so zero results give an empty
        // list.
        this.roomScrollView.CreateElements(BattleRoomData.Instance.searchRoomDatas.Length);
    }

}
