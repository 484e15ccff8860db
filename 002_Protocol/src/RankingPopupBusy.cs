/*
 * Busy popup that hides the HUD's upside buttons while open and shows them again on close.
 */
using UnityEngine;

public class RankingPopupBusy : PopupBase
{
	public override void Open()
	{
		base.Open();
		GeneralRoot.hud.UpsideButtons(false);
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		GeneralRoot.hud.UpsideButtons(true);
	}
}
