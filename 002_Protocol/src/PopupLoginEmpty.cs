/*
 * Popup with no content whose Open waits 0.2 seconds and then fires onOpend. Its left, center and
 * right button listeners are overridden to do nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class PopupLoginEmpty : PopupBase
{
	// === vars === 

	[Header("Callback")]
	public UnityEvent onOpend = new UnityEvent();

	// === methods === 
	
	public override void Open()
	{
		base.Open();

		StartCoroutine("Opening");
	}

	private IEnumerator Opening()
	{
		yield return new WaitForSeconds(0.2f);

		onOpend.Invoke();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

	}

	public override void LeftButtonListener()
	{
	}

	public override void CenterButtonListener()
	{
	}

	public override void RightButtonListener()
	{
	}
}
