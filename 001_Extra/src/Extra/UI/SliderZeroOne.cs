/*
 * Adjusts a Slider on each value change. At minValue or below, the fill object is hidden. A value
 * strictly between maxValue*fullThreshold and maxValue is pulled down to that product, so with max
 * 1, 0.995 becomes 0.99 while 1 stays. The value that is written back doesn't retrigger the pull.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// 最小値時のImageを非表示に
	/// 最大値時はわずかに縮小
	/// </summary>
	[RequireComponent(typeof(Slider))]
	public class SliderZeroOne : MonoBehaviour {
		public Slider slider = null;
		public bool emptyIfMinValue = true;
		public bool fullIfMaxValue = true;

		public float fullThreshold = 0.99f;

		public void OnValueChanged(float _value) {
			if (enabled) {
				if (emptyIfMinValue) {
					slider.fillRect.gameObject.SetActive(_value > slider.minValue);
				}
				if (fullIfMaxValue && slider.maxValue * fullThreshold < _value && _value < slider.maxValue) {
					slider.value = slider.maxValue * fullThreshold;
				}
			}
		}

		public void Reset() {
			slider = GetComponent<Slider>();
		}
		private void Awake() {
			if (slider != null) {
				slider.onValueChanged.AddListener(OnValueChanged);
			}
		}
		private void Start() {
			if (slider != null) {
				OnValueChanged(slider.value);
			}
		}
	}
}
