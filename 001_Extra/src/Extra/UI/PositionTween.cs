using UnityEngine;

namespace Extra.UI
{
/// <summary>
/// Moves the localPosition; the factor is not clamped, so overshooting easings pass the ends.
/// </summary>
public class PositionTween : Tweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	public Vector3 value {
		get => transform.localPosition;
		set => transform.localPosition = value;
	}

	#region Callback
	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		value = from + (to - from) * _factor;
	}
	#endregion
}
}
