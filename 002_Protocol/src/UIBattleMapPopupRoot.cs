/*
 * Root popup of the battle map. Open enables raycasts and calls UpsideButtons(true). The left and
 * center buttons turn raycasts off and call UpsideButtons(false). The right button turns raycasts
 * off, keeps UpsideButtons(true), and pushes the "Menu" popup.
 */
using UnityEngine;
using Extra;
using UnityEngine.UI;
using Extra.UI;

public class UIBattleMapPopupRoot : PopupBase
{
    #region Mono
    #endregion

    #region Popup関係
    override public void Open()
    {
        base.Open();

        blocksRaycasts = true;
        GeneralRoot.hud.UpsideButtons(true);
    }

    override public void Close(bool _quick = false)
    {
        base.Close(_quick);
    }

    override public void LeftButtonListener()
    {
        // 全ボタン押せないようにする
        blocksRaycasts = false;

        GeneralRoot.hud.UpsideButtons(false);
        Debug.Log("OnClickChat");
    }

    override public void CenterButtonListener()
    {
        blocksRaycasts = false;

        GeneralRoot.hud.UpsideButtons(false);
    }

    /// <summary>
    /// Unlike the left and center buttons, this one keeps UpsideButtons on while opening "Menu".
    /// </summary>
    override public void RightButtonListener()
    {
        blocksRaycasts = false;

        GeneralRoot.hud.UpsideButtons(true);

        GeneralRoot.popup.PushOpen("Menu");
    }
    #endregion
}
