/*
 * Each frame compares the ScrollRect's speed with threshold. While it is faster, the viewport
 * CanvasGroup is made non-interactable. Once it is slower, interaction comes back unless a child
 * ButtonScrollRectInteractable still reports its pointer down.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// ScrollRectが動き出したらCanvasGroup.Interactableをfalseにする
	/// Buttonの下に敷いてScrollしてもButtonを押せなくする
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollRectInteractable : MonoBehaviour {
		public ScrollRect scrollRect = null;

		public CanvasGroup viewport = null;

		private bool scrollFlag = false;
		public float threshold = 50f;

		/// <summary>
		/// ReferenceResetContextMenuEvent
		/// </summary>
		public void Reset() {
			scrollRect = GetComponent<ScrollRect>();
		}

		// Use this for initialization
		void Start() {
		}

		// Update is called once per frame
		void Update() {
			if (scrollRect.velocity.magnitude < threshold) {
				if (scrollFlag) {
					scrollFlag = false;
					// scrollFlag marks the first slow frame after a scroll. The else branch keeps
					// checking while a button is held, so interaction returns once it is released.
					viewport.interactable = !IsPointerDownButtons();
				} else if (!viewport.interactable) {
					viewport.interactable = !IsPointerDownButtons();
				}
			} else {
				scrollFlag = true;
				if (viewport.interactable) {
					viewport.interactable = false;
				}
			}
		}

		private bool IsPointerDownButtons() {
			ButtonScrollRectInteractable[] buttons = GetComponentsInChildren<ButtonScrollRectInteractable>();
			foreach (var button in buttons) {
				if (button.isPointerDown) {
					return true;
				}
			}
			return false;
		}
	}
}
