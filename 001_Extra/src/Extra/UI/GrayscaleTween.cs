/*
 * Tweens a UI Graphic's gray level: OnUpdate interpolates linearly from from to to by the factor
 * and writes that level to red, green and blue, keeping alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
[RequireComponent(typeof(Graphic))]
public class GrayscaleTween : Tweener
{
	public Graphic graphic;
	[Range(0.0f, 1.0f)] public float from = 1.0f;
	[Range(0.0f, 1.0f)] public float to = 1.0f;

	public float value {
		// The getter reports Unity's weighted grayscale, so on a tinted color it need not match
		// any single channel.
		get => graphic.color.grayscale;
		set => graphic.color = new Color(value, value, value, graphic.color.a);
	}
	
	void Reset()
	{
		graphic = GetComponent<Graphic>();
	}

	protected override void OnUpdate(float _factor, bool _isFinished)
	{
		// Example: from 1, to 0.2, factor 0.5 gives 0.6.
		value = from + (to - from) * _factor;
	}
	
	#region Static Methods
	public static GrayscaleTween Begin(
		GameObject _go,
		float _from,
		float _to,
		float _duration,
		float _delay = 0.0f,
		Easing.Type _easingType = Easing.Type.Linear,
		PlayStyle _playStyle = PlayStyle.Once)
	{
		var tweener = Begin<GrayscaleTween>(_go, _easingType, _playStyle, _duration, _delay);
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
