/// <summary>
/// Codes of the normal shop's order rows (item_type, order_type and buy_type of
/// GameData.NormalShopOrderData), the values the medal row and the buy dialogs compare as
/// literals.
/// </summary>
public class NormalShopOrderListDB
{
	// 商品の種類
	public enum ItemType
	{
		Tamaneko	= 11,	// キャラクター
		Oyatsu		= 21,
		Item		= 22,
		Ticket		= 23,
	}

	// 販売の種類
	public enum OrderType
	{
		Free		= 102,
		TimeSale	= 103,
		Limited		= 104,
	}

	// 支払いの種類
	public enum BuyType
	{
		Coin		= 1,	// 小判
		Jewel		= 2,	// ダイヤ
	}
}
