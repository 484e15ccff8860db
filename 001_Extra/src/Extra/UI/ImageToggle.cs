/*
 * Swaps an Image's sprite between onSprite and offSprite to follow a Toggle. Awake subscribes to
 * the toggle, and Start applies its current state once. While this component is disabled, changes
 * are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// ImageのspriteをToggleの状態で切り替える
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class ImageToggle : MonoBehaviour {
		public Image image = null;
		public Toggle toggle = null;

		public Sprite onSprite = null;
		public Sprite offSprite = null;

		public void OnValueChanged(bool _isOn) {
			if (enabled) {
				image.sprite = _isOn ? onSprite : offSprite;
			}
		}

		/// <summary>
		/// If no Toggle is on this object, toggle stays null and Awake and Start do nothing.
		/// </summary>
		public void Reset() {
			image = GetComponent<Image>();
			toggle = GetComponent<Toggle>();
		}
		private void Awake() {
			if (toggle != null) {
				toggle.onValueChanged.AddListener(OnValueChanged);
			}
		}
		private void Start() {
			if (toggle != null) {
				OnValueChanged(toggle.isOn);
			}
		}
	}
}
