// Stands in for the Android billing plug-in jp.battleship.payment.AppBilling (Google Play in-app billing, reached through AndroidJavaClass/AndroidJavaObject).
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using com.unity3d.player;

namespace jp.battleship.payment
{
	// No store: it lists every product asked for, and every purchase ends unpaid (the purchase sheet
	// is closed, reported as a cancel). Only a test sets testPays; then a purchase is paid, owned
	// until it is consumed, and offered again by f_CheckHaveItems as the store would.
	public class AppBilling
	{
		// Set by tests only: makes the next purchases paid.
		public static bool testPays;
		// The object the plug-in answers to (UnitySendMessage), the one holding PaymentManager.
		public static string receiverName = "PaymentManager";
		// Store prices in yen by product id; a product not set here costs defaultPrice.
		public static readonly Dictionary<string, int> prices = new Dictionary<string, int>();
		public static int defaultPrice = 100;

		static AppBilling s_Instance;
		public static AppBilling f_GetInstance()
		{
			if (s_Instance == null) s_Instance = new AppBilling();
			return s_Instance;
		}

		public bool initialized;
		public string licenseKey;
		// Paid and not yet consumed, by product id.
		public readonly Dictionary<string, Dictionary<string, object>> owned = new Dictionary<string, Dictionary<string, object>>();
		int orderNo;

		void Answer(string method, string message) { UnityPlayer.UnitySendMessage(receiverName, method, message); }

		public void f_InitBilling(string key)
		{
			licenseKey = key;
			initialized = true;
			Answer("f_onReturnInitialize", "0");
		}

		// Answers the number of owned items, then hands each one back as a purchase to be finished.
		public void f_CheckHaveItems()
		{
			Answer("f_onReturnCheckItems", owned.Count.ToString());
			foreach (var receipt in owned.Values) Answer("f_onReturnPurchaseSuccess", Json.Serialize(receipt));
		}

		public void f_GetSkuDetailsJson(string skus)
		{
			var products = new List<object>();
			foreach (string id in (skus ?? string.Empty).Split(','))
			{
				if (id.Length == 0) continue;
				int yen;
				if (!prices.TryGetValue(id, out yen)) yen = defaultPrice;
				products.Add(new Dictionary<string, object> {
					{ "productId", id }, { "type", "inapp" }, { "price", "¥" + yen.ToString("#,0") },
					{ "price_amount_micros", ((long)yen * 1000000).ToString() }, { "price_currency_code", "JPY" },
					{ "title", id }, { "description", id },
				});
			}
			Answer("f_onReturnProductList", Json.Serialize(new Dictionary<string, object> { { "products", products } }));
		}

		public void f_PurchaseProduct(string productId)
		{
			if (!initialized || owned.ContainsKey(productId)) { Answer("f_onReturnPurchaseFail", Json.Serialize(Receipt(productId, null))); return; }
			if (!testPays) { Answer("f_onReturnPurchaseCancel", Json.Serialize(Receipt(productId, null))); return; }
			orderNo++;
			var receipt = Receipt(productId, "GPA.0000-0000-0000-" + orderNo.ToString("D5"));
			owned[productId] = receipt;
			Answer("f_onReturnPurchaseSuccess", Json.Serialize(receipt));
		}

		public void f_ConsumeProduct(string productId)
		{
			Dictionary<string, object> receipt;
			if (!owned.TryGetValue(productId, out receipt)) { Answer("f_onReturnConsumeFail", Json.Serialize(Receipt(productId, null))); return; }
			owned.Remove(productId);
			Answer("f_onReturnConsumeSuccess", Json.Serialize(receipt));
		}

		// The receipt fields the plug-in reports; "original" is the purchase data as the store gives it.
		// Nothing is signed here: the signature is empty.
		static Dictionary<string, object> Receipt(string productId, string orderId)
		{
			var r = new Dictionary<string, object> { { "productId", productId } };
			if (orderId == null) return r;
			long time = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			string token = "token." + orderId;
			var original = new Dictionary<string, object> {
				{ "orderId", orderId }, { "packageName", Application.identifier }, { "productId", productId },
				{ "purchaseTime", time }, { "purchaseState", 0 }, { "developerPayload", string.Empty }, { "purchaseToken", token },
			};
			r["state"] = 0; r["time"] = time; r["type"] = "inapp"; r["orderId"] = orderId; r["payload"] = string.Empty;
			r["token"] = token; r["signature"] = string.Empty; r["package"] = Application.identifier; r["original"] = Json.Serialize(original);
			return r;
		}
	}
}
