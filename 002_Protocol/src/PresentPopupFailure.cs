/*
 * Failure popup that opens the base popup, then its window, and then hides the HUD upside buttons.
 * Closing refreshes the present scene views first, always closes the base non-quick while only the
 * window honours _quick, and restores the buttons. OK asks the scene to reload the present list.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentPopupFailure : PopupBase
{
    #region Widgets

    [Header("Widgets")]

    public PopupWindow window = null;

    #endregion

    #region Control

    [Header("Control")]
    /* ネットワークリクエストと、表示リフレッシュ用に追加 */
    public ScenePresent scenePresent = null;

    #endregion

    #region Member functions

    public override void Open()
    {
        base.Open();

        this.window.Open();

        GeneralRoot.hud.UpsideButtons(false);
    }

    public override void Close(bool _quick = false)
    {
        /* Layoutが潰れている対策 * 
         * 処理の順番によって、Content_Sizeが取得できなかった事への対応も含む。 */
        this.scenePresent.RefreshViews();

        base.Close(false);

        this.window.Close(_quick);

        GeneralRoot.hud.UpsideButtons(true);
    }

    #endregion

    #region Functions for Widgets

    public void OnClick_Ok()
    {
        this.scenePresent.Request_RefreshPresentList();
    }

    #endregion
}
