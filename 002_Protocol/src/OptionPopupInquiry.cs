/*
 * Inquiry popup that opens a web form filled with information about the player and the device.
 * Open only opens the base and the window. The web view waits for Opened and receives five
 * key/value pairs: player id, device model, OS, app version and local unix time. Close shuts the
 * base, the window and the web view. The buttons follow the shared pattern: left closes, right
 * pushes Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//==============================================================================
/**
@file   OptionPopupInquiry.cs

問い合わせポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupInquiry : PopupBase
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
    public override void Open()
    {
        // The base class opens before the window.
        base.Open();
        // The web view is not opened here but in Opened, after the popup has finished opening.
        window.Open();
    }

    //------------------------------------------
    /**
     *  開いた直後.
     */
    //------------------------------------------
    override public void Opened()
    {
        // A new dictionary is built on each Opened, so the values reflect the moment the popup
        // appeared.
        Dictionary<string, string> _axInfo = new Dictionary<string, string>();
        // Dictionary.Add throws on a duplicate key; the five keys here are distinct. A null
        // information_id is still accepted as a value.
        _axInfo.Add( "information_id" , PlayerData.player.information_id );               // ユーザーのinformation_id
        // Unity's reported device model.
        _axInfo.Add( "device" , UnityEngine.SystemInfo.deviceModel );   // 端末名
        // Unity's operating system string, including its version.
        _axInfo.Add( "os_version" , UnityEngine.SystemInfo.operatingSystem ); // 端末OSのVersion
        // The app version from UserData.localAppVersion.
        _axInfo.Add( "app_version" , UserData.localAppVersion );    // アプリのVersion
        // Local unix time turned into a decimal string.
        _axInfo.Add( "tamanekoTime" , PlayerData.f_LocalUnixTime().ToString() );     // タマネコ時間

        // Open WebView.
        GeneralRoot.web.f_OpenWebByKey( "InquiryOption" , _axInfo );
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    public override void Close( bool _quick=false )
    {
        // The base Close is always given false, whatever _quick is.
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
    public override void LeftButtonListener()
    {
        // ポップアップを閉じる.
        GeneralRoot.popup.ClosePop();
    }

    //------------------------------------------
    /**
     *  中央ボタン.
     */
    //------------------------------------------
    public override void CenterButtonListener()
    {
    }

    //------------------------------------------
    /**
     *  右ボタン.
     */
    //------------------------------------------
    public override void RightButtonListener()
    {
        // メニューポップアップを開く.
        GeneralRoot.popup.PushOpen( "Menu" );
    }
}
