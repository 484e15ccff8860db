/*
 * Drives a single scrolling GridLayoutGroupEco of elementCount items. It has an optional
 * placeholder object shown when the list is empty and an optional CanvasGroup that gates input.
 * CreateElements rebuilds the items, scrolls back to the start and updates the placeholder;
 * Initialize must come first.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Extra.UI
{
	public class ItemScrollView : MonoBehaviour
	{
		//======================================================================
		//============================================================Serialized Field
		public GridLayoutGroupEco layoutGroupItem;
		public CanvasGroup        panel;
		public bool               createOnStart;
		public int                elementCount;
		public GameObject         noElementActive;

		//======================================================================
		//============================================================Properties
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
			// Reports layoutGroupItem's own active flag, or false when none is assigned.
			get { return layoutGroupItem != null ? layoutGroupItem.gameObject.activeSelf : false; }
			set
			{
				if ( layoutGroupItem != null )
				{
					layoutGroupItem.gameObject.SetActive(value);
				}
				if ( noElementActive != null )
				{
					// Hiding the content also hides the placeholder. Showing the content brings
					// the placeholder back only while the list is empty.
					noElementActive.SetActive(value && elementCount == 0);
				}
			}
		}

		//======================================================================
		//============================================================Event Method
		void Start()
		{
			if ( createOnStart )
			{
				Initialize();
				CreateElements(elementCount);
			}
		}

		//============================================================
		public void Initialize()
		{
			layoutGroupItem.Initialize();
		}

		//============================================================
		public void CreateElements(int _elementCount)
		{
			elementCount = _elementCount;
			layoutGroupItem.CreateElements(elementCount);
			// In a ScrollRect, normalized (0,1) is the left and top edge, so every rebuild starts
			// scrolled to the top-left.
			layoutGroupItem.scrollRect.normalizedPosition = new Vector2(0, 1);
			if ( noElementActive != null )
			{
				noElementActive.SetActive(elementCount == 0);
			}
		}

		//============================================================
		public virtual void Ignore()
		{
			blocksRaycasts = false;
		}

		//============================================================
		public virtual void Watch()
		{
			blocksRaycasts = true;
		}

		public virtual void RefreshElements()
		{
			// Refreshes the existing items through layoutGroupItem without changing elementCount.
			layoutGroupItem.RefreshElements(true);
		}
	}
}
