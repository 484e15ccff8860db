/*
 * Writes each sampled spline value to the position, world or local, per globalPosition.
 */
using UnityEngine;

namespace Extra.UI {
	public class PositionSpline : Spline {
		public bool globalPosition = false;
		protected override void OnSample(Vector3 _value) {
			if (globalPosition) {
				transform.position = _value;
			} else {
				transform.localPosition = _value;
			}
		}
	}
}
