/*
 * Lets the player choose a gacha ticket they own. On each Open, SetInfo resets the selection to
 * -1, collects owned items that pass a type filter, orders them by item ID, and sizes the scroll
 * view to match. List rows read their entry by index through GetTicketInfo. Choosing a ticket
 * records its ID and closes the popup, and Closed reports that ID through onClosed, or -1 if none
 * was chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;
using System.Linq;

public class PopupGachaTicket : PopupBase
{
	[Header("Widgets")]
	[SerializeField] public PopupWindow window;
	[Header("ListView")]
	[SerializeField] public ItemScrollView scrollView;

	// コールバック
	[System.Serializable] public class CloseTicketSelect : UnityEvent<int> {}
	public CloseTicketSelect onClosed = new CloseTicketSelect();

	// 表示データ
	private PlayerData.ItemInfo[] _ticketInfos = null;
	private int selectTicketID = -1;

	// 情報取得
	public PlayerData.ItemInfo GetTicketInfo(int _index)
	{
		PlayerData.ItemInfo ticket = null;
		// An index at or past the end returns null.
		if(_ticketInfos.Length > _index)
		{
			ticket = _ticketInfos[_index];
		}
		return ticket;
	}

	// ボタンクリック
	public void SelectGachaTicket(int _ticketID)
	{
		selectTicketID = _ticketID;
		GeneralRoot.popup.ClosePop();
	}

	// 開く
	public override void Open()
	{
		base.Open();
		SetInfo();

		window.Open();
	}

	// 閉じる
	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		window.Close(_quick);
	}

	// 閉じたとき
	public override void Closed()
	{
		// Listeners get -1 when the popup closed without a selection.
		onClosed.Invoke(selectTicketID);
	}

	// ボタン左
	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	// 情報更新
	private void SetInfo()
	{
		selectTicketID = -1;

		// リスト表示初期化
		_ticketInfos = PlayerData.dicItem.Values.Where(_i => _i.item_count > 0 && _i.itemDB.type == 2 && _i.consumeDB.type == 3).OrderBy(_i => _i.item_id).ToArray();
 		// Only items with a positive count and the given item and consume type values are listed,
 		// ordered by item_id, and one row is created per ticket.
 		scrollView.CreateElements(_ticketInfos.Length);
	}
}
