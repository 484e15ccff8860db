/*
 * Builds the actor library list from NekoDB.actorTable, marking every entry open, and shows it in
 * a scroll view with a registered-count summary. The popup reads dataList, dataListOpenCount and
 * the helpers that map list positions to positions among open entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Extra.UI;

public class LibraryViewActor : MonoBehaviour {

	[Header( "Widgets" )]
	public ItemScrollView			scrollView;
	public UnityEngine.UI.Text		summary;

	/// <summary>
	/// Number of open entries, set while the list is built; the summary and the popup's page
	/// numbers show it.
	/// </summary>
	public int						dataListOpenCount;

	public class Data {
		public int					id;
		public bool					open;
	}

	[Header( "Params" )]
	public List<Data>				dataList = new List<Data>();

	/// <summary>
	/// Index of the first open entry, or 0 when no entry is open or the list is empty.
	/// </summary>
	public int openFirstIndex {
		get {
			for ( int i=0; i<dataList.Count; i++ ) {
				if ( dataList[i].open )		return i;
			}

			return 0;
		}
	}
	
	public int openLastIndex {
		get {
			for ( int i=dataList.Count-1; i>=0; i-- ) {
				if ( dataList[i].open )		return i;
			}

			return 0;
		}
	}

	/// <summary>
	/// Counts the open entries before _index, giving a 0-based rank among open entries; e.g. flags
	/// T,F,T and _index 2 give 1.
	/// </summary>
	public int OpenIndex( int _index ) {
		int openIndex = 0;
		for ( int i=0; i<_index; i++ ) {
			if ( dataList[i].open )		openIndex++;
		}

		return openIndex;
	}

	void Start () {
	}

	void Update () {
	}

	/*==========================================================================*/
	/*  Interface                                                               */
	/*==========================================================================*/
	public void Create() {
		CreateDataList();
		scrollView.CreateElements( dataList.Count );
		RefreshWidgets();
	}
	
	public void Refresh() {
		scrollView.RefreshElements();
		RefreshWidgets();
	}

	/*==========================================================================*/
	/*  Inner Method                                                            */
	/*==========================================================================*/
	void CreateDataList() {
		// Both are cleared first so the count stays in step with the rebuilt list when Create runs
		// again.
		dataList.Clear();
		dataListOpenCount = 0;

		foreach ( NekoDB.Actor data in NekoDB.actorTable ) {
			Data work = new Data();
			work.id = data.actor_id;
			work.open = true;
			dataList.Add( work );
			if ( work.open )		dataListOpenCount++;
		}
	}

	void RefreshWidgets() {
		int nowCount = dataListOpenCount;
		int maxCount = dataList.Count;

		summary.text = string.Format( LocalizeDB.f_GetLocalize( "library", "RegistCount"), nowCount, maxCount );
	}


	// ロジック
	public void OnPressHold_AllOpen() {
		foreach ( Data data in dataList ) {
			data.open = true;
		}

		Refresh();
	}
	
	public void OnClick_PopupItem() {
		GeneralRoot.popup.PushOpen( "LibraryItem" );
	}
}
