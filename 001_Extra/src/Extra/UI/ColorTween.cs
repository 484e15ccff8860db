/*
 * Drives a UI Graphic's full color, alpha included, between two colors: the base Tweener supplies
 * a factor and OnUpdate lerps every channel by it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
[RequireComponent(typeof(Graphic))]
public class ColorTween : Tweener
{
	public Graphic	graphic;
	public Color	from = Color.white;
	public Color	to = Color.white;

	public Color value {
		get => graphic.color;
		set => graphic.color = value;
	}

	void Reset()
	{
		graphic = GetComponent<Graphic>();
	}
	
	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	#region Static Methods
	public static ColorTween Begin(
		GameObject _go,
		Color _from,
		Color _to,
		float _duration,
		float _delay = 0.0f,
		Easing.Type _easingType = Easing.Type.Linear,
		PlayStyle _playStyle = PlayStyle.Once)
	{
		var tweener = Begin<ColorTween>(_go, _easingType, _playStyle, _duration, _delay);
		tweener.from = _from;
		tweener.to = _to;
		// Reset only fetches the Graphic here; a zero or negative duration samples the end at once
		// and disables the component so it stops updating.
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
