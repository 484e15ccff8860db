/*
 * A debug popup: its center button loads the World scene and its right button pushes the Menu
 * popup.
 */
using UnityEngine;


public class GeneralDebugPopupRoot : PopupBase
{
	public override void LeftButtonListener()
	{
	}

	public override void CenterButtonListener()
	{
		SceneSequence.f_ChangeScene("World");
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}
}
