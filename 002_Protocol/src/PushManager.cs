/*
 * Schedules local notifications and passes incoming notification messages on to subscribers. Awake
 * attaches the Android push component and subscribes to its token and message events. Incoming
 * JSON is parsed into NotifyMessage and raised through eventNotifyMessage. The static helpers all
 * go through the singleton instance and its pushComponent, so they need that Awake to have run
 * first. Scheduling turns a target DateTime into a delay in seconds. f_SetAllLocalNotifications
 * rebuilds the game's reminders from GameDB settings and player data, using fixed request codes
 * per LocalPushType, while ad-hoc sends draw codes from a rolling 2000–2999 range.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

public class PushManager : Singleton<PushManager>
{
	// MessageのJson変換用クラス
	public class NotifyMessage
	{
		public bool local = false;
		public int action = 0;
		public string type = string.Empty;
		public string title = string.Empty;
		public string message = string.Empty;
		public string extra = string.Empty;

		public NotifyMessage(string _json)
		{
			f_SetJsonData(_json);
		}

		public void f_SetJsonData(string _json)
		{
			IDictionary _dict = MiniJSON.Json.Deserialize(_json) as IDictionary;

			// Missing keys take the defaults given here, so the string fields become null, not the
			// string.Empty their initializers set.
			local = MiniAccessor.f_GetValue<bool>(_dict, "local", false);
			action = MiniAccessor.f_GetValue<int>(_dict, "action", 0);
			type = MiniAccessor.f_GetValue<string>(_dict, "type", null);
			title = MiniAccessor.f_GetValue<string>(_dict, "title", null);
			message = MiniAccessor.f_GetValue<string>(_dict, "message", null);
			extra = MiniAccessor.f_GetValue<string>(_dict, "extra", null);
		}
	}

    // ローカルプッシュタイプ
    public enum LocalPushType
    {
        /// <summary>
        /// Each value is used both as a fixed request code and, through ToString(), as the GameDB
        /// settings key, so renaming a member changes the lookup key. Starting at 3000 keeps these
        /// codes out of the automatic 2000–2999 range.
        /// </summary>
        Login_Comeback  = 3000, // ログインしてないプレイヤーに向けて
        Map_Correct     = 3001, // 放置収入ラインがいっぱいになっているプレイヤーに問いかける
        Shop_TimeSale1  = 3002, // 本日のおすすめ08:00開始に向けて
        Shop_TimeSale2  = 3003, // 本日のおすすめ18:00開始に向けて
		MonthlyTicket_Limit1	= 3004,	// 月間パスポート期限1
		MonthlyTicket_Limit2	= 3005,	// 月間パスポート期限2
        MonthlyTicket_Comeback  = 3006, // 月間パスポート復帰促し
        Shop_TimeSale3          = 3007, // 本日のおすすめ08:00開始 24時間後に向けて
        Shop_TimeSale4          = 3008, // 本日のおすすめ18:00開始 24時間後に向けて
    }

    /// <summary>
    /// Both bounds are inclusive; GetRequestCode wraps from the maximum back to the minimum.
    /// </summary>
    private const int MinAutoRequestCode = 2000;	// 自動追加ナンバー最小値
    private const int MaxAutoRequestCode = 2999;	// 自動追加ナンバー最大値
    private const string PushTitle = "たまねこウォーズ";

    private PushPlatform pushComponent = null;  // プッシュ実装コンポーネント

    /// <summary>
    /// Next automatic request code; f_ClearLocalNotification resets it to the minimum.
    /// </summary>
    private int requestCode = MinAutoRequestCode;

    // 通知受け取りイベント用デリゲート
    public event Action<NotifyMessage> eventNotifyMessage = _ => { };

	//=========================================================================================
	//プライベート拡張用関数
	//=========================================================================================

    /// <summary>
    /// このオブジェクト開始時に呼ばれる
    /// </summary>
    void Awake()
    {
        // The component is added here, so pushComponent is null for any static helper called
        // before this Awake runs.
        f_AddPushComponent();
    }

    /// <summary>
    /// 開始時に必ず呼ばれる
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Tokenが返ってきたら呼ばれる
    /// </summary>
    /// <param name="_tokenID"></param>
    private void f_CallbackTokenID(string _tokenID)
    {
        Debug.Log("Callback Token[" + _tokenID + "]");
    }

    /// <summary>
    /// サイレントにJavaサイドから呼び出される
    /// </summary>
    /// <param name="_json"></param>
    private void f_CallbackSilentNotify(string _json)
    {
        var _notify = new NotifyMessage(_json);

        Debug.Log("Callback Title[" + _notify.title + "] Message[" + _notify.message + "]");

        // The event starts with a no-op handler that no subscriber can remove, so this invocation
        // never hits a null delegate.
        eventNotifyMessage(_notify);
    }

    /// <summary>
    /// アプリケーション実行プラットフォームのインスタンスを生成
    /// </summary>
    private void f_AddPushComponent()
    {
        // Always attaches the Android implementation; the base PushPlatform behaviour is not
        // selected here on any platform.
        pushComponent = gameObject.AddComponent<PushPlatformAndroid>();

        pushComponent.eventTokenID       += f_CallbackTokenID;
        pushComponent.eventNotifyMessage += f_CallbackSilentNotify;
    }

	//=========================================================================================
	//パブリック拡張用関数
	//=========================================================================================

	// リクエストコード
	private int GetRequestCode()
	{
		// Returns the current code and then advances it. At 2999 it returns 2999 and wraps to
		// 2000, so after 1000 automatic sends the codes repeat.
		int _requestCode = requestCode;

		if (requestCode < MaxAutoRequestCode) requestCode++;
		else                                  requestCode = MinAutoRequestCode;

		return _requestCode;
	}

	// プッシュ通知イベントを追加
	public static void f_AddNotifyEvent(Action<NotifyMessage> _callback)
	{
		// Removal at 139 needs the same delegate instance that was added here.
		Singleton<PushManager>.Instance.eventNotifyMessage += _callback;
	}

	// プッシュ通知イベントを削除
	public static void f_DelNotifyEvent(Action<NotifyMessage> _callback)
	{
		Singleton<PushManager>.Instance.eventNotifyMessage -= _callback;
	}

    // システム側のPushの設定画面を開く
    public static void f_OpenSettingPush()
    {
        Singleton<PushManager>.Instance.pushComponent.f_OpenSettingPush();
    }

    // リモートサービス初期化を行う
    public static void f_Initialize()
    {
        Singleton<PushManager>.Instance.pushComponent.f_RegisterNotification();
    }

    // ローカルプッシュの予約をクリア（フリック再起動時など）
    public static void f_ClearLocalNotification()
    {
        Singleton<PushManager>.Instance.pushComponent.f_ClearLocalNotification();
        // After a clear, automatic codes start again at 2000.
        Singleton<PushManager>.Instance.requestCode = MinAutoRequestCode;
    }

	// ローカルプッシュを設定
	public static int f_SendLocalNotification(string _title, string _text, int _delaySeconds, int _requestCode = -1)
	{
		// A negative code means "pick one automatically". Any non-negative value, including the
		// LocalPushType codes, is passed through unchanged.
		if (_requestCode < 0) _requestCode = Singleton<PushManager>.Instance.GetRequestCode();

		// The platform's return value is ignored; the caller gets the code chosen above.
		Singleton<PushManager>.Instance.pushComponent.f_SendLocalNotification(_title, _text, _delaySeconds, _requestCode);

		return _requestCode;
	}

	// ローカルプッシュを設定
	public static int f_SendLocalNotification(string _title, string _text, DateTime _time, int _requestCode = -1)
	{
		if (_requestCode < 0) _requestCode = Singleton<PushManager>.Instance.GetRequestCode();

		// The delay is measured against the device clock. A time at or before now schedules
		// nothing but still returns, and may consume, a code. For 90.7 s ahead, the cast truncates
		// the delay to 90.
		var _now = DateTime.Now;
		if (_now < _time)
		{
			Singleton<PushManager>.Instance.pushComponent.f_SendLocalNotification(_title, _text, (int)(_time - _now).TotalSeconds, _requestCode);
		}

		return _requestCode;
	}

    // ローカルプッシュを再設定
    public static void f_SetAllLocalNotifications()
    {
        // ログインお待ちしてます
        f_SetLoginComeback();

        // 放置収入がMAXに向けて警告
        f_SetMapCorrect();
        
        // セール警告
        f_SetShopSale();
        
        // 今月のデイリージュエル警告
        f_SetMonthlyTicket();
    }

    // 「ログイン を促す」
    //      ログインしてないプレイヤーに向けて
    //      ログアウトと同時に起動
    private static void f_SetLoginComeback()
    {
        var _notification = GameDB.GetNotificationSettingByKey(LocalPushType.Login_Comeback.ToString());

        // param1 counts days with one added, so param1 = 2 targets three days out. time is stored
        // as HHMM, so 2130 gives 21:30.
        var _sendDateTime = DateTime.Now.AddDays(_notification.param1 + 1);
        var _time = new DateTime(_sendDateTime.Year, _sendDateTime.Month, _sendDateTime.Day, _notification.time / 100, _notification.time % 100, 0);

        f_SendLocalNotification(PushTitle, _notification.message, _time, (int)LocalPushType.Login_Comeback);
    }

    // 「放置を補正して報酬を獲得」
    //      放置収入ラインがいっぱいになっているプレイヤーに問いかける
    //      ログイン同時
    private static void f_SetMapCorrect()
    {
        // Opt-out setting that defaults to 1, meaning notifications are on.
        if (SaveData.f_GetInt("Option.PushingGenerate", 1) != 1) return;      // プッシュ通知されない
        if (!GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.DailyMission)) return;   // ストーリーチュートリアルが終わってない

        var _notification  = GameDB.GetNotificationSettingByKey(LocalPushType.Map_Correct.ToString());

        // まずは一番発券が遅くなる時間を探す
        long _unixTime = 0;
        // Finds the latest moment at which any stage factory becomes full. Factories that are
        // already full, null, or have no next_time contribute 0.
        foreach (var _stageId in PlayerData.dicStageFactory.Keys)
        {
            var _secondTime = 0L;

            var _stageFactoryInfo = PlayerData.dicStageFactory[_stageId];
            if (_stageFactoryInfo != null && _stageFactoryInfo.created_count < _stageFactoryInfo.max_create_count &&
                _stageFactoryInfo.next_time > 0)
            {
                var _remainCount = _stageFactoryInfo.max_create_count - _stageFactoryInfo.created_count;
                // For factory_type 2 the remaining count is in units of coinFactoryUnit. Integer
                // division drops a partial unit, e.g. 250 / 100 = 2, and below one unit the
                // factory is skipped.
                if (_stageFactoryInfo.factory_type == 2) _remainCount /= TourDB.coinFactoryUnit;

                if (_remainCount >= 1)
                {
                    if (_remainCount == 1)
                    {
                        _secondTime = _stageFactoryInfo.next_time;
                    }
                    else
                    {
                        // 複製回数を計算
                        _secondTime = _stageFactoryInfo.next_time + (_stageFactoryInfo.create_seconds_per * (_remainCount - 1));
                    }
                }
            }

            if (_unixTime < _secondTime) _unixTime = _secondTime;
        }

        // 計算終了
        if (_unixTime > 0)
        {
            // Converts the Unix time to a DateTime, which f_SendLocalNotification then compares
            // with DateTime.Now.
            var _time	= PlayerData.f_ConvertDateTime(_unixTime);
            f_SendLocalNotification(PushTitle, _notification.message, _time, (int)LocalPushType.Map_Correct);
        }
    }

    // 「本日のお得なBOOK08:00開始（24Hr）」
    // 「本日のお得なBOOK18:00開始（24Hr）」
    //      セール警告
    //      ログイン同時
    private static void f_SetShopSale()
    {
        if (SaveData.f_GetInt("Option.PushingTimeSale", 1) != 1) return;      // プッシュ通知されない
        if (!GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.DailyMission)) return;   // ストーリーチュートリアルが終わってない

        // 現在時間
        var _nowTime = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());

        // 8時割引の通知
        var _notification1 = GameDB.GetNotificationSettingByKey(LocalPushType.Shop_TimeSale1.ToString());
        // Compares the current time as HHMM against the setting: 7:45 gives 745 < 800, so today's
        // slot is scheduled. The date and this check use server time, but the delay is later
        // measured from the device clock.
        if (_notification1 != null && (_nowTime.Hour * 100 + _nowTime.Minute) < _notification1.time)
        {
            // すでに8時を超えてないなら発信予定
            var _time	= new DateTime(_nowTime.Year, _nowTime.Month, _nowTime.Day, _notification1.time / 100, _notification1.time % 100, 0);
            f_SendLocalNotification(PushTitle, _notification1.message, _time, (int)LocalPushType.Shop_TimeSale1);
        }

        // 18時割引の通知
        var _notification2 = GameDB.GetNotificationSettingByKey(LocalPushType.Shop_TimeSale2.ToString());
        if (_notification2 != null && (_nowTime.Hour * 100 + _nowTime.Minute) < _notification2.time)
        {
            // すでに18時を超えてないなら発信予定
            var _time	= new DateTime(_nowTime.Year, _nowTime.Month, _nowTime.Day, _notification2.time / 100, _notification2.time % 100, 0);
            f_SendLocalNotification(PushTitle, _notification2.message, _time, (int)LocalPushType.Shop_TimeSale2);
        }

        // 次回ほうチ１
        if(_notification1 != null)
        {
            // Tomorrow's same slot is always scheduled under its own code (3007 or 3008), so
            // today's and tomorrow's reminders can both be pending.
            var _time = new DateTime(_nowTime.Year, _nowTime.Month, _nowTime.Day, _notification1.time / 100, _notification1.time % 100, 0).AddHours(24);
            f_SendLocalNotification(PushTitle, _notification1.message, _time, (int)LocalPushType.Shop_TimeSale3);
        }
        // 次回ほうチ２
        if(_notification2 != null)
        {
            var _time = new DateTime(_nowTime.Year, _nowTime.Month, _nowTime.Day, _notification2.time / 100, _notification2.time % 100, 0).AddHours(24);
            f_SendLocalNotification(PushTitle, _notification2.message, _time, (int)LocalPushType.Shop_TimeSale4);
        }
    }

    private static void f_SetMonthlyTicket()
    {
        // Without any monthly pass, no pass reminders are set.
        if (!PlayerData.listMonthlyJewel.Any()) return;


        // 最小日数を求める
        var _minDays = int.MaxValue;
        for (var _jewelCnt = 0; _jewelCnt < PlayerData.listMonthlyJewel.Count; _jewelCnt++)
        {
            var _monthlyJewel = PlayerData.listMonthlyJewel[_jewelCnt];
            // The pass closest to expiry drives all three reminders.
            _minDays = Mathf.Min(_minDays, _monthlyJewel.remain_days);
        }

        var _sendDays = -1;

        // ~日以内になっれば「まだ期間ありますよ」を知らせる  -> 期限終了 + ログイン促す の代用
        var _notification1 = GameDB.GetNotificationSettingByKey(LocalPushType.MonthlyTicket_Comeback.ToString());
        // The comeback reminder fires param1 days from now, only if the nearest pass outlasts
        // that.
        if (_minDays > _notification1.param1)
        {
            _sendDays = _notification1.param1;

            // 発信時間を技庵
            var _sendDateTime = DateTime.Now.AddDays(_sendDays);
            var _time = new DateTime(_sendDateTime.Year, _sendDateTime.Month, _sendDateTime.Day, _notification1.time / 100, _notification1.time % 100, 0);

            // 通知設定
            f_SendLocalNotification(PushTitle, _notification1.message, _time, (int)LocalPushType.MonthlyTicket_Comeback);
        }


        // ~日以内になったら残り期間を知らせる
        var _notification2 = GameDB.GetNotificationSettingByKey(LocalPushType.MonthlyTicket_Limit1.ToString());
        // Fires param1 days before expiry: minDays 10 and param1 3 gives 7 days from now. It is
        // skipped when that lands on the comeback day; e.g. comeback param1 7 also gives 7, so
        // only the comeback reminder is set.
        if (_minDays > _notification2.param1 &&                     // 予約日数を実は超えていたのに、緩和で超えてなかったとき、ログイン促すと重複する場合あり
            _sendDays != _minDays - _notification2.param1)          // 重複していないか
        {
            // 発信時間を技庵
            var _sendDateTime = DateTime.Now.AddDays(_minDays - _notification2.param1);
            var _time = new DateTime(_sendDateTime.Year, _sendDateTime.Month, _sendDateTime.Day, _notification2.time / 100, _notification2.time % 100, 0);

            // 通知設定
            f_SendLocalNotification(PushTitle, _notification2.message, _time, (int)LocalPushType.MonthlyTicket_Limit1);
        }

        // ~日以内になったら残り期間を知らせる
        var _notification3 = GameDB.GetNotificationSettingByKey(LocalPushType.MonthlyTicket_Limit2.ToString());
        if (_minDays > _notification3.param1 &&                     // 予約日数を実は超えていたのに、緩和で超えてなかったとき、ログイン促すと重複する場合あり
            _sendDays != _minDays - _notification3.param1)          // 重複していないか
        {
            // 発信時間を技庵
            var _sendDateTime = DateTime.Now.AddDays(_minDays - _notification3.param1);
            var _time = new DateTime(_sendDateTime.Year, _sendDateTime.Month, _sendDateTime.Day, _notification3.time / 100, _notification3.time % 100, 0);

            // 通知設定
            f_SendLocalNotification(PushTitle, _notification3.message, _time, (int)LocalPushType.MonthlyTicket_Limit2);
        }


    }
}
