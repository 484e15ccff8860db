/*
 * Detail popup for one entry of the actor library view, paged through that view's list. Open draws
 * the entry, opens the window and hooks the prev/next buttons; Close unhooks them, so a later Open
 * does not register them twice and fire each click twice. Paging moves index around the list with
 * wraparound and skips closed entries, then redraws the title, profile, thumbnail, character
 * object and page number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class LibraryPopupActor : PopupBase {
	[Header( "Controls" )]
	public int						index;
	public LibraryViewActor			view;
	public UIPaginateButton			paginate;

	[Header( "Widgets" )]
	public PopupWindow				window;
	public Text						title;
	public Text						pageNo;
	public UIActorThumb				thumb;
	public Text						profile;

	public GameObjectList			character;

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
		NekoDB.LocalizeActor	actorLocalData = NekoDB.f_GetLocalizeActorById(id);

		// When the id has no localization, the name and profile keep their previous text.
		if ( actorLocalData != null ) {
			// 説明
			title.text = actorLocalData.name;
			profile.text = actorLocalData.text;
		}

		thumb.SetById( id );
		character.Change( "" + id );

		// ページ番号
		pageNo.text = "" + (view.OpenIndex(index)+1) + "/" + view.dataListOpenCount;
	}

	public void OnClick_PaginatePrev() {
		do {
			// Adding Count before the modulo keeps the value non-negative: Count 5 and index 0
			// give 4. The loop repeats until it lands on an open entry.
			index = (index-1+view.dataList.Count) % view.dataList.Count;
		}while( !view.dataList[index].open );

		UpdateWidgets();
	}
	
	public void OnClick_PaginateNext() {
		do {
			index = (index+1+view.dataList.Count) % view.dataList.Count;
		}while( !view.dataList[index].open );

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
