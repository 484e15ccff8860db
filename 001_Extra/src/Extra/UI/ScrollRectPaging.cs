/*
 * Snaps a ScrollRect to whole pages. The page count is GridLayoutGroupEco's elementCount, or
 * otherwise the content's child count. Page p of n sits at normalized position p/(n-1), so with 5
 * pages page 3 is at 0.75. MovePage sets a target that Update eases toward with SmoothDamp, while
 * WarpPage jumps at once. Drag handlers stop the easing, accumulate drag speed, and on release
 * pick the nearest page or step one page on a flick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// ScrollRectのページング動作
	/// GridLayoutGroupと現在のオブジェクト数が必要
	/// </summary>
	[RequireComponent(typeof (ScrollRect))]
	public class ScrollRectPaging : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		private const float PageAdjustThreshold = 0.01f;
		private const float DragSpeedThreshold = 2f;

		[System.Serializable]
		public class PageChangedEvent : UnityEvent<ScrollRectPaging> { }

		public enum Mode {
			Edge,
			Repeat,
		}
		public ScrollRect scrollRect = null;
		public int pageIndex = 0;
		public int pageCount { get { return (layoutGroupEco == null) ? scrollRect.content.childCount : layoutGroupEco.elementCount; } }
		public bool warpOnStart = false;
		public Mode mode = Mode.Edge;
		
		// layout
		public GridLayoutGroupEco layoutGroupEco = null;
		public Scrollbar pageScrollbar = null;
		[SerializeField]
		public PageChangedEvent onPageChanged = new PageChangedEvent();

		// private
		private float normalizedPos { get { return (scrollRect != null) ? (scrollRect.horizontal ? scrollRect.horizontalNormalizedPosition : (1f - scrollRect.verticalNormalizedPosition)) : 0f; } set { if (scrollRect != null) { if (scrollRect.horizontal) scrollRect.horizontalNormalizedPosition = value; else scrollRect.verticalNormalizedPosition = (1f - value); } } }
		private float velocity = 0f;
		private float targetPos = 0f;
		private bool busy = false;
		private float dragSpeed = 0f;

		/// <summary>
		/// Reset
		/// </summary>
		public void Reset() {
			scrollRect = GetComponent<ScrollRect>();
		}

		void Start() {
			if (warpOnStart) {
				WarpPage(pageIndex);
			}
		}

		void Update() {
			if (busy) {
				// elasticity serves as SmoothDamp's smooth time.
				float newPos = Mathf.SmoothDamp(normalizedPos, targetPos, ref velocity, scrollRect.elasticity);
				// The snap tolerance shrinks with page count, for example 0.01/5 = 0.002 for 5
				// pages, so the ending jump stays small when pages are narrow.
				if (Mathf.Abs(targetPos - newPos) < (PageAdjustThreshold / pageCount)) {
					newPos = targetPos;
					busy = false;
				}
				normalizedPos = newPos;
			}
			// Halving each frame makes dragSpeed decay, so only recent drag deltas matter at
			// release.
			dragSpeed *= 0.5f;
			if (pageScrollbar != null) {
				pageScrollbar.size = 1f / pageCount;
			}
		}

		public void WarpPage(int _index) {
			int _oldIndex = pageIndex;
			// WarpPage clamps in either mode. With one page or none, it uses page 0 at position 0.
			pageIndex = (pageCount > 1) ? Mathf.Clamp(_index, 0, pageCount - 1) : 0;
			targetPos = (pageCount > 1) ? ((float) pageIndex / (float) (pageCount - 1)) : 0f;
			velocity = 0f;
			busy = false;
			normalizedPos = targetPos;
			if (layoutGroupEco != null) {
				if (scrollRect.horizontal) {
					layoutGroupEco.OnValueChanged(new Vector2(normalizedPos, 0f));
				} else {
					layoutGroupEco.OnValueChanged(new Vector2(0f, normalizedPos));
				}
			}

			if (_oldIndex != pageIndex) {
				onPageChanged.Invoke(this);
			}

			if (pageScrollbar != null) {
				pageScrollbar.value = (pageCount > 1) ? (pageIndex / (float) (pageCount - 1)) : 0;
			}
		}

		public void MovePage(int _index) {
			int _oldIndex = pageIndex;
			switch (mode) {
			case Mode.Edge:
				// Edge clamps, so with 5 pages 7 becomes 4. Repeat wraps, so -1 becomes 4 and 5
				// becomes 0. Adding pageCount keeps the % operand non-negative for a one-page step
				// back.
				pageIndex = Mathf.Clamp(_index, 0, pageCount - 1);
				break;
			case Mode.Repeat:
				pageIndex = (_index + pageCount) % pageCount;
				break;
			}
			targetPos = (pageCount > 1) ? ((float) pageIndex / (float) (pageCount - 1)) : 0f;
			velocity = 0f;
			// Hands the motion to Update.
			busy = true;

			if (_oldIndex != pageIndex) {
				onPageChanged.Invoke(this);
			}

			if (pageScrollbar != null) {
				pageScrollbar.value = (pageCount > 1) ? (pageIndex / (float) (pageCount - 1)) : 0;
			}
		}

		/// <summary>
		/// In Repeat mode a next page and a previous page always exist.
		/// </summary>
		public bool isExistNextPage { get { return (mode != Mode.Edge) || (pageIndex < (pageCount - 1)); } }
		public void NextPage() {
			if (isExistNextPage) {
				MovePage(pageIndex + 1);
			}
		}
		public bool isExistPrevPage { get { return (mode != Mode.Edge) || (pageIndex > 0); } }
		public void PrevPage() {
			if (isExistPrevPage) {
				MovePage(pageIndex - 1);
			}
		}
		
		public void OnBeginDrag(PointerEventData _eventData) {
			// Stops easing so that Update doesn't fight the user's drag.
			busy = false;
			velocity = 0f;
			dragSpeed = 0f;
		}

		public void OnDrag(PointerEventData _eventData) {
			if (scrollRect != null) {
				if (scrollRect.horizontal) {
					// The signs are chosen so that a drag toward later pages makes dragSpeed
					// negative on either axis: leftward on x, upward on y.
					dragSpeed += _eventData.delta.x;
				} else {
					dragSpeed -= _eventData.delta.y;
				}
			}
		}

		public void OnEndDrag(PointerEventData _eventData) {
			// Finds the page nearest the released position; for example, 5 pages at 0.6 gives
			// round(2.4) = 2.
			int _currentPage = Mathf.RoundToInt(normalizedPos * (pageCount - 1));

			// If the drag already crossed to another page, it settles there. Otherwise a flick
			// still faster than DragSpeedThreshold after decay steps one page, and a slow release
			// eases back to the current page.
			if (pageIndex != _currentPage) {
				MovePage(_currentPage);
			} else if (dragSpeed < -DragSpeedThreshold) {
				MovePage(pageIndex + 1);
			} else if (dragSpeed > DragSpeedThreshold) {
				MovePage(pageIndex - 1);
			} else {
				MovePage(pageIndex);
			}
		}

		public void OnValueChanged(float _normalizedPos) {
			// Maps a normalized value, such as a scrollbar's, to the nearest page and eases there.
			int _calcPageIndex = Mathf.RoundToInt(_normalizedPos * (pageCount - 1));
			MovePage(_calcPageIndex);
		}
	}
}
