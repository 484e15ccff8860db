/*
 * Each frame places this RectTransform over a 3D target. The target's position plus targetOffset
 * is projected to screen with the camera tagged targetCameraTag. That point is converted into the
 * parent rect's local space and shifted by screenOffset. Start finds the root canvas if none is
 * set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Extra.UI {
	/// <summary>
	/// RectTransformをプロジェクション
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class RectTransformProjection : MonoBehaviour {
		public Transform targetObject = null;
		public Canvas rootCanvas = null;    // current use canvas

		public Vector3 targetOffset = Vector3.zero;
		public Vector2 screenOffset = Vector2.zero;

		public string targetCameraTag = "MainCamera";

		public void FindRootCanvas() {
			rootCanvas = null;

			Canvas[] canvases = GetComponentsInParent<Canvas>();
			for (int i = 0; i < canvases.Length; ++i) {
				if (canvases[i].isRootCanvas) {
					rootCanvas = canvases[i];
				}
			}
		}

		public void Refresh() {
			if (enabled && (targetObject != null)) {
				Vector2 newPos = Vector2.zero;
				Camera targetCamera = GameObject.FindWithTag(targetCameraTag).GetComponent<Camera>();
				if (targetCamera != null) {
					RectTransformUtility.ScreenPointToLocalPointInRectangle(
						transform.parent as RectTransform,
						targetCamera.WorldToScreenPoint(targetObject.position + targetOffset),
						(rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay) ? null : rootCanvas.worldCamera,
						out newPos);
					transform.localPosition = newPos + screenOffset;
				}
			}
		}

		void Start() {
			if (rootCanvas == null) {
				FindRootCanvas();
			}
		}
		void Update() {
			Refresh();
		}
	}
}
