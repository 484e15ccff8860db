/*
 * Root of the Option scene, built on GeneralScene. Awake hands each of the twelve popup components
 * to the shared GeneralRoot.popup manager after the base class has initialised. OnDestroy
 * unregisters the same twelve after base.OnDestroy. The two lists mirror each other one for one,
 * so a popup added to the fields needs a matching Register and Unregister. Start is empty.
 */
using UnityEngine;

//==============================================================================
/**
@file   GeneralOption.cs

Optionシーン全体を管理するクラスです。
SceneBaseから派生しています。
*/
//==============================================================================
public class GeneralOption : GeneralScene
{
    //==========================================================================
    /**
        Public Variables.
    */
    //==========================================================================
    //-----------------------------------------------
    // Header.
    //-----------------------------------------------
    [Header("Popups")]
    public OptionPopupOption popupOption;
    /// <summary>
    /// Each popup field is passed to Register and Unregister without a null check, so every one of
    /// them should be assigned in the inspector.
    /// </summary>
    public OptionPopupAccount popupAccount;
    public OptionPopupTransfer popupTransfer;
    public OptionPopupNews popupNews;
    public OptionPopupHelp popupHelp;
    public OptionPopupAgreement popupAgreement;
    public OptionPopupPolicy popupPolicy;
    public OptionPopupTradingRaw popupTradingRaw;
    public OptionPopupPaymentRaw popupPaymentRaw;
    public OptionPopupHowTo popupHowTo;
    public OptionPopupBuyInfo popupBuyInfo;
    public OptionPopupInquiry popupInquiry;

    //==========================================================================
    /**
        Unity functions.
    */
    //==========================================================================
    //------------------------------------------
    /**
     *  処理の起動.
     */
    //------------------------------------------
    protected override void Awake()
    {
        // base.Awake runs before any popup is registered.
        base.Awake();
        // Popups.
        GeneralRoot.popup.Register( popupOption );
        // Registration order follows the field order, and OnDestroy unregisters in the same order.
        GeneralRoot.popup.Register( popupAccount );
        GeneralRoot.popup.Register( popupTransfer );
        GeneralRoot.popup.Register( popupNews );
        GeneralRoot.popup.Register( popupHelp );
        GeneralRoot.popup.Register( popupAgreement );
        GeneralRoot.popup.Register( popupPolicy );
        GeneralRoot.popup.Register( popupTradingRaw );
        GeneralRoot.popup.Register( popupPaymentRaw );
        GeneralRoot.popup.Register( popupHowTo );
        GeneralRoot.popup.Register( popupBuyInfo );
        // Registering here in Awake, before Start, makes every popup known to the manager before
        // this scene's own Start runs.
        GeneralRoot.popup.Register( popupInquiry );
    }

    //------------------------------------------
    /**
     *  シーン消去前の処理.
     */
    //------------------------------------------
    protected override void OnDestroy()
    {
        // The base teardown runs first, then each popup registered in Awake is removed from the
        // shared manager.
        base.OnDestroy();
        // Popups.
        GeneralRoot.popup.Unregister( popupOption );
        // The list matches Awake exactly; leaving one out would keep a destroyed component in
        // GeneralRoot.popup.
        GeneralRoot.popup.Unregister( popupAccount );
        GeneralRoot.popup.Unregister( popupTransfer );
        GeneralRoot.popup.Unregister( popupNews );
        GeneralRoot.popup.Unregister( popupHelp );
        GeneralRoot.popup.Unregister( popupAgreement );
        GeneralRoot.popup.Unregister( popupPolicy );
        GeneralRoot.popup.Unregister( popupTradingRaw );
        GeneralRoot.popup.Unregister( popupPaymentRaw );
        GeneralRoot.popup.Unregister( popupHowTo );
        GeneralRoot.popup.Unregister( popupBuyInfo );
        // This is the last of the twelve pairs.
        GeneralRoot.popup.Unregister( popupInquiry );
    }

    //==========================================================================
    /**
        Unity callback.
    */
    //==========================================================================
    //------------------------------------------
    /**
     *  Use this for initialization.
     */
    //------------------------------------------
    void Start()
    {
    }
}
