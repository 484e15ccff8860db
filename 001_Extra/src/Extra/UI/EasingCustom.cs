/*
 * Asset holding the curve that Spline.Sample evaluates for the Custom easing type; by default it
 * rises from 0 to 1.
 */
using UnityEngine;

namespace Extra.UI
{
[CreateAssetMenu(menuName = "ExtraUI/EasingCustom", fileName = "EasingCustom")]
public class EasingCustom : ScriptableObject
{
	public AnimationCurve curve = new AnimationCurve(
		new Keyframe(0.0f, 0.0f, 0.0f, 1.0f),
		new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
}
}
