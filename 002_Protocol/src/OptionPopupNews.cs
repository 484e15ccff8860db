/*
 * Popup that shows the news page in the app's web view. Open opens the base and the window, then
 * opens the web view by the key "News" with no parameters. Close shuts the base and the window,
 * then closes the web view. The buttons follow the shared pattern: left closes, right pushes Menu.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   OptionPopupNews.cs

お知らせポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupNews : PopupBase
{
    //==========================================================================
    /**
        Public Variables.
    */
    //==========================================================================
    //-----------------------------------------------
    // Header.
    //-----------------------------------------------
    [Header("Widgets")]
    public PopupWindow window;    // ポップアップの【PopupWindow】.

    //==========================================================================
    /**
        Public Functions.
    */
    //==========================================================================
    //------------------------------------------
    /**
     *  開く.
     */
    //------------------------------------------
    override public void Open()
    {
        // The base class opens before the window.
        base.Open();
        // The web view is opened after the window.
        window.Open();

        // Open WebView.
        GeneralRoot.web.f_OpenWebByKey( "News" , null );
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    override public void Close( bool _quick=false )
    {
        // The base Close gets false no matter what the caller passes.
        base.Close(false);
        // The web view is closed after the window on every close path.
        window.Close( _quick );

        // Close WebView.
        GeneralRoot.web.f_CloseWeb();
    }

    //==========================================================================
    /**
        Polup functions.
    */
    //==========================================================================
    //------------------------------------------
    /**
     *  左ボタン.
     */
    //------------------------------------------
    override public void LeftButtonListener()
    {
        // ポップアップを閉じる.
        GeneralRoot.popup.ClosePop();
    }

    //------------------------------------------
    /**
     *  中央ボタン.
     */
    //------------------------------------------
    override public void CenterButtonListener()
    {
    }

    //------------------------------------------
    /**
     *  右ボタン.
     */
    //------------------------------------------
    override public void RightButtonListener()
    {
        // メニューポップアップを開く.
        GeneralRoot.popup.PushOpen( "Menu" );
    }
}
