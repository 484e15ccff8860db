/*
 * Settings popup for volumes, finger offset and three push-notification toggles. Open first loads
 * the saved values into the sliders and toggles, then opens the base, the window and the banner.
 * While the popup is open, the slider handlers push values straight into AudioManager and
 * ShootingCtx; the toggle handlers only log. Close writes everything back to SaveData and removes
 * the banner. It then clears and re-sets all local notifications before closing the base and the
 * window. Account and Transfer are pushed as separate popups.
 */
using UnityEngine;
using UnityEngine.UI;

using Extra.UI;

//==============================================================================
/**
@file   OptionPopupOption.cs

オプションポップアップのUIクラスです。
PopupBaseから派生しています。
*/
//==============================================================================
public class OptionPopupOption : PopupBase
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
    /// Its value goes into AudioManager.bgmVolume, and the volume is applied at once.
    /// </summary>
    public Slider soundBGM;       // BGM音量のスライダー.
    /// <summary>
    /// Its value goes into both AudioManager.seVolume and UISystem.seVolume.
    /// </summary>
    public Slider soundSE;        // SE音量のスライダー.
    /// <summary>
    /// Its value goes into ShootingCtx.fingerOffset, and Close saves that field.
    /// </summary>
    public Slider fingerOffset;   // 狙撃位置調整のスライダー.
    /// <summary>
    /// The ToggleEx state is set with IsOn(bool) and read back through isOn.
    /// </summary>
    public ToggleEx pushingEvent;
    /// <summary>
    /// Saved under the key Option.PushingGenerate.
    /// </summary>
    public ToggleEx pushingGenerate;
    /// <summary>
    /// Saved under the key Option.PushingTimeSale.
    /// </summary>
    public ToggleEx pushingTimeSale;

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
        // セーブデータのロード.
        LoadSaveData();

        // ルートパスのカウントUP.
        base.Open();
        // The window opens after the loaded values are already in place.
        window.Open();

        // EBalls
        CytedorBannerView.Initialize();
        // Initialize runs before Load on each Open; the rectangle values are passed as they stand.
        // Close calls Delete.
        CytedorBannerView.Load(new Rect(40, 1020, 640, 100));
    }

    //------------------------------------------
    /**
     *  閉じる.
     */
    //------------------------------------------
    override public void Close( bool _quick=false )
    {
        // セーブデータのセーブ.
        SaveSaveData();

        // EBalls.
        CytedorBannerView.Delete();
        // プッシュ通知.
        PushManager.f_ClearLocalNotification();
        // Saving comes earlier in Close, so the three Option.Pushing keys already hold the current
        // toggle states when this runs.
        PushManager.f_SetAllLocalNotifications();

        // The base class closes only after saving and rebuilding notifications, and it always gets
        // false.
        base.Close(false);
        // Only the window receives the _quick flag.
        window.Close( _quick );
    }

    //------------------------------------------
    /**
     *  プロパティのロード.
     */
    //------------------------------------------
    void LoadSaveData()
    {
        // BGM音量の初期化.
        soundBGM.value = SaveData.f_GetFloat( "Option.BgmVolume" , 1.0f );
        // SE音量の初期化.
        soundSE.value = SaveData.f_GetFloat( "Option.SeVolume" , 1.0f );
        // オフセットの初期化.
        fingerOffset.value = SaveData.f_GetFloat( "Option.FingerOffset" , ShootingCtx.fingerOffsetDefalut );
        // Toggles are stored as 1 or 0 and default to 1, so they start on if never saved. Any
        // stored value other than 1 reads as off.
        pushingEvent.IsOn(SaveData.f_GetInt("Option.PushingEvent", 1) == 1);
        // Same 1/0 rule for the generate toggle.
        pushingGenerate.IsOn(SaveData.f_GetInt("Option.PushingGenerate", 1) == 1);
        // Same 1/0 rule for the time-sale toggle.
        pushingTimeSale.IsOn(SaveData.f_GetInt("Option.PushingTimeSale", 1) == 1);
    }

    //------------------------------------------
    /**
     *  プロパティのセーブ.
     */
    //------------------------------------------
    void SaveSaveData()
    {
        // BGM音量のセーブ.
        SaveData.f_SetFloat( "Option.BgmVolume" , soundBGM.value );
        // SE音量のセーブ.
        SaveData.f_SetFloat( "Option.SeVolume" , soundSE.value );
        // オフセットのセーブ.
        SaveData.f_SetFloat( "Option.FingerOffset" , ShootingCtx.fingerOffset );
        // Saved from isOn, so whatever state the toggle has at close is persisted even though the
        // change handlers only log.
        SaveData.f_SetInt("Option.PushingEvent", pushingEvent.isOn ? 1 : 0);
        // Saved as 1 when on, 0 when off.
        SaveData.f_SetInt("Option.PushingGenerate", pushingGenerate.isOn ? 1 : 0);
        // Saved as 1 when on, 0 when off.
        SaveData.f_SetInt("Option.PushingTimeSale", pushingTimeSale.isOn ? 1 : 0);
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

    /// <summary>
    /// Pushes the account popup by its registered name, on top of this one.
    /// </summary>
    public void OnClick_Account()
    {
        // The name must match the key the popup manager knows.
        GeneralRoot.popup.PushOpen("OptionAccount");
    }

    /// <summary>
    /// Pushes the transfer popup the same way.
    /// </summary>
    public void OnClick_Transfer()
    {
        // The name must match the key the popup manager knows.
        GeneralRoot.popup.PushOpen("OptionTransfer");
    }

    /// <summary>
    /// Applies BGM volume immediately; SaveSaveData later persists the slider's value.
    /// </summary>
    public void OnValueChanged_SoundBGM( float _value )
    {
        // The value is stored first so that f_UpdateVolume applies the new level.
        AudioManager.bgmVolume = _value;
        AudioManager.f_UpdateVolume();
    }

    /// <summary>
    /// Sets the sound effect volume; unlike BGM, no f_UpdateVolume call follows.
    /// </summary>
    public void OnValueChanged_SoundSE( float _value )
    {
        // A chained assignment gives both AudioManager and UISystem the same value.
        AudioManager.seVolume = Extra.UI.UISystem.seVolume = _value;
    }

    /// <summary>
    /// Finger offset handler; Close saves ShootingCtx.fingerOffset rather than the slider.
    /// </summary>
    public void OnValueChanged_FingerOffset( float _value )
    {
        // If this handler is not called, Close saves the old field value instead of the slider
        // position.
        ShootingCtx.fingerOffset = _value;
    }

    /// <summary>
    /// Only logs the new state; saving happens in Close.
    /// </summary>
    public void OnValueChanged_PusingEvent( bool _isOn )
    {
        // Logs the new state only; nothing else changes.
        Debug.Log("OnValueChanged_PushingEvent " + _isOn);
    }

    /// <summary>
    /// Only logs; the state is saved in Close.
    /// </summary>
    public void OnValueChanged_PusingGenerate( bool _isOn )
    {
        // Logs the new state only; nothing else changes.
        Debug.Log("OnValueChanged_PushingGenerate " + _isOn);
    }

    /// <summary>
    /// Only logs; the state is saved in Close.
    /// </summary>
    public void OnValueChanged_PusingTimeSale( bool _isOn ) {
        // Logs the new state only; nothing else changes.
        Debug.Log("OnValueChanged_PushingTimeSale " + _isOn);
    }
}
