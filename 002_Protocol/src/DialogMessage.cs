/*
 * Message dialog with either a single OK button or Yes/No buttons. Each open call stores the
 * callbacks, writes the Title and Message widgets, and clears both click flags. It then opens
 * through a DialogBase if one is set or found in Awake, or else by activating the GameObject. A
 * button handler records which button was pressed and closes the dialog. Closed then invokes the
 * matching callback once.
 */
using UnityEngine;

public class DialogMessage : MonoBehaviour {
	//====================================================================================================
	/*!
		@brief	インスペクタ
	*/
	public DialogBase		dialog;
	/// <summary>
	/// Looked up by key in SetMessage; the keys "Title" and "Message" must exist under it.
	/// </summary>
	public WidgetAccessor	widgets;
	
	//====================================================================================================
	/*!
		@brief	フィールド
	*/
	private	System.Action	callback;								//!< OK完了通知
	private System.Action	callbackCancel;							//!< キャンセル通知
	/// <summary>
	/// Set by OnClickOk and read by Closed to decide which callback to run.
	/// </summary>
	private bool			clickOk;								//!< OK確定
	private bool			clickCancel;							//!< キャンセル確定
	public  bool            autoClose = true;
	//====================================================================================================
	/*!
		@brief	開く
	*/
	
	public void OpenOk(string _title, string _message, System.Action _callback = null)
	{
		callback	= _callback;

		SetMessage(_title, _message);

		// Reset on every open so a click from an earlier showing cannot trigger a callback for
		// this one.
		clickOk						= false;
		clickCancel					= false;
		// Without a DialogBase the dialog is shown or hidden only by toggling the GameObject.
		if (dialog != null)
		{
			dialog.Open();
		}
		else
		{
			gameObject.SetActive(true);
		}
	}
	
	public void OpenYesNo(string _title, string _message, System.Action _callbackYes = null, System.Action _callbackNo = null)
	{
		callback	    = _callbackYes;
		callbackCancel	= _callbackNo;

		SetMessage(_title, _message);

		// Same reset as in OpenOk; Yes maps to callback and No to callbackCancel.
		clickOk						= false;
		clickCancel					= false;
		if (dialog != null)
		{
			dialog.Open();
		}
		else
		{
			gameObject.SetActive(true);
		}
	}
	
	//====================================================================================================
	/*!
		@brief	閉じる
	*/
	public void Close(bool _quick = false)
	{
		// Mirrors the open path: it closes through DialogBase when present, else it deactivates
		// the object.
		if (dialog != null)
		{
			dialog.Close(_quick);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	//====================================================================================================
	/*!
		@brief	閉じた
	*/
	public void Closed()
	{
		// 結果通知処理
		if (clickOk && callback != null)
		{
			// The field is cleared before the call so the callback runs only once. If the callback
			// reopens this dialog with a new callback, the new one is not wiped out afterward.
			System.Action	callFunction	= callback;
			callback		= null;
			callFunction();
		}
		else if (clickCancel && callbackCancel != null)
		{
			// Same ordering as the OK branch, for the cancel callback.
			System.Action	callFunction	= callbackCancel;
			callbackCancel	= null;
			callFunction();
		}
	}
	
	//====================================================================================================
	/*!
		@brief	初期化
	*/
	private void Awake()
	{
		// An inspector value wins; otherwise a DialogBase on the same object is used if present.
		if (dialog == null)
		{
			dialog = GetComponent<DialogBase>();
		}
	}
	#region Button Event
	
	//====================================================================================================
	/*!
		@brief	OK選択
	*/
	public void OnClickOk()
	{
		// The flag must be set before Close so the result is known when Closed runs.
		clickOk = true;
		Close(false);
	}
	
	//====================================================================================================
	/*!
		@brief	キャンセル選択
	*/
	public void OnClickCancel()
	{
		clickCancel = true;
		Close(false);
	}
	#endregion
	
	#region Message
	
	//====================================================================================================
	/*!
		@brief	メッセージ内容を設定
	*/
	private void SetMessage(string _title, string _message)
	{
		// Both texts are written on every open, so an empty argument clears the previous message.
		widgets.SetText("Title", _title);
		widgets.SetText("Message", _message);
	}
	#endregion
}
