/*
 * Root popup of the present scene: the left button changes to the World scene, the right button
 * pushes the Menu popup, and the centre button does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentPopupRoot : PopupBase
{
    #region Member functions

    public override void LeftButtonListener()
    {
		SceneSequence.f_ChangeScene("World", 0, null, false, false, false);
    }

    public override void CenterButtonListener()
    {
    }

    public override void RightButtonListener()
    {
        GeneralRoot.popup.PushOpen("Menu");
    }

    #endregion
}
