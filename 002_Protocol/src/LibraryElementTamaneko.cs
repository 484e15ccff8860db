/*
 * A tamaneko library cell: refresh shows the thumbnail and enables the button only for open
 * entries, and a click opens character info paged over the open entries alone.
 */
using UnityEngine;
using System.Collections.Generic;
using Extra.UI;

public class LibraryElementTamaneko : MonoBehaviour {
	public LibraryViewTamaneko		view;
	public LibraryPopupTamaneko		popup;

	public int						index;

	[Header( "Widgets" )]
	public ButtonEx					button;
	public UITamaNekoThumb			thumb;

	// Use this for initialization
	void Start () {
	}

	public void OnRefresh( LayoutElementEco _item ) {
		index = _item.index;

		if ( view.dataList[index].open ) {
			thumb.SetById( view.dataList[index].id );
			button.interactable = true;
		}
		else {
			thumb.SetById( UITamaNekoThumb.InvalidId );
			button.interactable = false;
		}
	}

	public void OnClick( LayoutElementEco _item ) {
		// Collects the open ids in list order, so closed entries are left out of the info pages.
		List<int> openList = new List<int>();
		foreach ( LibraryViewTamaneko.Data data in view.dataList ) {
			if ( data.open )		openList.Add(data.id);
		}

		// Maps the clicked list index to its position among the open ids; e.g. open flags T,F,T
		// and a click on index 2 give two open ids and index 1.
		int index = 0;
		for ( int i=0; i<openList.Count; i++ ) {
			if ( openList[i] == view.dataList[_item.index].id ) {
				index = i;
				break;
			}
		}

		PopupCharaInfo.OpenLibraryInfo( openList, index );
	}
}
