/*
 * Extends the popup base with a window animation and per-button UnityEvents. Opening and Refresh
 * turn on raycasts and the HUD upside buttons, and every button press turns both off before
 * invoking its event.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIWorldPopupBase : PopupBase {

	// Widgets.
	[Header("Widgets")]
	public PopupWindow window;

	// Extends.
	[Header("Extends")]
	public UnityEvent OnClickLeftButton;
	public UnityEvent OnClickCenterButton;
	public UnityEvent OnClickRightButton;

	public bool isRoot = false;

	public virtual void Refresh()
	{
		blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons( true );
    }

	public override void Open()
	{
		leftButton.newBadge = PlayerData.IsEnableEquipCharacter;
		base.Open();
		blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);

        // Root popups skip the window's own open and close.
        if (isRoot) return;

		window.Open();
    }

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
        if (isRoot) return;

        window.Close(_quick);
		
    }

	public override void LeftButtonListener()
	{
		blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);

		// Only a non-root popup is removed through GeneralRoot.popup.ClosePop before the left
		// event runs.
		if (!isRoot)
		{
			GeneralRoot.popup.ClosePop();
		}

		OnClickLeftButton.Invoke();
    }

	public override void CenterButtonListener()
	{
		blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);
        OnClickCenterButton.Invoke();
    }

	public override void RightButtonListener()
	{
		blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);
        OnClickRightButton.Invoke();
    }

}
