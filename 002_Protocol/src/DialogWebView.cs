/*
 * Shows a dialog that hosts a web page and owns the page's open and close life cycle. OpenWeb and
 * OpenWebByKey store either a raw URL or a GameDB key with parameters, set the title and open the
 * dialog. When the dialog reports it has opened, Opened closes any system-exit window and starts a
 * coroutine that has GeneralRoot.web load the page, then enables the OK button 0.1 s later. Close
 * restores Android back-exit, destroys the browser and closes the dialog, and Closed then runs the
 * stored callback once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogWebView : MonoBehaviour
{
	public DialogBase dialog;
	public WidgetAccessor widgets;

	System.Action callback;
	/// <summary>
	/// Tells the OpenWeb coroutine whether to read url or key/dicParam; whichever Open method ran
	/// last sets it.
	/// </summary>
	bool useKey;
	string title;
	string url;
	string key;
	Dictionary<string, string> dicParam;

	public void OpenWeb(string _title, string _url, System.Action _callback = null)
	{
		GeneralRoot.enableAndroidBackExit = false;

		useKey = false;
		title = _title;
		url = _url;
		callback = _callback;

		widgets.SetText("Title", title);
		// The OK button stays disabled until the coroutine enables it after loading starts.
		widgets.SetButton("OkButton", false);

		dialog.Open();
	}

	public void OpenWebByKey(string _key, Dictionary<string, string> _dicParam = null, System.Action _callback = null)
	{
		GeneralRoot.enableAndroidBackExit = false;

		useKey = true;
		key = _key;
		dicParam = _dicParam;
		callback = _callback;

		GameDB.URL dat = GameDB.GetURLByKey(key);
		widgets.SetText("Title", dat.title);
		widgets.SetButton("OkButton", false);

		dialog.Open();
	}

	/// <summary>
	/// 外部呼出し用
	/// 閉じる時に呼ばれるコールバックを消すので、Webが自分で閉じる場合はこの関数で閉じる
	/// </summary>
	public void Close(bool _quick = false)
	{
		GeneralRoot.enableAndroidBackExit = true;
		GeneralRoot.web.f_CloseWeb();
		dialog.Close(_quick);
	}

	public void Opened()
	{
		if(GeneralRoot.systemExit.window.isOpen || GeneralRoot.systemExit.window.isOpened)
		{
			GeneralRoot.systemExit.Close (true);
		}

		StartCoroutine(OpenWeb());
	}
	
	// ダイアログ閉じ終わり
	public void Closed()
	{
		// コールバック
		if (callback != null)
		{
			// The field is cleared before the call, so the callback fires once, and a callback
			// that reopens the dialog with a new callback keeps that new one.
			System.Action callback_local = callback;
			callback = null;
			callback_local();
		}
	}

	void Awake()
	{
		if (dialog == null)
		{
			dialog = GetComponent<DialogBase>();
		}
	}

	// 閉じるボタンを押した時の処理
	public void OnClickClose()
	{
		Close();
	}

	IEnumerator OpenWeb()
	{
		widgets.SetButton("OkButton", false);

		if (useKey)
		{
			GeneralRoot.web.f_OpenDialogWebByKey (key, dicParam);
		}
		else
		{
			string str = url;

			//もしURL末尾に#がなければキャッシュ回避URLを追加
			if (!str.Contains("#"))
			{
				string charStr;
				
				//もし末尾に？がすでにあれば＆を付ける
				if (str.Contains("?"))
				{
					charStr = "&";
				}
				else
				{
					charStr = "?";
				}
				
				str = str + string.Format("{0}tamanekoTime={1}", charStr, PlayerData.f_ServerUnixTime().ToString());
			}

			GeneralRoot.web.f_OpenDialogWeb (str);
		}

		yield return new WaitForSeconds (0.1f);

		widgets.SetButton("OkButton", true);
	}
}
