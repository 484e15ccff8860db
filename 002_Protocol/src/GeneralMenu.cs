/*
 * After base setup, registers its main and sub menu popups with the shared popup manager, and
 * unregisters both on destroy.
 */
using UnityEngine;

public class GeneralMenu : GeneralScene
{
	[Header("Popups")]
	public PopupMenu popupMenu;
	public PopupSubMenu popupSubMenu;

	protected override void Awake ()
	{
		base.Awake ();
		GeneralRoot.popup.Register (popupMenu);
		GeneralRoot.popup.Register (popupSubMenu);
  	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		GeneralRoot.popup.Unregister (popupMenu);
		GeneralRoot.popup.Unregister (popupSubMenu);
	}

	void Start(){
	}
}
