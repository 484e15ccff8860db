/*
 * Simulated store in which every call answers through its event after a 0.5 second coroutine
 * delay, and every purchase and consume succeeds. f_GetProductInfo builds one product per
 * requested ID, priced from the table set by f_SetMockServerProduct, or at 100 when the ID is
 * absent.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Collections;
public class PaymentPlatformMock :PaymentPlatform
{
	public override event DelegateInitialize			eventInitialize			= delegate(bool a) {};
	public override event DelegateProductList			eventProductList		= delegate(Dictionary<string,PlatformProduct> a) {};
	public override event DelegatePurchaseResult		eventPurchaseResult		= delegate(string a,PaymentManager.PurchaseResult b,string c,string e) {};
	public override event DelegateFinishTransaction		eventFinishTransaction	= delegate(string a,bool b,string c) {};
	/// <summary>
	/// Unlike the Android store, this one stays ready while a purchase is in flight.
	/// </summary>
	public override bool f_IsReady()
	{
		return(initialize);
	}
	public override void f_Initialize()
	{
		StartCoroutine(f_DelayCallback(0.5f,()=>
		{
			initialize = true;
			eventInitialize(true);
		}));
	}
	public override void f_CheckRestore()
	{
	}
	public override void	f_GetProductInfo(string[] _skus)
	{
		StartCoroutine(f_DelayCallback(0.5f,()=>
		{
			Dictionary<string,PlatformProduct>	dicProduct = new Dictionary<string, PlatformProduct>();
			foreach(string v_key in _skus)
			{
				PlatformProduct		product2 = new PlatformProduct();
				product2.id = v_key;
				product2.name = string.Format("Stone:{0}",v_key);
				product2.description = string.Format("Detail:{0}",v_key);
				// Integer prices become plain digit strings that ProductInfo parses back, so 480
				// becomes "480".
				if(dicPrice.ContainsKey(v_key))
				{
					product2.price = dicPrice[v_key].ToString();
				}
				else
				{
					product2.price = "100";
				}
				product2.currencySymbol = "yen";
				product2.currencyCode = "yen";
				product2.formattedPrice = string.Empty;
				product2.type = "inapp";
				dicProduct[v_key] = product2;
			}
			eventProductList(dicProduct);
		}));
	}
	public override void	f_PurchaseProduct(string _productID)
	{
		StartCoroutine(f_DelayCallback(0.5f,()=>
		{
			eventPurchaseResult(_productID,PaymentManager.PurchaseResult.Success,"code1","code2");
		}));
	}
	public override void f_FinishTransaction (string _productID)
	{
		StartCoroutine(f_DelayCallback(0.5f,()=>
		{
			// The transaction ID embeds the server time from PlayerData.
			eventFinishTransaction(_productID,true,string.Format("MockTransactionID.{0}",PlayerData.f_ServerUnixTime()));
		}));
	}
	/// <summary>
	/// Replaces the whole price table. Prices are read when the delayed reply is built, 0.5 s after
	/// f_GetProductInfo, so a later call can still affect that reply.
	/// </summary>
	public	void	f_SetMockServerProduct(Dictionary<string,GameData.PaymentProduct> _dic)
	{
		dicPrice.Clear();
		foreach(string v_key in _dic.Keys)
		{
			dicPrice[v_key] = _dic[v_key].price;
		}
	}
	private	IEnumerator	f_DelayCallback(float _delay,Action _callback)
	{
		yield return(new WaitForSeconds(_delay));
		_callback();
		yield break;
	}
	private	Dictionary<string,int>	dicPrice = new Dictionary<string, int>();
}
