/*
 * Detail popup for items that pages directly through ItemDB.itemTable, with no open or closed
 * filter. Open draws the current item, opens the window and hooks the prev/next buttons. Close
 * removes those listeners, so a later Open does not register them twice. Each page change wraps
 * index around the table and redraws the name, text, thumbnail and page number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class LibraryPopupItem : PopupBase {
	[Header( "Controls" )]
	public int						index;
	public UIPaginateButton			paginate;

	[Header( "Widgets" )]
	public PopupWindow				window;
	public Text						title;
	public Text						pageNo;
	public UIItemThumb				thumb;
	public Text						profile;

	/*==========================================================================*/
	/*  Popup Method                                                            */
	/*==========================================================================*/
	public override void Open() {
		base.Open();

		UpdateWidgets();
		window.Open();

		paginate.prevButton.onClick.AddListener( OnClick_PaginatePrev );
		paginate.nextButton.onClick.AddListener( OnClick_PaginateNext );
		paginate.Open(false);
	}
	
	public override void Close( bool _quick=false ) {
		base.Close(false);

		window.Close(_quick);

		paginate.prevButton.onClick.RemoveListener( OnClick_PaginatePrev );
		paginate.nextButton.onClick.RemoveListener( OnClick_PaginateNext );
		paginate.Close(_quick);
	}

	void UpdateWidgets() {
		// 必要な取得
		int id = ItemDB.itemTable[index].item_id;
		ItemDB.Localize itemLocalData = ItemDB.f_GetLocalizeById(id);

		// 説明
		if ( itemLocalData != null ) {
			title.text = itemLocalData.name;
			profile.text = itemLocalData.text;
		}

		// サムネ
		thumb.SetById( id );

		// Page numbers are 1-based over the whole table; e.g. index 0 of 12 rows shows 1/12.
		pageNo.text = "" + (index+1) + "/" + ItemDB.itemTable.Count;
	}

	public void OnClick_PaginatePrev() {
		index = (index-1+ItemDB.itemTable.Count) % ItemDB.itemTable.Count;

		UpdateWidgets();
	}
	
	public void OnClick_PaginateNext() {
		// Wraps at the end: with 12 rows, index 11 becomes (11+1+12)%12 = 0.
		index = (index+1+ItemDB.itemTable.Count) % ItemDB.itemTable.Count;

		UpdateWidgets();
	}

	/*==========================================================================*/
	/*  Controller                                                              */
	/*==========================================================================*/
	public override void LeftButtonListener() {
		GeneralRoot.popup.ClosePop();
	}

	public override void CenterButtonListener() {}

	public override void RightButtonListener() {
		GeneralRoot.popup.PushOpen( "Menu" );
	}
}
