/*
 * Detail popup for a tamaneko library entry that pages over the open entries of the tamaneko view
 * without wrapping. Each redraw sets the title, thumbnail and page number, and disables prev on
 * the first open entry and next on the last. Open and Close add and remove the button listeners as
 * a pair.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class LibraryPopupTamaneko : PopupBase {
	[Header( "Controls" )]
	public int						index;
	public LibraryViewTamaneko		view;
	public UIPaginateButton			paginate;

	[Header( "Widgets" )]
	public PopupWindow				window;
	public Text						title;
	public Text						pageNo;
	public UITamaNekoThumb			thumb;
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
		// リソース
		int id = view.dataList[index].id;

		CharacterDB.Localize localize = CharacterDB.f_GetLocalizeById(id);
		// Only the title is localized here; with no entry it keeps its old text.
		if ( localize != null ) {
			title.text = "" + localize.name;
		}
		
		thumb.SetById( id );

		pageNo.text = "" + (view.OpenIndex(index)+1) + "/" + view.dataListOpenCount;

		// The buttons are disabled at the open ends; e.g. with open flags F,T,T,F, prev turns off
		// at index 1 and next at index 2.
		paginate.prevButton.interactable = ( index != view.openFirstIndex );
		paginate.nextButton.interactable = ( index != view.openLastIndex );
	}

	public void OnClick_PaginatePrev() {
		// With index above openFirstIndex, the backward scan stops on that first open entry at the
		// latest; at the first entry the click does nothing.
		if ( index> view.openFirstIndex ) {
			do {
				index--;
			}while( !view.dataList[index].open ); 
			UpdateWidgets();
		}
	}
	
	public void OnClick_PaginateNext() {
		// Likewise, the forward scan stops on openLastIndex at the latest; at the last entry the
		// click does nothing.
		if ( index < view.openLastIndex ) {
			do {
				index++;
			}while( !view.dataList[index].open );
		
			UpdateWidgets();
		}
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
