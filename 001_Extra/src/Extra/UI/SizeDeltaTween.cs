using UnityEngine;

namespace Extra.UI
{
/// <summary>
/// Resizes the RectTransform's sizeDelta; the factor is not clamped.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class SizeDeltaTween : Tweener
{
	public Vector2 from = Vector2.zero;
	public Vector2 to = Vector2.zero;

	public Vector2 value {
		get => ((RectTransform)transform).sizeDelta;
		set => ((RectTransform)transform).sizeDelta = value;
	}

	#region Callback
	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		value = from + (to - from) * _factor;
	}
	#endregion
}
}
