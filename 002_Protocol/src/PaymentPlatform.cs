/*
 * Defines what a store back end offers PaymentManager: a product record, four result events, and
 * calls to initialize, fetch products, purchase and finish a transaction. Results come back only
 * through the events.
 */
using UnityEngine;
using System.Collections.Generic;
public abstract class PaymentPlatform :MonoBehaviour
{
	public class	PlatformProduct
	{
		public string	id;
		public string	name;
		public string	description;
		public string	price;
		public string	currencySymbol;
		public string	currencyCode;
		public string	formattedPrice;
		public string	type;
	}
	public delegate void	DelegateInitialize(bool _result);
	public delegate void	DelegateProductList(Dictionary<string,PlatformProduct> _dicPlatformProduct);
	public delegate void	DelegatePurchaseResult(string _productID,PaymentManager.PurchaseResult _result,string _verify1,string _verify2);
	public delegate void	DelegateFinishTransaction(string _productID,bool _result,string _transactionID);
	/// <summary>
	/// Each event starts with an empty handler, so it can be raised before anyone subscribes;
	/// subclasses override all four with their own.
	/// </summary>
	public virtual event	DelegateInitialize			eventInitialize			= delegate(bool a) {};
	public virtual event	DelegateProductList			eventProductList		= delegate(Dictionary<string,PlatformProduct> a) {};
	public virtual event	DelegatePurchaseResult		eventPurchaseResult		= delegate(string a,PaymentManager.PurchaseResult b,string c,string e) {};
	public virtual event	DelegateFinishTransaction	eventFinishTransaction	= delegate(string a,bool b,string c) {};
	public abstract bool	f_IsReady();
	public abstract void	f_Initialize();
	public abstract void	f_GetProductInfo(string[] _skus);
	public abstract void	f_PurchaseProduct(string _productID);
	public abstract void	f_FinishTransaction(string _productID);
	public abstract	void	f_CheckRestore();
	/// <summary>
	/// Set by subclasses when store initialization succeeds and read by their f_IsReady.
	/// </summary>
	protected 	bool	initialize;
}
