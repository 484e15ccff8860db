/*
 * Base for result popups whose three buttons fire UnityEvents set in the inspector. Open and
 * Refresh enable raycasts and the HUD upside buttons; each button listener disables both before
 * invoking its event. isRoot marks a layer-root popup, which skips the window animation and is not
 * closed by the left button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIResultPopupBase : PopupBase
{
    #region 定義ここから

    [Header("Widgets")]
    public PopupWindow window;

    [Header("Extends")]
    public UnityEvent OnClickLeftButton;
    public UnityEvent OnClickCenterButton;
    public UnityEvent OnClickRightButton;

    public bool isRoot = false;    // レイヤーのRootか

    #endregion // 定義ここまで

    /// <summary>
    /// 更新処理
    /// </summary>
    public virtual void Refresh()
    {
        blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);
    }

    /// <summary>
    /// 初期開始演出
    /// </summary>
    public override void Open()
    {
        base.Open();
        blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);

        // Root popups skip the window open animation after base.Open has run.
        if (isRoot) { return; }
        window.Open();
    }

    /// <summary>
    /// 終了演出
    /// </summary>
    public override void Close(bool _quick = false)
    {
        // The base close runs for root popups too; only the window animation is skipped.
        base.Close(_quick);

        if (isRoot) { return; }
        window.Close(_quick);
    }

    /// <summary>
    /// クリックイベント左ボタン
    /// </summary>
    public override void LeftButtonListener()
    {
        // Disabling input before the event stops a second click during the transition.
        blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);
        // Only the left button closes the popup itself; the center and right buttons leave closing
        // to their event handlers.
        if (!isRoot) { GeneralRoot.popup.ClosePop(); }
        OnClickLeftButton.Invoke();
    }

    /// <summary>
    /// クリックイベント中央ボタン
    /// </summary>
    public override void CenterButtonListener()
    {
        blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);
        OnClickCenterButton.Invoke();
    }

    /// <summary>
    /// クリックイベント右ボタン
    /// </summary>
    public override void RightButtonListener()
    {
        blocksRaycasts = false;
        GeneralRoot.hud.UpsideButtons(false);
        OnClickRightButton.Invoke();
    }
}
