/*
 * Fades a backdrop CanvasGroup in and out with an AlphaTween and tracks a four-state cycle:
 * Closed, Open (fading in), Opened, and Close (fading out). Open and Close start the tween and
 * register Opened or Closed on tween.onFinished. That callback settles the state, stops the tween
 * and fires the matching event. Awake runs Closed, so the backdrop starts hidden and onClosed
 * fires once at startup. The PopupWindow overloads take timing from a window.
 */
using Extra.UI;
using UnityEngine;
using UnityEngine.Events;

public class PopupBackdrop : MonoBehaviour
{
	//======================================================================
	//============================================================Serialized Field
	public State               state;
	public CanvasGroup         panel;
	public AlphaTween          tween;
	/// <summary>
	/// Opacity reached when fully open; the fade always runs between 0 and this value.
	/// </summary>
	public float               alpha         = 0.5f;
	public float               openDuration  = 0.3f;
	public float               openDelay;
	public float               closeDuration = 0.3f;
	public float               closeDelay;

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
		// Closed turns the panel off; every other path turns it on.
		set { panel.gameObject.SetActive(value); }
	}

	//======================================================================
	//============================================================Event Method
	public void Reset()
	{
	}

	void Awake()
	{
		Closed();
	}

	void Update()
	{
	}

	//============================================================
	public void Initialize()
	{
		// Unlike Closed, this reaches the Closed state without firing onClosed, and it leaves any
		// Opened listener on the tween.
		state = State.Closed;
		active = false;
		tween.onFinished.RemoveListener(Closed);
		tween.playStyle = Tweener.PlayStyle.Stop;
	}

	//============================================================
	public void Block()
	{
		// Shows the panel at tween value 0 and stops any fade. state is left unchanged, so the is*
		// properties do not reflect this call.
		active = true;
		tween.playStyle = Tweener.PlayStyle.Stop;
		tween.value = 0.0f;
	}

	//============================================================
	void Closed()
	{
		state = State.Closed;
		active = false;
		tween.onFinished.RemoveListener(Closed);
		tween.playStyle = Tweener.PlayStyle.Stop;
		onClosed.Invoke();
	}

	//============================================================
	void Open(float _duration, float _delay)
	{
		// Calls made while opening or already open are ignored. Opening during a close restarts
		// the fade from 0, not from the current opacity.
		if ( isOpen || isOpened )
		{
			return;
		}
		// Removing before adding keeps one listener on repeated calls; a Closed left by a close cut
		// short is dropped too.
		tween.onFinished.RemoveListener(Closed);
		tween.onFinished.RemoveListener(Opened);
		tween.onFinished.AddListener(Opened);

		state = State.Open;
		active = true;
		tween.duration = _duration;
		tween.delay = _delay;
		tween.from = 0.0f;
		tween.to = alpha;
		tween.Play();
		onOpen.Invoke();
	}

	//============================================================
	public void Open()
	{
		Open(openDuration, openDelay);
	}

	//============================================================
	public void Open(PopupWindow _popupWindow)
	{
		// Unlike Close(PopupWindow), this stores the window's timing in openDuration and
		// openDelay, so later Open() calls reuse it.
		openDuration = _popupWindow.openDuration;
		openDelay = _popupWindow.openDelay;
		Open();
	}

	//============================================================
	public void OpenQuick()
	{
		// Zero duration and delay. The state still passes through Open until the tween reports
		// finished.
		Open(0.0f, 0.0f);
	}

	//============================================================
	void Opened()
	{
		state = State.Opened;
		active = true;
		tween.onFinished.RemoveListener(Opened);
		tween.playStyle = Tweener.PlayStyle.Stop;
		onOpened.Invoke();
	}

	//============================================================
	void Close(float _duration, float _delay)
	{
		// Ignored while closing or closed. Closing during a fade-in restarts from alpha, not from
		// the current opacity.
		if ( isClose || isClosed )
		{
			return;
		}
		// Drops a pending Opened left by an open cut short. Removing before adding keeps Closed
		// registered only once.
		tween.onFinished.RemoveListener(Opened);
		tween.onFinished.RemoveListener(Closed);
		tween.onFinished.AddListener(Closed);

		state = State.Close;
		active = true;
		tween.duration = _duration;
		tween.delay = _delay;
		tween.from = alpha;
		tween.to = 0.0f;
		tween.Play();
		onClose.Invoke();
	}

	//============================================================
	public void Close()
	{
		Close(closeDuration, closeDelay);
	}

	//============================================================
	public void Close(PopupWindow _popupWindow)
	{
		Close(_popupWindow.closeDuration, _popupWindow.closeDelay);
	}

	//============================================================
	public void CloseQuick()
	{
		Close(0.0f, 0.0f);
	}

	/// <summary>
	/// Closed and Opened are resting states; Open and Close last only while the tween runs.
	/// </summary>
	public enum State
	{
		Closed,
		Open,
		Opened,
		Close
	}
}
