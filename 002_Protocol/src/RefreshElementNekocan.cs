/*
 * Fills one cell of the nekocan product list in the same way as the coin cell. The index is mapped
 * to a product ID through the payment popup's pupupNekocan. The product data then sets the title,
 * bonus message, price, affordability color, limit and campaign badge, and the ID is kept for the
 * click handler.
 */
using UnityEngine;
using System;

public class RefreshElementNekocan : MonoBehaviour
{
	#region inspector
	
	public WidgetAccessor widgets;
	
	#endregion
	
	#region field
	
	private int productID;
	private GameData.NekocanProduct nekocanInfo;
	
	/// <summary>
	/// Reads the Nekocan_ keys of the payment localization table anew on each access.
	/// </summary>
	private string TextTitleBaseFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Nekocan_ElementTitleBaseFormat");
		}
	}
	
	private string TextTitleFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Nekocan_ElementTitleFormat");
		}
	}
	
	private string TextMessageFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Nekocan_ElementMessageFormat");
		}
	}
	
	private string TextPriceFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Nekocan_ElementPriceFormat");
		}
	}
	
	private string TextLimitFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Nekocan_ElementLimitFormat");
		}
	}
	
	#endregion
	
	#region MonoBehaviour
	
	private void Awake()
	{
		// Uses the WidgetAccessor on this object if the inspector field was left empty.
		if(this.widgets == null)
			this.widgets = this.transform.GetComponent<WidgetAccessor>();
	}
	
	#endregion
	
	#region custom method
	
	public void OnRefreshItem(Extra.UI.LayoutElementEco _element)
	{
		int productID = GeneralRoot.payment.pupupNekocan.GetNekocanProductID(_element.index);
		
		this.productID = productID;
		
		this.nekocanInfo = GameData.GetNekocanProductInfo(productID);
		
		bool normal = this.nekocanInfo.shop_type == 1;
		
		this.widgets.ChangeObjectList("Title", (normal ? "Normal" : "Campaign"));
		
		if(normal)
		{
			this.widgets.SetText("Title/Normal/Title", string.Format(this.TextTitleFormat, this.nekocanInfo.exchange_count));
			// Bonus text appears only for a positive bonus_count; zero clears the message.
			this.widgets.SetText("Message", (this.nekocanInfo.bonus_count > 0 ? string.Format(this.TextMessageFormat, this.nekocanInfo.bonus_count) : string.Empty));
		}
		else
		{
			// Campaign products show regular_count as a base title beside exchange_count.
			this.widgets.SetText("Title/Campaign/TitleBase", string.Format(this.TextTitleBaseFormat, this.nekocanInfo.regular_count));
			this.widgets.SetText("Title/Campaign/Title", string.Format(this.TextTitleFormat, this.nekocanInfo.exchange_count));
			
			this.widgets.SetText("Message", string.Empty);
		}
		
		this.widgets.SetText("Price/Normal/Price", string.Format(this.TextPriceFormat, this.nekocanInfo.jewel_count));
		// Blue when the player's jewels cover jewel_count, otherwise red.
		this.widgets.SetTextColor("Price/Normal/Price", (this.nekocanInfo.jewel_count <= PlayerData.player.jewel ? widgets.BlueColor : widgets.RedColor));
		
		// An end_time of 0 means no limit: the Limit widget is hidden and its text is not updated.
		this.widgets.SetActive("Limit", (this.nekocanInfo.end_time > 0));
		
		if(this.nekocanInfo.end_time > 0)
		{
			DateTime endTime = PlayerData.f_ConvertDateTime(this.nekocanInfo.end_time);
			
			this.widgets.SetText("Limit", endTime.ToString(this.TextLimitFormat));
		}
		
		// Badge order: any end time gives TimeSale, otherwise shop_type 2 gives Sale, otherwise
		// None.
		if(this.nekocanInfo.end_time > 0)
		{
			this.widgets.ChangeObjectList("Campaign", "TimeSale");
		}
		else if(this.nekocanInfo.shop_type == 2)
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
		GeneralRoot.payment.OpenNekocanExchange(this.productID);
	}
	
	#endregion
}
