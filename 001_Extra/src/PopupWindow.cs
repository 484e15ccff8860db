/*
 * Opens and closes a popup panel with a PositionTween and/or ScaleTween, moving between stored
 * opened values and the configured start or end values. It tracks four states: Closed, Open,
 * Opened and Close. Open and Close start the tweens and hook Opened or Closed onto one tween's
 * onFinished; those callbacks settle the state, stop the tweens and fire events. Input through the
 * widgets CanvasGroups is allowed only in Opened. With no tweens, or through the Quick methods,
 * the end state is reached within the same call. A window set by PopupChain opens once this one
 * finishes closing.
 */
using System.Collections.Generic;
using Extra.UI;
using UnityEngine;
using UnityEngine.Events;

public class PopupWindow : MonoBehaviour
{
	//======================================================================
	//============================================================Enum Type
	public enum State
	{
		Closed,
		Open,
		Opened,
		Close
	}

	//======================================================================
	//============================================================Serialized Field
	public State                state;
	public RectTransform        panel;
	public PositionTween        positionTween;
	public ScaleTween           scaleTween;
	/// <summary>
	/// CanvasGroups that are gated together. The setters skip null entries, but the getters read
	/// widgets[0] alone, so that entry must be assigned.
	/// </summary>
	public List<CanvasGroup>    widgets             = new List<CanvasGroup>() { null };
	/// <summary>
	/// Each open instantiates a new copy of this GameObject rather than playing the source itself.
	/// </summary>
	public AudioSource          openSE;
	public float                openDuration        = 0.3f;
	public float                openDelay           = 0.0f;
	public Easing.Type          openScaleEasing     = Easing.Type.EaseOutQuad;
	/// <summary>
	/// openScaleFrom and openPositionFrom are where the open tweens start; the tweens end at
	/// openedScale and openedPosition.
	/// </summary>
	public Vector3              openScaleFrom       = Vector3.zero;
	public Easing.Type          openPositionEasing  = Easing.Type.EaseOutBack;
	public Vector3              openPositionFrom    = Vector3.zero;
	public AudioSource          closeSE;
	public float                closeDuration       = 0.3f;
	public float                closeDelay          = 0.0f;
	public Easing.Type          closeScaleEasing    = Easing.Type.EaseInQuad;
	/// <summary>
	/// closeScaleTo and closePositionTo are where the close tweens end. Those tweens start from the
	/// opened values, not from the current transform.
	/// </summary>
	public Vector3              closeScaleTo        = Vector3.zero;
	public Easing.Type          closePositionEasing = Easing.Type.EaseInBack;
	public Vector3              closePositionTo     = Vector3.zero;

	//============================================================
	//Event Unity
	[System.Serializable]
	public class ClosedEvent : UnityEvent { }

	public ClosedEvent onClosed = new ClosedEvent();

	[System.Serializable]
	public class OpenEvent : UnityEvent { }

	public OpenEvent onOpen = new OpenEvent();

	[System.Serializable]
	public class OpenedEvent : UnityEvent { }

	public OpenedEvent onOpened = new OpenedEvent();

	[System.Serializable]
	public class CloseEvent : UnityEvent { }

	public CloseEvent onClose = new CloseEvent();

	//======================================================================
	//============================================================Not Inspector Visible Field
	[HideInInspector]
	public Vector3 openedPosition = Vector3.zero;

	/// <summary>
	/// openedPosition and openedScale are the resting pose for Opened. Initialize captures them
	/// from the tweened transforms unless it runs hot. They are hidden in the Inspector but can be
	/// set from code.
	/// </summary>
	[HideInInspector]
	public Vector3 openedScale = Vector3.one;

	/// <summary>
	/// The window to open after the next close finishes; Closed clears it after use.
	/// </summary>
	protected PopupWindow popupChain;

	//======================================================================
	//============================================================Properties
	public bool isClosed
	{
		get { return state == State.Closed; }
	}

	public bool isOpen
	{
		get { return state == State.Open; }
	}

	public bool isOpened
	{
		get { return state == State.Opened; }
	}

	public bool isClose
	{
		get { return state == State.Close; }
	}

	public bool isBusy
	{
		get { return isOpen || isClose; }
	}

	public bool active
	{
		get { return panel.gameObject.activeInHierarchy; }
		set { panel.gameObject.SetActive(value); }
	}

	public bool interactable
	{
		get { return widgets[0].interactable; }
		set
		{
			for ( var i = 0; i < widgets.Count; i++ )
			{
				if ( widgets[i] != null )
				{
					widgets[i].interactable = value;
				}
			}
		}
	}

	public bool blocksRaycasts
	{
		get { return widgets[0].blocksRaycasts; }
		set
		{
			for ( var i = 0; i < widgets.Count; i++ )
			{
				if ( widgets[i] != null )
				{
					widgets[i].blocksRaycasts = value;
				}
			}
		}
	}

	//======================================================================
	//============================================================Event Method
	public virtual void Reset()
	{
	}

	protected virtual void Awake()
	{
		// Initialization happens only if the component is enabled at Awake. A disabled one keeps
		// its serialized state until Initialize is called.
		if ( enabled )
		{
			Initialize();
		}
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	//============================================================
	public virtual void Ignore()
	{
		blocksRaycasts = false;
	}

	public virtual void Watch()
	{
		blocksRaycasts = true;
	}

	/// <summary>
	/// Replaces any earlier chain; passing null cancels it.
	/// </summary>
	public virtual void PopupChain(PopupWindow _popupChain)
	{
		popupChain = _popupChain;
	}


	//============================================================
	public virtual void Initialize(bool _hot = false)
	{
		// Hides the panel, blocks input and stops both tweens, without firing onClosed.
		state = State.Closed;
		active = false;
		blocksRaycasts = false;

		if ( positionTween != null )
		{
			// A hot call keeps the stored opened pose. Otherwise the current localPosition and
			// localScale become that pose, so a full Initialize should run while the panel is in
			// its open pose.
			if ( !_hot )
			{
				openedPosition = positionTween.transform.localPosition;
			}

			positionTween.playStyle = Tweener.PlayStyle.Stop;
		}

		if ( scaleTween != null )
		{
			if ( !_hot )
			{
				openedScale = scaleTween.transform.localScale;
			}

			scaleTween.playStyle = Tweener.PlayStyle.Stop;
		}
	}

	//============================================================
	protected virtual void Closed()
	{
		state = State.Closed;
		active = false;
		blocksRaycasts = false;

		// Closed was registered on positionTween when it exists and on scaleTween otherwise, so it
		// is removed from that same tween.
		if ( positionTween != null )
		{
			positionTween.onFinished.RemoveListener(Closed);
		}
		else if ( scaleTween != null )
		{
			scaleTween.onFinished.RemoveListener(Closed);
		}

		if ( positionTween != null )
		{
			positionTween.playStyle = Tweener.PlayStyle.Stop;
		}
		if ( scaleTween != null )
		{
			scaleTween.playStyle = Tweener.PlayStyle.Stop;
		}
		// onClosed fires before the chained window opens, and popupChain is cleared after its
		// Open, so each chain runs once. For example, A.CloseChain(B) closes A, and when A's close
		// finishes, B.Open runs.
		onClosed.Invoke();

		if ( popupChain == null )
		{
			return;
		}
		popupChain.Open();
		popupChain = null;
	}

	//============================================================
	public virtual void Open()
	{
		// There is no state check, so calling Open while opening or opened restarts the tweens
		// from the open start values.
		if ( positionTween != null || scaleTween != null )
		{
			state = State.Open;
			active = true;
			// Input stays blocked for the whole tween and is turned on only in Opened.
			blocksRaycasts = false;

			// Only one tween triggers Opened. If both run, position decides, so the two durations
			// should match. A Closed left by a close cut short is dropped.
			if ( positionTween != null )
			{
				positionTween.onFinished.RemoveListener(Closed);
				positionTween.onFinished.RemoveListener(Opened);
				positionTween.onFinished.AddListener(Opened);
			}
			else
			{
				scaleTween.onFinished.RemoveListener(Closed);
				scaleTween.onFinished.RemoveListener(Opened);
				scaleTween.onFinished.AddListener(Opened);
			}
			if ( positionTween != null )
			{
				positionTween.easingType    = openPositionEasing;
				positionTween.duration      = openDuration;
				// One frame's deltaTime is added to the open delay; close delays get no such
				// addition.
				positionTween.delay         = openDelay + Time.deltaTime;
				positionTween.from          = openPositionFrom;
				positionTween.to            = openedPosition;
				positionTween.Play();
			}
			if ( scaleTween != null )
			{
				scaleTween.easingType       = openScaleEasing;
				scaleTween.duration         = openDuration;
				scaleTween.delay            = openDelay + Time.deltaTime;
				scaleTween.from             = openScaleFrom;
				scaleTween.to               = openedScale;
				scaleTween.Play();
			}
			if ( openSE != null )
			{
				Instantiate(openSE.gameObject);
			}
			onOpen.Invoke();
		}
		else
		{
			// Without tweens, the window opens within this call, firing onOpen and then onOpened.
			OpenQuick();
		}
	}

	//============================================================
	public virtual void OpenQuick()
	{
		if ( openSE != null )
		{
			Instantiate(openSE.gameObject);
		}
		onOpen.Invoke();
		Opened();
	}

	//============================================================
	protected virtual void Opened()
	{
		state = State.Opened;
		active = true;
		blocksRaycasts = true;

		// Clears Opened from both tweens.
		if ( positionTween != null )
		{
			positionTween.onFinished.RemoveListener(Opened);
		}
		if ( scaleTween != null )
		{
			scaleTween.onFinished.RemoveListener(Opened);
		}
		if ( positionTween != null )
		{
			positionTween.playStyle = Tweener.PlayStyle.Stop;
		}
		if ( scaleTween != null )
		{
			scaleTween.playStyle = Tweener.PlayStyle.Stop;
		}
		onOpened.Invoke();
	}

	//============================================================
	public virtual void Close()
	{
		// As with Open, there is no state check: the close tweens run even from Closed, and they
		// start from the opened pose rather than the current one.
		if ( positionTween != null || scaleTween != null )
		{
			state = State.Close;
			active = true;
			blocksRaycasts = false;

			// An Opened left by an open cut short is dropped.
			if ( positionTween != null )
			{
				positionTween.onFinished.RemoveListener(Opened);
				positionTween.onFinished.RemoveListener(Closed);
				positionTween.onFinished.AddListener(Closed);
			}
			else
			{
				scaleTween.onFinished.RemoveListener(Opened);
				scaleTween.onFinished.RemoveListener(Closed);
				scaleTween.onFinished.AddListener(Closed);
			}
			if ( positionTween != null )
			{
				positionTween.easingType    = closePositionEasing;
				positionTween.duration      = closeDuration;
				positionTween.delay         = closeDelay;
				positionTween.from          = openedPosition;
				positionTween.to            = closePositionTo;
				positionTween.Play();
			}
			if ( scaleTween != null )
			{
				scaleTween.easingType       = closeScaleEasing;
				scaleTween.duration         = closeDuration;
				scaleTween.delay            = closeDelay;
				scaleTween.from             = openedScale;
				scaleTween.to               = closeScaleTo;
				scaleTween.Play();
			}
			if ( closeSE != null )
			{
				Instantiate(closeSE.gameObject);
			}
			onClose.Invoke();
		}
		else
		{
			// Without tweens, the window closes within this call: closeSE copy, onClose, then
			// Closed.
			CloseQuick();
		}
	}

	//============================================================
	public void Close(bool _quick)
	{
		if ( _quick )
		{
			CloseQuick();
		}
		else
		{
			Close();
		}
	}

	//============================================================
	public virtual void CloseQuick()
	{
		if ( closeSE != null )
		{
			Instantiate(closeSE.gameObject);
		}
		onClose.Invoke();
		Closed();
	}

	//============================================================
	public virtual void CloseChain(PopupWindow _popupChain)
	{
		// The chained window opens when Closed runs at the end of the close.
		PopupChain(_popupChain );
		Close();
	}

	//============================================================
	public virtual void CloseQuickChain(PopupWindow _popupChain)
	{
		// Unlike CloseQuick, no closeSE copy is spawned. The chained window opens inside Closed
		// before this method returns.
		PopupChain(_popupChain);
		onClose.Invoke();
		Closed();
	}
}
