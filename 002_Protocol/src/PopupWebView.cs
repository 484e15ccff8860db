/*
 * Shows a web page in a popup. The static openers find the registered "WebView" popup and store a
 * title, URL and flags on it before pushing it open, so that Open and Opened can read them. Opened
 * appends a server-time query parameter, opens the web view, and restores the HUD's upper buttons
 * a moment later. Close shuts the window and the web view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopupWebView : PopupBase
{
    public Text titleText;
    [Header("Widgets")]
    public PopupWindow window;
    string title;
    string url;
    bool showMenu;
    bool addSession;

    /// <summary>
    /// Does nothing if no popup named "WebView" is found.
    /// </summary>
    static public void OpenWeb(string _title, string _url, bool _showMenu = false, bool _addSession = false)
    {
        PopupWebView _webview = (PopupWebView)GeneralRoot.popup.Find("WebView");
        if (_webview != null)
        {
            _webview.title = _title;
            _webview.url = _url;
            _webview.showMenu = _showMenu;
            _webview.addSession = _addSession;
            GeneralRoot.popup.PushOpen("WebView");
        }
    }
    static public void OpenWebByKey(string _key, bool _showMenu = false, bool _addSession = false)
    {
        PopupWebView _webview = (PopupWebView)GeneralRoot.popup.Find("WebView");
        if (_webview != null)
        {
            GameDB.URL _data = GameDB.GetURLByKey(_key);
            _webview.title = _data.title;
            // The key's stored path is appended to NetworkManager.webConnectURL.
            _webview.url = NetworkManager.webConnectURL + _data.url;
            _webview.showMenu = _showMenu;
            _webview.addSession = _addSession;
            GeneralRoot.popup.PushOpen("WebView");
        }
    }

    public override void Open()
    {
        // The right button, which opens the Menu popup, is usable only when showMenu was
        // requested.
        rightButton.interactable = showMenu;
        base.Open();

        GeneralRoot.hud.UpsideButtons(false);

        titleText.text = title;
        window.Open();
    }
    public override void Opened()
    {
        StartCoroutine(OpenWeb());
    }
    IEnumerator OpenWeb()
    {
        string _url = url;
        // For example, "a.html" becomes "a.html?tamanekoTime=T" and "a.html?x=1" becomes
        // "a.html?x=1&tamanekoTime=T". URLs containing '#' are left unchanged.
        if (!url.Contains("#"))
        {
            string _addTime = _url.Contains("?") ? "&" : "?";
            _url += string.Format("{0}tamanekoTime={1}", _addTime, PlayerData.f_ServerUnixTime().ToString());
        }

        GeneralRoot.web.f_OpenWeb(_url);

        yield return new WaitForSeconds(0.1f);
        GeneralRoot.hud.UpsideButtons(true);

    }
    public override void Close(bool _quick = false)
    {
        base.Close(_quick);
        window.Close(_quick);

        GeneralRoot.web.f_CloseWeb();
    }

    public override void LeftButtonListener()
    {
        GeneralRoot.popup.ClosePop();
    }
    public override void RightButtonListener()
    {
        GeneralRoot.popup.PushOpen("Menu");
    }
}
