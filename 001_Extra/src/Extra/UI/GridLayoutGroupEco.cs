using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI {
	/// <summary>
	/// 省エネ グリッドレイアウト
	/// Sits on the ScrollRect's content and builds only the lines of cells the view can show plus
	/// one, whatever elementCount is. As the view scrolls, a line leaving one end is moved to the
	/// other and each of its cells is handed its new index through LayoutElementEco.SetDirty, then
	/// Refresh lets onRefresh fill it. Lines run down (vertical) or right (horizontal), with
	/// constraintCount cells across; cells are anchored at the content's top-left corner.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class GridLayoutGroupEco : MonoBehaviour {
		public ScrollRect scrollRect = null;
		/// <summary>
		/// オリジナルの要素 (kept hidden; the cells are its clones)
		/// </summary>
		public LayoutElementEco elementContainer = null;
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing = Vector2.zero;
		public int constraintCount = 1;

		/// <summary>
		/// 生成したセル
		/// </summary>
		public List<LayoutElementEco> elements = new List<LayoutElementEco>();

		/// <summary>
		/// データの要素数 (cells are far fewer)
		/// </summary>
		public int elementCount { get; private set; }

		private int firstLine = 0;

		private bool horizontal { get { return scrollRect.horizontal; } }
		private float stepLength { get { return horizontal ? cellSize.x + spacing.x : cellSize.y + spacing.y; } }
		private int lineCount { get { return (elementCount + constraintCount - 1) / constraintCount; } }
		private int builtLineCount { get { return elements.Count / constraintCount; } }
		private float viewLength {
			get {
				var rect = ((RectTransform)scrollRect.transform).rect;
				return horizontal ? rect.width : rect.height;
			}
		}
		private float contentLength { get { return lineCount > 0 ? lineCount * stepLength - (horizontal ? spacing.x : spacing.y) : 0f; } }

		/// <summary>
		/// Hides the template, drops the cells of an earlier build and follows the ScrollRect.
		/// </summary>
		public void Initialize() {
			if (elementContainer != null) {
				elementContainer.gameObject.SetActive(false);
			}
			DestroyElements();
			elementCount = 0;
			firstLine = 0;
			scrollRect.onValueChanged.RemoveListener(OnValueChanged);
			scrollRect.onValueChanged.AddListener(OnValueChanged);
		}

		/// <summary>
		/// Sizes the content for _elementCount elements, makes or drops cells to fill the view, and
		/// hands every cell its index from the first line; callers move the view back to the start.
		/// </summary>
		public void CreateElements(int _elementCount) {
			elementCount = Mathf.Max(0, _elementCount);
			var cellCount = Mathf.Min(lineCount, Mathf.CeilToInt(viewLength / stepLength) + 1) * constraintCount;

			while (elements.Count > cellCount) {
				Destroy(elements[elements.Count - 1].gameObject);
				elements.RemoveAt(elements.Count - 1);
			}
			while (elements.Count < cellCount) {
				var c = Instantiate(elementContainer.gameObject).GetComponent<LayoutElementEco>();
				// For example a clone named "Item(Clone)" becomes "Item[2]" for cell 2.
				c.name = c.name.Replace("(Clone)", "[" + elements.Count + "]");
				// The template is kept inactive; clones are switched on.
				c.gameObject.SetActive(true);
				c.transform.SetParent(transform);
				c.transform.localScale = Vector3.one;
				elements.Add(c);
			}

			var content = (RectTransform)transform;
			var size = content.sizeDelta;
			if (horizontal) {
				size.x = contentLength;
			} else {
				size.y = contentLength;
			}
			content.sizeDelta = size;

			firstLine = 0;
			Layout(true);
		}

		/// <summary>
		/// true hands every cell its index again and places it before refreshing; false only refreshes
		/// the cells where they are, for data that changed behind them. Either way each shown cell's
		/// onRefresh runs.
		/// </summary>
		public void RefreshElements(bool _relayout) {
			if (_relayout) {
				Layout(true);
			} else {
				for (var i = 0; i < elements.Count; ++i) {
					elements[i].Refresh();
				}
			}
		}

		/// <summary>
		/// The ScrollRect's onValueChanged handler, also called by ScrollRectPaging after a warp. The
		/// ScrollRect itself is read rather than the argument, since ScrollRectPaging hands a vertical
		/// value counted from the top and the ScrollRect's event one counted from the bottom.
		/// </summary>
		public void OnValueChanged(Vector2 _normalizedPosition) {
			if (builtLineCount == 0) {
				return;
			}
			var position = horizontal ? scrollRect.horizontalNormalizedPosition : 1f - scrollRect.verticalNormalizedPosition;
			var scroll = Mathf.Max(0f, contentLength - viewLength) * Mathf.Clamp01(position);
			firstLine = Mathf.Clamp((int)(scroll / stepLength), 0, Mathf.Max(0, lineCount - builtLineCount));
			Layout(false);
		}

		/// <summary>
		/// Line L lives in cell line L % builtLineCount, so scrolling by one line moves one line of
		/// cells and leaves the rest alone. Indices past elementCount are inactive (hidden).
		/// </summary>
		private void Layout(bool _all) {
			var lines = builtLineCount;
			for (var line = firstLine; line < firstLine + lines; ++line) {
				for (var col = 0; col < constraintCount; ++col) {
					var cell = elements[(line % lines) * constraintCount + col];
					var index = line * constraintCount + col;
					if (index >= elementCount) {
						index = LayoutElementEco.InactiveIndex;
					}
					if (_all || cell.index != index) {
						cell.SetDirty(index);
						((RectTransform)cell.transform).anchoredPosition = horizontal
							? new Vector2(line * (cellSize.x + spacing.x), -col * (cellSize.y + spacing.y))
							: new Vector2(col * (cellSize.x + spacing.x), -line * (cellSize.y + spacing.y));
					}
				}
			}
			for (var i = 0; i < elements.Count; ++i) {
				if (elements[i].dirty) {
					elements[i].Refresh();
				}
			}
		}

		private void DestroyElements() {
			for (var i = 0; i < elements.Count; ++i) {
				Destroy(elements[i].gameObject);
			}
			elements.Clear();
		}
	}
}
