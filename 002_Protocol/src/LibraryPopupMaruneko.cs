/*
 * Detail popup for a maruneko library entry, paged over the open entries of the maruneko view in
 * its current sort order. Each redraw fills in the localized name, profile and race, a rarity
 * subtitle, the thumbnail, the player's owned count and the page number, then rebuilds the 3D
 * model. Open and Close add and remove the pagination listeners as a pair, and Close also destroys
 * the model so it does not outlive the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class LibraryPopupMaruneko : PopupBase {
	[Header( "Controls" )]
	public int						index;
	public LibraryViewMaruneko		view;

	public UIPaginateButton			paginate;

	[Header( "Widgets" )]
	public PopupWindow				window;
	public Text						title;
	public Text						subtitle;
	public Text						pageNo;
	public UIMaruNekoThumb			thumb;
	public Text						profile;
	public Text						race;
	public Text						count;
	public Transform				modelParent;
	public CharacterModel			model;

	/// <summary>
	/// Indexed by each entry's rare value, so rare must be 0, 1 or 2.
	/// </summary>
	private string[]				rareTextKey = { "MarunekoText_None", "MarunekoText_Normal", "MarunekoText_Rare" };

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

		DestroyModel();
	}

	void UpdateWidgets() {
		// リソース
		int id = view.dataList[index].id;

		NekoDB.LocalizeMaruneko localize = NekoDB.f_GetLocalizeMarunekoById(id);
		// A missing localization leaves the previous page's name, profile and race showing.
		if ( localize != null ) {
			title.text = localize.name;
			profile.text = localize.text;
			race.text = localize.race;
		}

		// The subtitle joins a fixed rarity prefix with the text for this entry's rarity; both
		// keys are looked up in the library table.
		subtitle.text = LocalizeDB.f_GetLocalize( "library", "MarunekoRareTitle" ) + LocalizeDB.f_GetLocalize( "library", rareTextKey[view.dataList[index].rare] );
		
		thumb.SetById( id );

		PlayerData.LibraryMarunekoInfo libInfo = PlayerData.f_GetLibraryMarunekoInfo( id );
		// With no library record for the id, a dash is shown instead of a count.
		if ( libInfo == null ) {
			count.text = "-";
		} else {
			count.text = "" + libInfo.maruneko_count;
		}

		pageNo.text = "" + (view.OpenIndex(index)+1) + "/" + view.dataListOpenCount;

		LoadModel();
	}

	public void LoadModel() {
		int id = view.dataList[index].id;

		// モデル再生
		DestroyModel();
		// The old model is destroyed first, so only one model exists under modelParent; each new
		// one sits at the parent's origin at 3.5 times scale.
		model = CharacterModel.NewByCharaID( id, modelParent, Vector3.zero, Vector3.one * 3.5f, true );
	}
	public void DestroyModel() {
		if ( model != null ) {
			// Clearing the field after Destroy lets later calls skip a model that is already
			// destroyed.
			Destroy( model.gameObject );
			model = null;
		}
	}

	public void OnClick_PaginatePrev() {
		do {
			// Steps back with the same wraparound as next and skips closed entries; because index
			// follows the view's current sort, paging follows that sort too.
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
