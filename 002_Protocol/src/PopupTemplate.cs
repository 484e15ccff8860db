/*
 * A minimal popup that opens and closes its window together with the base popup state and closes
 * itself from the left button; the center and right buttons do nothing.
 */
using UnityEngine;

/// <summary>
/// [概要] ポップアップのサンプル.
/// </summary>
[System.Serializable]
public class PopupTemplate : PopupBase
{
	[Header("Widgets")]
	public PopupWindow window;
  
	public override void Open()
	{
		base.Open();
		window.Open();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		window.Close(_quick);
	}

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	public override void CenterButtonListener()
	{
	}

	public override void RightButtonListener()
	{
	}
}
