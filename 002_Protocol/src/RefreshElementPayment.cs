/*
 * Fills one jewel-store cell for a payment product ID. It picks the thumbnail, campaign badge,
 * title and price layouts, a message, the sale limit and whether the product can be bought. The
 * monthly inspector flag marks the monthly-ticket cell, which shows remaining days and total
 * ticket rewards instead of the inactive mask. OnClickProduct opens the purchase for the last ID
 * refreshed, and OnClickTicektHelp forwards to the owning payment popup.
 */
using UnityEngine;

public class RefreshElementPayment : MonoBehaviour
{
	#region inspector

	/// <summary>
	/// Owner popup, used only to forward the ticket help click.
	/// </summary>
	public PopupPaymentList popupPayment;
	public WidgetAccessor widgets;
	/// <summary>
	/// Set on the monthly-ticket cell. It is independent of the product's own type, which drives
	/// the message and the activity check.
	/// </summary>
	public bool monthly;

	#endregion

	#region field

	private string productID;
	private PaymentManager.ProductInfo productInfo;

	private string TextCountFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementCountFormat");
		}
	}

	private string TextPriceFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementPriceFormat");
		}
	}

	private string TextBonusFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementBonusFormat");
		}
	}

	private string TextFirstBonus
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementFirstBonus");
		}
	}

	private string TextLimitFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementLimitFormat");
		}
	}

	private string TextTicketFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementTicketFormat");
		}
	}

	private string TextTicketDescriptionFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementTicketDescriptionFormat");
		}
	}

	private string TextTicketContinueFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementTicketContinueFormat");
		}
	}

	private string TextTicketContinueRemainFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementTicketContinueRemainFormat");
		}
	}

	private string TextTicketContinueDescriptionFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementTicketContinueDescriptionFormat");
		}
	}

	private string TextTicketMaskTitleFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementTicketMaskTitleFormat");
		}
	}

	private string TextTicketMaskMessageFormat
	{
		get
		{
			return LocalizeDB.f_GetLocalize("payment", "Jewel_ElementTicketMaskMessageFormat");
		}
	}
	#endregion

	#region MonoBehaviour

	private void Awake()
	{
		if(this.widgets == null)
			this.widgets = this.transform.GetComponent<WidgetAccessor>();
	}
	#endregion

	#region custom method

	public void OnRefreshItem(string _productID)
	{
		this.productID = _productID;
		this.productInfo = GameData.GetPaymentProductInfo(this.productID);
		// Monthly products get one fixed thumbnail item ID; every other type gets the other ID.
		this.widgets.SetItemThumb("Icon/UIItemThumb", this.productInfo.serverProduct.enumProductType != GameData.PaymentProductType.Monthly ? 294000001 : 295000001);

		string campaign = "None";
		
		// Badge priority: any end time gives TimeSale, then the Campaign type gives Sale, then a
		// first-purchase bonus gives First, otherwise None.
		if(this.productInfo.serverProduct.end_time > 0)
		{
			campaign = "TimeSale";
		}
		else if(this.productInfo.serverProduct.enumProductType == GameData.PaymentProductType.Campaign)
		{
			campaign = "Sale";
		}
		else if(this.productInfo.serverProduct.first_bonus_jewel_count > 0)
		{
			campaign = "First";
		}
		
		this.widgets.ChangeObjectList("Campaign", campaign);
		
		// The campaign title is used only when a regular count is set and is below the count
		// granted now, for example regular 100 against jewel 120.
		bool campaignTitle = (this.productInfo.serverProduct.regular_jewel_count > 0 && this.productInfo.serverProduct.regular_jewel_count < this.productInfo.jewel);

		this.widgets.ChangeObjectList("Title", (campaignTitle ? "Campaign" : "Normal"));
		
		if(campaignTitle)
		{
			this.widgets.SetText("Title/Campaign/TitleBase", string.Format(this.TextCountFormat, this.productInfo.serverProduct.regular_jewel_count));
			this.widgets.SetText("Title/Campaign/Title", this.productInfo.description);
		}
		else
		{
			this.widgets.SetText("Title/Normal/Title", this.productInfo.description);
		}
		
		// The campaign price is used only when a regular price is set and is above the current
		// price, for example 600 against 480. The base line shows regular_price itself; the
		// current line shows priceDisplay.
		bool campaignPrice = (this.productInfo.serverProduct.regular_price > 0 && this.productInfo.serverProduct.regular_price > this.productInfo.price);
		
		this.widgets.ChangeObjectList("Price", ( campaignPrice ? "Campaign" : "Normal"));
		
		if(campaignPrice)
		{
			this.widgets.SetText( "Price/Campaign/PriceBase", string.Format(this.TextPriceFormat, this.productInfo.serverProduct.regular_price));
			this.widgets.SetText("Price/Campaign/Price", string.Format(this.TextPriceFormat, this.productInfo.priceDisplay));
		}
		else
		{
			this.widgets.SetText("Price/Normal/Price", string.Format(this.TextPriceFormat, this.productInfo.priceDisplay));
		}
		
		bool activeProduct = true;
		string message = string.Empty;

		// Normal products prefer the first-purchase text over the bonus count. Types other than
		// Normal and Monthly get no message.
		if(this.productInfo.serverProduct.enumProductType == GameData.PaymentProductType.Normal)
		{
			if(this.productInfo.serverProduct.first_bonus_jewel_count > 0)
			{
				message = this.TextFirstBonus;
			}
			else if(this.productInfo.jewelBonus > 0)
			{
				message = string.Format(this.TextBonusFormat, this.productInfo.jewelBonus);
			}
		}
		else if(this.productInfo.serverProduct.enumProductType == GameData.PaymentProductType.Monthly)
		{
			// A monthly ticket with more days left than repurchase allows is inactive, for example
			// 20 remaining with a limit of 10. With 5 remaining and a continue bonus, the continue
			// text is shown instead.
			if(this.productInfo.serverProduct.remain_days > this.productInfo.serverProduct.purchasable_remain_days)
			{
				activeProduct = false;
			}
			else if(this.productInfo.serverProduct.remain_days > 0 && this.productInfo.serverProduct.continue_bonus_count > 0)
			{
				message = string.Format(this.TextTicketContinueFormat, this.productInfo.serverProduct.period);
			}
			else
			{
				message = string.Format(this.TextTicketFormat, this.productInfo.serverProduct.period);
			}
		}

		this.widgets.SetText("Message", message);

		// Empty unless an end time is set, so a limit from an earlier refresh of this cell is
		// cleared.
		string limit = string.Empty;

		if(this.productInfo.serverProduct.end_time > 0)
		{
			limit = PlayerData.f_ConvertDateTime(this.productInfo.serverProduct.end_time).ToString(this.TextLimitFormat);
		}

		this.widgets.SetText("Limit", limit);

		this.widgets.SetButton(string.Empty, activeProduct);
		// Inactive non-monthly cells switch to the MaskInactive object set; monthly cells keep
		// None even when inactive.
		this.widgets.ChangeObjectList(string.Empty, (activeProduct || this.monthly) ? "None" : "MaskInactive");

		// An inactive product hides its title and limit and shows the mask text instead.
		this.widgets.SetActive("Title", activeProduct);
		this.widgets.SetActive("Limit", activeProduct);
		
		this.widgets.SetActive("MaskOnText", !activeProduct);

		if(this.monthly)
		{
			if(this.productInfo.serverProduct.remain_days > 0)
			{
				this.widgets.SetText("RemainDays", string.Format(this.TextTicketContinueRemainFormat, this.productInfo.serverProduct.remain_days));
				// Total continue reward is (period + remain_days - 1) * continue_bonus_count, for
				// example (30 + 5 - 1) * 10 = 340.
				this.widgets.SetText("Description", string.Format(this.TextTicketContinueDescriptionFormat, this.productInfo.serverProduct.continue_bonus_count, ((this.productInfo.serverProduct.period + this.productInfo.serverProduct.remain_days - 1) * this.productInfo.serverProduct.continue_bonus_count)));
			}
			else
			{
				this.widgets.SetText("RemainDays", string.Empty);
				// Without remaining days, the total is period * free_jewel_count, for example 30 *
				// 50 = 1500.
				this.widgets.SetText("Description", string.Format(this.TextTicketDescriptionFormat, (this.productInfo.serverProduct.period * this.productInfo.serverProduct.free_jewel_count)));
			}
		}
		else
		{
			if(!activeProduct)
			{
				// The mask texts show the ticket's free_jewel_count and the remaining versus
				// purchasable days.
				this.widgets.SetText("MaskOnText/Title", string.Format(this.TextTicketMaskTitleFormat, this.productInfo.serverProduct.free_jewel_count));
				this.widgets.SetText("MaskOnText/Message", string.Format(this.TextTicketMaskMessageFormat, this.productInfo.serverProduct.remain_days, this.productInfo.serverProduct.purchasable_remain_days));
			}
		}
	}

	public void OnClickProduct()
	{
		GeneralRoot.payment.OpenPaymentPurchase(this.productID);
	}

	public void OnClickTicektHelp()
	{
		this.popupPayment.OnClickTicket();
	}

	#endregion
}
