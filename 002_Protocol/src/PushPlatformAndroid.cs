/*
 * Forwards push calls to a Java plugin through AndroidJavaObject. f_RegisterNotification fetches
 * the plugin's singleton object, and until then clear, cancel and send are silently skipped. The
 * two private f_on… methods have no C# callers here; they receive plugin callbacks and raise this
 * class's events, which PushManager subscribes to.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Androidのプッシュ通知実装
/// </summary>
public class PushPlatformAndroid : PushPlatform
{
	// 機能の実装が入ったクラス名
	private const string NotifyPluginName = "jp.battleship.notifyplugin.NotifyRegister";

	// プラグイン内のメソッド名
	private const string PluginFuncGetInstance            = "f_GetInstance";            // Singleton取得メソッド
	private const string PluginFuncInitialize             = "f_InitGcmInfo";            // android/googleプッシュサーバーの初期化メソッド
	private const string PluginFuncClearLocalNotification = "f_ClearLocalNotification"; // ローカル通知のクリアメソッド
	private const string PluginFuncCancelLocalNotification = "f_CancelLocalNotification"; // ローカル通知のキャンセルメソッド
	private const string PluginFuncSendLocalNotification  = "f_SendLocalNotification";   // ローカル通知の送信メソッド

	// Google API Console登録時に得られたProject Number
	private const string AndroidPushSenderID = "YOUR_GCM_SENDER_ID";

	private AndroidJavaObject pushObject = null;

    /// <summary>
    /// These override the base events, so handlers added through a PushPlatform reference land on
    /// these fields and are raised by the callbacks below.
    /// </summary>
    public override event Action<string> eventTokenID = _ => { };               // トークン返答用デリゲート
    public override event Action<string> eventNotifyMessage = _ => { };          // 通知メッセージ受け取り用デリゲート

	/// <summary>
	/// Androidの登録開始処理
	/// </summary>
	public override void f_RegisterNotification()
    {
        // Passes false, so only the plugin instance is fetched and the sender-ID initialization
        // call is not made.
        f_Initialize(false);
    }

	/// <summary>
	/// Androidの設定画面を呼ぶ
	/// </summary>
	public override void f_OpenSettingPush()
    {
    }

	/// <summary>
	/// Androidのローカル通知をクリアする
	/// </summary>
	public override void f_ClearLocalNotification()
    {
        if (pushObject != null) pushObject.Call(PluginFuncClearLocalNotification);
    }

	/// <summary>
	/// Androidのローカル通知をキャンセルする
	/// </summary>
	public override void f_CancelLocalNotification(int _requestCode)
    {
        if (pushObject != null) pushObject.Call(PluginFuncCancelLocalNotification, _requestCode);
    }

	/// <summary>
	/// Android用のローカル通知
	/// </summary>
	public override int f_SendLocalNotification(string _title, string _message, long _delaySeconds, int _requestCode)
    {
        if (pushObject != null)
        {
            // Converts the relative delay to an absolute local Unix time and then to milliseconds.
            // For example, now 1,000,000 plus 60 s is sent as 1,000,060,000. The long arithmetic
            // keeps the multiplication from overflowing.
            long _unixTime = PlayerData.f_LocalUnixTime() + _delaySeconds;
            pushObject.Call(PluginFuncSendLocalNotification, new object[] { _title, _message, _unixTime * 1000, _requestCode });
        }

        return _requestCode;
    }

	/// <summary>
	/// 実例生成時に必ず呼ばれる
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// 開始時に必ず呼ばれる
	/// </summary>
	void Start()
    {
    }

	/// <summary>
	/// サービスの初期化
	/// </summary>
	private void f_Initialize(bool _remote)
	{
		// using releases only the class handle; the returned instance stays in pushObject for
		// later calls.
		using (var _plugin = new AndroidJavaClass(NotifyPluginName))
		{
			pushObject = _plugin.CallStatic<AndroidJavaObject>(PluginFuncGetInstance);

			if (_remote)
			{
				pushObject.Call(PluginFuncInitialize, AndroidPushSenderID);
			}
		}
	}

	/// <summary>
	/// トークンを返答を受け取るコールバック関数(プラグインから)
	/// </summary>
	/// <param name="_tokenID">トークンID</param>
	private void f_onReturnTokenID(string _tokenID)
    {
        DeviceLog.f_Log("****************************** Return TokenID[" + _tokenID + "] ******************************");
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!! Return TokenID[" + _tokenID + "] !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

        eventTokenID(_tokenID);
    }	

	/// <summary>
	/// メッセージをプッシュ通知を受け取るコールバック関数(利用目的は一つ。　プラグインから)
	/// </summary>
	/// <param name="_json">メッセージ内容</param>
	private void f_onRetunNotifyMessage(string _json)
	{
        DeviceLog.f_Log("******************************Return Notify Message Json[" + _json + "]******************************");
		Debug.Log("!!!!!!!!!!!!!!!!!!!!!! Return Notify Message Json[" + _json + "] !!!!!!!!!!!!!!!!!!!!!!");

        // Passes the raw JSON on; parsing happens in PushManager.
        eventNotifyMessage(_json);
    }

}
