/*
 * Shows a confirmation dialog before a gacha draw. Open stores the gacha ID and draw count,
 * SetInfo fills the widgets from the scene's gacha info, and then the dialog is shown. The message
 * states the unit price times the draw count. The cost panel shows the player's balance before and
 * after paying, and the currency depends on the gacha's price type: coins, jewels, ticket items or
 * a tutorial ticket.
 */
using UnityEngine;

using Protocol;

public class DialogGachaConfirm : MonoBehaviour
{
	public SceneGacha sceneGacha;
	public DialogBase dialog;

	#region PRIVATE_VARIABLE

	/// <summary>
	/// Set by Open and read by SetInfo, so both values must be assigned before SetInfo runs.
	/// </summary>
	private int gachaID;
	private int gachaCount;

	#endregion

	#region PRIVATE_PROPERTY

	// コイン.
	private string TextCoinFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("gacha", "Confirm_CoinFormat");
		}
	}

	// ジュエル.
	private string TextJewelFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("gacha", "Confirm_JewelFormat");
		}
	}

	// チケット.
	private string TextTicketFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("gacha", "Confirm_TicketFormat");
		}
	}

	#endregion

	#region SERIALIZE

	public WidgetAccessor widgets;

	#endregion

	#region WINDOW_METHOD

	// 開いた.
	public void Open(int _gachaID, int _count)
	{
		this.gachaID = _gachaID;
		this.gachaCount = _count;

		// The widgets are filled before the dialog opens, so it never appears showing the previous
		// gacha's values.
		this.SetInfo();

		this.dialog.Open();
	}

	// 閉じる.
	public void Close()
	{
		this.dialog.Close(false);
	}
	#endregion

	#region PRIVATE_METHOD

	// 情報を反映.
	private void SetInfo()
	{
		GameData.GachaInfo info = this.sceneGacha.GetGachaInfoByGachaID(this.gachaID);
	
		this.widgets.SetText("Title", info.description);
	
		// コストの種類によって分岐.
		switch (info.enumPriceType)
		{
			// コイン.
			case GameData.GachaPriceType.Coin:
				
				// The total cost is the unit price times the draw count; for example, price 300
				// with count 10 puts 3000 in the message.
				this.widgets.SetText("Message", string.Format(this.TextCoinFormat, info.price * this.gachaCount));
				this.widgets.ChangeObjectList("Cost", "Normal");
				this.widgets.ChangeImageList("Cost/Normal/Icon", info.price_type);
				
				this.widgets.SetText("Cost/Normal/CostFrom/Text", string.Format("{0}", PlayerData.player.coin));
				// The after-payment figure is a plain subtraction, so it shows a negative number
				// when the balance is below the cost; nothing here blocks or clamps it.
				this.widgets.SetText("Cost/Normal/CostTo/Text", string.Format("{0}", PlayerData.player.coin - info.price * this.gachaCount));
				break;
			
			// ジュエル.
			case GameData.GachaPriceType.Jewel:

				this.widgets.SetText("Message", string.Format(this.TextJewelFormat, info.price * this.gachaCount));
				this.widgets.ChangeObjectList("Cost", "Normal");
				this.widgets.ChangeImageList("Cost/Normal/Icon", info.price_type);

				this.widgets.SetText("Cost/Normal/CostFrom/Text", string.Format("{0}", PlayerData.player.jewel));
				this.widgets.SetText("Cost/Normal/CostTo/Text", string.Format("{0}", PlayerData.player.jewel - info.price * this.gachaCount));
				break;

			// チケット.
            case GameData.GachaPriceType.Ticket:
                this.widgets.SetText("Message", string.Format(this.TextTicketFormat, info.price * this.gachaCount));
                this.widgets.ChangeObjectList("Cost", "Ticket");
                this.widgets.SetItemThumb("Cost/Ticket/UIItemThumb", info.ticket_id);

                // Ticket costs are paid from the owned count of the item ticket_id rather than
                // from a currency balance.
                int itemCount = PlayerData.f_GetItemCount(info.ticket_id);
                this.widgets.SetText("Cost/Ticket/CostFrom/Text", string.Format("{0}", itemCount));
                this.widgets.SetText("Cost/Ticket/CostTo/Text", string.Format("{0}", itemCount - info.price * this.gachaCount));
                break;

			// チュートリアル.
			case GameData.GachaPriceType.Tutorial:
                // Tutorial draws reuse the ticket text and layout but show a fixed 1 before and 0
                // after instead of reading the inventory.
                this.widgets.SetText("Message", string.Format(this.TextTicketFormat, info.price * this.gachaCount));
                this.widgets.ChangeObjectList("Cost", "Ticket");
                this.widgets.SetItemThumb("Cost/Ticket/UIItemThumb", info.ticket_id);

                this.widgets.SetText("Cost/Ticket/CostFrom/Text", string.Format("{0}", 1));
                this.widgets.SetText("Cost/Ticket/CostTo/Text", string.Format("{0}", 0));
				break;
		}

	}
	#endregion
}
