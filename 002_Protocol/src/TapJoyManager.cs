/*
 * Reports player state and activity to the Tapjoy SDK as user properties, cohort variables and
 * custom events, and drives an offer wall. Start subscribes to Tapjoy connect events and registers
 * handlers with NetworkManager for server responses. Each handler checks apiSuccess, then
 * refreshes cached user values or tracks an event. The user-value setters compare against a copy
 * persisted in SaveData under "Tapjoy.*" keys and call the SDK only when it changed. For the offer
 * wall, InitOfferWall has to find content before OpenOfferWall will show anything; the show path
 * subscribes placement handlers and ends through EndShowOfferWall, which runs the caller's close
 * callback.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Tapjoy管理クラス
/// </summary>
public class TapJoyManager : Singleton<TapJoyManager> {
	#region 定数
	/// <summary>
	/// Passed to Tapjoy.Connect in InitTapJoy, and only when the SDK is not already connected.
	/// </summary>
	private const string TapjoySdkKey = "YOUR_TAPJOY_SDK_KEY";  // Tapjoy SDK Key

	/// <summary>使用ジュエル情報</summary>
	/// <remarks>Tapjoy Event送信時の"use_jewel"のキー</remarks>
	private enum UseJewelValue {
		/// <summary>
		/// Each member's name, taken with ToString(), is the type string sent in the jewel-use
		/// event, so renaming a member changes the reported value; CoinExchane is sent exactly as
		/// spelled.
		/// </summary>
		ResetRanking,
		NekocanExchange,
		CoinExchane,
		ResetShop,
		ResetTempShop,
		BuyShopItem,
		BuyTempShopItem,
		GachaPlay,
		FriendExpand,
	}

	/// <summary>
	/// Every placement callback compares TJPlacement.GetName() with this value, so events for
	/// placements with other names pass through untouched.
	/// </summary>
	private const string OfferWallName = "offerwall_unit";				// Tapjoy定義OfferWall名

	/// <summary>
	/// Category constants are the first TrackEvent argument; the Format constants take an ID
	/// through string.Format, so EventFirstFormat with stage 12 gives "FirstClear.12".
	/// </summary>
	private const string CategoryMap = "Map";							// カテゴリ：Map関連
	private const string EventFirstFormat = "FirstClear.{0}";			// 初クリアステージ
	private const string CategoryShooting = "Shooting";					// カテゴリ：シューティング関連
	private const string EventShootingPlay = "Play";					// プレイしたステージ
	private const string EventShootingSkip = "Skip";					// スキップしたステージ
	private const string CategoryJewel = "Jewel";						// カテゴリ：ジュエル関連
	private const string EventJewelUse = "Use";							// ジュエル消費
	private const string CategoryTutorial = "Tutorial";					// カテゴリ：チュートリアル関連
	private const string EventSenarioFormat = "Senario.{0}";			// シナリオ進行
	private const string EventMovie = "PlayMovie";						// 再生したムービー
	private const string CategoryEvent = "Event";						// カテゴリ：イベント関連
	private const string EventGrowFormat = "Grow.{0}";					// Event[ID]のグローしたキャラ
	private const string EventBingoFormat = "Bingo.{0}";				// Event[ID]のビンゴ
	/// <summary>
	/// CustomEventBingo fills this with sheet_number, e.g. "Sheet.3", and sends it as the parameter
	/// under the action "Bingo.{eventID}".
	/// </summary>
	private const string EventBingoSheetFormat = "Sheet.{0}";
	private const string CategoryMission = "Mission";					// カテゴリ：ミッション関連
	private const string EventDailyComplete = "DailyComplete";			// デイリーチャレンジ完了
	#endregion

	#region メンバー変数
	/// <summary>
	/// InitTapJoy instantiates this prefab once and parents it under this object.
	/// </summary>
	[SerializeField, HeaderAttribute("Tapjoy")]
	public GameObject prefabTapjoy;         // Tapjoyプレハブ
	/// <summary>
	/// When true, Start calls InitTapJoy itself; when false, nothing connects until Initialize is
	/// called.
	/// </summary>
	[SerializeField]
	public bool initStart;					// 起動直後に初期化を行うか

	/// <summary>
	/// Set on the first InitTapJoy so later calls return early; CallbackConnectFailure clears it so
	/// Initialize can try again.
	/// </summary>
	private bool initTapjoy;				// Tapjoy初期化フラグ
	/// <summary>
	/// Set as soon as CheckOfferWall starts a request and kept after the request finishes, so later
	/// checks reuse existOfferWall; reset only when CreatePlacement returns null. ShowOfferWall
	/// also requires it.
	/// </summary>
	private bool initOfferWall;				// Tapjoy OfferWall初期化フラグ
	/// <summary>
	/// Written from IsContentAvailable in the init success callback; it stays false after a failed
	/// request.
	/// </summary>
	private bool existOfferWall;			// Tapjoy OfferWall存在確認フラグ

	/// <summary>
	/// Reassigned by both CheckOfferWall and ShowOfferWall; each creates a new placement object.
	/// </summary>
	private TapjoyUnity.TJPlacement placementOfferwall;
	/// <summary>
	/// Holds the pending init caller until the first init request callback, which invokes it and
	/// sets it back to null.
	/// </summary>
	private System.Action<bool> callbackOfferWallInit;		// OfferWall初期化コールバック
	/// <summary>
	/// Invoked once by EndShowOfferWall and then cleared.
	/// </summary>
	private System.Action callbackOfferWallClose;           // OfferWall閉じたコールバック
	#endregion

	#region プロパティ
	/// <summary>エディタ上で実行中か</summary>
	private bool isEditor {
		// True only in the Windows or macOS editor; the send methods use it to skip their
		// connection check, so in the editor they call the SDK even without a connection.
		get{ return (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor); }
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public static void Initialize()
	{
		// The static wrappers route to the singleton instance so callers need no reference to this
		// component.
		Singleton<TapJoyManager>.Instance.InitTapJoy();
	}

	/// <summary>
	/// プッシュ通知の初期化
	/// </summary>
	public static void InitializePushNotification()
	{
		Singleton<TapJoyManager>.Instance.InitPush();
	}

	/// <summary>
	/// IDのセット
	/// </summary>
	public static void SetUserID()
	{
		Singleton<TapJoyManager>.Instance.SetInfo_ID();
	}

	/// <summary>
	/// ユーザ情報のセット
	/// </summary>
	public static void SetUserInfo()
	{
		// Sends level, friend count, the three cohort variables and the data version; each setter
		// checks its own cache, so repeated calls resend only what changed.
		Singleton<TapJoyManager>.Instance.SetInfo_Level();
		Singleton<TapJoyManager>.Instance.SetInfo_FriendCount();
		Singleton<TapJoyManager>.Instance.SetCohort1_MonthlyTicket();
		Singleton<TapJoyManager>.Instance.SetCohort2_JewelCount();
		Singleton<TapJoyManager>.Instance.SetCohort3_TicketCount();
		Singleton<TapJoyManager>.Instance.SetDataVersion();
	}

	/// <summary>
	/// コイン/ネコ缶の課金送信
	/// </summary>
	/// <param name="_productID">プロダクトID</param>
	/// <param name="_price">価格</param>
	/// <param name="_currencyCode">通過コード</param>
	public static void SendPurchaseEvent(string _productID, int _price, string _currencyCode)
	{
		// The price stays an int here and is handed on unchanged to TrackPurchase.
		Singleton<TapJoyManager>.Instance.TracEventPurchase(_productID, _price, _currencyCode);
	}

	/// <summary>
	/// チュートリアルムービーの送信
	/// </summary>
	/// <param name="_name">再生したムービーの名前</param>
	public static void SendTutorialMovie(string _name)
	{
		Singleton<TapJoyManager>.Instance.CustomEventTutorialMovie(_name);
	}

	/// <summary>
	/// OfferWallの情報取得
	/// </summary>
	/// <param name="_callback">成否通知</param>
	public static void InitOfferWall(System.Action<bool> _callback)
	{
		// The callback gets false at once when not connected, the stored result when a check
		// already ran, and otherwise the result later from a placement callback.
		Singleton<TapJoyManager>.Instance.CheckOfferWall(_callback);
	}

	/// <summary>
	/// OfferWallの表示要求
	/// </summary>
	public static void OpenOfferWall( System.Action _callback )
	{
		// The callback runs immediately in the editor or when no offer wall was found; otherwise
		// it runs after the wall is dismissed or its request fails.
		Singleton<TapJoyManager>.Instance.ShowOfferWall( _callback );
	}

	/// <summary>
	/// 処理開始
	/// </summary>
	private void Awake()
	{}

	/// <summary>
	/// 起動開始
	/// </summary>
	private void Start()
	{
		// Tapjoyコールバック設定
		TapjoyUnity.Tapjoy.OnConnectSuccess += CallbackConnectSuccess;
		// Subscribed before InitTapJoy below, so a connection attempted from Start reports back
		// through these handlers; OnDisable removes them.
		TapjoyUnity.Tapjoy.OnConnectFailure += CallbackConnectFailure;

		// 初期化
		if( initStart ) { InitTapJoy(); }

		#region イベント設定
		// All server-response handlers are registered here in Start; each runs on its message
		// type's response and returns without doing anything unless apiSuccess is set.
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_List, RecvCallback_CheckFriend);                                            // フレンド一覧

		NetworkManager.f_RegisterCallback(ProtocolPayment.MsgType_Purchase, RecvCallback_Purchase);                                             // 課金

		NetworkManager.f_RegisterCallback( ProtocolItem.MsgType_GetPresent, RecvCallback_GetPresent );                                          // プレゼント受け取り
		NetworkManager.f_RegisterCallback( ProtocolRanking.MsgType_ResetRankingChallengeCount, RecvCallback_ResetRankingChallengeCount );      // ランキング挑戦回数リセット
		NetworkManager.f_RegisterCallback( ProtocolFriend.MsgType_Expand, RecvCallback_FriendExpand );                                         // フレンド枠追加

		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_NekocanExchange, RecvCallback_NekocanExchange);                              // ネコ缶交換
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_CoinExchange, RecvCallback_CoinExchange);                                    // コイン交換
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetShopData, RecvCallback_ResetShopData);                                  // ショップデータ更新
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetTemporaryShopData, RecvCallback_ResetTemporaryShopData);                // 特殊ショップデータ更新
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopBuyItem, RecvCallback_ShopBuyItem);                                     // ショップ購入

		NetworkManager.f_RegisterCallback(ProtocolGacha.MsgType_GachaPlay, RecvCallback_GachaPlay);                                         // ガチャプレイ

		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartShooting, RecvCallback_StartShooting);                                 // シューティング開始
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartDailyRankingShooting, RecvCallback_StartShootingDaily);                // シューティング開始(デイリー)
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartWeeklyRankingShooting, RecvCallback_StartShootingWeekly);              // シューティング開始(ウィークリー)
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartGrowthShooting, RecvCallback_StartShootingGrowth);                    // イベントクエスト開始
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndShooting, RecvCallback_EndShooting);                                     // シューティング終了
		// The daily, weekly and growth end messages share RecvCallback_EndShooting with the normal
		// one, which is why that handler works with the base response type.
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndDailyRankingShooting, RecvCallback_EndShooting);                          // シューティング終了(デイリー)
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndWeeklyRankingShooting, RecvCallback_EndShooting);                         // シューティング終了(ウィークリー)
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndGrowthShooting, RecvCallback_EndShooting);                                // イベントクエストクリア
		NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_SkipShooting, RecvCallback_SkipShooting);                                   // シューティングスキップ

		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_TutorialStatus, RecvCallback_Tutorial);                                    // チュートリアル進行

		NetworkManager.f_RegisterCallback( ProtocolEvent.MsgType_GrowAccept, RecvCallback_EventGrowAccept );								// イベントグロー成功
		NetworkManager.f_RegisterCallback( ProtocolEvent.MsgType_BingoData, RecvCallback_EventBingoData );									// ビンゴデータ

		NetworkManager.f_RegisterCallback( ProtocolChara.MsgType_GradeUp, RecvCallback_GradeUp );											// キャラグレードアップ

		NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ReportDaily, RecvCallback_ReportDaily);								// 実績、報告
		#endregion
	}

	/// <summary>
	/// 破棄時のイベント解除
	/// </summary>
	private void OnDisable()
	{
		// Only the two connect handlers are removed here; the NetworkManager registrations made in
		// Start are left as they are.
		TapjoyUnity.Tapjoy.OnConnectSuccess -= CallbackConnectSuccess;
		TapjoyUnity.Tapjoy.OnConnectFailure -= CallbackConnectFailure;
	}

	/// <summary>
	/// 通信コールバック(課金)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_Purchase(Protocol.NetworkRecvData _recv)
	{
		// Every handler casts with as to the response type of its message and then reads
		// apiSuccess.
		ProtocolPayment.RecvPurchase recv = _recv as ProtocolPayment.RecvPurchase;
		if( recv.apiSuccess )
		{
			// A purchase can change both the monthly bonus set and the jewel count, so both
			// cohorts are re-evaluated.
			SetCohort1_MonthlyTicket();
			SetCohort2_JewelCount();
		}
	}

	/// <summary>
	/// 通信コールバック(フレンド一覧)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_CheckFriend(Protocol.NetworkRecvData _recv)
	{
		// Only the friend count is refreshed; it is read from PlayerData.dicFriend, not from this
		// response.
		Protocol.BaseRecvData recv = _recv as Protocol.BaseRecvData;
		if( recv.apiSuccess) {
			SetInfo_FriendCount();
		}
	}

	/// <summary>
	/// 通信コールバック(コホート判定対象API)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_CheckUserCohort(Protocol.NetworkRecvData _recv)
	{
		Protocol.BaseRecvData recv = _recv as Protocol.BaseRecvData;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			// Of the listed messages, only these three also re-evaluate the ticket cohort.
			if (recv.recvType == ProtocolItem.MsgType_GetPresent ||
				recv.recvType == ProtocolShop.MsgType_ShopBuyItem ||
				recv.recvType == ProtocolGacha.MsgType_GachaPlay)
			{
				SetCohort3_TicketCount();
			}
		}
	}

	/// <summary>
	/// 通信コールバック(プレゼント受け取り)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_GetPresent(Protocol.NetworkRecvData _recv)
	{
		// Receiving presents can change both jewels and tickets, so both cohorts are re-evaluated.
		ProtocolItem.RecvGetPresent recv = _recv as ProtocolItem.RecvGetPresent;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			SetCohort3_TicketCount();
		}
	}

	/// <summary>
	/// 通信コールバック(ランキングチャレンジ回数リセット)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_ResetRankingChallengeCount(Protocol.NetworkRecvData _recv)
	{
		ProtocolRanking.RecvResetRankingChallengeCount recv = _recv as ProtocolRanking.RecvResetRankingChallengeCount;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			// use_jewel comes from the server; CustomEventJewelUse drops values of zero or less,
			// so a free reset sends no event.
			CustomEventJewelUse(UseJewelValue.ResetRanking.ToString(), recv.use_jewel);
		}
	}

	/// <summary>
	/// 通信コールバック(フレンド枠拡張)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_FriendExpand(Protocol.NetworkRecvData _recv)
	{
		ProtocolFriend.RecvFriendExpand recv = _recv as ProtocolFriend.RecvFriendExpand;
		if( recv.apiSuccess )
		{
			SetCohort2_JewelCount();
			// The cost comes from the GameDB friend-expand entry's param1; when that entry is
			// null, 1 is sent.
			GameDB.Game friendExpandParam = GameDB.GetFriendExpandParam();
			CustomEventJewelUse(UseJewelValue.FriendExpand.ToString(), ( friendExpandParam != null ) ? friendExpandParam.param1 : 1 );
		}
	}

	/// <summary>
	/// 通信コールバック(ネコ缶交換)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_NekocanExchange(Protocol.NetworkRecvData _recv)
	{
		ProtocolShop.RecvNekocanExchange recv = _recv as ProtocolShop.RecvNekocanExchange;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			// When the product is not found, the jewel cohort has still been refreshed but no
			// jewel-use event is sent.
			GameData.NekocanProduct product = GameData.GetNekocanProductInfo(recv.productID);
			if (product != null)
			{
				CustomEventJewelUse(UseJewelValue.NekocanExchange.ToString(), product.jewel_count);
			}
		}
	}

	/// <summary>
	/// 通信コールバック(コイン交換)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_CoinExchange(Protocol.NetworkRecvData _recv)
	{
		ProtocolShop.RecvCoinExchange recv = _recv as ProtocolShop.RecvCoinExchange;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			GameData.CoinProduct product = GameData.GetCoinProductInfo(recv.productID);
			if (product != null)
			{
				CustomEventJewelUse(UseJewelValue.CoinExchane.ToString(), product.jewel_count);
			}
		}
	}

	/// <summary>
	/// 通信コールバック(ショップデータリセット)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_ResetShopData(Protocol.NetworkRecvData _recv)
	{
		ProtocolShop.RecvResetShopData recv = _recv as ProtocolShop.RecvResetShopData;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			CustomEventJewelUse(UseJewelValue.ResetShop.ToString(), recv.use_jewel);
		}
	}

	/// <summary>
	/// 通信コールバック(特殊ショップデータリセット)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_ResetTemporaryShopData(Protocol.NetworkRecvData _recv)
	{
		ProtocolShop.RecvResetTemporaryShopData recv = _recv as ProtocolShop.RecvResetTemporaryShopData;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			CustomEventJewelUse(UseJewelValue.ResetTempShop.ToString(), recv.use_jewel);
		}
	}

	/// <summary>
	/// 通信コールバック(ショップ商品購入)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_ShopBuyItem(Protocol.NetworkRecvData _recv)
	{
		ProtocolShop.RecvShopBuyItem recv = _recv as ProtocolShop.RecvShopBuyItem;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			GameData.NormalShopOrderData info1 = GameData.GetNormalShopOrderData(recv.order_id);
			// buy_type 2 marks a jewel purchase. The price is discount_price unless it is 0:
			// buy_price 100 with discount 80 sends 80, and with discount 0 sends 100.
			if (info1 != null && info1.order_id == recv.order_id && info1.buy_type == 2) {
				CustomEventJewelUse(UseJewelValue.BuyShopItem.ToString(), (info1.discount_price == 0) ? info1.buy_price : info1.discount_price);
			}
			// The same order_id is also looked up in the temporary shop, so an ID that matches in
			// both shops produces two events.
			GameData.TemporaryShopOrderData info2 = GameData.GetTemporaryShopOrderData(recv.order_id);
			if (info2 != null && info2.order_id == recv.order_id && info2.buy_type == 2)
			{
				CustomEventJewelUse(UseJewelValue.BuyTempShopItem.ToString(), (info2.discount_price == 0) ? info2.buy_price : info2.discount_price);
			}
		}
	}

	/// <summary>
	/// 通信コールバック(ガチャプレイ)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_GachaPlay(Protocol.NetworkRecvData _recv)
	{
		ProtocolGacha.RecvGachaPlay recv = _recv as ProtocolGacha.RecvGachaPlay;
		if (recv.apiSuccess)
		{
			SetCohort2_JewelCount();
			GameData.GachaInfo info = GameData.GetGachaInfo(recv.gachaID);
			// price_type 2 marks a jewel gacha, and the amount is price times the number of
			// prizes: price 50 with 10 prizes sends 500.
			if (info != null && info.price_type == 2)
			{
				CustomEventJewelUse(UseJewelValue.GachaPlay.ToString(), info.price * recv.prize.Length);
			}
		}
	}

	/// <summary>
	/// 通信コールバック(シューティング開始)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_StartShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartShooting recv = _recv as ProtocolQuest.RecvStartShooting;
		if (recv.apiSuccess)
		{
			// The mode label goes in the fourth TrackEvent argument next to the stage ID; the
			// other start handlers differ only in this label.
			CustomEventShootingStart(recv.stageID, "Normal");
		}
	}

	/// <summary>
	/// 通信コールバック(シューティング開始(デイリー))
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_StartShootingDaily(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartDailyRankingShooting recv = _recv as ProtocolQuest.RecvStartDailyRankingShooting;
		if (recv.apiSuccess)
		{
			CustomEventShootingStart(recv.stageID, "Daily");
		}
	}

	/// <summary>
	/// 通信コールバック(シューティング開始(ウィークリー))
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_StartShootingWeekly(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartWeeklyRankingShooting recv = _recv as ProtocolQuest.RecvStartWeeklyRankingShooting;
		if (recv.apiSuccess)
		{
			CustomEventShootingStart(recv.stageID, "Weekly");
		}
	}

	/// <summary>
	/// 通信コールバック(シューティング開始(イベント))
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_StartShootingGrowth(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvStartGrowthShooting recv = _recv as ProtocolQuest.RecvStartGrowthShooting;
		if (recv.apiSuccess)
		{
			CustomEventShootingStart(recv.stageID, "Growth");
		}
	}

	/// <summary>
	/// 通信コールバック(シューティング終了)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_EndShooting(Protocol.NetworkRecvData _recv)
	{
		// Cast to the base type because four end messages share this handler; only RecvEndShooting
		// carries first-clear data.
		Protocol.BaseRecvData rc = _recv as Protocol.BaseRecvData;
		if (rc.apiSuccess)
		{
			SetInfo_Level();
			// Daily, weekly and growth ends update the level but never send a first-clear event.
			if(rc is ProtocolQuest.RecvEndShooting){
				ProtocolQuest.RecvEndShooting recv = _recv as ProtocolQuest.RecvEndShooting;
				// The level sent comes from the player data in this response, not from PlayerData.
				if (recv.isFirstClear == 1)
				{
					CustomEventShootingFirstClear( recv.stageID, recv.player.level );
				}
			}
		}
	}

	/// <summary>
	/// 通信コールバック(シューティングスキップ)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_SkipShooting(Protocol.NetworkRecvData _recv)
	{
		ProtocolQuest.RecvSkipShooting recv = _recv as ProtocolQuest.RecvSkipShooting;
		if (recv.apiSuccess)
		{
			// The level is refreshed before the skip event; skipTimes is sent as the numeric event
			// value.
			SetInfo_Level();
			CustomEventShootingSkip(recv.stageID, recv.skipTimes);
		}
	}

	/// <summary>
	/// 通信コールバック(チュートリアル進行)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_Tutorial(Protocol.NetworkRecvData _recv)
	{
		ProtocolPlayer.RecvTutorialStatus recv = _recv as ProtocolPlayer.RecvTutorialStatus;
		if (recv.apiSuccess)
		{
			// The login count comes from PlayerData.other.total_login_count, not from the
			// response.
			CustomEventTutorial(recv.scenarioID, PlayerData.other.total_login_count);
		}
	}

	/// <summary>
	/// 通信コールバック(イベント・グロー)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_EventGrowAccept( Protocol.NetworkRecvData _recv )
	{
		ProtocolEvent.RecvGrowAccept recv = _recv as ProtocolEvent.RecvGrowAccept;
		if( recv.apiSuccess )
		{
			// Any non-empty character list sends grade 1; the list's contents are not inspected.
			if( ( recv.charaInfos != null ) && ( recv.charaInfos.Length > 0 ) )
			{
				CustomEventGrowth( recv.eventID, 1 );
			}
		}
	}

	/// <summary>
	/// 通信コールバック(ビンゴデータ)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_EventBingoData( Protocol.NetworkRecvData _recv )
	{
		ProtocolEvent.RecvBingoEvent recv = _recv as ProtocolEvent.RecvBingoEvent;
		if( recv.apiSuccess )
		{
			// Only the event IDs come from the response; CustomEventBingo reads sheet state from
			// GameData.
			for( int i = 0; i < recv.bingoEvents.Length; ++i )
			{
				int eventID = recv.bingoEvents[ i ].event_id;
				CustomEventBingo( eventID );
			}
		}
	}

	/// <summary>
	/// 通信コールバック(キャラグレードアップ)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_GradeUp( Protocol.NetworkRecvData _recv )
	{
		ProtocolChara.RecvGradeUp recv = _recv as ProtocolChara.RecvGradeUp;
		if( recv.apiSuccess )
		{
			if( ( recv.charaInfos != null ) && ( recv.charaInfos.Length > 0 ) )
			{
				// Only the first returned character is checked for belonging to a grow event.
				int charaSerial = recv.charaInfos[ 0 ].serial;
				if( GameData.IsGrowEventChara( charaSerial ) )
				{
					int eventID = GameData.GetGrowEventID( charaSerial );
					PlayerData.CharacterInfo charaInfo = PlayerData.f_GetCharacterInfo( charaSerial );
					if( charaInfo != null )
					{
						// The grade comes from PlayerData after this response, not from the
						// response itself.
						CustomEventGrowth( eventID, charaInfo.grade);
					}
				}
			}
		}
	}

	/// <summary>
	/// 通信コールバック(デイリーミッション完了)
	/// </summary>
	/// <param name="_recv">受信データ</param>
	private void RecvCallback_ReportDaily( Protocol.NetworkRecvData _recv )
	{
		ProtocolAchievement.RecvReportDaily recv = _recv as ProtocolAchievement.RecvReportDaily;
		if( recv.apiSuccess )
		{
			// The event fires when no daily achievement is uncleared, which also holds for an
			// empty dictionary, and every successful report while all are clear sends it again.
			if( !PlayerData.dicDailyAchievement.Values.Where( _d => _d.isClear == false ).Any() )
			{
				CustomEventDailyMission( (int)PlayerData.player.level );
			}
		}
	}

	/// <summary>
	/// Tapjoyの処理初期化
	/// </summary>
	private void InitTapJoy()
	{
		// 多重初期化防止
		if( initTapjoy )
		{
			return;
		}
		initTapjoy = true;

		// Tapjoy(Manager)生成
		GameObject tapjoyObject = GameObject.Instantiate( prefabTapjoy ) as GameObject;
		// Removes "(Clone)" so the instance has the prefab's name.
		tapjoyObject.name = tapjoyObject.name.Replace("(Clone)", string.Empty);
		// Parenting under this manager ties the SDK object's lifetime to this one.
		tapjoyObject.transform.parent = transform;

		// Tapjoy処理初期化
		if( !TapjoyUnity.Tapjoy.IsConnected )
		{
			// When already connected, no connect call is made and neither connect callback is
			// triggered from here.
			TapjoyUnity.Tapjoy.Connect( TapjoySdkKey );
		}
	}

	private void InitPush(){
	}

	/// <summary>
	/// 送信情報のセット(ID)
	/// </summary>
	private void SetInfo_ID()
	{
		// Outside the editor nothing is sent until the SDK is connected; in the editor the call
		// goes ahead anyway.
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// displayID becomes the Tapjoy user ID; no cache is kept, so every call sends it again.
		TapjoyUnity.Tapjoy.SetUserID( PlayerData.player.displayID );
	}

	/// <summary>
	/// 送信情報のセット(Lv)
	/// </summary>
	private void SetInfo_Level()
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// キャッシュ情報と差異があったら更新
		if( SaveData.f_GetInt( "Tapjoy.Level", -1 ) != PlayerData.player.level )
		{
			Debug.Log( "[Tapjoy]SetInfo_Level(" + SaveData.f_GetInt( "Tapjoy.Level", -1 ) + ")->(" + PlayerData.player.level + ")" );
			SaveData.f_SetInt( "Tapjoy.Level", PlayerData.player.level );
			TapjoyUnity.Tapjoy.SetUserLevel( PlayerData.player.level );
		}
	}

	/// <summary>
	/// 送信情報のセット(フレンド数)
	/// </summary>
	private void SetInfo_FriendCount()
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// キャッシュ情報と差異があったら更新
		if( SaveData.f_GetInt( "Tapjoy.Friend", -1 ) != PlayerData.dicFriend.Count )
		{
			Debug.Log( "[Tapjoy]SetInfo_FriendCount(" + SaveData.f_GetInt( "Tapjoy.Friend", -1 ) + ")->(" + PlayerData.dicFriend.Count + ")" );
			SaveData.f_SetInt( "Tapjoy.Friend", PlayerData.dicFriend.Count );
			TapjoyUnity.Tapjoy.SetUserFriendCount( PlayerData.dicFriend.Count );
		}
	}

	/// <summary>
	/// バージョン情報の送信
	/// </summary>
	private void SetDataVersion()
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		string dataVersion = string.Empty;
		// UserData.appTime is the version string; the empty default of the cache means the first
		// non-empty value is sent.
		dataVersion = UserData.appTime;

		// キャッシュ情報と差異があったら更新
		if( SaveData.f_GetString( "Tapjoy.DataVersion", string.Empty ) != dataVersion )
		{
			Debug.Log( "[Tapjoy]DataVersion (" + SaveData.f_GetString( "Tapjoy.DataVersion", string.Empty ) + ")->(" + dataVersion + ")" );
			SaveData.f_SetString( "Tapjoy.DataVersion", dataVersion );
			TapjoyUnity.Tapjoy.SetAppDataVersion( dataVersion );
		}
	}

	/// <summary>
	/// コホート情報の送信(月額課金特典)
	/// </summary>
	private void SetCohort1_MonthlyTicket()
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// -1 stands for no monthly bonus. The loop keeps the highest bonus_count: counts 3 and 7
		// give 7 and "Tokutoku.7", while an empty list keeps -1 and gives "NoTokutoku".
		int type = -1;

		// 所持している月額課金特典
		{
			for( int i = 0;i < PlayerData.listMonthlyJewel.Count;i++ )
			{
				PlayerData.MonthlyJewelInfo monthlyJewel = PlayerData.listMonthlyJewel[ i ];
				type = Mathf.Max( type, monthlyJewel.bonus_count );
			}
		}

		// キャッシュ情報と差異があったら更新
		if( SaveData.f_GetString( "Tapjoy.Cohort1", string.Empty ) != type.ToString() )
		{
			Debug.Log( "[Tapjoy]Cohort1 (" + SaveData.f_GetString( "Tapjoy.Cohort1", string.Empty ) + ")->(" + type + ")" );
			SaveData.f_SetString( "Tapjoy.Cohort1", type.ToString() );

			string cohortMonthlyTicketValue = string.Empty;
			if( type < 0 ) {
				cohortMonthlyTicketValue = "NoTokutoku";
			}
			else{
				cohortMonthlyTicketValue = string.Format( "Tokutoku.{0}", type );
			}
			TapjoyUnity.Tapjoy.SetUserCohortVariable( 1, cohortMonthlyTicketValue );
		}
	}

	/// <summary>
	/// コホート情報の送信(ジュエル保有数)
	/// </summary>
	private void SetCohort2_JewelCount()
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// Bucketed as 0 for "NoJewel", below 500 for "1-499" and otherwise "500 Over": 499 gives
		// "1-499" and 500 gives "500 Over". A negative count would also fall into "1-499".
		int jewel = (int)PlayerData.player.jewel;

		string type = string.Empty;
		if( jewel == 0 ) {
			type = "NoJewel";
		}
		else if( jewel < 500 ) {
			type = "1-499";
		}
		else {
			type = "500 Over";
		}

		// キャッシュ情報と差異があったら更新
		if( SaveData.f_GetString( "Tapjoy.Cohort2", string.Empty ) != type )
		{
			Debug.Log( "[Tapjoy]Cohort2 (" + SaveData.f_GetString( "Tapjoy.Cohort2", string.Empty ) + ")->(" + type + ")" );
			SaveData.f_SetString( "Tapjoy.Cohort2", type );
			TapjoyUnity.Tapjoy.SetUserCohortVariable( 2, type );
		}
	}

	/// <summary>
	/// コホート情報の送信(チケット保有数)
	/// </summary>
	private void SetCohort3_TicketCount()
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		int ticket = 0;

		// 所持しているチケット
		{
			// Sums item_count over items whose consumeDB.type is 3; only zero versus non-zero
			// decides the label.
			foreach( int itemSerial in PlayerData.dicItem.Keys )
			{
				PlayerData.ItemInfo itemInfo = PlayerData.dicItem[ itemSerial ];

				// チケット
				if( itemInfo.consumeDB.type == 3 ) {
					ticket += itemInfo.item_count;
				}
			}
		}

		string type = string.Empty;
		if( ticket == 0 ) {
			type = "NoTicket";
		}
		else {
			type = "Ticket";
		}

		// キャッシュ情報と差異があったら更新
		if( SaveData.f_GetString( "Tapjoy.Cohort3", string.Empty ) != type )
		{
			Debug.Log( "[Tapjoy]Cohort3 (" + SaveData.f_GetString( "Tapjoy.Cohort3", string.Empty ) + ")->(" + type + ")" );
			SaveData.f_SetString( "Tapjoy.Cohort3", type );
			// Cohort slot 3; slots 1 and 2 are set by the two methods above.
			TapjoyUnity.Tapjoy.SetUserCohortVariable( 3, type );
		}
	}

	/// <summary>
	/// 課金のイベント(コイン/ネコ缶)
	/// </summary>
	/// <param name="_productID">プロダクトID</param>
	/// <param name="_price">価格</param>
	/// <param name="_currencyCode">通過コード</param>
	private void TracEventPurchase(string _productID, int _price, string _currencyCode)
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// The argument order differs from this method's parameters: product ID, currency code,
		// price, then null.
		TapjoyUnity.Tapjoy.TrackPurchase( _productID, _currencyCode, _price, null );
	}

	/// <summary>
	/// OfferWallのユニット存在チェック
	/// </summary>
	/// <param name="_callback"></param>
	private void CheckOfferWall(System.Action<bool> _callback)
	{
		// Returning false here leaves initOfferWall unset, so a later call will try again; unlike
		// the send methods, there is no editor bypass.
		if (!TapjoyUnity.Tapjoy.IsConnected)
		{
			_callback.Invoke(false);
			return;
		}
		
		//初期化済みの場合の処理
		if(initOfferWall){
			// If the first request is still pending, this returns the false written at the start
			// of that request.
			_callback.Invoke(existOfferWall);
			return;
		}
		
		initOfferWall = true;
		existOfferWall = false;
		// Only one pending init callback is kept.
		callbackOfferWallInit = _callback;	//コールバック設定

		placementOfferwall = TapjoyUnity.TJPlacement.CreatePlacement( OfferWallName );
		if( placementOfferwall != null ){
			//イベント設定
			TapjoyUnity.TJPlacement.OnRequestSuccess += CallbackPlacementRequestSuccess_Init;
			TapjoyUnity.TJPlacement.OnRequestFailure += CallbackPlacementRequestFailure_Init;

			placementOfferwall.RequestContent();
		}else{
			// Resets the state so a later CheckOfferWall can create the placement again.
			initOfferWall = false;
			callbackOfferWallInit = null;
			_callback.Invoke(false);
		}
	}

	/// <summary>
	/// Keeps the show handlers from being subscribed twice, which would make each callback, and so
	/// EndShowOfferWall, run more than once.
	/// </summary>
	private bool registerCallback = false;
	private void RegisterPlacementEvent()
	{
		if( !registerCallback )
		{
			TapjoyUnity.TJPlacement.OnRequestSuccess		+= CallbackPlacementRequestSuccess;
			TapjoyUnity.TJPlacement.OnRequestFailure		+= CallbackPlacementRequestFailure;
			TapjoyUnity.TJPlacement.OnContentReady			+= CallbackPlacementContentReady;
			TapjoyUnity.TJPlacement.OnContentShow			+= CallbackPlacementContentShow;
			TapjoyUnity.TJPlacement.OnContentDismiss		+= CallbackPlacementContentDismiss;
		}
		registerCallback = true;
	}

	private void ReleasePlacementEvent()
	{
		if( registerCallback )
		{
			TapjoyUnity.TJPlacement.OnRequestSuccess		-= CallbackPlacementRequestSuccess;
			TapjoyUnity.TJPlacement.OnRequestFailure		-= CallbackPlacementRequestFailure;
			TapjoyUnity.TJPlacement.OnContentReady			-= CallbackPlacementContentReady;
			TapjoyUnity.TJPlacement.OnContentShow			-= CallbackPlacementContentShow;
			TapjoyUnity.TJPlacement.OnContentDismiss		-= CallbackPlacementContentDismiss;
		}
		registerCallback = false;
	}

	/// <summary>
	/// OfferWallを表示する
	/// </summary>
	private void ShowOfferWall( System.Action _callback )
	{
		//エディタ上では表示しない
		if( Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor )
		{
			// In the editor the wall is never shown and the callback returns at once.
			_callback.Invoke();
			return;
		}

		//OfferWallが存在しないなら帰る
		if (!initOfferWall || !existOfferWall)
		{
			// Requires an earlier CheckOfferWall that found content.
			_callback.Invoke();
			return;
		}

		// A new placement is created and requested for each show; the content is displayed from
		// CallbackPlacementRequestSuccess.
		placementOfferwall = TapjoyUnity.TJPlacement.CreatePlacement( OfferWallName );
		if( placementOfferwall != null ){
			// Subscribed before RequestContent so the request result is caught.
			RegisterPlacementEvent();

			// Replaces any close callback stored earlier without invoking it.
			callbackOfferWallClose = _callback;
			placementOfferwall.RequestContent();
		}else{
			Debug.LogWarning( "not ready offer wall." );
			_callback.Invoke();
		}
	}

	/// <summary>
	/// カスタムイベント(ステージクリア)
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	/// <param name="_lv">クリア次のレベル</param>
	private void CustomEventShootingFirstClear(int _stageID, int _lv )
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// Stage 12 at level 30 sends category "Map", name "FirstClear.12", parameter "Lv.30" and
		// value 0.
		TapjoyUnity.Tapjoy.TrackEvent( CategoryMap, string.Format( EventFirstFormat, _stageID ), string.Format( "Lv.{0}", _lv ), null, 0 );
	}

	/// <summary>
	/// カスタムイベント(シューティング開始)
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	/// <param name="_type">種類</param>
	private void CustomEventShootingStart( int _stageID, string _type)
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		TapjoyUnity.Tapjoy.TrackEvent( CategoryShooting, EventShootingPlay, _stageID.ToString(), _type, 0 );
	}

	/// <summary>
	/// カスタムイベント(シューティングスキップ)
	/// </summary>
	/// <param name="_stageID">ステージID</param>
	/// <param name="_count">スキップ回数</param>
	private void CustomEventShootingSkip( int _stageID, int _count )
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// The skip count goes in the numeric value slot rather than a parameter.
		TapjoyUnity.Tapjoy.TrackEvent( CategoryShooting, EventShootingSkip, _stageID.ToString(), null, _count );
	}

	/// <summary>
	/// カスタムイベント(ジュエル消費)
	/// </summary>
	/// <param name="_type">タイプ</param>
	/// <param name="_value">金額</param>
	private void CustomEventJewelUse(string _type, int _value )
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// Zero and negative amounts are dropped, so free actions are never reported as jewel use.
		if( _value > 0 ) {
			TapjoyUnity.Tapjoy.TrackEvent( CategoryJewel, EventJewelUse, _type, null, _value );
		}
	}

	/// <summary>
	/// カスタムイベント(チュートリアル)
	/// </summary>
	/// <param name="_seraioID">シナリオID</param>
	/// <param name="_loginCount">ログインカウント</param>
	private void CustomEventTutorial(int _seraioID, int _loginCount)
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// Scenario 5 with login count 2 sends "Senario.5" with parameter "2".
		TapjoyUnity.Tapjoy.TrackEvent( CategoryTutorial, string.Format( EventSenarioFormat, _seraioID ), _loginCount.ToString(), null, 0 );
	}

	/// <summary>
	/// カスタムイベント(チュートリアルムービー)
	/// </summary>
	/// <param name="_name">ムービー名</param>
	private void CustomEventTutorialMovie(string _name)
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		TapjoyUnity.Tapjoy.TrackEvent( CategoryTutorial, EventMovie, _name, null, 0 );
	}

	/// <summary>
	/// カスタムイベント(グロー成功)
	/// </summary>
	/// <param name="_eventID">イベントID</param>
	/// <param name="_grade">グレード</param>
	private void CustomEventGrowth( int _eventID, int _grade )
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		// The grade is sent as a string parameter with value 0.
		TapjoyUnity.Tapjoy.TrackEvent( CategoryEvent, string.Format( EventGrowFormat, _eventID ), _grade.ToString(), null, 0 );
	}

	/// <summary>
	/// カスタムイベント(ビンゴクリア)
	/// </summary>
	/// <param name="_eventID">イベントID</param>
	private void CustomEventBingo( int _eventID )
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		GameData.BingoEventInfo info = GameData.GetBingoEventInfo( _eventID );
		// A missing event or a null sheet array means nothing is sent.
		if( ( info == null ) || ( info.bingo_data == null ) )
		{
			return;
		}

		string action = string.Format( EventBingoFormat, _eventID );
		for( int i = 0; i < info.bingo_data.Length; ++i )
		{
			GameData.BingoEventSheet sheet = info.bingo_data[ i ];
			// Sheets with no cleared cells are skipped before the status check.
			if( ( sheet.currentClearMassIDs == null ) || ( sheet.currentClearMassIDs.Length <= 0 ) )
			{
				continue;
			}

			// Each sheet with status 2 sends an event. Since this reads current state, every
			// BingoData response resends for all such sheets.
			if( sheet.status == 2 )
			{
				Debug.Log( "[Tapjoy]TracEvent Event Bingo[" + _eventID + "] Sheet[" + sheet.sheet_number + "]" );
				TapjoyUnity.Tapjoy.TrackEvent( CategoryEvent, action, string.Format( EventBingoSheetFormat, sheet.sheet_number ), null, 0 );
			}
		}
	}

	/// <summary>
	/// カスタムイベント(デイリーミッション完了)
	/// </summary>
	/// <param name="_lv">レベル</param>
	private void CustomEventDailyMission(int _lv)
	{
		if( !isEditor && !TapjoyUnity.Tapjoy.IsConnected) {
			return;
		}

		TapjoyUnity.Tapjoy.TrackEvent( CategoryMission, EventDailyComplete, string.Format( "Lv.{0}", _lv ), null, 0 );
	}

	/// <summary>
	/// [Callback]Tapjoy初期化成功
	/// </summary>
	private void CallbackConnectSuccess()
	{
		Debug.Log( "Tapjoy connect Success" );
	}

	/// <summary>
	/// [Callback]Tapjoy初期化失敗
	/// </summary>
	private void CallbackConnectFailure()
	{
		Debug.LogWarning( "Tapjoy connect Fail" );
		// Clearing the flag lets a later Initialize call run InitTapJoy again.
		initTapjoy = false;
	}

	/// <summary>
	/// [Calllback]Placement要求成功(OfferWall初期化)
	/// </summary>
	/// <param name="_placement">Placement情報</param>
	private void CallbackPlacementRequestSuccess_Init(TapjoyUnity.TJPlacement _placement)
	{
		// The static request events fire for any placement, so only the offer wall is handled.
		if (_placement.GetName() == OfferWallName)
		{
			existOfferWall = _placement.IsContentAvailable();
			if(callbackOfferWallInit != null){
				// Cleared after invoking so the init caller hears back only once.
				callbackOfferWallInit.Invoke(existOfferWall);
				callbackOfferWallInit = null;
			}

			//イベント解除
			TapjoyUnity.TJPlacement.OnRequestSuccess -= CallbackPlacementRequestSuccess_Init;
			TapjoyUnity.TJPlacement.OnRequestFailure -= CallbackPlacementRequestFailure_Init;
		}
	}

	/// <summary>
	/// [Calllback]Placement要求失敗(OfferWall初期化)
	/// </summary>
	/// <param name="_placement">Placement情報</param>
	/// <param name="_error">エラー情報</param>
	private void CallbackPlacementRequestFailure_Init(TapjoyUnity.TJPlacement _placement, string _error)
	{
		// Logged before the name check, so failures of other placements are also logged.
		Debug.LogWarning( "Placement Request Failure[" + _placement.GetName() + "] Error[" + _error + "]" );

		if (_placement.GetName() == OfferWallName)
		{
			//初期化完了通知
			if(callbackOfferWallInit != null){
				callbackOfferWallInit.Invoke(false);
				callbackOfferWallInit = null;
			}

			//イベント解除
			TapjoyUnity.TJPlacement.OnRequestSuccess -= CallbackPlacementRequestSuccess_Init;
			TapjoyUnity.TJPlacement.OnRequestFailure -= CallbackPlacementRequestFailure_Init;
		}
	}

	/// <summary>
	/// [Callback]Placement要求成功
	/// </summary>
	/// <param name="_placement">Placement情報</param>
	private void CallbackPlacementRequestSuccess(TapjoyUnity.TJPlacement _placement)
	{
		Debug.Log("Placement Request Success[" + _placement.GetName() + "]");

		//OfferWallだったら処理
		if (_placement.GetName() == OfferWallName)
		{
			//OfferWall表示出来る状態か
			if (_placement.IsContentAvailable())
			{
				//表示要求
				_placement.ShowContent();
			}
			else {		//表示出来ない状態なら終了
				// Requested but with no content, so the show ends and the close callback runs.
				EndShowOfferWall();
			}
		}
	}

	/// <summary>
	/// [Callback]Placement要求失敗
	/// </summary>
	/// <param name="_placement">Placement情報</param>
	/// <param name="_error">エラー情報</param>
	private void CallbackPlacementRequestFailure(TapjoyUnity.TJPlacement _placement, string _error)
	{
		// On failure of the offer wall request, EndShowOfferWall runs the close callback and
		// removes the show handlers.
		Debug.LogWarning( "Placement Request Failure[" + _placement.GetName() + "] Error[" + _error + "]" );

		//OfferWallだったら処理
		if (_placement.GetName() == OfferWallName)
		{
			//表示できなかったので終了
			EndShowOfferWall();
		}
	}

	/// <summary>
	/// [Calllback]Placementコンテンツ処理可能
	/// </summary>
	/// <param name="_placement">Placement情報</param>
	private void CallbackPlacementContentReady( TapjoyUnity.TJPlacement _placement )
	{
		Debug.Log( "Placement Content Ready[" + _placement.GetName() + "]" );
	}

	/// <summary>
	/// [Calllback]Placementコンテンツ表示開始
	/// </summary>
	/// <param name="_placement">Placement情報</param>
	private void CallbackPlacementContentShow(TapjoyUnity.TJPlacement _placement)
	{
		Debug.Log( "Placement Content Show[" + _placement.GetName() + "]" );
	}

	/// <summary>
	/// [Callback]Placementコンテンツ表示終了
	/// </summary>
	/// <param name="_placement">Placement情報</param>
	private void CallbackPlacementContentDismiss(TapjoyUnity.TJPlacement _placement)
	{
		Debug.Log( "Placement Content Dismiss[" + _placement.GetName() + "]" );

		//OfferWall終了
		if (_placement.GetName() == OfferWallName)
		{
			// Dismissal ends the show: the caller's close callback runs and the handlers are
			// removed.
			EndShowOfferWall();
		}
	}

	#region プライベートメソッド
	/// <summary>
	/// OfferWall表示終了
	/// </summary>
	private void EndShowOfferWall()
	{
		// Runs the close callback at most once per show, then removes the handlers so the next
		// show subscribes them again.
		if(callbackOfferWallClose != null){
			callbackOfferWallClose.Invoke();
			callbackOfferWallClose = null;
		}

		ReleasePlacementEvent();
	}
	#endregion
}
