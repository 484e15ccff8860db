/*
 * Message dialog with a title, a text and an OK button. It opens and closes through a DialogBase
 * when one is found, and otherwise by toggling its own GameObject.
 */
using UnityEngine;

public class RankingDialogOk : MonoBehaviour
{
	public DialogBase dialog;
	public WidgetAccessor widgets;

	private System.Action callback;
	private System.Action callbackCancel;

	public void OpenOk(string _title, string _message, System.Action _callback = null)
	{
		callback = _callback;

		SetMessage(_title, _message);

		if(dialog != null)
		{
			dialog.Open();
		}
		else
		{
			this.gameObject.SetActive(true);
		}
	}

	public void Close(bool _quick = false)
	{
		if(dialog != null)
		{
			dialog.Close(_quick);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

	public void Closed()
	{
	}

	void Awake()
	{
		// Falls back to a DialogBase on the same GameObject.
		if(this.dialog == null)
		{
			this.dialog = this.GetComponent<DialogBase>();
		}
	}

	public void OnClickOk()
	{
		if(callback != null)
		{
			// The callback is cleared before the call so it runs only once. When a callback is
			// set, closing the dialog is left to it.
			System.Action _callback = callback;
			callback = null;
			_callback();
		}
		else
		{
			this.Close();
		}
	}

	public void OnClickCancel()
	{
		if(callbackCancel != null)
		{
			System.Action _callback = callbackCancel;
			callbackCancel = null;
			_callback();
		}
		else
		{
			this.Close();
		}
	}

	private void SetMessage(string _title, string _message)
	{
		this.widgets.SetText("Title", _title);
		this.widgets.SetText("Message", _message);
	}
}
