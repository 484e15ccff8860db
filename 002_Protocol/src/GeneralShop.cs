/*
 * Scene component for the shop that holds the popups and dialogs other shop classes reach through
 * GeneralRoot.shop, such as dialogMessageOK and dialogTemporaryShopBuy. Awake registers both popup
 * objects with the root popup manager and OnDestroy unregisters them. As a result, their
 * registration lasts as long as this scene object.
 */
using UnityEngine;
using UnityEngine.UI;

using Extra;
using Extra.UI;

public class GeneralShop : GeneralScene
{
    // Popups //
    [Header("Popups")]
    public PopupBase generalNormalShopPopupBase;
    public PopupBase generalTemporaryShopPopupBase;

    // Dialogs //
    [Header("Dialogs")]
    public DialogBackdrop backdrop;
    public GeneralNormalShopPopupBase generalNormalShop;
    public GeneralNormalShopDialogBuy dialogNormalShopBuy;
    public GeneralNormalShopDialogReset dialogNormalShopReset;
    public GeneralTemporaryShopPopupBase generalTemporaryShop;
    public GeneralTemporaryShopDialogBuy dialogTemporaryShopBuy;
    public GeneralTemporaryShopDialogReset dialogTemporaryShopReset;
    public GeneralShopDialogExchange dialogExchange;
    public GeneralShopDialogMessageOK dialogMessageOK;

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GeneralRoot.popup.Register(generalNormalShopPopupBase);
        GeneralRoot.popup.Register(generalTemporaryShopPopupBase);

    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregistering mirrors Awake, so the manager keeps no popup references after this scene
        // is destroyed.
        GeneralRoot.popup.Unregister(generalNormalShopPopupBase);
        GeneralRoot.popup.Unregister(generalTemporaryShopPopupBase);
    }

    /// <summary>
    /// Vipの詳細を開く
    /// </summary>
    public void OnVipDetail()
    {
        // Opens the VipList popup through the root popup manager.
        GeneralRoot.popup.PushOpen("VipList");
    }

    /// <summary>
    /// Helpを開く
    /// </summary>
    public void OnClickHelp()
    {
        // Opens the web page stored under the key HowtoShop in the web view popup.
        PopupWebView.OpenWebByKey("HowtoShop", false, false);
    }

}
