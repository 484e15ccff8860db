/*
 * Writes each sampled spline value as Euler angles, world or local, per globalRotation.
 */
using UnityEngine;

namespace Extra.UI {
	public class RotationSpline : Spline {
		public bool globalRotation = false;
		protected override void OnSample(Vector3 _value) {
			if (globalRotation) {
				transform.eulerAngles = _value;
			} else {
				transform.localEulerAngles = _value;
			}
		}
	}
}
