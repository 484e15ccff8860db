/*
 * Base push component whose virtual members define what the Android subclass overrides. On its own
 * it only logs, returns request codes unchanged, and answers registration with a fixed token half
 * a second later through a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// すべてのアプリケーション実行プラットフォームの親オブジェクト
/// </summary>
public class PushPlatform : MonoBehaviour
{
	// デバッグエディタ時のモックTokenID
	private const string MockTokenID = "DebugTokenIDDayo";

    /// <summary>
    /// Each event starts with a no-op handler so raising it never meets a null delegate.
    /// </summary>
    public virtual event Action<string> eventTokenID = _ => { };               // トークン返答用デリゲート
    public virtual event Action<string> eventNotifyMessage = _ => { };          // 通知メッセージ受け取り用デリゲート

	/// <summary>
	/// エディタでの登録処理(本物は非同期）
	/// </summary>
	public virtual void f_RegisterNotification()
    {
        Debug.Log("editor f_RegisterNotification()");

        // StartCoroutine needs this component enabled on an active GameObject, or the token
        // callback never fires.
        StartCoroutine(f_DelayCallback(0.5f, () => { eventTokenID(MockTokenID);}));
    }

    /// <summary>
    /// エディタでの設定画面を呼ぶ
    /// </summary>
    public virtual void f_OpenSettingPush()
    {
        Debug.Log("editor f_OpenSettingPush()");
    }

    /// <summary>
    /// エディタでのローカルプッシュのクリア
    /// </summary>
    public virtual void f_ClearLocalNotification()
    {
    }

    /// <summary>
    /// エディタでのローカルプッシュのキャンセル
    /// </summary>
    /// <param name="_requestCode">キャンセルするRequest</param>
    public virtual void f_CancelLocalNotification(int _requestCode)
    {
    }

    /// <summary>
    /// エディタでのローカルプッシュを登録処理
    /// </summary>
    /// <param name="_title">タイトル</param>
    /// <param name="_text">本文</param>
    /// <param name="_delaySeconds">再生するまでの待機時間(秒)</param>
    /// <param name="_requestCode">選択可能なリクエスト番号</param>
    public virtual int f_SendLocalNotification(string _title, string _text, long _delaySeconds, int _requestCode)
    {
        // Echoing the code keeps the same return contract as the platform override.
        return _requestCode;
    }

    IEnumerator f_DelayCallback(float _delay, Action _callback)
    {
        yield return new WaitForSeconds(_delay);

        _callback();
    }
}
