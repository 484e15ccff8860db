/*
 * Ranking root popup. Opening it raises openRoot for listeners. The left and center buttons both
 * change the scene to World, and the right button pushes the Menu popup.
 */
using UnityEngine;
using UnityEngine.Events;

public class RankingPopupRoot : PopupBase
{
	public UnityEvent openRoot = new UnityEvent();

	public override void Open()
	{
		base.Open();

		openRoot.Invoke();
	}
	
	public override void LeftButtonListener()
	{
		SceneSequence.f_ChangeScene("World", 0, null, false, false, false);
	}

	public override void CenterButtonListener()
	{
		SceneSequence.f_ChangeScene("World", 0, null, false, false, false);
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}
}
