/*
 * Gacha top popup: opening it fires openRoot after the base open, the left button forces a switch
 * to the World scene, and the right button pushes the Menu popup.
 */
using UnityEngine;

public class GachaPopupRoot : PopupBase
{
    #region Fields

    /// <summary>
    /// ガチャトップ画面が開いたときに呼ばれる(チュートリアル用)
    /// </summary>
    public UnityEngine.Events.UnityEvent openRoot = new UnityEngine.Events.UnityEvent();
    #endregion

    #region Methods

    public override void Open()
    {
        base.Open();

        openRoot.Invoke();
    }

    public override void LeftButtonListener()
    {
        SceneSequence.f_ChangeSceneForce("World", 0, null, false);
    }

    public override void CenterButtonListener()
    {
    }

    public override void RightButtonListener()
    {
        GeneralRoot.popup.PushOpen("Menu");
    }

    #endregion	// Methods
}
