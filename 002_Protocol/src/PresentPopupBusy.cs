/*
 * Popup that hides the HUD's upside buttons before it opens and shows them again after it closes,
 * on top of the base popup behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentPopupBusy : PopupBase
{
    #region Member functions

    public override void Open()
    {
        GeneralRoot.hud.UpsideButtons(false);

        base.Open();
    }

    public override void Close(bool _quick = false)
    {
        base.Close(_quick);

        GeneralRoot.hud.UpsideButtons(true);
    }

    #endregion
}
