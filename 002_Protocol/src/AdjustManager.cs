using UnityEngine;
using com.adjust.sdk;

/// <summary>
/// Adjust管理クラス
/// The project's wrapper of the Adjust SDK, beside TapJoyManager. The SDK's own sender is not
/// in the build (stubs/Plugins/Adjust holds only its environment and JSON parts), so the calls
/// are accepted and logged: no event leaves the device.
/// </summary>
public static class AdjustManager {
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
	}
}
