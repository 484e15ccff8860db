/*
 * A matoneko library cell that shows its list entry and opens the detail popup when clicked.
 */
using UnityEngine;
using Extra.UI;

public class LibraryElementMatoneko : MonoBehaviour {
	public LibraryViewMatoneko		view;
	public LibraryPopupMatoneko		popup;

	public int						index;

	[Header( "Widgets" )]
	public ButtonEx					button;
	public UIMatoNekoThumb			thumb;

	// Use this for initialization
	void Start () {
	}

	public void OnRefresh( LayoutElementEco _item ) {
		index = _item.index;

		// Closed entries show the invalid thumbnail with a disabled button.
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
		// The position is stored before the push so the popup already has it when it opens.
		popup.index = _item.index;
		GeneralRoot.popup.PushOpen( "LibraryMatoneko" );
	}
}
