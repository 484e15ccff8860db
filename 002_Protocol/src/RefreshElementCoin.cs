/*
 * Fills one cell of the coin product list. The cell index is mapped to a product ID through the
 * payment coin popup. The product's data then sets the title layout, bonus message, price and its
 * color, sale end time and campaign badge. The ID is kept so that a click opens the exchange for
 * that product.
 */
using UnityEngine;
using System;

public class RefreshElementCoin : MonoBehaviour
{
	#region inspector
	
	public WidgetAccessor widgets;
	
	#endregion
	
	#region field
	
	private int productID;
	private GameData.CoinProduct coinInfo;
	
	/// <summary>
	/// Each format is looked up from the payment localization table on every access, not cached.
	/// </summary>
	private string TextTitleBaseFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Coin_ElementTitleBaseFormat");
		}
	}
	
	private string TextTitleFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Coin_ElementTitleFormat");
		}
	}
	
	private string TextMessageFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Coin_ElementMessageFormat");
		}
	}
	
	private string TextPriceFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Coin_ElementPriceFormat");
		}
	}
	
	private string TextLimitFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Coin_ElementLimitFormat");
		}
	}
	
	#endregion
	
	#region MonoBehaviour
	
	private void Awake()
	{
		// Falls back to the accessor on this object when none is assigned in the inspector.
		if(this.widgets == null)
			this.widgets = this.transform.GetComponent<WidgetAccessor>();
	}
	
	#endregion
	
	#region custom method

	public void OnRefreshItem(Extra.UI.LayoutElementEco _element)
	{
		int productID = GeneralRoot.payment.popupCoin.GetCoinProductID(_element.index);

		this.productID = productID;
		
		this.coinInfo = GameData.GetCoinProductInfo(productID);
		
		// shop_type 1 selects the normal layout. Any other value selects the campaign layout,
		// which also shows regular_count as the base title.
		bool normal = this.coinInfo.shop_type == 1;
		
		this.widgets.ChangeObjectList("Title", (normal ? "Normal" : "Campaign"));
		
		if(normal)
		{
			this.widgets.SetText("Title/Normal/Title", string.Format(this.TextTitleFormat, this.coinInfo.exchange_count));
			this.widgets.SetText("Message", (coinInfo.bonus_count > 0 ? string.Format(this.TextMessageFormat, coinInfo.bonus_count) : string.Empty));
		}
		else
		{
			this.widgets.SetText("Title/Campaign/TitleBase", string.Format(this.TextTitleBaseFormat, this.coinInfo.regular_count));
			this.widgets.SetText("Title/Campaign/Title", string.Format(this.TextTitleFormat, this.coinInfo.exchange_count));
			
			this.widgets.SetText("Message", string.Empty);
		}
		
		this.widgets.SetText("Price/Normal/Price", string.Format(this.TextPriceFormat, coinInfo.jewel_count));
		// Blue when the player holds at least the cost (for example, 100 jewels against a cost of
		// 100); red otherwise.
		this.widgets.SetTextColor("Price/Normal/Price", (coinInfo.jewel_count <= PlayerData.player.jewel ? widgets.BlueColor : widgets.RedColor));
		
		this.widgets.SetActive("Limit", (this.coinInfo.end_time > 0));
		
		if(this.coinInfo.end_time > 0)
		{
			DateTime endTime = PlayerData.f_ConvertDateTime(this.coinInfo.end_time);
			
			this.widgets.SetText("Limit", endTime.ToString(this.TextLimitFormat));
		}
		
		// A sale end time takes priority, so a time-limited product gets TimeSale even when
		// shop_type is 2.
		if(this.coinInfo.end_time > 0)
		{
			this.widgets.ChangeObjectList("Campaign", "TimeSale");
		}
		else if(this.coinInfo.shop_type == 2)
		{
			this.widgets.ChangeObjectList("Campaign", "Sale");
		}
		else
		{
			this.widgets.ChangeObjectList("Campaign", "None");
		}
	}

	public void OnClickProduct()
	{
		GeneralRoot.payment.OpenCoinExchange(this.productID);
	}
	
	#endregion
}
