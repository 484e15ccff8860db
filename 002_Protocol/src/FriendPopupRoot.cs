/*
 * Root popup of the friend scene. Opening it fires openRoot and sets the HUD point displays. The
 * left button goes back through SceneFriend.OnBackButton, and the right button pushes the Menu
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//===========================================================================
//! フレンドシーンのポップアップルート
//===========================================================================
public class FriendPopupRoot : PopupBase {
    //-----------------------------------------------------------------------
    // インスペクター
    //-----------------------------------------------------------------------
    public SceneFriend sceneFriend;
    /// <summary>
    /// Invoked right after base.Open on every open, so listeners run once the base popup has
    /// opened.
    /// </summary>
    public UnityEvent openRoot = new UnityEvent();

    //-----------------------------------------------------------------------
    // Public
    //-----------------------------------------------------------------------
    public void SetLeftButton(GeneralHudLeftButton.Label _label) {
        this.leftButton.label = _label;
        // Runs after the label assignment, so the inherited button setup applies the new label.
        SetButtons();
    }

	//-----------------------------------------------------------------------
	// virtual override
	//-----------------------------------------------------------------------
	public override void Open() {
        base.Open();
        openRoot.Invoke();

        GeneralRoot.hud.UpsidePoints(false, false, false, false);
        // The first call passes false for all four point flags and the second passes true for all
        // four.
        GeneralRoot.hud.InteractablePoints(true, true, true, true);
	}

	//-----------------------------------------------------------------------
	// ボタンイベント
	//-----------------------------------------------------------------------
	public override void LeftButtonListener() {
        sceneFriend.OnBackButton();
    }

    /// <summary>
    /// The center button does nothing on this popup.
    /// </summary>
    public override void CenterButtonListener() {
    }

    public override void RightButtonListener() {
        GeneralRoot.popup.PushOpen("Menu");
    }


}
