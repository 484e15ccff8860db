/*
 * Detail popup for a matoneko library entry, paged with wraparound over the open entries of the
 * matoneko view. Ids in the boss range take their name, profile and model placement from the boss
 * tables; other ids use the matoneko tables. The subtitle comes from the entry's boss value.
 * LoadModel replaces the model and starts WaitLoad, which waits for loading to finish and then
 * starts a walk if the default state name calls for one. DestroyModel stops that coroutine before
 * removing the model, and Close calls it so nothing stays behind.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using Extra.UI;

public class LibraryPopupMatoneko : PopupBase {
	[Header( "Controls" )]
	public int						index;
	public LibraryViewMatoneko		view;

	public UIPaginateButton			paginate;

	/// <summary>
	/// Indexed by each entry's boss value, so that value must be 0 to 3.
	/// </summary>
	private string[]				bossTextKey = { "BossText_None", "BossText_Normal", "BossText_MediumBoss", "BossText_Boss" };

	[Header( "Widgets" )]
	public PopupWindow				window;
	public Text						title;
	public Text						subtitle;
	public Text						pageNo;
	public UIMatoNekoThumb			thumb;
	public Text						profile;
	public Transform				modelParent;
	public CharacterModel			model;


	/// <summary>
	/// Default animation state of the current model, kept so WaitLoad can check it after loading.
	/// </summary>
	private string					defaultStateName = "";

	bool IsMatoMember( int _id ) { return ( 120000000 <= _id && _id <= 120999999 ); }
	bool IsMatoLeader( int _id ) { return ( 122000000 <= _id && _id <= 122999999 ); }
	bool IsMatoBoss( int _id )   { return ( 121000000 <= _id && _id <= 121999999 ); }

	/*==========================================================================*/
	/*  Popup Method                                                            */
	/*==========================================================================*/
	public override void Open() {
		base.Open();

		window.Open();
		UpdateWidgets();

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

		// ボスならボス用を
		if ( 121000000 < id && id < 122000000 ) {
			NekoDB.LocalizeMatoBoss localize = NekoDB.f_GetLocalizeMatoBossById(id);
			if ( localize != null ) {
				title.text = localize.name;
				profile.text = localize.text;
			}
		}
		else {
			NekoDB.LocalizeMatoneko localize = NekoDB.f_GetLocalizeMatonekoById(id);
			if ( localize != null ) {
				title.text = localize.name;
				profile.text = localize.text;
			}
		}

		subtitle.text = LocalizeDB.f_GetLocalize( "library", bossTextKey[view.dataList[index].boss] );
		
		thumb.SetById( id );

		pageNo.text = "" + (view.OpenIndex(index)+1) + "/" + view.dataListOpenCount;

		LoadModel();
	}

	// ロジック
	public void LoadModel() {
		int id = view.dataList[index].id;

		// モデル再生
		DestroyModel();

		// 位置情報の調節
		Vector3 pos = Vector3.zero;
		Vector3 scale = Vector3.one;
		// Placement values are stored in hundredths: detail_x 50 gives x 0.5, and detail_scale 250
		// gives a uniform scale of 2.5.
		if ( IsMatoBoss( id ) ) {
			NekoDB.MatoBoss data = NekoDB.f_GetMatoBossById(id);
			pos.x = 0.01f * (float)data.detail_x;
			pos.y = 0.01f * (float)data.detail_y;
			scale *= 0.01f * (float)data.detail_scale;
			defaultStateName = data.anime;
		}
		else {
			NekoDB.Matoneko data = NekoDB.f_GetMatonekoById(id);
			pos.x = 0.01f * (float)data.detail_x;
			pos.y = 0.01f * (float)data.detail_y;
			scale *= 0.01f * (float)data.detail_scale;
			defaultStateName = data.anime;
		}

		model = CharacterModel.NewByCharaID( id, modelParent, pos, scale, true, defaultStateName );

		// Started by name so DestroyModel can stop it by the same name.
		StartCoroutine( "WaitLoad" );
	}

	public void DestroyModel() {
		if ( model != null ) {
			// Stopped first so the waiting loop never reads model.isLoaded after the field is set
			// to null.
			StopCoroutine( "WaitLoad" );
			Destroy( model.gameObject );
			model = null;
		}
	}

	public void OnClick_PaginatePrev() {
		do {
			// Adding Count before the modulo keeps the result non-negative: Count 4 and index 0
			// give 3. The loop then steps on past closed entries.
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

	IEnumerator WaitLoad() {
		// Polls at the end of each frame until the model reports it has loaded, and sets the
		// animator parameter only after that.
		if ( model != null ) {
			while ( !model.isLoaded ) yield return new WaitForEndOfFrame();

			// 歩行アニメなら、歩いておく
			if ( defaultStateName.Contains("walk") ) {
				// The match is a case-sensitive substring test on the default state name.
				model.SetAnimatorParam( "walk", ( 1 ) );
			}
		}

		yield break;
	}
}
