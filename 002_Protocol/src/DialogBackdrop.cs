/*
 * Drives a fading backdrop panel through a four-state cycle. Open and Close start the panel's
 * tween forwards or in reverse, and OnFinished settles the in-between state, hiding the panel only
 * once a close has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBackdrop : MonoBehaviour
{
	#region define

	public enum State
	{
		Closed,
		Open,
		Opened,
		Close,
	}

	#endregion

	#region inspector

	public Extra.UI.AlphaTween panel;

	#endregion

	#region private field

	/// <summary>
	/// Starts as Closed, the enum's first member, so a first Close without force does nothing.
	/// </summary>
	private State state;

	#endregion

	#region event

	#endregion

	#region custom method

	public void Open(bool _force = false)
	{
		// Force replays the fade even mid-transition or when already open.
		if(_force || this.state != State.Open && this.state != State.Opened)
		{
			this.panel.gameObject.SetActive(true);
			this.state = State.Open;

			this.panel.Play();
		}
	}
	
	public void Close(bool _force = false)
	{
		if(_force || this.state != State.Close && this.state != State.Closed)
		{
			this.state = State.Close;

			this.panel.Reverse();
		}
	}

	public void OnFinished()
	{
		switch(this.state)
		{
		case State.Closed:
			break;

		case State.Open:
			this.state = State.Opened;
			break;
		case State.Opened:
			break;

		case State.Close:
			this.panel.gameObject.SetActive(false);
			this.state = State.Closed;
			break;
		}
	}

	#endregion
}
