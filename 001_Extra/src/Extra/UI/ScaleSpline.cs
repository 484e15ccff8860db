/*
 * Writes each sampled spline value to the local scale.
 */
using UnityEngine;

namespace Extra.UI {
	public class ScaleSpline : Spline {
		protected override void OnSample(Vector3 _value) {
			transform.localScale = _value;
		}
	}
}
