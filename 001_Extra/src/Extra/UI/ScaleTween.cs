using UnityEngine;

namespace Extra.UI
{
/// <summary>
/// Scales the localScale; the factor is not clamped, so a back easing grows past `to` and settles.
/// </summary>
public class ScaleTween : Tweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value {
		get => transform.localScale;
		set => transform.localScale = value;
	}

	#region Callback
	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		value = from + (to - from) * _factor;
	}
	#endregion
}
}
