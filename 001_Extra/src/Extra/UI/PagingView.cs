/*
 * Shows pageCount pages in layoutGroupPage and moves between them through scrollRectPaging. It has
 * an optional placeholder shown when there are no pages and an optional panel CanvasGroup that
 * gates input. Initialize must run before CreateElements; Start does both in that order when
 * createOnStart is set. Navigation calls and pageIndex go straight to scrollRectPaging.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Extra.UI
{
	public class PagingView : MonoBehaviour
	{
		//======================================================================
		//============================================================Serialized Field
		public GridLayoutGroupEco layoutGroupPage;
		public ScrollRectPaging scrollRectPaging;
		public CanvasGroup       panel;
		public bool              createOnStart;
		public int               pageCount;
		public GameObject        noPageActive;

		//======================================================================
		//============================================================Properties
		public int pageIndex
		{
			get { return scrollRectPaging.pageIndex; }
		}

		public bool blocksRaycasts
		{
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

		public bool displayContent
		{
			// Reads layoutGroupPage's own active flag, or false when none is assigned.
			get { return layoutGroupPage != null ? layoutGroupPage.gameObject.activeSelf : false; }
			set
			{
				if ( layoutGroupPage != null )
				{
					layoutGroupPage.gameObject.SetActive(value);
				}
				if ( noPageActive != null )
				{
					// Hiding the content hides the placeholder too. Showing the content shows it
					// only when pageCount is 0.
					noPageActive.SetActive(value && pageCount == 0);
				}
			}
		}

		//======================================================================
		// イベントメソッズ
		//============================================================
		void Start()
		{
			if ( createOnStart )
			{
				Initialize();
				CreateElements(pageCount);
			}
		}

		//============================================================
		public void Initialize()
		{
			layoutGroupPage.Initialize();
		}

		//============================================================
		public void CreateElements(int _pageCount)
		{
			pageCount = _pageCount;
			layoutGroupPage.CreateElements(pageCount);
			// The -1 reset comes before the warp, so WarpPage(0) starts from no current page
			// rather than the one left from the previous page set.
			scrollRectPaging.pageIndex = -1;
			scrollRectPaging.WarpPage(0);
			if ( noPageActive != null )
			{
				noPageActive.SetActive(pageCount == 0);
			}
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

		//============================================================
		public void WarpPage(int _pageIndex)
		{
			scrollRectPaging.WarpPage(_pageIndex);
		}

		//============================================================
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
