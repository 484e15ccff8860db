using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
/// <summary>
/// Fades only the alpha of the Graphic, keeping its rgb.
/// </summary>
[RequireComponent(typeof(Graphic))]
public class AlphaTween : Tweener
{
	public Graphic graphic;
	[Range(0.0f, 1.0f)] public float from = 1.0f;
	[Range(0.0f, 1.0f)] public float to = 1.0f;

	public float value {
		get => graphic.color.a;
		set => graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, value);
	}

	public void Reset()
	{
		graphic = GetComponent<Graphic>();
	}

	#region Callback
	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		value = from + (to - from) * _factor;
	}
	#endregion

	#region Static Methods
	public static AlphaTween Begin(
		GameObject _go,
		float _from,
		float _to,
		float _duration,
		float _delay = 0.0f,
		Easing.Type _easingType = Easing.Type.Linear,
		PlayStyle _playStyle = PlayStyle.Once)
	{
		// Reset runs after from and to are set, so it only finds the Graphic, before a zero or
		// negative duration applies the final value at once and disables the tween.
		var tweener = Begin<AlphaTween>(_go, _easingType, _playStyle, _duration, _delay);
		tweener.from = _from;
		tweener.to = _to;
		tweener.Reset();
		if (_duration <= 0.0f) {
			tweener.Sample(1.0f, true);
			tweener.enabled = false;
		}
		return tweener;
	}
	#endregion
}
}
