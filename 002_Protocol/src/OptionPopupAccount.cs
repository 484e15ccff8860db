/*
 * Account popup in the option screens. Open and Close pass straight to PopupBase and the
 * PopupWindow. The buttons follow the shared popup pattern: left closes the top popup, right
 * pushes the Menu popup, and center does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   OptionPopupAccount.cs

アカウントポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupAccount : PopupBase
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
        // The base Open runs before the window animates open, the same order every option popup
        // uses.
        base.Open();
        // The window component must be assigned, since it is used without a check.
        window.Open();
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    override public void Close( bool _quick=false )
    {
        // The base class always gets false here, whatever the caller passes; only the window gets
        // _quick.
        base.Close(false);
        // Passing _quick lets a caller skip the window's close transition while the base close
        // stays the same.
        window.Close( _quick );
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
