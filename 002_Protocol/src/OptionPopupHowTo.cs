/*
 * Popup that shows the how-to page in the app's web view. Open opens the base and the window, then
 * opens the web view by the key "Howto" with no parameters. Close shuts the base and the window,
 * then the web view. The buttons follow the shared pattern: left closes, right pushes Menu.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   OptionPopupHowTo.cs

遊び方ポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupHowTo : PopupBase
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
        // ルートパスのカウントUP.
        base.Open();
        // The window opens before the web view is requested.
        window.Open();

        // Open WebView.
        GeneralRoot.web.f_OpenWebByKey( "Howto" , null );
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    override public void Close( bool _quick=false )
    {
        // The base Close is always given false; only the window honours _quick.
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
