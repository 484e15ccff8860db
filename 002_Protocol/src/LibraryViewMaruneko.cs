/*
 * Builds the maruneko library list from NekoDB.marunekoTable joined with the player's library
 * records, and shows it in a scroll view sorted by a mode that the sort button cycles through. An
 * entry is open once the player owns at least one; its first-get time, rarity and count feed the
 * sort orders. Create builds and sorts the list; Refresh re-sorts it, redraws the elements and
 * updates the summary and sort label.
 */
using UnityEngine;
using System.Collections.Generic;
using Extra.UI;

public class LibraryViewMaruneko : MonoBehaviour {
	public enum SortBy {
		Id,
		Time,
		Rare,
		More,
		Less,
	}
	/// <summary>
	/// Must equal the number of SortBy values, since OnClick_Sort wraps with it.
	/// </summary>
	public const int SortByLength = 5;

	[Header( "Widgets" )]
	public ItemScrollView			scrollView;
	public UnityEngine.UI.Text		summary;
	public ButtonEx					sortButton;

	public int						dataListOpenCount;


	SortBy							sortBy		= SortBy.Id;

	public class Data {
		public int					id;
		public bool					open;
		public long					time;
		public int					rare;
		public int					count;
	}

	[Header( "Params" )]
	public List<Data>				dataList = new List<Data>();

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

	public int OpenIndex( int _index ) {
		int openIndex = 0;
		for ( int i=0; i<_index; i++ ) {
			if ( dataList[i].open )		openIndex++;
		}

		return openIndex;
	}
	
	/// <summary>
	/// Kept in SortBy order, because RefreshWidgets indexes it with (int)sortBy.
	/// </summary>
	string[]						sortByTextKey = { "maruneko-sort-id", "maruneko-sort-newness", "maruneko-sort-rare", "maruneko-sort-more", "maruneko-sort-less" };

	void Start () {
		Refresh();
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
		SortDataList();
		scrollView.RefreshElements();
		RefreshWidgets();
	}

	/*==========================================================================*/
	/*  Inner Method                                                            */
	/*==========================================================================*/
	void CreateDataList() {
		dataList.Clear();
		dataListOpenCount = 0;

		foreach ( NekoDB.Maruneko data in NekoDB.marunekoTable ) {
			// まだ取得してなかったら非表示
			PlayerData.LibraryMarunekoInfo libInfo = PlayerData.f_GetLibraryMarunekoInfo(data.maruneko_id);
			Data work = new Data();
			work.id = data.maruneko_id;
			// No record or a zero count keeps the entry closed; entries without a record get time
			// 0 and count 0.
			work.open = libInfo != null && 0 < libInfo.maruneko_count;
			work.time = libInfo != null ? libInfo.first_get_time : 0;
			work.rare = data.rare;
			work.count = libInfo != null ? libInfo.maruneko_count : 0;
			dataList.Add( work );
			if ( work.open )		dataListOpenCount++;
		}
	
		// ソートをかける
		SortDataList();
	}

	void SortDataList() {
		switch( sortBy ) {
			case SortBy.Id:
				dataList.Sort((a, b) => (a.id - b.id));
				break;

			case SortBy.Time:
				// Newest first. The long times are mapped to 1 or -1 rather than subtracted,
				// because a long difference does not fit the int result. Equal times fall back to
				// ascending id.
				dataList.Sort((a, b) => (a.time != b.time ? (b.time - a.time > 0L ? 1 : -1) : (a.id - b.id) ));
				break;

			case SortBy.Rare:
				// Highest rarity first, with ties broken by ascending id.
				dataList.Sort((a, b) => (a.rare != b.rare ? (b.rare - a.rare) : (a.id - b.id) ));
				break;

			case SortBy.More:
				// More and Less order by count in opposite directions, with ties broken by
				// ascending id.
				dataList.Sort((a, b) => (a.count != b.count ? (b.count - a.count) : (a.id - b.id) ));
				break;

			case SortBy.Less:
				dataList.Sort((a, b) => (a.count != b.count ? (a.count - b.count) : (a.id - b.id) ));
				break;
		}
	}

	void RefreshWidgets() {
		int nowCount = dataListOpenCount;
		int maxCount = dataList.Count;

		summary.text = string.Format( LocalizeDB.f_GetLocalize( "library", "RegistCount"), nowCount, maxCount );
		sortButton.text.text = LocalizeDB.f_GetLocalize( "general", sortByTextKey[(int)sortBy] );
	}

	// ロジック
	public void AllOpen() {
	}

	public void OnClick_Sort() {
		// Cycles Id, Time, Rare, More, Less and back to Id, then re-sorts; e.g. Less (4) plus 1
		// wraps to 0.
		sortBy = (SortBy)( ((int)sortBy+1) % SortByLength );

		Refresh();
	}
}
