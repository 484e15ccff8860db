/*
 * Popup that shows the usage agreement page in a web view. Open opens the base and the window,
 * then opens the web view by the key "Agreement" with no parameters. Close shuts the base and the
 * window, then closes the web view. The buttons follow the shared pattern: left closes, right
 * pushes Menu.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   OptionPopupAgreement.cs

利用規約ポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupAgreement : PopupBase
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
        // The base class is opened before the window, and the window before the web view.
        base.Open();
        // The web view is opened only after this call, so the window is already open by then.
        window.Open();

        // Open WebView.
        GeneralRoot.web.f_OpenWebByKey( "Agreement" , null );
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    override public void Close( bool _quick=false )
    {
        // The base Close gets false no matter what _quick is.
        base.Close(false);
        // The web view is closed after the window on both the quick and the normal path.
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
