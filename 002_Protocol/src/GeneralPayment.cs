/*
 * Runs the shop flow: opening the jewel product list behind a once-a-month age check, buying
 * jewels, and exchanging jewels for nekocan (heart) or coin. Each purchase or exchange takes two
 * calls: an Open method checks list expiry, the cap and the jewel balance, stores the product id
 * and opens a confirm dialog. The matching Send method, given the same id, then starts the store
 * purchase or sends a network request. If the product list has expired at either step, a refresh
 * message is shown and the list popup reloads instead. Results arrive through
 * CallbackPurchaseResult or the network callbacks registered in Start, which show a message and
 * close the backdrop.
 */
using System;
using UnityEngine;
using System.Collections;
using Extra.UI;
using System.Collections.Generic;

public class GeneralPayment : GeneralScene
{
	[Header("Popups")]
	public PopupPaymentList		popupPayment;
	public PopupVipList			popupVipList;
	public PopupNekocanList		pupupNekocan;
	public PopupCoinList		popupCoin;
	[Header("Dialogs")]
	public DialogBackdrop		backdrop;
	public DialogPaymentPurchase dialogPayment;
	public DialogVipUp			dialogVip;
	public DialogNekocanExchange dialogNekocan;
	public DialogCoinExchange	dialogCoin;
	public DialogMessage		dialogTicket;
	public DialogMessage		dialogMessageOK;
	public DialogMessage		dialogMessageYesNo;

	/// <summary>
	/// Set by OnApplicationQuit so that OnDestroy skips releasing the network callbacks while the
	/// application is shutting down.
	/// </summary>
	private bool				appQuit = false;

	/// <summary>
	/// Stored by OpenPayment and passed on to PopupPaymentList.OpenPaymentList only once the age
	/// check has passed, where it decides whether the list's right button is interactable.
	/// </summary>
	private bool				paymentMenu;
	/// <summary>
	/// Server unix time of the last age confirmation. Start loads it from SaveData, SaveConfirmAge
	/// writes it, and IsConfirmAge compares it against the current server time by calendar month.
	/// </summary>
	private int					confirmAge;
	/// <summary>
	/// Id approved by OpenPaymentPurchase. SendPaymentPurchase buys only when its argument matches
	/// this value; otherwise it runs the checks again.
	/// </summary>
	private string				paymentProductID;
	private int					nekocanProductID;
	private int					coinProductID;
	/// <summary>
	/// VIP level captured just before a purchase starts, so CallbackPurchaseSuccess can tell
	/// whether the purchase raised the level.
	/// </summary>
	private int					cacheVip;

	/// <summary>
	/// Every text property below calls LocalizeDB with the "payment" table on each read. Nothing is
	/// cached in this class.
	/// </summary>
	private string TextPurchaseSuccessTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseSuccessTitle"); }
	}

	private string TextPurchaseSuccessMessageFormat
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseSuccessMessageFormat"); }
	}

	private string TextPurchaseSuccessMessageTicketFormat
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseSuccessMessageTicketFormat"); }
	}

	private string TextPurchaseSuccessMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseSuccessMessage"); }
	}

	private string TextPurchaseCancelTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseCancelTitle"); }
	}

	private string TextPurchaseCancelMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseCancelMessage"); }
	}

	private string TextPurchaseErrorTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseErrorTitle"); }
	}

	private string TextPurchaseErrorMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseErrorMessage"); }
	}

	private string TextPurchaseErrorOrderIDMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_PurchaseErrorOrderIDMessage"); }
	}

	private string TextConfirmAgeTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmAgeTitle"); }
	}

	private string TextConfirmAgeMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmAgeMessage"); }
	}

	private string TextConfirmParentTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmParentTitle"); }
	}

	private string TextConfirmParentMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmParentMessage"); }
	}

	private string TextConfirmErrorTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmErrorTitle"); }
	}

	private string TextConfirmErrorMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ConfirmErrorMessage"); }
	}

	private string TextRefreshTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_RefreshTitle"); }
	}

	private string TextRefreshMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_RefreshMessage"); }
	}

	private string TextErrorTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ErrorTitle"); }
	}

	private string TextErrorMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ErrorMessage"); }
	}

	private string TextErrorMessageRemain
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ErrorMessageRemain"); }
	}

	private string TextWarningMaxTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_WarningMaxTitle"); }
	}

	/// <summary>
	/// Used with string.Format, with the maximum jewel count as the only argument.
	/// </summary>
	private string TextWarningMaxMessageFormat
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_WarningMaxMessageFormat"); }
	}

	private string TextShortTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ShortTitle"); }
	}

	private string TextShortMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Jewel_ShortMessage"); }
	}

	private string TextNekocanExchangeTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Nekocan_ExchangeSuccessTitle"); }
	}

	private string TextNekocanExchangeMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Nekocan_ExchangeSuccessMessage"); }
	}

	private string TextNekocanWarningTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Nekocan_WarningTitle"); }
	}

	private string TextNekocanWarningMessageFormat
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Nekocan_WarningMessageFormat"); }
	}

	private string TextCoinExchangeTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Coin_ExchangeSuccessTitle"); }
	}

	private string TextCoinExchangeMessage
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Coin_ExchangeSuccessMessage"); }
	}

	private string TextCoinWarningTitle
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Coin_WarningTitle"); }
	}

	private string TextCoinWarningMessageFormat
	{
		get { return LocalizeDB.f_GetLocalize("payment", "Coin_WarningMessageFormat"); }
	}

	/// <summary>
	/// Opens or closes the shared backdrop dialog. The popups call it too, for example around the
	/// Tapjoy offer wall.
	/// </summary>
	public void SetPaymentBackdrop(bool _active)
	{
		if(_active)
			backdrop.Open(false);
		else
			backdrop.Close(false);
	}

	/// <summary>
	/// Entry point to the jewel shop. If no confirmation is stored for the current month, the age
	/// dialog comes first. Answering yes, or yes at the parent question, saves the timestamp and
	/// continues to OpenPaymentList.
	/// </summary>
	public void OpenPayment(bool _menu = true)
	{
		paymentMenu = _menu;

		if(IsConfirmAge())
			OpenConfirmAge();
		else
			OpenPaymentList();
	}

	public void OpenPaymentPurchase(string _id)
	{
		// When the list has expired, nothing is bought. After the user dismisses the refresh
		// message, the list popup reloads its products.
		if(GameData.IsPaymentListExpire())
		{
			OpenRefreshList(()=>{
				PopupPaymentList.ListUpdate();
			});
		}
		else
		{
			PaymentManager.ProductInfo paymentProductInfo = GameData.GetPaymentProductInfo(_id);
			// Cap check. Example: 9,800 jewels plus a 300-jewel product is 10,100, which exceeds a
			// 10,000 maximum, so a warning opens and no purchase dialog appears. Reaching exactly
			// the maximum is allowed.
			if(PlayerData.player.jewel + paymentProductInfo.jewel > GameDB.GetMaxJewelCount())
			{
				dialogMessageOK.OpenOk( TextWarningMaxTitle, string.Format(TextWarningMaxMessageFormat, GameDB.GetMaxJewelCount()), null );
			}
			else
			{
				// Recording the id here is what lets SendPaymentPurchase go ahead for this
				// product.
				paymentProductID = _id;
				dialogPayment.Open(_id);
			}
		}
	}

	/// <summary>
	/// Second step of a jewel purchase. The expiry check is repeated because the list can expire
	/// while the confirm dialog is open.
	/// </summary>
	public void SendPaymentPurchase(string _id)
	{
		if(GameData.IsPaymentListExpire())
		{
			OpenRefreshList(()=>{
				PopupPaymentList.ListUpdate();
				// Unlike the open path, this path also closes the payment backdrop once the
				// refresh has run.
				SetPaymentBackdrop(false);
			});
		}
		else
		{
			// An id that did not pass OpenPaymentPurchase is sent back through those checks, so a
			// purchase only proceeds for the product that cleared the cap check.
			if(paymentProductID != _id)
			{
				OpenPaymentPurchase(_id);
			}
			else
			{
				cacheVip = PlayerData.player.vip;
				// The store purchase starts from a coroutine after a 0.01 second wait, so it runs
				// on a later frame and not inside the current call.
				StartCoroutine( DelayCallback(0.01f, ()=>{
					PaymentManager.f_PurchaseProduct(paymentProductID, CallbackPurchaseResult);
				}) );
			}
		}
	}

	/// <summary>
	/// Nekocan exchange, step one. An unknown id (null product info) does nothing. The heart cap
	/// comes first: for example, 95 hearts plus 10 from the product exceeds a 100 maximum, so a
	/// warning opens. The jewel cost is checked after that.
	/// </summary>
	public void OpenNekocanExchange(int _id)
	{
		if(GameData.IsNekocanListExpire())
		{
			OpenRefreshList(()=>{
				PopupNekocanList.ListUpdate();
			});
		}
		else
		{
			GameData.NekocanProduct nekocanProductInfo = GameData.GetNekocanProductInfo(_id);
			if(nekocanProductInfo != null)
			{
				if(PlayerData.player.heart + nekocanProductInfo.exchange_count > GameDB.GetMaxHeartCount() )
				{
					dialogMessageOK.OpenOk( TextNekocanWarningTitle, string.Format(TextNekocanWarningMessageFormat, GameDB.GetMaxHeartCount()), null );
				}
				else
				{
					// A cost equal to the current balance is allowed. When the balance is short,
					// the player is offered the jewel shop instead.
					if(nekocanProductInfo.jewel_count <= PlayerData.player.jewel)
					{
						nekocanProductID = _id;
						dialogNekocan.Open(_id);
					}
					else
					{
						OpenConfirmBuyDiamond();
					}
				}
			}
		}
	}

	public void SendNekocanExchange(int _id)
	{
		if(GameData.IsNekocanListExpire())
		{
			OpenRefreshList(()=>{
				PopupNekocanList.ListUpdate();
				SetPaymentBackdrop(false);
			});
		}
		else
		{
			if(nekocanProductID != _id)
			{
				OpenNekocanExchange(_id);
			}
			else
			{
				// The request carries the current jewel count along with the product id. The reply
				// is handled by RecvCallback_NekocanExchange.
				NetworkManager.f_Request( new ProtocolShop.SendNekocanExchange(nekocanProductID, PlayerData.player.jewel) );
			}
		}
	}

	/// <summary>
	/// Coin exchange, step one. It follows the same order as the nekocan exchange: expiry, unknown
	/// id, coin cap, then jewel balance.
	/// </summary>
	public void OpenCoinExchange(int _id)
	{
		if(GameData.IsCoinListExpire())
		{
			OpenRefreshList(()=>{
				PopupCoinList.ListUpdate();
			});
		}
		else
		{
			GameData.CoinProduct coinProductInfo = GameData.GetCoinProductInfo(_id);
			if(coinProductInfo != null)
			{
				if(PlayerData.player.coin + coinProductInfo.exchange_count > GameDB.GetMaxCoinCount() )
				{
					dialogMessageOK.OpenOk( TextCoinWarningTitle, string.Format(TextCoinWarningMessageFormat, GameDB.GetMaxCoinCount()), null );
				}
				else
				{
					if(coinProductInfo.jewel_count <= PlayerData.player.jewel)
					{
						coinProductID = _id;
						dialogCoin.Open(_id);
					}
					else
					{
						OpenConfirmBuyDiamond();
					}
				}
			}
		}
	}

	/// <summary>
	/// Coin exchange, step two. Mismatched ids go back through OpenCoinExchange, and the reply
	/// arrives in RecvCallback_CoinExchange.
	/// </summary>
	public void SendCoinExchange(int _id)
	{
		if(GameData.IsCoinListExpire())
		{
			OpenRefreshList(()=>{
				PopupCoinList.ListUpdate();
				SetPaymentBackdrop(false);
			});
		}
		else
		{
			if(coinProductID != _id)
			{
				OpenCoinExchange(_id);
			}
			else
			{
				NetworkManager.f_Request( new ProtocolShop.SendCoinExchange(coinProductID, PlayerData.player.jewel) );
			}
		}
	}

	/// <summary>
	/// Registers the four list popups with the shared popup manager so their static helpers can
	/// find them by name. OnDestroy unregisters them.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		GeneralRoot.popup.Register(popupPayment);
		GeneralRoot.popup.Register(popupVipList);
		GeneralRoot.popup.Register(pupupNekocan);
		GeneralRoot.popup.Register(popupCoin);
	}

	private void Start()
	{
		// Defaults to -1 when no confirmation has ever been saved.
		confirmAge = SaveData.f_GetInt("Payment.ConfirmAge", -1);

		// Replies to the exchange requests are routed by message type to the handlers below. They
		// are released again in OnDestroy.
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_NekocanExchange, RecvCallback_NekocanExchange);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_CoinExchange, RecvCallback_CoinExchange);
	}

	protected override void OnDestroy()
	{
		GeneralRoot.popup.Unregister(popupPayment);
		GeneralRoot.popup.Unregister(popupVipList);
		GeneralRoot.popup.Unregister(pupupNekocan);
		GeneralRoot.popup.Unregister(popupCoin);

		if(!appQuit)
		{
			NetworkManager.f_ReleaseCallback(ProtocolShop.MsgType_NekocanExchange, RecvCallback_NekocanExchange);
			NetworkManager.f_ReleaseCallback(ProtocolShop.MsgType_CoinExchange, RecvCallback_CoinExchange);
		}
	}

	void OnApplicationQuit()
	{
		appQuit = true;
	}

	/// <summary>
	/// Runs on the store's result. After a 0.1 second delay it closes the backdrop and picks a
	/// message. Only the success messages chain into CallbackPurchaseSuccess.
	/// </summary>
	private void CallbackPurchaseResult(PaymentManager.PurchaseResult _result, PaymentManager.ProductInfo _info)
	{
		StartCoroutine( DelayCallback(0.1f, ()=>{
			SetPaymentBackdrop(false);

			switch(_result)
			{
			case PaymentManager.PurchaseResult.Success:
				{
					string description = _info != null ? _info.description : null;
					// The monthly product type is checked first, so a monthly ticket always gets
					// the remaining-days message, even when it has a description.
					if(_info != null && _info.serverProduct.enumProductType == GameData.PaymentProductType.Monthly)
					{
						dialogTicket.OpenOk( TextPurchaseSuccessTitle, string.Format(TextPurchaseSuccessMessageTicketFormat, _info.serverProduct.purchasable_remain_days), CallbackPurchaseSuccess );
					}
					else
					if(!string.IsNullOrEmpty(description))
					{
						dialogMessageOK.OpenOk( TextPurchaseSuccessTitle, string.Format(TextPurchaseSuccessMessageFormat, description), CallbackPurchaseSuccess );
					}
					else
					{
						dialogMessageOK.OpenOk( TextPurchaseSuccessTitle, TextPurchaseSuccessMessage, CallbackPurchaseSuccess );
					}
				}
				break;
			case PaymentManager.PurchaseResult.Cancel:
				dialogMessageOK.OpenOk( TextPurchaseCancelTitle, TextPurchaseCancelMessage, null );
				break;
			// Order-id errors have their own text. Every other result, including any not listed
			// here, gets the generic error.
			case PaymentManager.PurchaseResult.AndroidOrderIDError:
				dialogMessageOK.OpenOk( TextPurchaseErrorTitle, TextPurchaseErrorOrderIDMessage, null );
				break;
			default:
				dialogMessageOK.OpenOk( TextPurchaseErrorTitle, TextPurchaseErrorMessage, null );
				break;
			}
		}) );
	}

	/// <summary>
	/// If the purchase changed the VIP level, the VIP-up dialog opens and the gauge updates at
	/// once, and the list reloads only after that dialog closes. Otherwise the list reloads
	/// immediately.
	/// </summary>
	private void CallbackPurchaseSuccess()
	{
		if(PlayerData.player.vip != cacheVip)
		{
			dialogVip.Open( CallbackVipUp );

			PopupPaymentList.VipUpdate();
		}
		else
		{
			PopupPaymentList.ListUpdate();
		}
	}

	private void CallbackVipUp()
	{
		PopupPaymentList.ListUpdate();
	}

	private void CallbackPurchaseDiamondYes()
	{
		OpenPayment();
	}

	/// <summary>
	/// Declining the offer to buy jewels does nothing further.
	/// </summary>
	private void CallbackPurchaseDiamondNo()
	{
	}

	private void CallbackConfirmAgeYes()
	{
		SaveConfirmAge();

		OpenPaymentList();
	}

	/// <summary>
	/// A "no" to the age question moves to the parent question. A "no" there shows the error and
	/// saves nothing, so the next OpenPayment asks again.
	/// </summary>
	private void CallbackConfirmAgeNo()
	{
		OpenConfirmParent();
	}

	private void CallbackConfirmParentYes()
	{
		SaveConfirmAge();

		OpenPaymentList();
	}

	private void CallbackConfirmParentNo()
	{
		OpenConfirmError();
	}

	private void RecvCallback_NekocanExchange(Protocol.NetworkRecvData _recv)
	{
		// A failed reply shows no message, but the backdrop is closed in either case.
		ProtocolShop.RecvNekocanExchange recv = _recv as ProtocolShop.RecvNekocanExchange;

		if(recv.apiSuccess)
		{
			AudioManager.f_PlaySE("NekocanGet", 1f);

			dialogMessageOK.OpenOk( TextNekocanExchangeTitle, TextNekocanExchangeMessage, null );
		}

		SetPaymentBackdrop(false);
	}

	/// <summary>
	/// Mirrors RecvCallback_NekocanExchange, with its own sound and texts.
	/// </summary>
	private void RecvCallback_CoinExchange(Protocol.NetworkRecvData _recv)
	{
		ProtocolShop.RecvCoinExchange recv = _recv as ProtocolShop.RecvCoinExchange;

		if(recv.apiSuccess)
		{
			AudioManager.f_PlaySE("KobanGet", 1f);

			dialogMessageOK.OpenOk( TextCoinExchangeTitle, TextCoinExchangeMessage, null );
		}

		SetPaymentBackdrop(false);
	}

	/// <summary>
	/// Returns true when confirmation is needed, meaning the current server time and the saved time
	/// differ in year or month. Example: saved on March 31 and now April 1 gives true; saved on
	/// April 1 and now April 30 gives false. The year is compared so that the same month a year
	/// later also asks again.
	/// </summary>
	private bool IsConfirmAge()
	{
		DateTime now = PlayerData.f_ConvertDateTime( PlayerData.f_ServerUnixTime() );
		DateTime last = PlayerData.f_ConvertDateTime( confirmAge );

		Debug.Log("Check confirm now["+now+"] confirm["+last+"]");

		return (now.Year != last.Year || now.Month != last.Month);
	}

	private void SaveConfirmAge()
	{
		// Stores the server time, not the device time, truncated to int, both in memory and in
		// SaveData.
		confirmAge = (int)PlayerData.f_ServerUnixTime();

		SaveData.f_SetInt("Payment.ConfirmAge", confirmAge);
	}

	private void OpenConfirmBuyDiamond()
	{
		dialogMessageYesNo.OpenYesNo( TextShortTitle, TextShortMessage, CallbackPurchaseDiamondYes, CallbackPurchaseDiamondNo );
	}

	/// <summary>
	/// Opens the list only while PaymentManager is enabled. Otherwise an error dialog opens, with
	/// the "remain" text when PaymentManager reports an order-id error.
	/// </summary>
	private void OpenPaymentList()
	{
		if (PaymentManager.IsEnable)
		{
			PopupPaymentList.OpenPaymentList(paymentMenu);
		}
		else
		{
			if(PaymentManager.OrderIDError)
			{
				dialogMessageOK.OpenOk(TextErrorTitle, TextErrorMessageRemain, null);
			}
			else
			{
				dialogMessageOK.OpenOk(TextErrorTitle, TextErrorMessage, null);
			}
		}
	}

	private void OpenConfirmAge()
	{
		dialogMessageYesNo.OpenYesNo( TextConfirmAgeTitle, TextConfirmAgeMessage, CallbackConfirmAgeYes, CallbackConfirmAgeNo );
	}

	private void OpenConfirmParent()
	{
		dialogMessageYesNo.OpenYesNo( TextConfirmParentTitle, TextConfirmParentMessage, CallbackConfirmParentYes, CallbackConfirmParentNo );
	}

	private void OpenConfirmError()
	{
		dialogMessageOK.OpenOk( TextConfirmErrorTitle, TextConfirmErrorMessage, null );
	}

	/// <summary>
	/// Shows the refresh message and runs _callback from the OK dialog's callback.
	/// </summary>
	private void OpenRefreshList(System.Action _callback)
	{
		dialogMessageOK.OpenOk( TextRefreshTitle, TextRefreshMessage, ()=>{ _callback(); } );
	}

	/// <summary>
	/// Waits _delay seconds, then invokes _callback. It must be started with StartCoroutine.
	/// </summary>
	private IEnumerator DelayCallback(float _delay, System.Action _callback)
	{
		yield return new WaitForSeconds(_delay);

		_callback();
	}
}
