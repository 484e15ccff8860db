/*
 * Base for the popups that PopupSystem registers and stacks. Open rebinds the HUD's left, center
 * and right buttons to this popup's three virtual listeners, using the per-popup Ctx settings.
 * Subclasses override those listeners and the Open/Opened/Close/Closed hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupBase : MonoBehaviour
{
	#region inspector

	/// <summary>
	/// Key that PopupSystem uses to register, find and stack this popup; it must be unique among
	/// registered popups.
	/// </summary>
	public string popupName;
	public CanvasGroup canvasGroup;

	public GeneralHudLeftButton.Ctx leftButton;
	public GeneralHudCenterButton.Ctx centerButton;
	public GeneralHudRightButton.Ctx rightButton;

	#endregion

	#region custom properties

	public bool blocksRaycasts
	{
		get
		{
			return this.canvasGroup.blocksRaycasts;
		}
		set
		{
			this.canvasGroup.blocksRaycasts = value;
		}
	}

	public bool interactable
	{
		get
		{
			return this.canvasGroup.interactable;
		}
		set
		{
			this.canvasGroup.interactable = value;
		}
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Editor reset hook: it fills canvasGroup from the same GameObject, which both properties
	/// above dereference.
	/// </summary>
	private void Reset()
	{
		this.canvasGroup = this.GetComponent<CanvasGroup>();
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	#endregion

	#region event

	#endregion

	#region custom method

	public virtual void Open()
	{
		this.SetButtons();
	}

	public virtual void Opened()
	{
	}

	public virtual void Close(bool _quick = false)
	{
	}

	public virtual void Closed()
	{
	}

	public virtual void LeftButtonListener()
	{
	}

	public virtual void CenterButtonListener()
	{
	}

	public virtual void RightButtonListener()
	{
		// By default, opens the Menu popup on top of this one.
		GeneralRoot.popup.PushOpen("Menu");
	}

	public void SetButtons()
	{
		// Without a HUD, all three bindings are skipped.
		if(GeneralRoot.hud != null)
		{
			GeneralRoot.hud.leftButton.Setting(this.LeftButtonListener, this.leftButton);
			GeneralRoot.hud.centerButton.Setting(this.CenterButtonListener, this.centerButton);
			GeneralRoot.hud.rightButton.Setting(this.RightButtonListener, this.rightButton);
		}
	}

	#endregion
}
