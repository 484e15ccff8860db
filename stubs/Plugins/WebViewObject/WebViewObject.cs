// Stands in for unity-webview's WebViewObject (a native web view laid over the game view), with the project's SetMaskColor.
using System;
using System.Collections.Generic;
using UnityEngine;

// No browser: it keeps the page asked for and the layout; nothing is fetched or drawn, and no page
// calls back.
public class WebViewObject : MonoBehaviour
{
	public Action<string> callback;
	public string url;
	public bool visibility;
	public int marginLeft, marginTop, marginRight, marginBottom;
	public Color maskColor;
	public readonly List<string> evaluatedJS = new List<string>();

	public void Init(Action<string> cb = null) { callback = cb; }

	public void LoadURL(string _url) { url = _url; }

	public void SetVisibility(bool v) { visibility = v; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left; marginTop = top; marginRight = right; marginBottom = bottom;
	}

	public void SetMaskColor(float r, float g, float b, float a) { maskColor = new Color(r, g, b, a); }

	public void EvaluateJS(string js) { evaluatedJS.Add(js); }
}
