/*
 * Maps a normalized time t, meant to run from 0 to 1, to an eased value through stateless static
 * functions, with EasingFromType dispatching on a Type value. In-out and out-in variants reuse the
 * one-sided curves on each half of the range at half height. Most curves give 0 at t=0 and 1 at
 * t=1, but Back, Elastic and Spring leave that range in between, and Punch and Sine end back at 0.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Extra.UI
{
public class Easing
{
	/// <summary>
	/// Unity serializes enum fields by integer value, so inserting or reordering members changes
	/// choices already saved in scenes and assets.
	/// </summary>
	public enum Type
	{
		Custom,
		Linear,
		Spring,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseInQuart,
		EaseOutQuart,
		EaseInOutQuart,
		EaseInQuint,
		EaseOutQuint,
		EaseInOutQuint,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseInCirc,
		EaseOutCirc,
		EaseInOutCirc,
		EaseInBounce,
		EaseOutBounce,
		EaseInOutBounce,
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		EaseInElastic,
		EaseOutElastic,
		EaseInOutElastic,
		Random,
		Punch,
		Sine,
		
		EaseOutInQuad,
		EaseOutInCubic,
		EaseOutInQuart,
		EaseOutInQuint,
		EaseOutInSine,
		EaseOutInExpo,
		EaseOutInCirc,
		EaseOutInBounce,
		EaseOutInBack,
		EaseOutInElastic,
	}

	const float PI = Mathf.PI;

	public Easing() {}
	
	/// <summary>
	/// Custom has no case, so it and any unlisted value fall through to Linear; callers that want a
	/// curve must handle Custom themselves, as Spline.Sample does.
	/// </summary>
	public static float EasingFromType(float t, Type type)
	{
		switch (type) {
		case Type.Linear:         return Linear(t);
		case Type.Spring:         return Spring(t);
		case Type.EaseInQuad:     return EaseInQuad(t);
		case Type.EaseOutQuad:    return EaseOutQuad(t);
		case Type.EaseInOutQuad:  return EaseInOutQuad(t);
		case Type.EaseInCubic:    return EaseInCubic(t);
		case Type.EaseOutCubic:   return EaseOutCubic(t);
		case Type.EaseInOutCubic: return EaseInOutCubic(t);
		case Type.EaseInQuart:    return EaseInQuart(t);
		case Type.EaseOutQuart:   return EaseOutQuart(t);
		case Type.EaseInOutQuart: return EaseInOutQuart(t);
		case Type.EaseInQuint:    return EaseInQuint(t);
		case Type.EaseOutQuint:   return EaseOutQuint(t);
		case Type.EaseInOutQuint: return EaseInOutQuint(t);
		case Type.EaseInSine:     return EaseInSine(t);
		case Type.EaseOutSine:    return EaseOutSine(t);
		case Type.EaseInOutSine:  return EaseInOutSine(t);
		case Type.EaseInExpo:     return EaseInExpo(t);
		case Type.EaseOutExpo:    return EaseOutExpo(t);
		case Type.EaseInOutExpo:  return EaseInOutExpo(t);
		case Type.EaseInCirc:     return EaseInCirc(t);
		case Type.EaseOutCirc:    return EaseOutCirc(t);
		case Type.EaseInOutCirc:  return EaseInOutCirc(t);
		case Type.EaseInBounce:   return EaseInBounce(t);
		case Type.EaseOutBounce:  return EaseOutBounce(t);
		case Type.EaseInOutBounce:return EaseInOutBounce(t);
		case Type.EaseInBack:     return EaseInBack(t);
		case Type.EaseOutBack:    return EaseOutBack(t);
		case Type.EaseInOutBack:  return EaseInOutBack(t);
		case Type.EaseInElastic:  return EaseInElastic(t);
		case Type.EaseOutElastic: return EaseOutElastic(t);
		case Type.EaseInOutElastic:return EaseInOutElastic(t);
		case Type.Random:         return Random(t);
		case Type.Punch:          return Punch(t);
		case Type.Sine:           return Sine(t);
		case Type.EaseOutInQuad:  return EaseOutInQuad(t);
		case Type.EaseOutInCubic: return EaseOutInCubic(t);
		case Type.EaseOutInQuart: return EaseOutInQuart(t);
		case Type.EaseOutInQuint: return EaseOutInQuint(t);
		case Type.EaseOutInSine:  return EaseOutInSine(t);
		case Type.EaseOutInExpo:  return EaseOutInExpo(t);
		case Type.EaseOutInCirc:  return EaseOutInCirc(t);
		case Type.EaseOutInBounce:return EaseOutInBounce(t);
		case Type.EaseOutInBack:  return EaseOutInBack(t);
		case Type.EaseOutInElastic: return EaseOutInElastic(t);
		}
		return Linear(t);
	}

	public static float Linear(float t)
	{
		return t;
	}
	
	public static float Spring(float t)
	{
		// Gives 0 at t=0 and 1 at t=1 and overshoots between: at t=0.5 the sine term adds about
		// 0.157 to 0.5, and the (1+1.2(1-t)) factor of 1.6 lifts that to about 1.05.
		return (Mathf.Sin(t * PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + (1.2f * (1f - t)));
	}
	
	public static float EaseInQuad(float t)
	{
		return t * t;
	}
	
	/// <summary>
	/// Mirror of EaseInQuad: 1-(1-t)^2, so t=0.5 gives 0.75.
	/// </summary>
	public static float EaseOutQuad(float t)
	{
		t = 1 - t;
		return 1 - (t * t);
	}
	
	/// <summary>
	/// Doubling t picks a half: the first half runs EaseInQuad squeezed into 0 to 0.5, the second
	/// EaseOutQuad lifted into 0.5 to 1. Example: t=0.75 becomes 1.5, EaseOutQuad(0.5)=0.75, giving
	/// 0.875. Every InOut function below has this shape.
	/// </summary>
	public static float EaseInOutQuad(float t)
	{
		t /= 0.5f;
		return (t < 1) ? EaseInQuad(t) * 0.5f : EaseOutQuad(t - 1.0f) * 0.5f + 0.5f;
	}
	
	/// <summary>
	/// Swaps the halves for a fast start, slow middle and fast end: t=0.25 becomes 0.5 and gives
	/// 0.75*0.5=0.375. Every OutIn function below has this shape.
	/// </summary>
	public static float EaseOutInQuad(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutQuad(t) * 0.5f : EaseInQuad(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInCubic(float t)
	{
		return t * t * t;
	}
	
	public static float EaseOutCubic(float t)
	{
		t = 1 - t;
		return 1 - (t * t * t);
	}
	
	public static float EaseInOutCubic(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseInCubic(t) * 0.5f : EaseOutCubic(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInCubic(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutCubic(t) * 0.5f : EaseInCubic(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInQuart(float t)
	{
		return t * t * t * t;
	}
	
	public static float EaseOutQuart(float t)
	{
		t = 1 - t;
		return 1 - (t * t * t * t);
	}
	
	public static float EaseInOutQuart(float t)
	{
		t /= 0.5f;
		return t < 1 ? EaseInQuart(t) * 0.5f : EaseOutQuart(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInQuart(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutQuart(t) * 0.5f : EaseInQuart(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInQuint(float t)
	{
		return t * t * t * t * t;
	}
	
	public static float EaseOutQuint(float t)
	{
		t = 1 - t;
		return 1 - (t * t * t * t * t);
	}
	
	public static float EaseInOutQuint(float t)
	{
		t /= 0.5f;
		return t < 1 ? EaseInQuint(t) * 0.5f : EaseOutQuint(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInQuint(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutQuint(t) * 0.5f : EaseInQuint(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInSine(float t)
	{
		return 1.0f - Mathf.Cos(t * PI * 0.5f);
	}
	
	public static float EaseOutSine(float t)
	{
		return Mathf.Sin(t * PI * 0.5f);
	}
	
	public static float EaseInOutSine(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseInSine(t) * 0.5f : EaseOutSine(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInSine(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutSine(t) * 0.5f : EaseInSine(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInExpo(float t)
	{
		// Not exactly 0 at t=0: it yields 2^-10, about 0.001, and reaches 1 at t=1.
		return Mathf.Pow(2f, 10f * (t - 1.0f));
	}
	
	public static float EaseOutExpo(float t)
	{
		// Approaches 1 without reaching it: t=1 gives 1-2^-10, about 0.999.
		return 1.0f - Mathf.Pow(2f, -10f * t);
	}
	
	public static float EaseInOutExpo(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseInExpo(t) * 0.5f : EaseOutExpo(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInExpo(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutExpo(t) * 0.5f : EaseInExpo(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInCirc(float t)
	{
		// Quarter-circle curve; for |t| above 1 the root's argument is negative and Mathf.Sqrt
		// returns NaN.
		return 1.0f - Mathf.Sqrt(1.0f - t * t);
	}
	
	public static float EaseOutCirc(float t)
	{
		t = 1 - t;
		return Mathf.Sqrt(1.0f - t * t);
	}
	
	public static float EaseInOutCirc(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseInCirc(t) * 0.5f : EaseOutCirc(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInCirc(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutCirc(t) * 0.5f : EaseInCirc(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInBounce(float t)
	{
		return 1 - EaseOutBounce(1 - t);
	}
	
	/// <summary>
	/// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75; 7.5625 is 2.75 squared, so the
	/// first arc reaches 1 at t=1/2.75, and each later arc is centred in its span with dips
	/// bottoming at 0.75, 0.9375 and 0.984375.
	/// </summary>
	public static float EaseOutBounce(float t)
	{
		if ((t) < (1f / 2.75f)) {
			return 7.5625f * t * t;
		}
		if (t < (2.0f / 2.75f)) {
			t -= (1.5f / 2.75f);
			return 7.5625f * (t) * t + 0.75f;
		}
		if (t < (2.5f / 2.75f)) {
			t -= (2.25f / 2.75f);
			return 7.5625f * (t) * t + 0.9375f;
		}
		t -= (2.625f / 2.75f);
		// At t=1: (0.375/2.75)^2*7.5625 = 0.140625, plus 0.984375 gives exactly 1.
		return 7.5625f * (t) * t + 0.984375f;
	}
	
	public static float EaseInOutBounce(float t)
	{
		t /= 0.5f;
		return (t < 1f) ? EaseInBounce(t) * 0.5f : EaseOutBounce(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInBounce(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutBounce(t) * 0.5f : EaseInBounce(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInBack(float t)
	{
		// s sets the pull-back: t=0.5 gives 0.25*(2.70158*0.5-1.70158), about -0.088, before
		// rising to 1 at t=1.
		float s = 1.70158f;
		return t * t * ((s + 1f) * t - s);
	}
	
	/// <summary>
	/// Mirror of EaseInBack; it overshoots to about 1.088 at t=0.5 and settles at 1.
	/// </summary>
	public static float EaseOutBack(float t)
	{
		float s = 1.70158f;
		t = 1 - t;
		return 1 - t * t * ((s + 1f) * t - s);
	}
	
	public static float EaseInOutBack(float t)
	{
		t /= 0.5f;
		return t < 1.0f ? EaseInBack(t) * 0.5f : EaseOutBack(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInBack(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutBack(t) * 0.5f : EaseInBack(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseInElastic(float t)
	{
		// Ends are pinned because at t=0 the formula leaves a small residue near -0.0005 rather
		// than 0. After t--, t runs from -1 to 0, the 2^(10t) envelope grows toward 1 and the sine
		// has period 0.3.
		if (t == 0f) return 0f;
		if (t == 1f) return 1f;
		t--;
		return -(Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - (0.3f / 4f)) * (2f * PI) / 0.3f));
	}
	
	public static float EaseOutElastic(float t)
	{
		if (t == 0f) return 0f;
		if (t == 1f) return 1f;
		// Same 0.3-period sine, shifted a quarter period, under a 2^(-10t) envelope, so the value
		// swings around 1 with shrinking amplitude.
		return 1f + (Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - (0.3f / 4f)) * (2f * PI) / 0.3f));
	}
	
	public static float EaseInOutElastic(float t)
	{
		t /= 0.5f;
		return t < 1.0f ? EaseInElastic(t) * 0.5f : EaseOutElastic(t - 1.0f) * 0.5f + 0.5f;
	}
	
	public static float EaseOutInElastic(float t)
	{
		t /= 0.5f;
		return (t < 1.0f) ? EaseOutElastic(t) * 0.5f : EaseInElastic(t - 1.0f) * 0.5f + 0.5f;
	}

	public static float Random(float t)
	{
		// Only the ends are fixed; in between each call returns a fresh UnityEngine.Random.value
		// that ignores t, so the output jumps every frame.
		if (t == 0f) return 0f;
		if (t == 1f) return 1f;
		return UnityEngine.Random.value;
	}
	
	public static float Punch(float t)
	{
		// Returns 0 at both ends, so a tween using it finishes at its start value; between, a
		// decaying 0.3-period sine peaks near 0.59 at t=0.075.
		if (t == 0f) return 0f;
		if (t == 1f) return 0f;
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * (2f * PI) / 0.3f);
	}

	public static float Sine(float t)
	{
		// One full cosine cycle: 0 at t=0 and t=1, 1 at t=0.5.
		return 0.5f - 0.5f * Mathf.Cos(t * 2 * PI);
	}
}
}
