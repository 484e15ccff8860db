/*
 * Keeps a registry of popups by name and a stack of active popups whose bottom entry is the root.
 * Opening and closing close the old top and call Open on the new one. Moving off the root opens
 * the HUD backdrop and clears UISystem.ignoreScreen; returning to the root alone closes the
 * backdrop and sets the flag again. Most operations read currentPopup, so the stack must hold at
 * least one entry first.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;
using System.Collections.Generic;

public class PopupSystem : MonoBehaviour
{
	#region define

	#endregion

	#region field

	public List<PopupBase> regists = new List<PopupBase>();
	public List<PopupBase> popups = new List<PopupBase>();

	#endregion

	#region custom properties

	public int popupCount
	{
		get
		{
			return popups.Count;
		}
	}

	public PopupBase currentPopup
	{
		get
		{
			// Top of the stack. On an empty stack the index is -1 and List throws.
			return this.popups[this.popups.Count - 1];
		}
	}

	#endregion

	#region MonoBehaviour

	private void Start()
	{
	}

	private void Update()
	{
	}

	#endregion

	#region event

	#endregion

	#region custom method

	public void Register(PopupBase _popup)
	{
		// Duplicates are judged by popupName, not by reference, so a second popup with a name
		// already taken is refused.
		if(this.FindInternal(_popup.popupName) == null)
			this.regists.Add(_popup);
		else
			Debug.LogWarning("PopupSystem.Register(" + _popup.popupName +") : already registered");
	}

	public void Unregister(PopupBase _popup)
	{
		for(int i = 0; i < this.regists.Count; i++)
		{
			if(this.regists[i] == _popup)
			{
				this.regists.RemoveAt(i);

				return;
			}
		}
		
		Debug.LogWarning("PopupSystem.Unregister(" + _popup.popupName +") : not found");
	}

	public bool IsResister(PopupBase _popup)
	{
		for(int i = 0; i < this.regists.Count; i++)
		{
			if(this.regists[i] == _popup)
				return true;
		}
		
		return false;
	}

	public bool IsResister(string _popupName)
	{
		for(int i = 0; i < this.regists.Count; i++)
		{
			if(this.regists[i].popupName == _popupName)
				return true;
		}
		
		return false;
	}

	public PopupBase Find(string _popupName)
	{
		PopupBase popup = this.FindInternal(_popupName);
		
		if(popup == null)
			Debug.LogWarning("PopupSystem.Find(" + _popupName + ") : not found");
		
		return popup;
	}

	public void Root(string _popupName)
	{
		this.Clear();

		PopupBase popup = this.FindInternal(_popupName);
		
		if(popup != null)
		{
			this.PushPopup(popup);
			popup.Open();
		}
		else
			Debug.LogWarning("PopupSystem.Root(" + _popupName + ") : not found");
	}

	public void Clear()
	{
		this.RemoveButtonListeners();

		// A lone root is not closed here; only a deeper top popup is closed, in quick mode.
		if(popups.Count > 1)
			this.currentPopup.Close(true);

		GeneralRoot.hud.backdrop.Close(true);

		this.popups.Clear();
	}

	public bool IsPush(string _popupName)
	{
		for(int i = 0; i < this.popups.Count; i++)
		{
			if(this.popups[i].popupName == _popupName)
				return true;
		}
		
		return false;
	}

	public void PushOpen(string _popupName)
	{
		// This runs only when moving off the root, so deeper pushes don't reopen the backdrop.
		if(this.popups.Count == 1)
		{
            GeneralRoot.hud.backdrop.Open();
			UISystem.ignoreScreen = false;
		}
		
		// The old top is closed before the lookup, so an unknown name leaves it closed with
		// nothing opened in its place.
		this.currentPopup.Close(true);

		PopupBase popup = this.FindInternal(_popupName);
		
		if(popup != null)
		{
			this.PushPopup(popup);
			popup.Open();
		}
		else
			Debug.LogWarning("PopupSystem.PushOpen(" + _popupName + ") : not found");
	}

	public void PushOpenDispose(string _popupName)
	{
		if(this.popups.Count == 1)
		{
            GeneralRoot.hud.backdrop.Open();
			UISystem.ignoreScreen = false;
		}

		this.currentPopup.Close(true);

		// Drops everything above the root: [Root, A, B] becomes [Root] before the new popup is
		// pushed, giving [Root, C].
		while(this.popups.Count > 1)
			this.popups.RemoveAt(1);

		PopupBase popup = this.FindInternal(_popupName);
		
		if(popup != null)
		{
			this.PushPopup(popup);
			popup.Open();
		}
		else
			Debug.LogWarning("PopupSystem.PushOpenDispose(" + _popupName + ") : not found");
	}

	/// <summary>
	/// Adds to the stack without closing the current top or opening the new popup.
	/// </summary>
	public void Push(string _popupName)
	{
		PopupBase popup = this.FindInternal(_popupName);
		
		if(popup != null)
		{
			PushPopup(popup);
		}
		else
			Debug.LogWarning("PopupSystem.Push(" + _popupName + ") : not found");
	}

	public void Pop()
	{
		if(this.popups.Count > 1)
		{
			PopPopup();
		}
	}

	public void Remove(string _popupName)
	{
		// Removes the first match anywhere in the stack without calling Close or Open on it.
		for(int i = 0; i < this.popups.Count; i++)
		{
			if(this.popups[i].popupName == _popupName)
			{
				this.popups.RemoveAt(i);
				
				return;
			}
		}
		
		Debug.LogWarning("PopupSystem.Remove(" + _popupName + ") : not found");
	}

	public void ClosePop()
	{
		// Closes quickly only when a non-root popup lies beneath. With [Root, A, B], B closes
		// quickly and A reopens. With [Root, A], A closes normally, Root reopens and the backdrop
		// closes.
		this.currentPopup.Close(this.popups.Count > 2);
		this.PopPopup();
		this.currentPopup.Open();

		if(this.popups.Count == 1)
		{
            GeneralRoot.hud.backdrop.Close();
			UISystem.ignoreScreen = true;
		}
	}

	public void ClosePop(string _popupName)
	{
		this.currentPopup.Close(this.popups.Count > 2);

		// Pops until the named popup is on top and reopens it. If the name is never reached, the
		// loop stops at the root without calling Open on it.
		while(this.popups.Count > 1)
		{
			this.PopPopup();

			if(this.currentPopup.popupName == _popupName)
			{
				this.currentPopup.Open();

				break;
			}
		}

		if(this.popups.Count == 1)
		{
            GeneralRoot.hud.backdrop.Close();
			UISystem.ignoreScreen = true;
		}
	}

	public void CloseRoot()
	{
		// Uses the default non-quick close. With only the root on the stack, the root itself is
		// closed and then reopened.
		this.currentPopup.Close();
        GeneralRoot.hud.backdrop.Close();
		UISystem.ignoreScreen = true;

		while(this.popups.Count > 1)
			this.popups.RemoveAt(this.popups.Count - 1);
		
		this.currentPopup.Open();
	}

	private PopupBase FindInternal(string _popupName)
	{
		for(int i = 0; i < this.regists.Count; i++)
		{
			if(this.regists[i].popupName == _popupName)
				return this.regists[i];
		}
		
		return null;
	}

	private void RemoveButtonListeners()
	{
		GeneralRoot.hud.leftButton.RemoveListener();
		GeneralRoot.hud.centerButton.RemoveListener();
		GeneralRoot.hud.rightButton.RemoveListener();
	}
	
	private void PushPopup(PopupBase _popup)
	{
		this.popups.Add(_popup);
	}
	
	private void PopPopup()
	{
		if(this.popups.Count > 0)
			this.popups.RemoveAt(this.popups.Count - 1);
	}

	#endregion
}
