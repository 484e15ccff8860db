/*
 * Drives the native WebBrowser object for three screen layouts. Each open method creates the
 * browser with a logging callback, sets margins and a mask colour, loads the URL and shows it; the
 * three differ only in the second and fourth margin values, and the agreement variant does not log
 * the URL. The key variants build the URL through GetUrlByKeyParam, and f_CloseWeb destroys the
 * browser object. popupWeb is registered with GeneralRoot.popup for the life of this scene object.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class GeneralWeb : GeneralScene
{
	//各ポップアップ、ダイアログへの参照
	[Header("Popups")]
	public PopupWebView popupWeb;
	
	[Header("Dialogs")]
	public DialogWebView dialogWeb;

	protected override void Awake()
	{
		base.Awake ();

		GeneralRoot.popup.Register (popupWeb);
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	protected override void OnDestroy()
	{
		GeneralRoot.popup.Unregister (popupWeb);
	}

	//普通のwebView
	public void f_OpenWeb(string _url)
	{
		Debug.Log ("--------------- Web(" + _url + ") --------------");
		// The lambda forwards each message string from the browser to the log.
		WebBrowser.f_CreateObject((string _s) => { Debug.Log (_s); });
		WebBrowser.f_SetMargins (35, 210, 35, 170);
		WebBrowser.f_SetMaskColor (0.9f, 0.65f, 0.227f, 1.0f);
		WebBrowser.f_LoadURL (_url);
		WebBrowser.f_SetVisibility (true);
	}
	public void f_OpenWebByKey(string _key, Dictionary<string, string> _dicParam = null)
	{
		f_OpenWeb(GetUrlByKeyParam(_key, _dicParam));
	}


	//ダイアログ用webView
	public void f_OpenDialogWeb(string _url)
	{
		Debug.Log ("--------------- Web(" + _url + ") --------------");
		WebBrowser.f_CreateObject((string _s) => { Debug.Log (_s); });
		WebBrowser.f_SetMargins (35, 220, 35, 260);
		WebBrowser.f_SetMaskColor (0.9f, 0.65f, 0.227f, 1.0f);
		WebBrowser.f_LoadURL (_url);
		WebBrowser.f_SetVisibility (true);
	}
	public void f_OpenDialogWebByKey(string _key, Dictionary<string, string> _dicParam = null)
	{
		f_OpenDialogWeb(GetUrlByKeyParam(_key, _dicParam));
	}


	//利用規約設定画面用webView
	public void f_OpenDialogAgreementWeb(string _url)
	{
		WebBrowser.f_CreateObject((string _s) => { Debug.Log (_s); });
		WebBrowser.f_SetMargins (35, 240, 35, 350);
		WebBrowser.f_SetMaskColor (0.9f, 0.65f, 0.227f, 1.0f);
		WebBrowser.f_LoadURL (_url);
		WebBrowser.f_SetVisibility (true);
	}


	public void f_CloseWeb()
	{
		WebBrowser.f_DestroyObject();
	}


	// パラメータで指定したリンクURLを返却する
	public string GetUrlByKeyParam(string _key, Dictionary<string , string> _dicParam = null)
	{
		GameDB.URL dat = GameDB.GetURLByKey(_key);

		string paramStr = string.Empty;

		//パラメータ指定がNullかどうかを確認
		if (_dicParam != null && _dicParam.Any())
		{
			//あったらパラメータ文字列を作る
			foreach (string key in _dicParam.Keys)
			{
				if (string.IsNullOrEmpty(paramStr))
				{
					paramStr = "?";
				}
				else
				{
					paramStr = paramStr + "&";
				}
				
				paramStr = paramStr + string.Format("{0}={1}", key, _dicParam[key]);
			}
		}
		
		//エスケープして返す
		return System.Uri.EscapeUriString(NetworkManager.webConnectURL + dat.url + paramStr);
	}
}
