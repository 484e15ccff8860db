using System.Collections.Generic;
using UnityEngine;

namespace Extra.UI {
	/// <summary>
	/// 固定 グリッドレイアウト
	/// A page of a fixed number of cells, built once by Initialize. CreateElements hands the cells
	/// the slice of item indices that starts at start; cells past elementCount are inactive (hidden).
	/// Cells are laid in lines of constraintCount, anchored at the top-left corner.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class GridLayoutGroupFix : MonoBehaviour {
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

		// Kept from the last CreateElements so a page cell's onRefresh can refill its slice.
		[SerializeField]
		private int m_pageElementCount = 0;
		[SerializeField]
		private int m_elementCount = 0;

		/// <summary>
		/// Rebuilds the page with _pageElementCount cells, all inactive until CreateElements.
		/// </summary>
		public void Initialize(int _pageElementCount) {
			elementContainer.gameObject.SetActive(false);
			for (var i = 0; i < elements.Count; ++i) {
				Destroy(elements[i].gameObject);
			}
			elements.Clear();

			for (var i = 0; i < _pageElementCount; ++i) {
				var c = Instantiate(elementContainer.gameObject).GetComponent<LayoutElementEco>();
				c.name = c.name.Replace("(Clone)", "[" + i + "]");
				c.gameObject.SetActive(true);
				c.transform.SetParent(transform);
				c.transform.localScale = Vector3.one;
				((RectTransform)c.transform).anchoredPosition = new Vector2(
					(i % constraintCount) * (cellSize.x + spacing.x),
					-(i / constraintCount) * (cellSize.y + spacing.y));
				c.SetDirty(LayoutElementEco.InactiveIndex);
				elements.Add(c);
			}
			m_pageElementCount = _pageElementCount;
		}

		/// <summary>
		/// Cell i gets index _start + i, for example page 2 of 4 per page starts at 8.
		/// </summary>
		public void CreateElements(int _pageElementCount, int _start, int _elementCount) {
			m_pageElementCount = _pageElementCount;
			m_elementCount = _elementCount;
			for (var i = 0; i < elements.Count; ++i) {
				var index = _start + i;
				elements[i].SetDirty((i < _pageElementCount && index < _elementCount) ? index : LayoutElementEco.InactiveIndex);
			}
			for (var i = 0; i < elements.Count; ++i) {
				elements[i].Refresh();
			}
		}

		/// <summary>
		/// onRefresh handler of the page cell holding this grid: refills it for the page's new index.
		/// </summary>
		public void CreateElements(LayoutElementEco _page) {
			CreateElements(m_pageElementCount, _page.index * m_pageElementCount, m_elementCount);
		}
	}
}
