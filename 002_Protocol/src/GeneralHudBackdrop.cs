/*
 * Shows and hides a tweened backdrop panel through a four-value state that starts as Closed, the
 * enum's first value. Open and Close run the tween forward or in reverse, and OnFinished moves
 * Open on to Opened and Close on to Closed.
 */
using UnityEngine;
using Extra.UI;

public class GeneralHudBackdrop : MonoBehaviour {
	public GeneralHud hud;

	[Header("Widgets")]
	public AlphaTween panel;

	State state;

	public enum State {
		Closed, Open, Opened, Close
	}

	/// <summary>
	/// Skipped while already opening or open unless _force is set; the panel is activated before
	/// Play so the tween can run on it.
	/// </summary>
	public void Open(bool _force=false) {
		if (_force ||
			state != State.Open &&
			state != State.Opened) {
			panel.gameObject.SetActive(true);
			state = State.Open;
			panel.Play();
		}
	}

	public void Close(bool _force=false) {
		if (_force ||
			state != State.Close &&
			state != State.Closed) {
			state = State.Close;
			panel.Reverse();
		}
	}

	public void OnFinished() {
		switch (state) {
		case State.Closed:
			break;
		case State.Open:
			state = State.Opened;
			UISystem.ignoreScreen = false;
			break;
		case State.Opened:
			break;
		case State.Close:
			panel.gameObject.SetActive(false);
			state = State.Closed;
			UISystem.ignoreScreen = false;
			break;
		}
	}

}
