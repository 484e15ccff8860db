/*
 * Drives the Android billing plugin through a Java object and turns its string replies into
 * PaymentPlatform events. Calls go out by method name on paymentClass, which f_Initialize must
 * create before any other call, and replies arrive in the f_onReturn methods as a result code, a
 * count or JSON. Initialization runs init and then a check of held items, and it reports success
 * either when none are held or after the first consume reply. requestID marks a purchase or
 * consume in flight and keeps f_IsReady false until the plugin answers.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
using System.Collections;
public class PaymentPlatformAndroid :PaymentPlatform
{
	/// <summary>
	/// Mirrors one entry of the products array in the plugin's product JSON.
	/// </summary>
	private class	AndroidProduct
	{
		public	string	productId;
		public	string	type;
		public	string	price;
		public	string	price_amount_micros;
		public	string	price_currency_code;
		public	string	title;
		public	string	description;
	}
	/// <summary>
	/// Mirrors the receipt JSON that comes with purchase and consume replies; productId starts
	/// empty.
	/// </summary>
	private class	AndroidReceipt
	{
		public	int		state;
		public	long	time;
		public	string	type;
		public	string	orderId;
		public	string	payload;
		public	string	token;
		public	string	signature;
		public	string	package;
		public	string	original;
		public	string	productId = string.Empty;
	}

    private const string licenseKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	private const string	PaymentPluginName			= "jp.battleship.payment.AppBilling";
	private const	string	PluginFuncGetInstance		= "f_GetInstance";
	private const string PluginFuncInitialize			= "f_InitBilling";				//課金プロセスをセットしてサービスを開始
	private const string PluginFuncCheckItems			= "f_CheckHaveItems";			//所持アイテムをチェック
	private const string PluginFuncGetProductInfo		= "f_GetSkuDetailsJson";		//商品情報をユニティが要求する
	private const string PluginFuncPurchaseProduct		= "f_PurchaseProduct";			//商品の購入要求
	private const string PluginFuncConsumeProduct		= "f_ConsumeProduct";			//商品の消耗完了
	private AndroidJavaObject paymentClass;

	public override event DelegateInitialize			eventInitialize			= delegate(bool a) {};
	public override event DelegateProductList			eventProductList		= delegate(Dictionary<string,PlatformProduct> a) {};
	public override event DelegatePurchaseResult		eventPurchaseResult		= delegate(string a,PaymentManager.PurchaseResult b,string c,string e) {};
	public override event DelegateFinishTransaction		eventFinishTransaction	= delegate(string a,bool b,string c) {};

	private	bool			waitInitialize;
	private bool			requestProductInfo		= true;
	private	string			requestID;
	/// <summary>
	/// Ready only after a successful init and while no purchase or consume is waiting for a reply.
	/// </summary>
	public override bool	f_IsReady()
	{
		return(initialize && requestID == null);
	}
	public override void	f_Initialize()
	{
		using(AndroidJavaClass classPLC = new AndroidJavaClass(PaymentPluginName))
		{
			// The plugin instance comes from a static getter and is kept for all later calls.
			paymentClass = classPLC.CallStatic<AndroidJavaObject>(PluginFuncGetInstance);
			paymentClass.Call(PluginFuncInitialize,licenseKey);
		}
	}
	public override void f_CheckRestore()
	{
	}
	public override void	f_GetProductInfo(string[] _skus)
	{
		requestProductInfo = true;
		Debug.Log("f_GetProductInfo1[" +string.Join(",",_skus) +"]");
		// The SKUs go as one comma-joined string, and the answer comes to f_onReturnProductList.
		paymentClass.Call(PluginFuncGetProductInfo,string.Join(",",_skus));
		Debug.Log("f_GetProductInfo2");
	}
	public override void	f_PurchaseProduct(string _productID)
	{
		// Set before the call so f_IsReady turns false at once; a successful purchase leaves it
		// set until the consume reply.
		requestID = _productID;
		paymentClass.Call(PluginFuncPurchaseProduct,_productID);
	}
	public override void f_FinishTransaction (string _productID)
	{
		requestID = _productID;
		paymentClass.Call(PluginFuncConsumeProduct,_productID);
	}
	private void f_onReturnInitialize(string _result)
	{
		Debug.Log("f_onReturnInitialize[" +_result +"]");
		// Only the result string "0" counts as success, and any other value reports failure at
		// once.
		initialize = _result == "0";
		if(initialize)
		{
			waitInitialize = true;
			paymentClass.Call(PluginFuncCheckItems);
		}
		else
		{
			eventInitialize(false);
		}
	}
	private void f_onReturnCheckItems(string _count)
	{
		Debug.Log("f_onReturnCheckItems[" +_count +"]");
		// A count of "0" completes initialization now. Any other count leaves waitInitialize set,
		// and the first consume reply completes it instead.
		if(_count == "0")
		{
			waitInitialize = false;
			eventInitialize(true);
		}
	}
	private	void	f_onReturnProductList(string _json)
	{
		Debug.Log("f_onReturnProductList\n" +_json);
		IDictionary		dic = Json.Deserialize(_json) as IDictionary;
		AndroidProduct[]	buffs = MiniAccessor.f_GetClassArray<AndroidProduct>(dic,"products");

		Debug.Log("buffs[" +buffs +"]");
		Dictionary<string,PlatformProduct>	dicProduct = new Dictionary<string, PlatformProduct>();
		// When no array is read, listeners still get an empty map.
		if(buffs != null)
		{
			for(int i = 0;i < buffs.Length;i++)
			{
				AndroidProduct		product = buffs[i];
				PlatformProduct		product2 = new PlatformProduct();
				product2.id = product.productId;
				product2.name = product.title;
				product2.description = product.description;
				product2.price = product.price;
				product2.currencyCode = product.price_currency_code;
				Debug.Log("Product ID[" +product.productId +"] title[" +product.title +"][" +product.description +"] type[" +product.type +"] price[" +product.price +"][" +product.price_currency_code +"][" +product.price_amount_micros +"]");
				// Keyed by productId, so a repeated ID keeps its last entry.
				dicProduct[product2.id] = product2;
			}
		}
		eventProductList(dicProduct);
		Debug.Log("f_onReturnProductList finish");
	}
	private	void	f_onReturnPurchaseSuccess(string _json)
	{
		Debug.Log("f_onReturnPurchaseSuccess\n" +_json);
		IDictionary		dic = Json.Deserialize(_json) as IDictionary;
		AndroidReceipt	receipt = MiniAccessor.f_GetClass<AndroidReceipt>(dic,string.Empty);
		// The receipt's original and signature become the two verification strings that
		// PaymentManager sends to the server.
		eventPurchaseResult(receipt.productId,PaymentManager.PurchaseResult.Success,receipt.original,receipt.signature);
	}
	private void	f_onReturnPurchaseFail(string _json)
	{
		Debug.Log("f_onReturnPurchaseFail\n" +_json);
		IDictionary		dic = Json.Deserialize(_json) as IDictionary;
		AndroidReceipt	receipt = MiniAccessor.f_GetClass<AndroidReceipt>(dic,string.Empty);
		// requestID is cleared only when the reply names the product asked for, so a reply about
		// another product keeps the current one in flight.
		if(receipt.productId == requestID)
		{
			requestID = null;
		}
		eventPurchaseResult(receipt.productId,PaymentManager.PurchaseResult.Failed,string.Empty,string.Empty);
	}
	private void	f_onReturnPurchaseCancel(string _json)
	{
		Debug.Log("f_onReturnPurchaseCancel\n" +_json);
		IDictionary		dic = Json.Deserialize(_json) as IDictionary;
		AndroidReceipt	receipt = MiniAccessor.f_GetClass<AndroidReceipt>(dic,string.Empty);
		if(receipt.productId == requestID)
		{
			requestID = null;
		}
		eventPurchaseResult(receipt.productId,PaymentManager.PurchaseResult.Cancel,string.Empty,string.Empty);
	}
	private	void	f_onReturnConsumeSuccess(string _json)
	{
		Debug.Log("f_onReturnConsumeSuccess\n" +_json);
		IDictionary	dic = Json.Deserialize(_json) as IDictionary;
		AndroidReceipt	receipt = MiniAccessor.f_GetClass<AndroidReceipt>(dic,string.Empty);
		// The receipt's orderId becomes the transaction ID, and requestID is cleared whichever
		// product the reply names.
		eventFinishTransaction(receipt.productId,true,receipt.orderId);
		requestID = null;
		if(waitInitialize)
		{
			waitInitialize = false;
			eventInitialize(true);
		}
	}
	private void	f_onReturnConsumeFail(string _json)
	{
		Debug.Log("f_onReturnConsumeFail\n" +_json);
		IDictionary		dic = Json.Deserialize(_json) as IDictionary;
		AndroidReceipt	receipt = MiniAccessor.f_GetClass<AndroidReceipt>(dic,string.Empty);
		if(receipt.productId == requestID)
		{
			requestID = null;
		}
		eventFinishTransaction(receipt.productId,false,string.Empty);
		// A consume failure during initialization still reports initialization as successful.
		if(waitInitialize)
		{
			waitInitialize = false;
			eventInitialize(true);
		}
	}
}
