/*
 * Static wrapper around a single WebViewObject; every call except creation does nothing until
 * f_CreateObject has run. Positions are given in virtual 720×1280 units and converted to pixel
 * margins inside the letterboxed area.
 */
using UnityEngine;

public class WebBrowser : Singleton<WebBrowser>
{
	private static WebViewObject webViewObject = null;

	private void Awake()
	{
		webViewObject = null;
	}

	public static void f_CreateObject(System.Action<string> _cb = null)
	{
		if (webViewObject != null) return;

		webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		webViewObject.Init(_cb);
	}

	public static void f_DestroyObject()
	{
		if (webViewObject == null) return;

		webViewObject.SetVisibility(false);
		Destroy(webViewObject.gameObject);
		webViewObject = null;
	}

	public static bool f_IsExist()
	{
		return webViewObject != null;
	}

	public static void f_LoadURL(string _url)
	{
		if (webViewObject == null) return;
		webViewObject.LoadURL(_url);
	}
	
	public static void f_SetVisibility(bool _v)
	{
		if (webViewObject == null) return;
		webViewObject.SetVisibility(_v);
	}

	public static void f_SetMaskColor(float _r, float _g, float _b, float _a)
	{
		if (webViewObject == null) return;
		webViewObject.SetMaskColor(_r, _g, _b, _a);
	}

	public static void f_SetMargins(int _left, int _top, int _right, int _bottom)
	{
		if (webViewObject == null) return;
		// Scales by displayRatio and adds the bar offset: with the 1080×2400 example, top 100
		// becomes 240 + 150 = 390 pixels.
		_left   = (int)VirtualScreen.screenSize.xMin + (int)(_left * VirtualScreen.displayRatio.x);
		_top    = (int)VirtualScreen.screenSize.yMin + (int)(_top * VirtualScreen.displayRatio.y);
		_right  = (int)Screen.width - (int)VirtualScreen.screenSize.xMax + (int)(_right * VirtualScreen.displayRatio.x);
		_bottom = (int)Screen.height - (int)VirtualScreen.screenSize.yMax + (int)(_bottom * VirtualScreen.displayRatio.y);

		webViewObject.SetMargins(_left, _top, _right, _bottom);
	}

	public static void SetXYWH(int _x, int _y, int _w, int _h)
	{
		if (webViewObject == null) return;
		// Turns a virtual rectangle into margins, e.g. x 0 and width 720 give a right margin of 0.
		f_SetMargins(_x, _y, VirtualScreen.width - (_x + _w), VirtualScreen.height - (_y + _h));
	}

	public static void EvaluateJS(string _js)
	{
		if (webViewObject == null) return;
		webViewObject.EvaluateJS(_js);
	}
}
