/*
 * Draws one ticket in the selection list and passes the player's pick back to it. OnRefreshItem
 * fetches the ticket for its index from the popup, remembers the item ID, and shows its thumbnail,
 * name and count. Clicking hands that ID to SelectGachaTicket, which closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class RefreshElementTicket : MonoBehaviour
{
	[SerializeField] public PopupGachaTicket popupGachaTicket;
	[SerializeField] public WidgetAccessor widgets;

	// データ
	private int ticketID;

	// 初期化
	private void Awake()
	{
		// When no accessor is assigned in the inspector, the one on this object is used.
		if(widgets == null)
		{
			widgets = transform.GetComponent<WidgetAccessor>();
		}
	}

	// リスト表示
	public void OnRefreshItem(LayoutElementEco _element)
	{
		var _data = popupGachaTicket.GetTicketInfo(_element.index);
		ticketID = _data.item_id;
		widgets.SetItemThumb("UIItemThumb", _data.item_id);
		widgets.SetText("Name", _data.name);
		widgets.SetText("Count/Text", string.Format("×{0}", _data.item_count));
	}

	// ボタンクリック
	public void OnClick()
	{
		popupGachaTicket.SelectGachaTicket(ticketID);
	}
}
