/*
 * Runs in edit mode too. Every frame it sets preferredTransform's sizeDelta to the Text's
 * preferred width and/or height plus the add amounts. An axis that isn't synced keeps its current
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	[ExecuteInEditMode]
	[RequireComponent(typeof(Text))]
	/// <summary>
	/// TextのpreferredSizeを適用してRectTransformを調整する
	/// </summary>
	public class TextPreferred : MonoBehaviour {
		public Text text = null;
		public RectTransform preferredTransform = null;
		
		public float addWidth = 0;
		public bool syncHeight = false;
		public float addHeight = 0;
		public bool syncWidth = true;

		private void Reset() {
			text = GetComponent<Text>();
		}

		private void Start() {
		}
		private void Update() {
			Refresh();
		}

		public void Refresh() {
			if ((text != null) && (preferredTransform != null)) {
				Vector2 size = preferredTransform.sizeDelta;
				if (syncWidth) {
					size.x = (text.preferredWidth + addWidth);
				}
				if (syncHeight) {
					size.y = (text.preferredHeight + addHeight);
				}
				// sizeDelta equals the actual size only on axes where the anchors coincide.
				preferredTransform.sizeDelta = size;
			}
		}
	}
}
