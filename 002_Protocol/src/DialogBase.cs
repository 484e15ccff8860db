using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Shared base for modal dialogs: opens and closes a backdrop and a window together, and exposes
/// the canvas group's input flags.
/// </summary>
public class DialogBase : MonoBehaviour
{
	#region inspector

	public CanvasGroup canvasGroup;

	public DialogBackdrop backdrop;
	public PopupWindow window;

	#endregion

	#region MonoBehaviour

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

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

	#region event

	#endregion

	#region custom method

	public virtual void Open()
	{
		this.backdrop.Open();
		this.window.Open();
	}

	public virtual void Opened()
	{
	}

	/// <summary>
	/// The quick flag goes to the window only: the backdrop has no quick mode (its parameter is a
	/// force flag) and always plays its reverse fade.
	/// </summary>
	public virtual void Close(bool _quick = false)
	{
		this.backdrop.Close();
		this.window.Close(_quick);
	}

	public virtual void Closed()
	{
	}

	#endregion
}
