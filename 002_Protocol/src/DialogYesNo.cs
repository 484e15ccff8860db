/*
 * A two-choice dialog that leaves opening and closing to DialogBase. It relays its yes and no
 * button presses to the onClickYes and onClickNo events set up in the inspector, so the owner
 * decides what each choice does.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogYesNo : DialogBase
{
	#region inspector

	[Header("Events")]
	public UnityEvent onClickYes;
	public UnityEvent onClickNo;

	#endregion

	#region MonoBehaviour

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	#endregion

	#region event

	#endregion

	#region custom method

	public override void Open()
	{
		base.Open();
	}

	public override void Opened()
	{
		base.Opened();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
	}

	public override void Closed()
	{
		base.Closed();
	}

	public virtual void OnClickYes()
	{
		this.onClickYes.Invoke();
	}

	public virtual void OnClickNo()
	{
		this.onClickNo.Invoke();
	}

	#endregion
}
