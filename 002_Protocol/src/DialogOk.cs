/*
 * An OK dialog that leaves opening and closing to DialogBase and adds one thing: it relays the OK
 * button press to the onClickOk event wired up in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogOk : DialogBase
{
	#region inspector

	[Header("Events")]
	public UnityEvent onClickOk;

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
	}

	public virtual void OnClickOk()
	{
		this.onClickOk.Invoke();
	}

	#endregion
}
