/*
 * Popup listing the player's paid and free jewel and coin amounts. Open opens the base and the
 * window, then writes four PlayerData values into four Text fields. Close only closes the base and
 * the window. The buttons follow the shared pattern: left closes, right pushes Menu.
 */
using UnityEngine;
using UnityEngine.UI;

//==============================================================================
/**
@file   OptionPopupBuyInfo.cs

課金状況一覧ポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupBuyInfo : PopupBase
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
    /// <summary>
    /// The four Text fields default to null and are written in Open without a check, so all four
    /// must be assigned.
    /// </summary>
    public Text jewelPaidPoint = null;      // ジュエル(有偿)ポイントのテキスト.
    /// <summary>
    /// Shows free_jewel.
    /// </summary>
    public Text jewelFreePoint = null;      // ジュエル(無偿)ポイントのテキスト.
    /// <summary>
    /// Shows paid_coin.
    /// </summary>
    public Text coinPaidPoint = null;       // コイン(有偿)ポイントのテキスト.
    /// <summary>
    /// Shows free_coin.
    /// </summary>
    public Text coinFreePoint = null;       // コイン(無偿)ポイントのテキスト.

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
        // The base class opens before the window, the same order as the other option popups.
        base.Open();
        // The texts are filled after the window opens, so they read PlayerData as it is at that
        // moment.
        window.Open();

        // ジュエルポイント.
        jewelPaidPoint.text = string.Empty + PlayerData.player.paid_jewel;
        // Joining with string.Empty turns the number into plain text with no separators; 12345
        // shows as "12345", while the exchange dialogs use f_ConvertCommaSeparate.
        jewelFreePoint.text = string.Empty + PlayerData.player.free_jewel;
        // コインポイント.
        coinPaidPoint.text = string.Empty + PlayerData.player.paid_coin;
        // The values are read once per Open and do not refresh while the popup stays open.
        coinFreePoint.text = string.Empty + PlayerData.player.free_coin;
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    override public void Close( bool _quick=false )
    {
        base.Close(false);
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
