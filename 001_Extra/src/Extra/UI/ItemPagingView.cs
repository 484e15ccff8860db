/*
 * Splits elementCount items into pages of pageElementCount. layoutGroupPage holds one cell per
 * page, and each page cell contains a GridLayoutGroupFix that builds that page's items. Initialize
 * must run before CreateElements, which is the order Start uses when createOnStart is set. Page
 * moves and the current index go straight to scrollRectPaging, and the optional panel CanvasGroup
 * gates input.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Extra.UI
{
	public class ItemPagingView : MonoBehaviour
	{
		//======================================================================
		//============================================================Serialized Field
		public GridLayoutGroupEco layoutGroupPage;
		public GridLayoutGroupFix layoutGroupItem;
		public ScrollRectPaging scrollRectPaging;
		public CanvasGroup       panel;
		public bool              createOnStart;
		public int               elementCount;
		public int               pageElementCount;

		//======================================================================
		//============================================================Properties
		public int pageCount
		{
			// Ceiling division: 25 items at 10 per page gives 24/10+1 = 3. Integer division
			// truncates toward zero, so an elementCount of 0 still gives 1. A pageElementCount of
			// zero or less gives 0.
			get { return pageElementCount > 0 ? (elementCount - 1) / pageElementCount + 1 : 0; }
		}

		public int pageIndex
		{
			get { return scrollRectPaging.pageIndex; }
		}

		public bool blocksRaycasts
		{
			// With no panel assigned, the getters report true and the setters do nothing.
			get { return panel != null ? panel.blocksRaycasts : true; }
			set
			{
				if ( panel != null )
				{
					panel.blocksRaycasts = value;
				}
			}
		}

		public bool interactable
		{
			get { return panel != null ? panel.interactable : true; }
			set
			{
				if ( panel != null )
				{
					panel.interactable = value;
				}
			}
		}

		//======================================================================
		//============================================================Event Method
		void Start()
		{
			if ( createOnStart )
			{
				Initialize(pageElementCount);
				CreateElements(elementCount);
			}
		}

		//============================================================
		public void Initialize(int _pageElementCount)
		{
			pageElementCount = _pageElementCount;

			layoutGroupItem.Initialize(pageElementCount);
			layoutGroupPage.Initialize();
		}

		//============================================================
		public void CreateElements(int _elementCount)
		{
			elementCount = _elementCount;
			// Listeners are taken off the existing page cells before the rebuild, so a cell kept
			// by layoutGroupPage.CreateElements does not end up with the same listener twice.
			foreach ( var item_page_cell in layoutGroupPage.elements )
			{
				var item_view_cell = item_page_cell.GetComponentInChildren<GridLayoutGroupFix>();
				if ( item_view_cell != null )
				{
					item_page_cell.onRefresh.RemoveListener(item_view_cell.CreateElements);
				}
			}

			layoutGroupPage.CreateElements(pageCount);

			// Each page's item grid gets its slice: the page at index 2 with 10 per page receives
			// start offset 20 along with the total elementCount. The onRefresh listener makes the
			// cell rebuild its grid again whenever layoutGroupPage refreshes that cell.
			foreach ( var item_page_cell in layoutGroupPage.elements )
			{
				var item_view_cell = item_page_cell.GetComponentInChildren<GridLayoutGroupFix>();
				if ( item_view_cell != null )
				{
					item_page_cell.onRefresh.AddListener(item_view_cell.CreateElements);
					item_view_cell.CreateElements(pageElementCount, item_page_cell.index * pageElementCount, elementCount);
				}
			}

			// pageIndex is set to -1 before the warp, so WarpPage(0) does not see the index left
			// over from the previous element set.
			scrollRectPaging.pageIndex = -1;
			scrollRectPaging.WarpPage(0);
		}

		//============================================================
		public void Ignore()
		{
			blocksRaycasts = false;
		}

		//============================================================
		public void Watch()
		{
			blocksRaycasts = true;
		}

		public void WarpPage(int _pageIndex)
		{
			scrollRectPaging.WarpPage(_pageIndex);
		}

		public void MovePage(int _pageIndex)
		{
			scrollRectPaging.MovePage(_pageIndex);
		}

		//============================================================
		public void NextPage()
		{
			scrollRectPaging.NextPage();
		}

		//============================================================
		public void PrevPage()
		{
			scrollRectPaging.PrevPage();
		}
	}
}
