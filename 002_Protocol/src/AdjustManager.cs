using UnityEngine;
using com.adjust.sdk;

/// <summary>
/// Adjust管理クラス
/// The project's wrapper of the Adjust SDK, beside TapJoyManager. The tokens come from GameDB's
/// AdjustToken sheet by the keys below; the code names no keys, so these are chosen here and the
/// sheet has their rows.
/// </summary>
public static class AdjustManager {
	#region 定数
	private const string KeyAppToken = "AppToken";		// アプリトークンのキー
	private const string KeyPurchase = "Purchase";		// 課金イベントトークンのキー
	#endregion

	#region メンバー変数
	private static bool initAdjust;					// Adjust初期化フラグ
	#endregion

	#region プロパティ
	/// <summary>Sandbox in a debug build, Production otherwise.</summary>
	public static AdjustEnvironment environment {
		get { return UnityEngine.Debug.isDebugBuild ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production; }
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize()
	{
		if (initAdjust) {
			return;
		}
		initAdjust = true;
		Debug.Log("Adjust Initialize. environment[" + environment.lowercaseToString() + "]");
		Adjust.start(new AdjustConfig(GameDB.GetAdustTokenByKey(KeyAppToken), environment));
	}

	/// <summary>
	/// 課金の送信
	/// </summary>
	/// <param name="_productID">プロダクトID</param>
	/// <param name="_price">価格</param>
	/// <param name="_currencyCode">通貨コード</param>
	/// <param name="_transactionID">トランザクションID</param>
	public static void SendPurchaseEvent(string _productID, int _price, string _currencyCode, string _transactionID)
	{
		if (!initAdjust) {
			Debug.LogWarning("Adjust not initialized. purchase[" + _productID + "]");
			return;
		}

		Debug.Log("Adjust Purchase. product[" + _productID + "] price[" + _price + " " + _currencyCode + "] transaction[" + _transactionID + "]");
		AdjustEvent _event = new AdjustEvent(GameDB.GetAdustTokenByKey(KeyPurchase));
		_event.setRevenue(_price, _currencyCode);
		_event.setTransactionId(_transactionID);
		Adjust.trackEvent(_event);
	}
}
