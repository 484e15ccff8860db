/*
 * Popup that lists the player's items in two scroll views, oyatsu and consumables. Open rebuilds
 * both lists from PlayerData, sizes each scroll view to its list, and then opens the window. Row
 * elements call GetOyatsuID and GetItemID to turn their index back into an ID. The sort button
 * cycles the oyatsu order, re-sorts the list in place and refreshes the existing rows.
 */
using System.Collections.Generic;
using System.Linq;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GeneralItemListPopupBase : PopupBase
{
	[Header("Widgets")]
	public PopupWindow window;

	[Header("Extends")]
	public UnityEvent OnClickLeftButton;
	public UnityEvent OnClickCenterButton;
	public UnityEvent OnClickRightButton;
	public bool isRoot;

	public WidgetAccessor widgets;

	[Header("Oyatsu")]
	public Toggle oyatsuToggle;
	public ItemScrollView oyatsuScrollView;
	public Scrollbar oyatsuScrollBar;

	private List<PlayerData.OyatsuInfo> listOyatsu = new List<PlayerData.OyatsuInfo>();
	/// <summary>
	/// OpenOyatsuList does not reset this field, so the chosen order survives closing and reopening
	/// the popup.
	/// </summary>
	private UtilSort.OyatsuSortType sortType;

	[Header("Consume")]
	public Toggle consumeItemToggle;
	public ItemScrollView consumeScrollView;
	public Scrollbar consumeScrollBar;

	private List<PlayerData.ItemInfo> listItem = new List<PlayerData.ItemInfo>();


	// === UI === 

	public virtual void Refresh()
	{
		blocksRaycasts = true;

		GeneralRoot.hud.UpsideButtons(true);
	}

	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsideButtons(true);

		OpenOyatsuList();
		OpenConsumeItemList();

		window.Open();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		window.Close(_quick);
	}

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	public override void CenterButtonListener()
	{
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}

	/// <summary>
	/// An index at or past the end gives -1; for example, index 5 in a 5-entry list.
	/// </summary>
	public int GetOyatsuID(int _index)
	{
		if (_index < listOyatsu.Count)
		{
			return listOyatsu[_index].oyatsu_id;
		}

		return -1;
	}

	public int GetItemID(int _index)
	{
		if (_index < listItem.Count)
		{
			return listItem[_index].item_id;
		}

		return -1;
	}

	public void OnClickSort()
	{
		// Steps to the next of five sort types and wraps around, so 0 goes to 1 and 4 goes back to
		// 0.
		sortType = (UtilSort.OyatsuSortType)(((int)sortType + 1 + 5) % 5);

		SortOyatsuList();

		SetSortButtonText();

		// The row count is unchanged, so only the contents of the existing rows are refreshed.
		oyatsuScrollView.layoutGroupItem.RefreshElements(false);
	}

	private void OpenOyatsuList()
	{
		// The dictionary values are copied into a new list, so sorting never reorders PlayerData
		// itself.
		listOyatsu = new List<PlayerData.OyatsuInfo>(PlayerData.dicOyatsu.Values);

		SortOyatsuList();

		SetSortButtonText();

		oyatsuScrollView.CreateElements(listOyatsu.Count);
		oyatsuScrollView.layoutGroupItem.RefreshElements(false);
		oyatsuScrollBar.gameObject.SetActive(listOyatsu.Count == 0 ? false : true);
	}

	private void SortOyatsuList()
	{
		UtilSort.SortOyatsu(listOyatsu, sortType);
	}

	private void SetSortButtonText()
	{
		widgets.SetText("TabWindow/Panel/Widgets/Widgets-Tab1/SortButton/Image/Text", UtilSort.GetOyatsuSortName(sortType));
	}

	private void OpenConsumeItemList()
	{
		// Only entries with a non-zero count are kept, so the element count below equals
		// listItem.Count and the scrollbar shows only when something is owned.
		listItem.Clear();

		foreach (PlayerData.ItemInfo info in PlayerData.dicItem.Values)
		{
			if (info.item_count != 0)
			{
				listItem.Add(info);
			}
		}
		
		consumeScrollView.CreateElements(listItem.Where(_v => _v.item_count != 0).Count());
		consumeScrollView.layoutGroupItem.RefreshElements(false);
		consumeScrollBar.gameObject.SetActive(listItem.Where(_v => _v.item_count != 0).Count() == 0 ? false : true);
	}
}
