/*
 * Runs in-app purchases by joining the server's product list with the store's, and allows one
 * purchase at a time. Server product data arrives through a NetworkManager callback, and store
 * data arrives through events of the PaymentPlatform component added in Awake; f_MergeProductData
 * rebuilds dicProductInfo from whichever of the two is present. A purchase goes from the store to
 * f_CallbackPurchaseResult, then to the server receipt check, then to f_FinishTransaction on the
 * store, and finally to f_CallbackFinishTransaction, and only there does the caller hear Success.
 * requestID and purchaseCallback mark the purchase in flight, and the product being bought is also
 * written to SaveData so it can still be priced later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;
using Protocol;
using Message = ProtocolPayment;
using static GameData;
public class PaymentManager :Singleton<PaymentManager>
{
	/// <summary>
	/// Outcome handed to purchase callbacks; AndroidOrderIDError comes only from the server's
	/// receipt reply on Android.
	/// </summary>
	public enum	PurchaseResult
	{
		Success,
		Cancel,
		Failed,
		AndroidOrderIDError,
	};
	public delegate void	RecvProductInfo(Dictionary<string,ProductInfo> _dicProduct);
	public delegate void	RecvPurchaseResult(PurchaseResult _result,ProductInfo _info);

	//パラメーターのクラス
	public class ProductInfo
	{
		public PaymentPlatform.PlatformProduct	platformProduct;
		public PaymentProduct					serverProduct;
		/// <summary>
		/// A product is on sale only when both the server and the store list it, and f_CheckProduct
		/// refuses anything else.
		/// </summary>
		public bool								isSale{get{return isBoth;}}
		public bool								isBoth{get{return(platformProduct != null && serverProduct != null);}}
		public string	id{get;private set;}
		public string	name{get;private set;}
		public string	description{get;private set;}
		public int		price{get;private set;}
		public string	priceText{get;private set;}
		public string	priceDisplay{get;private set;}
		public int		point{get;private set;}
		public int		jewel{get{return jewelNormal + jewelBonus;}}
		public int		jewelNormal{get;private set;}
		public int		jewelBonus{get;private set;}
		/// <summary>
		/// Recomputes every derived field from the two sources, so it must run again whenever
		/// either is replaced; f_MergeProductData calls it after each rebuild. Server data wins for
		/// id, name and amounts, and store data fills id, name and description only when there is
		/// no server entry.
		/// </summary>
		public void	f_SetParam()
		{
			System.Text.RegularExpressions.Match		match;
			int			i;
			jewelBonus = jewelNormal = 0;
			description = name = id = string.Empty;
			price = 0;
			point = 0;
			if(serverProduct != null)
			{
				id = serverProduct.product_id;
				name = serverProduct.description;
				description = serverProduct.description;
				jewelNormal = serverProduct.paid_jewel_count;
				// The bonus counts both the free and the first-purchase jewels, so jewel is paid +
				// free + first bonus.
				jewelBonus = serverProduct.free_jewel_count +serverProduct.first_bonus_jewel_count;
				point = serverProduct.vip_point;
				// With no server description a default text is built: a non-monthly product with
				// 100 paid and 20 bonus jewels reads 120個, and a monthly one with 50 daily free
				// and 10 continue bonus reads 1日50個+10個.
				if(string.IsNullOrEmpty(description))
				{
					if(serverProduct.enumProductType != PaymentProductType.Monthly)
					{
						description = string.Format("{0:#,0}個",jewel);
					}
					else
					{
						if(serverProduct.continue_bonus_count > 0)
						{
							description = string.Format("1日{0:#,0}個+{1:#,0}個",serverProduct.free_jewel_count,serverProduct.continue_bonus_count);
						}
						else
						{
							description = string.Format("1日{0:#,0}個",serverProduct.free_jewel_count);
						}
					}
				}
			}
			else if(platformProduct != null)
			{
				id = platformProduct.id;
				name = platformProduct.name;
				description = platformProduct.description;
			}

			// Price always comes from the store's price string: commas are removed and the first
			// run of digits is parsed, so "¥1,200" gives 1200 and priceDisplay "1,200". Without a
			// store product, price stays 0 and priceText and priceDisplay stay unset.
			if(platformProduct != null)
			{
				priceText = platformProduct.price.Replace(",",string.Empty);
				match = regNum.Match(priceText);
				if(match.Success)
				{
					i = 0;
					int.TryParse(match.Value,out i);
					price = i;
				}
				i = price;
				priceDisplay = i.ToString("#,0");
			}
		}
	}
	private static System.Text.RegularExpressions.Regex	regNum = new System.Text.RegularExpressions.Regex(@"[0-9]+");

	//決済が可能か？
	public static bool		IsEnable						{get{return(Singleton<PaymentManager>.Instance.enablePayment && Singleton<PaymentManager>.Instance.payment.f_IsReady());}}
	public static bool		OrderIDError					{get{return(Singleton<PaymentManager>.Instance.orderIDError);}}
	/// <summary>
	/// The callback is kept and fired once, either from the store's initialize event or from the
	/// Android order-ID branch of f_RecvCallback_Purchase; a second call before the answer replaces
	/// it.
	/// </summary>
	public static void		f_Initialize(Action<bool> _callback)
	{
		Singleton<PaymentManager>.Instance.initializeCallback = _callback;
		Singleton<PaymentManager>.Instance.payment.f_Initialize();
	}
	public static void		f_GetProductInfo(RecvProductInfo _callback)
	{
		Singleton<PaymentManager>.Instance.productInfoCallback = _callback;
		// The store is asked at the end of the frame: GameData calls this from its own handler of the
		// product-list reply, which may run before f_RecvCallback_ProdutList has set listSkus from it.
		Singleton<PaymentManager>.Instance.StartCoroutine(Singleton<PaymentManager>.Instance.f_RequestProductInfo());
	}
	private	IEnumerator	f_RequestProductInfo()
	{
		yield return(new WaitForEndOfFrame());
		Debug.Log(string.Join(",",listSkus));
		// listSkus holds only server product IDs from the last merge, so before any server list
		// arrives the store is asked for an empty list.
		payment.f_GetProductInfo(listSkus);
	}
	/// <summary>
	/// When the purchase is refused, the callback is invoked at once with Failed and null info,
	/// before this returns false.
	/// </summary>
	public static bool		f_PurchaseProduct(string _productID,RecvPurchaseResult _callback)
	{
		bool	success = Singleton<PaymentManager>.Instance.f_Purchase(_productID,_callback);
		if(success == false)
		{
			_callback(PurchaseResult.Failed,null);
		}
		return(success);
	}
	// Empty until the first merge, so a purchase the store hands back during f_Initialize finds no
	// product instead of a null catalogue.
	Dictionary<string,PaymentManager.ProductInfo> dicProductInfo = new Dictionary<string, PaymentManager.ProductInfo>();
	private PaymentPlatform		payment;
	private Dictionary<string,PaymentProduct>			dicServerProduct;
	private Dictionary<string,PaymentPlatform.PlatformProduct>	dicPlatformProduct;
	void	Awake()
	{
		f_AddPaymentComponent();
	}
	void	Start()
	{
		NetworkManager.f_RegisterCallback(Message.MsgType_ProductList,f_RecvCallback_ProdutList);
		NetworkManager.f_RegisterCallback(Message.MsgType_Purchase,f_RecvCallback_Purchase);
		f_LoadProductCache();
	}
	/// <summary>
	/// Replaces the whole server catalogue on each successful reply; a repeated product_id keeps
	/// its last entry. The product-info callback is not fired here, only when the store list
	/// arrives.
	/// </summary>
	void		f_RecvCallback_ProdutList(NetworkRecvData _recv)
	{
		Message.RecvProductList		_base = _recv as Message.RecvProductList;
		if(_base.apiSuccess)
		{
			dicServerProduct = new Dictionary<string, PaymentProduct>();
			for(int i = 0;i < _base.listProduct.Length;i++)
			{
				dicServerProduct[_base.listProduct[i].product_id] = _base.listProduct[i];
			}
			f_MergeProductData();
		}
	}
	/// <summary>
	/// Server's answer to the receipt sent from f_CallbackPurchaseResult. On success the store
	/// purchase is consumed, and the caller's callback waits for f_CallbackFinishTransaction.
	/// </summary>
	void		f_RecvCallback_Purchase(NetworkRecvData _recv)
	{
		Message.RecvPurchase		_base = _recv as Message.RecvPurchase;
		if(_base.apiSuccess && _base.purchaseResult == true)
		{
			payment.f_FinishTransaction(_base.productID);
		}
		else if(Application.platform == RuntimePlatform.Android && _base.apiSuccess && _base.purchaseOrderIDError)
		{
			// An order-ID error disables payment, sets the flag behind OrderIDError, reports the
			// result and also releases any still-pending initialize callback with true.
			enablePayment = false;
			orderIDError = true;
			Debug.LogError("Android OrderID error. requestID[" +requestID +"] ");
			f_ExecutePurchaseCallback(PurchaseResult.AndroidOrderIDError);
			f_ExecuteInitializeCallback(true);
		}
		else
		{
			// Any other reply, including a failed API call, disables payment until
			// f_CallbackInitialize sets it again.
			enablePayment = false;
			Debug.LogError("server receipt check error. requestID[" +requestID +"] ");
			f_ExecutePurchaseCallback(PurchaseResult.Failed);
		}
	}
	private	void	f_CallbackInitialize(bool _result)
	{
		enablePayment = _result;
		f_ExecuteInitializeCallback(_result);
	}
	private void	f_CallbackProductList(Dictionary<string,PaymentPlatform.PlatformProduct> _dicPlatformProduct)
	{
		dicPlatformProduct = _dicPlatformProduct;
		f_MergeProductData();
		f_ExecuteProductInfoCallback();
	}
	/// <summary>
	/// Store's purchase outcome. A product ID other than requestID is logged as a leftover
	/// transaction, but it is still sent to the server or reported.
	/// </summary>
	private	void	f_CallbackPurchaseResult(string _productID,PurchaseResult _result,string _verify1,string _verify2)
	{
		Debug.Log("PaymentManager.f_CallbackPurchaseResult [" +_productID +"][" +_result +"][" +_verify1 +"][" +_verify2 +"]");
		if(_productID.Equals(requestID) == false)
		{
			Debug.LogWarning("remain transaciton. requestID[" +requestID +"]  produtID[" +_productID +"] result[" +_result +"] code1[" +_verify1 +"][" +_verify2 +"]");
		}
		if(_result == PurchaseResult.Success)
		{
			// The price sent to the server is looked up in this order: the current request's
			// catalogue entry, then the product saved by f_SaveProductCache, then the current
			// catalogue; it is -1 when none match.
			int		price = -1;
			if(_productID.Equals(requestID))
			{
				ProductInfo		info = dicProductInfo[_productID];
				price = info.price;
			}
			else if(cacheProduct != null && _productID.Equals(cacheProduct.id))
			{
				price = cacheProduct.price;
			}
			else
			{
				ProductInfo		info = null;
				if(dicProductInfo.TryGetValue(_productID,out info))
				{
					price = info.price;
				}
			}
			// The iOS request carries only the first verification string, and other platforms send
			// both.
			if(Application.platform == RuntimePlatform.Android)
			{
				NetworkManager.f_Request(new Message.SendPurchase(_productID,_verify1,_verify2,price));
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				NetworkManager.f_Request(new Message.SendPurchase(_productID,_verify1,price));
			}
			else
			{
				NetworkManager.f_Request(new Message.SendPurchase(_productID,_verify1,_verify2,price));
			}
		}
		else if(_result == PurchaseResult.Cancel)
		{
			ProductInfo		info = null;
			if(_productID.Equals(requestID))
			{
				info = dicProductInfo[_productID];
			}
			else
			{
				dicProductInfo.TryGetValue(_productID,out info);
			}
			// A cancel or failure ends the purchase here, and clearing requestID lets f_Purchase
			// accept a new one.
			requestID = string.Empty;
			f_ExecutePurchaseCallback(PurchaseResult.Cancel,info);
		}
		else
		{
			ProductInfo		info = null;
			if(_productID.Equals(requestID))
			{
				info = dicProductInfo[_productID];
			}
			else
			{
				dicProductInfo.TryGetValue(_productID,out info);
			}
			requestID = string.Empty;
			f_ExecutePurchaseCallback(PurchaseResult.Failed,info);
		}
	}
	/// <summary>
	/// Last step of a purchase: the caller hears Success or Failed here, with null info when the
	/// product is not in the catalogue.
	/// </summary>
	private	void	f_CallbackFinishTransaction(string _productID,bool _result,string _transactionID)
	{
		ProductInfo		info = null;
		if(dicProductInfo.TryGetValue(_productID,out info) == false)
		{
			Debug.LogWarning("f_CallbackFinishTransaction. not found product info. ID[" +_productID +"] result[" +_result +"]");
		}
		requestID = string.Empty;
		f_ExecutePurchaseCallback(_result?PurchaseResult.Success:PurchaseResult.Failed,info);
		// Analytics get the catalogue price with the store's currency code. Without a store
		// product, the cached product supplies both price and currency when its ID matches;
		// otherwise currency is empty.
		if(_result && info != null)
		{
			int			price = info.price;
			string		currencyCode = string.Empty;
			if(info.platformProduct != null)
			{
				currencyCode = info.platformProduct.currencyCode;
			}
			else if(cacheProduct != null && _productID.Equals(cacheProduct.id))
			{
				price = cacheProduct.price;
				currencyCode = cacheProduct.currencyCode;
			}
			TapJoyManager.SendPurchaseEvent(_productID,price,currencyCode);
			AdjustManager.SendPurchaseEvent(_productID,price,currencyCode,_transactionID);
		}
	}
	/// <summary>
	/// Called from Awake so that payment exists before the static calls use it; the Android store
	/// component is added on every platform.
	/// </summary>
	private	void	f_AddPaymentComponent()
	{
		payment = gameObject.AddComponent<PaymentPlatformAndroid>();
		payment.eventInitialize += new PaymentPlatform.DelegateInitialize(f_CallbackInitialize);
		payment.eventProductList += new PaymentPlatform.DelegateProductList(f_CallbackProductList);
		payment.eventPurchaseResult += new PaymentPlatform.DelegatePurchaseResult(f_CallbackPurchaseResult);
		payment.eventFinishTransaction += new PaymentPlatform.DelegateFinishTransaction(f_CallbackFinishTransaction);
	}
	/// <summary>
	/// Rebuilds the catalogue from scratch on each call. Store products are attached to server
	/// entries, and a store product the server does not list is added alone and is never on sale.
	/// Example: server {a,b} and store {b,c} give a (server only), b (both, on sale) and c (store
	/// only).
	/// </summary>
	private	void	f_MergeProductData()
	{
		dicProductInfo = new Dictionary<string, ProductInfo>();
		List<string>		listID = new List<string>();
		//有効な商品一覧をサーバーから取得したデータを元に生成
		if(dicServerProduct != null)
		{
			foreach(string v_key in dicServerProduct.Keys)
			{
				ProductInfo		info = new ProductInfo();
				info.serverProduct = dicServerProduct[v_key];
				dicProductInfo[v_key] = info;
				listID.Add(v_key);
			}
		}
		//課金プラグインから取得したデータを登録
		listSkus = listID.ToArray();
		if(dicPlatformProduct != null)
		{
			foreach(string v_key in dicPlatformProduct.Keys)
			{
				ProductInfo		info = null;
				if(dicProductInfo.TryGetValue(v_key,out info))
				{
					info.platformProduct = dicPlatformProduct[v_key];
				}
				else
				{
					info = new ProductInfo();
					info.platformProduct = dicPlatformProduct[v_key];
					dicProductInfo[v_key] = info;
				}
			}
		}

		//パラメーター格納
		foreach(string v_key in dicProductInfo.Keys)
		{
			dicProductInfo[v_key].f_SetParam();
		}
	}
	/// <summary>
	/// The guards run in this order and any one refuses; requestID and purchaseCallback together
	/// keep a single purchase in flight.
	/// </summary>
	private	bool	f_Purchase(string _productID,RecvPurchaseResult _callback)
	{
		if(IsEnable == false)
		{
			return(false);
		}
		if(NetworkManager.isConnect == false)
		{
			return(false);
		}
		if(NetworkManager.isMaintenance == true)
		{
			return(false);
		}
		if(dicProductInfo == null)
		{
			return(false);
		}
		if(string.IsNullOrEmpty(requestID) == false)
		{
			return(false);
		}
		if(purchaseCallback != null)
		{
			return(false);
		}
		if(f_CheckProduct(_productID) == false)
		{
			return(false);
		}
		requestID = _productID;
		purchaseCallback = _callback;
		// The product is saved before the store is asked, so a purchase finished after a restart
		// can still be priced from the cache loaded in Start.
		f_SaveProductCache(_productID);
		payment.f_PurchaseProduct(_productID);
		return(true);
	}
	private	bool	f_CheckProduct(string _productID)
	{
		ProductInfo		info = null;
		if(dicProductInfo.TryGetValue(_productID,out info))
		{
			return(info.isSale);
		}
		return(false);
	}
	private	const string	KeyCachePurchase = "PaymentPurchaseProduct";
	private	class	CacheProduct
	{
		public string	id;
		public string	name;
		public int		price;
		public string	currencyCode;
	}
	private	void	f_SaveProductCache(string _productID)
	{
		ProductInfo		info = dicProductInfo[_productID];
		cacheProduct = new CacheProduct();
		cacheProduct.id = info.id;
		cacheProduct.name = info.name;
		cacheProduct.price = info.price;
		if(info.platformProduct != null)
		{
			cacheProduct.currencyCode = info.platformProduct.currencyCode;
		}
		else
		{
			cacheProduct.currencyCode = string.Empty;
		}

		// The cache object becomes a dictionary and is stored as JSON; only one product is kept,
		// and each purchase overwrites the last.
		IDictionary	dicProduct = MiniAccessor.f_ClassToDictionary<CacheProduct>(cacheProduct);
		string		strJson = MiniJSON.Json.Serialize(dicProduct);
		SaveData.f_SetString(KeyCachePurchase,strJson);
	}
	private	void	f_LoadProductCache()
	{
		// Runs from Start; an empty or missing entry leaves cacheProduct null.
		string		strJson = SaveData.f_GetString(KeyCachePurchase,string.Empty);
		if(string.IsNullOrEmpty(strJson) == false)
		{
			IDictionary	dicProduct = MiniJSON.Json.Deserialize(strJson) as IDictionary;
			cacheProduct = MiniAccessor.f_DictionaryToClass<CacheProduct>(dicProduct);
		}
	}
	private	void	f_ClearProductCache()
	{
		SaveData.f_DeleteKey(KeyCachePurchase);
		cacheProduct = null;
	}
	private	Action<bool>		initializeCallback;
	private	RecvProductInfo		productInfoCallback;
	private	RecvPurchaseResult	purchaseCallback;
	private	CacheProduct		cacheProduct;
	/// <summary>
	/// Starts as an empty array, so a lookup before any merge sends an empty list rather than null.
	/// </summary>
	private	string[]			listSkus = new string[0];
	private	string				requestID = string.Empty;
	private	bool			enablePayment;
	private	bool			orderIDError;
	private void	f_ExecuteInitializeCallback(bool _result)
	{
		if(initializeCallback != null)
		{
			initializeCallback(_result);
			initializeCallback = null;
		}
	}
	private	void	f_ExecuteProductInfoCallback()
	{
		if(productInfoCallback != null)
		{
			productInfoCallback(dicProductInfo);
			productInfoCallback = null;
		}
	}
	/// <summary>
	/// Each callback is one-shot. purchaseCallback is cleared only after it returns, so a purchase
	/// started from inside it is refused by f_Purchase.
	/// </summary>
	private	void	f_ExecutePurchaseCallback(PurchaseResult _result,ProductInfo _productInfo = null)
	{
		if(purchaseCallback != null)
		{
			purchaseCallback(_result,_productInfo);
			purchaseCallback = null;
		}
	}
}
