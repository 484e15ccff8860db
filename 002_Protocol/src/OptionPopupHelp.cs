/*
 * Help menu popup whose buttons lead to other screens. The tutorial button forces a scene change.
 * Several buttons open pages through PopupWebView by key, one opens an external page with
 * Application.OpenURL, and two push other option popups onto the shared popup manager. Open and
 * Close only handle the base and the window. The left and right buttons close the popup or push
 * Menu like the other option popups.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   OptionPopupHelp.cs

ヘルプポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupHelp : PopupBase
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
    public PopupWindow window;      // ポップアップの【PopupWindow】.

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
        // Unlike the single-page popups, this popup opens no web view on Open; each page is opened
        // from its own button.
        window.Open();
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    override public void Close( bool _quick=false )
    {
        // The base class is always closed with false; _quick only reaches the window.
        base.Close(false);
        window.Close( _quick );
    }
    
    /// <summary>
    /// Forces a change to the "Tutorial" scene, with 2 passed as the second argument as it stands.
    /// </summary>
    public void OnClick_Tutorial()
    {
        // チュートリアル【戦闘(動画付き)】.
        SceneSequence.f_ChangeSceneForce( "Tutorial", 2 );
    }

    /// <summary>
    /// Opens the how-to page in a standalone web view popup. This is a separate path from the
    /// OptionPopupHowTo class.
    /// </summary>
    public void OnClick_HowTo()
    {
        // The key string is the only input; there are no parameters here.
        PopupWebView.OpenWebByKey(
            "Howto" );
    }

    public void OnClick_Agreement()
    {
        // This is the same key OptionPopupAgreement uses, but it goes through PopupWebView instead
        // of GeneralRoot.web.
        PopupWebView.OpenWebByKey(
            "Agreement" );
    }

    public void OnClick_Policy()
    {
        // Opens the "Privacy" key; OptionPopupPolicy is registered for the scene but is not used
        // from here.
        PopupWebView.OpenWebByKey(
            "Privacy" );
    }

    public void OnClick_PaymentRaw()
    {
        // Opens the key "Shikin" as it stands.
        PopupWebView.OpenWebByKey(
            "Shikin" );
    }

    public void OnClick_TradingRaw()
    {
        // Opens the key "Tokutei" as it stands.
        PopupWebView.OpenWebByKey(
            "Tokutei" );
    }

    public void OnClick_Wiki()
    {
        // Application.OpenURL hands the link to the system, so the page opens outside the app's
        // own web view.
        Application.OpenURL(
            "http://xn--28jxa6bwdwksa3jvx.wiki.matomedia-press.com/"
        );
    }

    /// <summary>
    /// This is pushed on top rather than replacing the help popup, and the name must match what the
    /// manager has registered.
    /// </summary>
    public void OnClick_BuyInfo()
    {
        // 購入情報ポップアップを開く.
        GeneralRoot.popup.PushOpen( "OptionBuyInfo" );
    }

    /// <summary>
    /// The inquiry popup opens its web view in Opened, once this push has finished opening it.
    /// </summary>
    public void OnClick_Inquiry()
    {
        // 問い合わせポップアップを開く.
        GeneralRoot.popup.PushOpen( "OptionInquiry" );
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
