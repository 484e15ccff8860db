/*
 * Moves this object to the last sibling slot when the toggle is on and to the first when it is
 * off, or the opposite with reverse. This changes draw order. Start applies the current state
 * once, and this class adds no listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// ゲームオブジェクトのSiblingを状態に応じて切り替える
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public class ToggleSibling : MonoBehaviour {
		public Toggle toggle = null;

		public bool reverse = false;

		public void OnValueChanged(bool _isOn) {
			if (enabled) {
				if (_isOn) {
					if (!reverse) {
						transform.SetAsLastSibling();
					} else {
						transform.SetAsFirstSibling();
					}
				} else {
					if (!reverse) {
						transform.SetAsFirstSibling();
					} else {
						transform.SetAsLastSibling();
					}
				}
			}
		}

		public void Reset() {
			toggle = GetComponent<Toggle>();
		}
		private void Start() {
			if (toggle != null) {
				OnValueChanged(toggle.isOn);
			}
		}
	}
}
