/*
 * Caches server data for payment products, exchange lists, the two shop kinds, shop boost flags,
 * gacha, events and user profiles behind static accessors on a singleton. Each list request goes
 * through a private Request method that compares a stored expiry with server time, and then either
 * answers at once from the cache or sends a protocol request and parks the caller's callback in a
 * single slot. Response handlers registered in Start fill the caches and set the next expiry,
 * using the server value or now plus a fixed refresh time when the server sends 0. They then fire
 * and clear the parked callback. Other handlers patch cached data in place, and InitData returns
 * everything to the empty, expired state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームのサーバデータを管理するクラス
/// </summary>
public class GameData : Singleton<GameData> {
	/// <summary>
	/// Seconds added to server time once PaymentManager returns a non-empty product dictionary; it
	/// sets paymentManagerExpireTime, not paymentExpireTime.
	/// </summary>
	private const long PaymentRefreshTime = 600; //10分
	/// <summary>
	/// A cached profile is reused for this many seconds after its recv_time; with recv_time 1000 it
	/// is served from cache up to server time 1300 and requested again at 1301.
	/// </summary>
	private const int ProfileRefreshTime = 300;
	/// <summary>
	/// Fallback lifetime for the server product list, used only when the product-list response
	/// carries expire_time 0; e.g. now 1,000,000 gives paymentExpireTime 1,003,600.
	/// </summary>
	private const long ProductRefreshTime = 3600; //1時間
	/// <summary>
	/// This and the next three constants play the same fallback role for the nekocan, coin, gacha
	/// and event lists when the server's expire_time is 0.
	/// </summary>
	private const long NekocanRefreshTime = 3600; //1時間
	private const long CoinRefreshTime = 3600; //1時間
	private const long GachaRefreshTime = 3600;
	private const long EventRefreshTime = 3600;

	#region 型宣言
	/// <summary>
	/// Callbacks receive the cached collection itself, so a receiver that keeps it sees later
	/// in-place changes, including the Clear at the start of the next response for the same list.
	/// </summary>
	public delegate void RecvCoinList(List<CoinProduct> _listCoin);
	public delegate void RecvEventList(List<EventInfo> _listEvent);
	public delegate void RecvGachaList(List<GachaInfo> _listGacha);
	public delegate void RecvNekocanList(List<NekocanProduct> _listNekocan);
	public delegate void RecvShopBoostInfo(ShopBoostInfo _dicShopBoost);
	public delegate void RecvShopData(Dictionary<int, NormalShopInfo> _dicNormalShop);
	public delegate void RecvTemporaryShopData(Dictionary<int, TemporaryShopInfo> _dicTemporaryShop);
	public delegate void RecvUserProfile(UserProfileInfo _info);

	/// <summary>
	/// Values match PaymentProduct.product_type; a Monthly purchase forces the product list to be
	/// fetched again.
	/// </summary>
	public enum PaymentProductType {
		Normal = 1,
		Campaign = 2,
		Monthly = 3
	}
	public class PaymentProduct {
		public string product_id;
		public string description;
		public int icon;
		public int sort_no;
		public int product_type;
		public int paid_jewel_count;
		public int free_jewel_count;
		public int first_bonus_jewel_count;
		public int price;
		public int vip_point;
		public int regular_jewel_count;
		public int regular_price;
		public long end_time;
		public int period;
		public int remain_days;
		public int continue_bonus_count;
		public int purchasable_remain_days;

		/// <summary>
		/// Plain cast with no range check, so a product_type outside 1–3 yields an unnamed enum
		/// value rather than an error.
		/// </summary>
		public PaymentProductType enumProductType {
			get { return (PaymentProductType)product_type; }
		}
	}
	public class NekocanProduct {
		public int exchange_id;
		public int exchange_count;
		public int jewel_count;
		public int icon;
		public string description;
		public int shop_id;
		public int shop_type;
		public long end_time;
		public int bonus_count;
		public int regular_count;

		/// <summary>
		/// Sort key is the exchange count, not sort_no or price.
		/// </summary>
		public int sort { get { return exchange_count; } }
	}
	public class CoinProduct {
		public int exchange_id;
		public int exchange_count;
		public int jewel_count;
		public int icon;
		public string description;
		public int shop_id;
		public int shop_type;
		public long end_time;
		public int bonus_count;
		public int regular_count;

		/// <summary>
		/// Same sort key as NekocanProduct.
		/// </summary>
		public int sort { get { return exchange_count; } }
	}
	// Shop order codes (item_type and buy_type of the shop orders), as NormalShopOrderListDB holds
	// them; medal is 3 (GeneralShop.TemporaryShopDialogBuy: buy_type 3 is "メダル").
	public enum GameShopItemType {
		CHARACTER = (int)NormalShopOrderListDB.ItemType.Tamaneko,
		OYATSU = (int)NormalShopOrderListDB.ItemType.Oyatsu,
		ITEM = (int)NormalShopOrderListDB.ItemType.Item
	}
	public enum GameShopBuyType {
		COIN = (int)NormalShopOrderListDB.BuyType.Coin,
		JEWEL = (int)NormalShopOrderListDB.BuyType.Jewel,
		MEDAL = 3
	}
	/// <summary>
	/// next_update_time is the expiry RequestShopData checks, so a fresh instance with 0 counts as
	/// expired.
	/// </summary>
	public class NormalShopData {
		public long next_update_time;
		public long time_sale_end_time;
		public long date_line_time;
		public string chara_text;
	}
	public class NormalShopInfo {
		public int tab_type;
		public int reset_count;
		public int need_reset_jewel_count;
		public NormalShopOrderData[] order_data = new NormalShopOrderData[0];

		/// <summary>
		/// Not part of the server payload: each read looks up the current player's VIP level in
		/// VipDB, so the value follows the player's VIP level, not the time the shop was received.
		/// </summary>
		public int max_reset_count { get { return f_GetMaxResetCount (); } }

		private int f_GetMaxResetCount () {
			// VIP情報から、上限値を判断
			VipDB.Vip vipinfo = VipDB.GetVipByVipLevel (PlayerData.player.vip);
			return vipinfo.shop_resetable_count;
		}
	}
	public class NormalShopOrderData {
		public int order_id;
		public int order_type;
		public int item_id;
		public int item_type;
		public int buy_type;
		public int buy_price;
		public float discount_rate;
		public int discount_price;
		public int item_count;
		public int bonus_count;
		public string free_text;
		public int buy_flg;
		public int limited_count;
		public string limited_text;
	}
	public class TemporaryShopData {
		public long next_update_time;
		public string chara_text;
	}
	/// <summary>
	/// Mirrors NormalShopInfo; keyed by tab_type in dicTemporaryShopInfo, and
	/// TemporaryShopData.next_update_time drives its refetch.
	/// </summary>
	public class TemporaryShopInfo {
		public int tab_type;
		public int reset_count;
		public int need_reset_jewel_count;

		public TemporaryShopOrderData[] order_data = new TemporaryShopOrderData[0];

		/// <summary>
		/// Same VIP-based limit as the normal shop; both shop kinds share one reset cap.
		/// </summary>
		public int max_reset_count { get { return f_GetMaxResetCount (); } }

		private int f_GetMaxResetCount () {
			// VIP情報から、上限値を判断
			VipDB.Vip vipinfo = VipDB.GetVipByVipLevel (PlayerData.player.vip);
			return vipinfo.shop_resetable_count;
		}
	}
	public class TemporaryShopOrderData {

		public int order_id;
		public int order_type;
		public int item_id;
		public int item_type;
		public int buy_type;
		public int buy_price;
		public int item_count;
		public int buy_flg; // 購入済み否かを判断する
		public int discount_price;
		public int bonus_count;
		public string free_text;
	}
	public class ShopBoostInfo {
		public int time_sale_flg;
		public int limited_item_flg;
	}
	public enum GachaPriceType {
		Coin = 1,
		Jewel = 2,
		Ticket = 3,
		Tutorial = 999
	}
	/// <summary>
	/// Holds list data from the gacha list response; the detail arrays are filled later by the
	/// detail response for the same gacha_id.
	/// </summary>
	public class GachaInfo {
		public int gacha_id;
		public string description;
		public int price_type;
		public int price;
		public int ticket_id;
		public int vip_level;
		public int max_count;
		public string message_one;
		public string message_max;
		public long end_time;
		public int sort_no;
		/// <summary>
		/// True only after RecvCallback_GachaDetail has filled the six detail arrays; every list
		/// reload sets it back to false.
		/// </summary>
		public bool detail { get; set; }
		public GachaDetailTamaneko[] tamanekoDetails { get; set; }
		public GachaDetailOyatsu[] oyatsuDetails { get; set; }
		public GachaDetailWeight[] weightDetails { get; set; }
		public GachaDetailTamaneko[] tamanekoDetailsBonus { get; set; }
		public GachaDetailOyatsu[] oyatsuDetailsBonus { get; set; }
		public GachaDetailWeight[] weightDetailsBonus { get; set; }

		public GachaPriceType enumPriceType {
			get { return (GachaPriceType)price_type; }
		}
	}
	public class GachaDetailTamaneko {
		public int character_id;
		public int level;
	}
	public class GachaDetailOyatsu {
		public int oyatsu_id;
		public int oyatsu_count;
	}
	public class GachaDetailWeight {
		public int type;
		/// <summary>
		/// Alias for rate; reading or writing rare touches the same field.
		/// </summary>
		public int rare {
			get { return rate; }
			set { rate = value; }
		}
		public int rate;
		public long weight;
	}
	public enum EventType {
		Bingo = 1,
		Grow = 2
	}
	public class EventInfo {
		public int event_id;
		public int event_type;
		public string event_title;
		public int status;
		public long end_time;
		public int need_open_area_id;
		public int need_min_user_level;
		public int need_max_user_level;

		public EventType enumEventType {
			get { return (EventType)event_type; }
		}
		/// <summary>
		/// Level bounds are inclusive: with min 10 and max 20, levels 10 and 20 pass and 21 fails;
		/// the area must also be known to PlayerData.
		/// </summary>
		public bool checkCondition {
			get { return PlayerData.player.level >= need_min_user_level 
					&& PlayerData.player.level <= need_max_user_level
					&& PlayerData.f_GetAreaInfo(need_open_area_id) != null; }
		}
		/// <summary>
		/// Open means status 0 and server time strictly before end_time; at end_time itself the
		/// event is already closed.
		/// </summary>
		public bool isOpen {
			get { return status == 0
					&& PlayerData.f_ServerUnixTime() < end_time; }
		}
	}
	public class GrowEventInfo {
		public int event_id;
		public GrowEventChara[] growth_data;

		public EventInfo eventInfo { get; set; }
		/// <summary>
		/// Stays false until eventInfo is linked, which happens only when the event list already
		/// held this event_id when the grow data arrived.
		/// </summary>
		public bool isOpen {
			get { return eventInfo != null ? eventInfo.checkCondition && eventInfo.isOpen : false; }
		}
		/// <summary>
		/// isCharaReceive guards targetChara, which is the first growth entry or null when there is
		/// none.
		/// </summary>
		public bool isCharaReceive {
			get { return growth_data != null && growth_data.Length > 0; }
		}
		public GrowEventChara targetChara {
			get { return isCharaReceive ? growth_data[0] : null; }
		}
	}
	public class GrowEventChara {
		public int character_seq_num;
		public int character_id;
		public int limit_grade;
	}
	public class BingoEventInfo {
		public int event_id;
		public BingoEventSheet[] bingo_data;

		public EventInfo eventInfo { get; set; }
		/// <summary>
		/// Same linking rule as GrowEventInfo.isOpen.
		/// </summary>
		public bool isOpen {
			get { return eventInfo != null ? eventInfo.checkCondition && eventInfo.isOpen : false; }
		}
		/// <summary>
		/// Reset to false each time bingo data is received.
		/// </summary>
		public bool isPlayedStamp { get; set; }
	}
	public class BingoEventSheet {
		public int sheet_number;
		public int status;
		public int[] clear_mass_id;
		public int[] cleared_mass_id;
		public int[] not_cleared_mass_id;

		/// <summary>
		/// Filled by SetCurrentClearMassID with the masses newly cleared since the previous bingo
		/// response.
		/// </summary>
		public int[] currentClearMassIDs { get; set; }
	}
	public class UserProfileInfo {
		/// <summary>
		/// Set from server time on receipt; RequestUserProfile compares it with ProfileRefreshTime.
		/// </summary>
		public long recv_time { get; set; }
		public string user_name;
		public string open_user_id;
		public int profile_character_id;
		public int user_level;
		public int reached_stage_id;
		public int high_score;
		public int high_score_stage_id;
		public int daily_high_score;
		public int daily_high_score_stage_id;
		public int weekly_high_score;
		public int weekly_high_score_stage_id;
		public int good_count;
		public int enable_send_good;
		public long last_login_time;

		/// <summary>
		/// RecvCallback_GoodNyan sets enable_send_good to 0 after a send, which turns this off in
		/// the cached profile.
		/// </summary>
		public bool isEnableGood {
			get { return enable_send_good == 1; }
		}
	}
	#endregion

	#region 変数
	/// <summary>
	/// One pending callback per data kind: a second request before the response replaces the stored
	/// callback, so only the latest caller is answered.
	/// </summary>
	private PaymentManager.RecvProductInfo callbackPayment = null;
	private RecvNekocanList callbackNekocan = null;
	private RecvCoinList callbackCoin = null;
	private RecvShopBoostInfo callbackShopBoostInfo = null;
	private RecvShopData callbackNormalShop = null;
	private RecvTemporaryShopData callbackTemporaryShop = null;
	private RecvGachaList callbackGacha = null;
	private RecvEventList callbackEvent = null;
	private RecvUserProfile callbackProfile = null;

	/// <summary>
	/// Caches replaced or cleared by the response handlers; InitData rebuilds all of them.
	/// </summary>
	private Dictionary<string, PaymentManager.ProductInfo> dicPaymentProduct = new Dictionary<string, PaymentManager.ProductInfo>();
	private List<NekocanProduct> listNekocanProduct = new List<NekocanProduct>();
	private List<CoinProduct> listCoinProduct = new List<CoinProduct>();
	private NormalShopData normalShopData = new NormalShopData ();
	private Dictionary<int, NormalShopInfo> dicNormalShopInfo = new Dictionary<int, NormalShopInfo>();
	private TemporaryShopData temporaryShopData = new TemporaryShopData ();
	private Dictionary<int, TemporaryShopInfo> dicTemporaryShopInfo = new Dictionary<int, TemporaryShopInfo>();
	private ShopBoostInfo shopBoost = new ShopBoostInfo();
	private List<GachaInfo> listGachaInfo = new List<GachaInfo>();
	private List<EventInfo> listEventInfo = new List<EventInfo>();
	private List<GrowEventInfo> listGrowEventInfo = new List<GrowEventInfo>();
	private List<BingoEventInfo> listBingoEventInfo = new List<BingoEventInfo>();
	private Dictionary<string, UserProfileInfo> dicUserProfileInfo = new Dictionary<string, UserProfileInfo>();

	/// <summary>
	/// Expiry times in server unix seconds; -1 is below any non-negative server time, so a fresh or
	/// reset instance always sends a request first.
	/// </summary>
	private long paymentExpireTime = -1;
	private long paymentManagerExpireTime = -1;
	private long nekocanExpireTime = -1;
	private long coinExpireTime = -1;
	/// <summary>
	/// Shop boost times come straight from the server with no local fallback.
	/// </summary>
	private long shopBoostNextUpdateTime = -1;
	private long shopBoostNextTimesaleStartTime = -1;
	private long shopBoostNextLimitedItemStartTime = -1;
	private long gachaExpireTime = -1;
	private long eventExpireTime = -1;
	#endregion

	#region URLからのHTTPリクエストを取得する
	/// <summary>
	/// Returns null when the product id has not been cached yet.
	/// </summary>
	public static PaymentManager.ProductInfo GetPaymentProductInfo(string _productID) {
		PaymentManager.ProductInfo info = null;
		if (Instance.dicPaymentProduct != null) {
			Instance.dicPaymentProduct.TryGetValue(_productID, out info);
		}
		return info;
	}
	public static void GetPaymentProductList(PaymentManager.RecvProductInfo _callback) {
		Instance.RequestPaymentProductList(_callback);
	}
	/// <summary>
	/// Checks only the server list expiry; the PaymentManager expiry is checked inside
	/// RequestPaymentProductList alone.
	/// </summary>
	public static bool IsPaymentListExpire() {
		return Instance.paymentExpireTime < PlayerData.f_ServerUnixTime();
	}

	/// <summary>
	/// Single throws when no product or more than one product has the id, so callers must pass an
	/// id taken from the current list.
	/// </summary>
	public static NekocanProduct GetNekocanProductInfo(int _productID) {
		NekocanProduct info = null;
		if (Instance.listNekocanProduct != null) {
			var query = Instance.listNekocanProduct.Where(_n => _n.exchange_id == _productID);
			info = query.Single();
		}
		return info;
	}
	public static void GetNekocanProductList(RecvNekocanList _callback) {
		Instance.RequestNekocanProductList(_callback);
	}
	public static bool IsNekocanListExpire() {
		return Instance.nekocanExpireTime < PlayerData.f_ServerUnixTime();
	}

	/// <summary>
	/// Same lookup rule as GetNekocanProductInfo, with the same exception when the id is missing or
	/// repeated.
	/// </summary>
	public static CoinProduct GetCoinProductInfo(int _productID) {
		CoinProduct info = null;
		if (Instance.listCoinProduct != null) {
			var query = Instance.listCoinProduct.Where(_n => _n.exchange_id == _productID);
			info = query.Single();
		}
		return info;
	}

	public static void GetCoinProductList(RecvCoinList _callback) {
		Instance.RequestCoinProductList(_callback);
	}
	public static bool IsCoinListExpire() {
		return Instance.coinExpireTime < PlayerData.f_ServerUnixTime();
	}

	// 通常ショップ通信結果
	public static Dictionary<int, NormalShopInfo> dicNormalShop {
		get { return Instance.dicNormalShopInfo; }
	}

	/// <summary>
	/// Returns null when the tab has not been received.
	/// </summary>
	public static NormalShopInfo GetNormalShopInfo(int _tabtype) {
		NormalShopInfo info = null;
		if (dicNormalShop != null) {
			dicNormalShop.TryGetValue (_tabtype, out info);
		}
		return info;
	}
	public static void GetNormalShopList(RecvShopData _callback) {
		Instance.RequestShopData(_callback);
	}

	/// <summary>
	/// Walks tab types 1 through the dictionary's Count, so it expects tabs numbered contiguously
	/// from 1; when no order matches it returns a new empty order with order_id 0 instead of null.
	/// </summary>
	public static NormalShopOrderData GetNormalShopOrderData (int _order_id) {
		NormalShopOrderData orderDataBuy = new NormalShopOrderData ();
		for (int i = 1; i <= dicNormalShop.Count; ++i) {
			NormalShopInfo normalShopInfo = GameData.GetNormalShopInfo (i);
			foreach (NormalShopOrderData orderData in normalShopInfo.order_data) {
				if (orderData.order_id == _order_id) {
					return orderData;
				}
			}
		}
		return orderDataBuy;
	}

	public static long nextUpdateTimeNormalShop {
		get { return Instance.normalShopData.next_update_time; }
	}

	public static long timeSaleEndTimeNormalShop {
		get { return Instance.normalShopData.time_sale_end_time; }
	}

	public static long dateLineTimeNormalShop {
		get { return Instance.normalShopData.date_line_time; }
	}

	public static string charaTextNormalShop {
		get { return Instance.normalShopData.chara_text; }
	}

	public static Dictionary<int, TemporaryShopInfo> dicTemporaryShop {
		get { return Instance.dicTemporaryShopInfo; }
	}

	public static TemporaryShopInfo GetTemporaryShopInfo(int _tabtype) {
		TemporaryShopInfo info = null;
		if (dicTemporaryShop != null) {
			dicTemporaryShop.TryGetValue (_tabtype, out info);
		}
		return info;
	}

	public static TemporaryShopData GetTemporaryShop() {
		return Instance.temporaryShopData;
	}

	/// <summary>
	/// Same search and fallback as GetNormalShopOrderData, over the temporary shop tabs.
	/// </summary>
	public static TemporaryShopOrderData GetTemporaryShopOrderData (int _order_id) {
		TemporaryShopOrderData orderDataBuy = new TemporaryShopOrderData ();
		for (int i = 1; i <= dicTemporaryShop.Count; ++i) {
			TemporaryShopInfo temporaryShopInfo = GameData.GetTemporaryShopInfo (i);
			foreach (TemporaryShopOrderData orderData in temporaryShopInfo.order_data) {
				if (orderData.order_id == _order_id) {
					return orderData;
				}
			}
		}
		return orderDataBuy;
	}

	public static void GetTemporaryShopList(RecvTemporaryShopData _callback) {
		Instance.RequestTemporaryShopData(_callback);
	}

	public static long nextUpdateTimeTemporaryShop {
		get { return Instance.temporaryShopData.next_update_time; }
	}
			
	public static string charaTextTemporaryShop {
		get { return Instance.temporaryShopData.chara_text; }
	}

	/// <summary>
	/// Fire-and-forget: nothing is called back, and callers read the result through the boost
	/// getters after the response arrives.
	/// </summary>
	public static void UpdateShopBoostInfo(){
		Instance.RequestShopBoostInfo();
	}
	public static ShopBoostInfo GetShopBoostFlg{
		get { return Instance.shopBoost; }
	}
	public static long nextUpdateTimeShopBoost{
		get { return Instance.shopBoostNextUpdateTime; }
	}
	public static long nextTimesaleStarTime{
		get { return Instance.shopBoostNextTimesaleStartTime; }
	}
	public static long nextLimitedItemStartTime{
		get { return Instance.shopBoostNextLimitedItemStartTime; }
	}

	/// <summary>
	/// Returns null for an unknown id; the detail handler also uses this to find the entry it
	/// fills.
	/// </summary>
	public static GachaInfo GetGachaInfo(int _gachaID) {
		GachaInfo info = null;
		if (Instance.listGachaInfo != null) {
			var query = Instance.listGachaInfo.Where(_g => _g.gacha_id == _gachaID);
			info = query.FirstOrDefault();
		}
		return info;
	}
	/// <summary>
	/// _refresh forces a request even when the cached list has not expired.
	/// </summary>
	public static void GetGachaList(RecvGachaList _callback, bool _refresh = false) {
		Instance.RequestGachaList(_callback, _refresh);
	}
	public static bool IsGachaListExpire() {
		return Instance.gachaExpireTime < PlayerData.f_ServerUnixTime();
	}

	/// <summary>
	/// True when any cached event is open by status and end time; level and area conditions are not
	/// checked here.
	/// </summary>
	public static bool IsOpenEvent() {
		if (Instance.listEventInfo != null) {
			for (int i = 0; i < Instance.listEventInfo.Count; i++) {
				if (Instance.listEventInfo[i].isOpen) {
					return true;
				}
			}
		}
		return false;
	}
	public static EventInfo GetEventInfo(int _eventID) {
		EventInfo info = null;
		if (Instance.listEventInfo != null) {
			var query = Instance.listEventInfo.Where(_g => _g.event_id == _eventID);
			// Returns null when the id is absent. Grow and bingo data link their events through
			// this, so they stay unlinked until the event list holds the id.
			info = query.FirstOrDefault();
		}
		return info;
	}
	public static void GetEventList(RecvEventList _callback) {
		Instance.RequestEventList(_callback);
	}
	public static bool IsEventListExpire() {
		return Instance.eventExpireTime < PlayerData.f_ServerUnixTime();
	}

	/// <summary>
	/// Returns null until grow data containing the id has been received.
	/// </summary>
	public static GrowEventInfo GetGrowEventInfo(int _eventID) {
		GrowEventInfo info = null;
		if (Instance.listGrowEventInfo != null) {
			var query = Instance.listGrowEventInfo.Where(_g => _g.event_id == _eventID);
			info = query.FirstOrDefault();
		}
		return info;
	}
	/// <summary>
	/// isCharaReceive is tested before targetChara so the short-circuit never reads a null target;
	/// only the first growth entry of each open event is compared with the serial.
	/// </summary>
	public static bool IsGrowEventChara(int _serial) {
		return Instance.listGrowEventInfo.Where(_g => _g.isCharaReceive && _g.isOpen 
			&& _g.targetChara.character_seq_num == _serial).Any();
	}
	/// <summary>
	/// Returns -1 when no open grow event targets the character.
	/// </summary>
	public static int GetGrowEventID (int _serial) {
		var query = Instance.listGrowEventInfo.Where(_g => _g.isCharaReceive && _g.isOpen 
			&& _g.targetChara.character_seq_num == _serial);
		var info = query.FirstOrDefault();
		return info != null ? info.event_id : -1;
	}

	/// <summary>
	/// Find returns null when the id is absent.
	/// </summary>
	public static BingoEventInfo GetBingoEventInfo(int _eventID) {
		BingoEventInfo info = null;
		if (Instance.listBingoEventInfo != null) {
			info = Instance.listBingoEventInfo.Find(_b => _b.event_id == _eventID);
		}
		return info;
	}
	public static List<BingoEventInfo> listBingoEvent {
		get { return Instance.listBingoEventInfo; }
	}

	/// <summary>
	/// Empties the cache so the next request for every profile goes to the server.
	/// </summary>
	public static void ClearCacheUserProfile() {
		Instance.dicUserProfileInfo.Clear();
	}
	/// <summary>
	/// _force skips the cache check entirely.
	/// </summary>
	public static void GetUserProfileInfo(string _open_id, RecvUserProfile _callback, bool _force = false) {
		Instance.RequestUserProfile(_open_id, _callback, _force);
	}
	#endregion

	#region Publicメソッド
	public static void InitGameData() {
		Instance.InitData();
	}
	#endregion

	#region Unity制御
	/// <summary>
	/// Every cache here is filled only by these handlers, so each Request method depends on the
	/// matching registration to fill its cache and answer its stored callback.
	/// </summary>
	void Start () {
		// コールバック登録
		NetworkManager.f_RegisterCallback(ProtocolPayment.MsgType_ProductList, RecvCallback_ProdutList);
		NetworkManager.f_RegisterCallback(ProtocolPayment.MsgType_Purchase, f_RecvCallback_Purchase);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_NekocanShopList, RecvCallback_NekocanShopList);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_CoinShopList, RecvCallback_CoinShopList);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopBoostInfo, RecvCallback_ShopBoostInfo);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopData, RecvCallback_ShopData);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetShopData, RecvCallback_ResetShopData);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_TemporaryShopData, RecvCallback_TemporaryShopData);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetTemporaryShopData, RecvCallback_ResetTemporaryShopData);
		NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopBuyItem, RecvCallback_ShopBuyItem);
		NetworkManager.f_RegisterCallback(ProtocolGacha.MsgType_GachaList, RecvCallback_GachaList);
		NetworkManager.f_RegisterCallback(ProtocolGacha.MsgType_GachaDetail, RecvCallback_GachaDetail);
		NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_EventList, RecvCallback_EventList);
		NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_GrowData, RecvCallback_GrowEventData);
		NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_GrowAccept, RecvCallback_GrowAccept);
		NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_BingoData, RecvCallback_BingoEventData);
		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_UserProfile, RecvCallback_UserProfile);
		NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_SendGoodNyan, RecvCallback_GoodNyan);
	}

	/// <summary>
	/// Resets expiries to -1 and drops parked callbacks, so a response still in flight updates the
	/// fresh caches but calls no earlier requester.
	/// </summary>
	private void InitData() {
		paymentExpireTime = -1;
		paymentManagerExpireTime = -1;
		nekocanExpireTime = -1;
		coinExpireTime = -1;
		shopBoostNextUpdateTime = -1;
		shopBoostNextTimesaleStartTime = -1;
		shopBoostNextLimitedItemStartTime = -1;
		gachaExpireTime = -1;
		eventExpireTime = -1;
		callbackPayment = null;
		callbackNekocan = null;
		callbackCoin = null;
		callbackShopBoostInfo = null;
		callbackNormalShop = null;
		callbackTemporaryShop = null;
		callbackGacha = null;
		callbackEvent = null;
		callbackProfile = null;
		dicPaymentProduct = new Dictionary<string, PaymentManager.ProductInfo>();
		listNekocanProduct = new List<NekocanProduct>();
		listCoinProduct = new List<CoinProduct>();
		normalShopData = new NormalShopData ();
		dicNormalShopInfo = new Dictionary<int, NormalShopInfo>();
		temporaryShopData = new TemporaryShopData ();
		dicTemporaryShopInfo = new Dictionary<int, TemporaryShopInfo>();
		shopBoost = new ShopBoostInfo ();
		listGachaInfo = new List<GachaInfo>();
		listEventInfo = new List<EventInfo>();
		listGrowEventInfo = new List<GrowEventInfo>();
		listBingoEventInfo = new List<BingoEventInfo>();
		dicUserProfileInfo = new Dictionary<string, UserProfileInfo>();
	}

	// 購入品リクエスト
	private void RequestPaymentProductList(PaymentManager.RecvProductInfo _callback) {
		long now = PlayerData.f_ServerUnixTime();
		// Logs both expiry times and the current time.
		Debug.Log(" expire["+PlayerData.f_ConvertDateTime(paymentExpireTime)
		               +"] manager["+PlayerData.f_ConvertDateTime(paymentManagerExpireTime)
		               +"] now["+PlayerData.f_ConvertDateTime(now)+"]");
		// Two stages: an expired server list is requested first, and its handler then asks
		// PaymentManager for product info. If only the PaymentManager data has expired, that
		// second step runs directly. Otherwise the cached dictionary is returned synchronously.
		if (paymentExpireTime < now) {
			callbackPayment = _callback;
			NetworkManager.f_Request( new ProtocolPayment.SendProductList() );
		}
		else if (paymentManagerExpireTime < now) {
			callbackPayment = _callback;
			PaymentManager.f_GetProductInfo(CallbackPaymentProductList);
		}
		else {
			_callback(dicPaymentProduct);
		}
	}

	// ねこ缶購入品リスト取得
	private void RequestNekocanProductList(RecvNekocanList _callback) {
		// Expired: park the callback and request; the callback fires from
		// RecvCallback_NekocanShopList. Otherwise answer synchronously from the cache.
		if (nekocanExpireTime < PlayerData.f_ServerUnixTime()) {
			callbackNekocan = _callback;
			NetworkManager.f_Request (new ProtocolShop.SendNekocanShopList ());
		} else {
			_callback (listNekocanProduct);
		}
	}

	// ジュエル購入品リスト取得
	private void RequestCoinProductList(RecvCoinList _callback) {
		if (coinExpireTime < PlayerData.f_ServerUnixTime()) {
			callbackCoin = _callback;
			NetworkManager.f_Request (new ProtocolShop.SendCoinShopList ());
		} else {
			_callback (listCoinProduct);
		}
	}

	// ショップブースト情報リクエスト
	private void RequestShopBoostInfo(){
		// No callback is stored here; the boost handler updates the cache only.
		if (shopBoostNextUpdateTime < PlayerData.f_ServerUnixTime()) {
			NetworkManager.f_Request(new ProtocolShop.SendShopBoostInfo());
		}
	}

	private void RequestShopData(RecvShopData _callback) {
		// 通常ショップ更新判定
		if (normalShopData.next_update_time < PlayerData.f_ServerUnixTime()) {
			callbackNormalShop = _callback;
			NetworkManager.f_Request(new ProtocolShop.SendShopData());
		} else {
			// Answered synchronously until next_update_time passes.
			_callback(dicNormalShopInfo);
		}
	}

	private void RequestTemporaryShopData(RecvTemporaryShopData _callback) {
		// 臨時ショップ更新判定
		if (temporaryShopData.next_update_time < PlayerData.f_ServerUnixTime ()) {
			callbackTemporaryShop = _callback;
			NetworkManager.f_Request (new ProtocolShop.SendTemporaryShopData ());
		} else {
			_callback (dicTemporaryShopInfo);
		}
	}

	// コールバック
	private void CallbackPaymentProductList(Dictionary<string, PaymentManager.ProductInfo> _dicProduct) {
		// サーバーからの価格をキャッシュ
		dicPaymentProduct = _dicProduct;
		// 期限切れ時間設定
		if (_dicProduct != null && _dicProduct.Any()) {
			// An empty or null result leaves the old expiry in place, so the next request asks
			// PaymentManager again; the null or empty result is still cached and passed on.
			paymentManagerExpireTime = PlayerData.f_ServerUnixTime() + PaymentRefreshTime;
		}
		// コールバックで渡す
		if (callbackPayment != null) {
			// The slot is cleared after the call, so a later PaymentManager callback without a new
			// request reaches no one.
			callbackPayment(dicPaymentProduct);
			callbackPayment = null;
		}
	}

	private void RequestGachaList(RecvGachaList _callback, bool _refresh) {
		// Same expire-or-cache choice as the other lists, with _refresh as an override.
		if (_refresh || gachaExpireTime < PlayerData.f_ServerUnixTime()) {
			callbackGacha = _callback;
			NetworkManager.f_Request(new ProtocolGacha.SendGachaList());
		} else {
			_callback(listGachaInfo);
		}
	}

	private void RequestEventList(RecvEventList _callback) {
		if (eventExpireTime < PlayerData.f_ServerUnixTime()) {
			callbackEvent = _callback;
			NetworkManager.f_Request(new ProtocolEvent.SendEventList());
		} else {
			_callback(listEventInfo);
		}
	}

	private void RequestUserProfile(string _open_id, RecvUserProfile _callback, bool _force) {
		// A profile is requested when forced, when absent from the cache, or when older than
		// ProfileRefreshTime; otherwise the cached entry is returned.
		bool send = _force;
		if (!send) {
			UserProfileInfo info = null;
			dicUserProfileInfo.TryGetValue(_open_id, out info);
			if (info != null) {
				send = (info.recv_time + ProfileRefreshTime) < PlayerData.f_ServerUnixTime();
			} else {
				send = true;
			}
		}
		if (send) {
			callbackProfile = _callback;
			NetworkManager.f_Request(new ProtocolPlayer.SendUserProfile(_open_id));
		} else {
			// The key is present here because send stays false only when the lookup found an
			// entry.
			_callback(dicUserProfileInfo[_open_id]);
		}
	}

	// 受信コールバック
	private void RecvCallback_ProdutList(Protocol.NetworkRecvData _recv) {
		ProtocolPayment.RecvProductList recv = _recv as ProtocolPayment.RecvProductList;
		if (recv.apiSuccess) {
			// A server expire_time of 0 means "no expiry given" and is replaced by now plus
			// ProductRefreshTime.
			paymentExpireTime = recv.expire_time;
			if (paymentExpireTime == 0) {
				paymentExpireTime = PlayerData.f_ServerUnixTime() + ProductRefreshTime;
			}
			// PaymentManager is only consulted when a caller is waiting. On a failed response
			// neither expiry changes and the stored callback is left in place without being
			// called.
			if (callbackPayment != null) {
				PaymentManager.f_GetProductInfo(CallbackPaymentProductList);
			}
		}
	}
	private void f_RecvCallback_Purchase(Protocol.NetworkRecvData _recv) {
		ProtocolPayment.RecvPurchase recv = _recv as ProtocolPayment.RecvPurchase;
		if (recv.apiSuccess) {
			PaymentManager.ProductInfo productInfo = GetPaymentProductInfo(recv.productID);
			// Setting the expiry to 0 puts it below server time, so the next payment list request
			// goes back to the server for the changed first-purchase or monthly state.
			if (productInfo != null) {
				// 購入で期限切れになる項目は期限切れをセット
				if (productInfo.serverProduct.first_bonus_jewel_count > 0) {
					// ジュエル初回購入
					paymentExpireTime = 0;
				} else if (productInfo.serverProduct.enumProductType == GameData.PaymentProductType.Monthly) {
					// 月間パス
					paymentExpireTime = 0;
				}
			}
		}
	}
	private void RecvCallback_NekocanShopList(Protocol.NetworkRecvData _recv) {
		// Cleared before the success check, so a failed response hands the callback an empty list
		// and leaves the expiry unchanged, which makes the next call request again.
		listNekocanProduct.Clear ();
		ProtocolShop.RecvNekocanShopList recv = _recv as ProtocolShop.RecvNekocanShopList;
		if (recv.apiSuccess) {
			// Copies the response array into a new list; the cleared old list object is not
			// reused.
			listNekocanProduct = new List<NekocanProduct>(recv.nekocans);
			nekocanExpireTime = recv.expire_time;
			if (nekocanExpireTime == 0) {
				nekocanExpireTime = PlayerData.f_ServerUnixTime() + NekocanRefreshTime;
			}
		}
		if (callbackNekocan != null) {
			callbackNekocan (listNekocanProduct);
			callbackNekocan = null;
		}
	}

	private void RecvCallback_CoinShopList(Protocol.NetworkRecvData _recv) {
		// Same clear-then-replace pattern as the nekocan list, including the empty list on
		// failure.
		listCoinProduct.Clear ();
		ProtocolShop.RecvCoinShopList recv = _recv as ProtocolShop.RecvCoinShopList;
		if (recv.apiSuccess) {
			listCoinProduct = new List<CoinProduct>(recv.coins);
			// 通信結果は時間でぶつ切りなので
			// リストの取得は1時間限定にしてみる
			coinExpireTime = recv.expire_time;
			if (coinExpireTime == 0) {
				coinExpireTime = PlayerData.f_ServerUnixTime() + CoinRefreshTime;
			}
		}
		if (callbackCoin != null) {
			callbackCoin (listCoinProduct);
			callbackCoin = null;
		}
	}

	// ショップブースト情報リクエスト受信
	private void RecvCallback_ShopBoostInfo(Protocol.NetworkRecvData _recv) {
		ProtocolShop.RecvShopBoostInfo recv = _recv as ProtocolShop.RecvShopBoostInfo;
		if (recv.apiSuccess) {
			// The cache now references the response's object.
			shopBoost = recv.shopBoostInfo;
			shopBoost.time_sale_flg = recv.shopBoostInfo.time_sale_flg;
			shopBoostNextUpdateTime = recv.next_update_time;
			shopBoostNextTimesaleStartTime = recv.next_timesale_start_time;
			shopBoostNextLimitedItemStartTime = recv.next_limited_item_start_time;
		}
		// Only a reset happens here; nothing is called.
		if (callbackShopBoostInfo != null) {
			callbackShopBoostInfo = null;
		}
	}

	private void RecvCallback_ShopData(Protocol.NetworkRecvData _recv) {
		// Cleared up front, so a failed response leaves no tabs and leaves next_update_time
		// unchanged; the next request then refetches.
		dicNormalShopInfo.Clear ();
		ProtocolShop.RecvShopData recv = _recv as ProtocolShop.RecvShopData;
		if (recv.apiSuccess) {
			for (int i = 0; i < recv.normal_shop_list.Length; ++i) {
				NormalShopInfo info = recv.normal_shop_list [i];
				// Keyed by tab_type; if two entries share a tab, the later one wins.
				dicNormalShopInfo [info.tab_type] = info;
			}
			normalShopData.next_update_time = recv.next_update_time;
			normalShopData.time_sale_end_time = recv.time_sale_end_time;
			normalShopData.date_line_time = recv.date_line_time;
			// A null chara_text keeps the previous text instead of blanking it.
			if(recv.chara_text != null) {
				normalShopData.chara_text = recv.chara_text;
			}
		}
		if (callbackNormalShop != null) {
			callbackNormalShop (dicNormalShopInfo);
			callbackNormalShop = null;
		}
	}

	private void RecvCallback_ResetShopData(Protocol.NetworkRecvData _recv) {
		ProtocolShop.RecvResetShopData recv = _recv as ProtocolShop.RecvResetShopData;
		if (recv.apiSuccess) {
			// Replaces only the tabs present in the reset response and keeps the others. No
			// callback fires and next_update_time is not touched.
			for (int i = 0; i < recv.shop_data.Length; ++i) {
				int tab_type = recv.shop_data[i].tab_type;
				dicNormalShopInfo.Remove(tab_type);
				NormalShopInfo info = recv.shop_data [i];
				dicNormalShopInfo [tab_type] = info;
			}
		}
	}

	private void RecvCallback_TemporaryShopData(Protocol.NetworkRecvData _recv) {
		dicTemporaryShopInfo.Clear ();
		ProtocolShop.RecvTemporaryShopData recv = _recv as ProtocolShop.RecvTemporaryShopData;
		if (recv.apiSuccess) {
			for (int i = 0; i < recv.temporary_shop_list.Length; ++i) {
				TemporaryShopInfo info = recv.temporary_shop_list [i];
				dicTemporaryShopInfo [info.tab_type] = info;
			}
			temporaryShopData.next_update_time = recv.next_update_time;
			if(recv.chara_text != null) {
				temporaryShopData.chara_text = recv.chara_text;
			}
		}
		if (callbackTemporaryShop != null) {
			callbackTemporaryShop (dicTemporaryShopInfo);
			callbackTemporaryShop = null;
		}
	}

	private void RecvCallback_ResetTemporaryShopData(Protocol.NetworkRecvData _recv) {
		ProtocolShop.RecvResetTemporaryShopData recv = _recv as ProtocolShop.RecvResetTemporaryShopData;
		if (recv.apiSuccess) {
			// Same per-tab replacement as the normal shop reset.
			for (int i = 0; i < recv.shop_data.Length; ++i) {
				int tab_type = recv.shop_data [i].tab_type;
				dicTemporaryShopInfo.Remove (tab_type);
				TemporaryShopInfo info = recv.shop_data [i];
				dicTemporaryShopInfo [tab_type] = info;
			}
		}
	}

	private void RecvCallback_ShopBuyItem(Protocol.NetworkRecvData _recv) {
		ProtocolShop.RecvShopBuyItem recv = _recv as ProtocolShop.RecvShopBuyItem;
		if (recv.apiSuccess) {
			// Only tab types 1 and 2 of both shop kinds are searched; every matching order in them
			// is marked bought, while orders on other tabs keep their flag.
			for (int k = 1; k < 3; ++k) {
				// 通常ショップ
				if (GetNormalShopInfo (k) != null) {
					NormalShopOrderData[] arrOrder = GetNormalShopInfo (k).order_data;
					for (int i = 0; i < arrOrder.Length; ++i) {
						if (arrOrder[i].order_id == recv.order_id) {
							arrOrder[i].buy_flg = 1;
						}
					}
				}
				// 臨時ショップ
				if (GetTemporaryShopInfo (k) != null) {
					TemporaryShopOrderData[] arrOrderTemp = GetTemporaryShopInfo (k).order_data;
					for (int i = 0; i < arrOrderTemp.Length; ++i) {
						if (arrOrderTemp[i].order_id == recv.order_id) {
							arrOrderTemp[i].buy_flg = 1;
						}
					}
				}
			}
		}
	}

	private void RecvCallback_GachaList(Protocol.NetworkRecvData _recv) {
		// Same clear-then-replace pattern as the other lists.
		listGachaInfo.Clear();
		ProtocolGacha.RecvGachaList recv = _recv as ProtocolGacha.RecvGachaList;
		if (recv.apiSuccess) {
			listGachaInfo = new List<GachaInfo>(recv.gachaInfos);
			for (int i = 0; i < listGachaInfo.Count; ++i) {
				// リストを再取得したので詳細はいったりきたり
				listGachaInfo[i].detail = false;
			}
			// 期間設定
			gachaExpireTime = recv.expire_time;
			if (gachaExpireTime == 0) {
				gachaExpireTime = PlayerData.f_ServerUnixTime() + GachaRefreshTime;
			}
		}
		if (callbackGacha != null) {
			callbackGacha(listGachaInfo);
			callbackGacha = null;
		}
	}

	private void RecvCallback_GachaDetail(Protocol.NetworkRecvData _recv) {
		ProtocolGacha.RecvGachaDetail recv = _recv as ProtocolGacha.RecvGachaDetail;
		if (recv.apiSuccess) {
			// Looks the gacha up in the current list; if the list was reloaded in between, the new
			// entry with the same id receives the details.
			GachaInfo gachaInfo = GetGachaInfo(recv.gachaID);
			if (gachaInfo != null) {
				gachaInfo.detail = true;
				gachaInfo.tamanekoDetails = recv.tamanekoDetails;
				gachaInfo.oyatsuDetails = recv.oyatsuDetails;
				gachaInfo.weightDetails = recv.weightDetails;
				gachaInfo.tamanekoDetailsBonus = recv.tamanekoDetailsBonus;
				gachaInfo.oyatsuDetailsBonus = recv.oyatsuDetailsBonus;
				gachaInfo.weightDetailsBonus = recv.weightDetailsBonus;
			}
		}
	}

	private void RecvCallback_EventList(Protocol.NetworkRecvData _recv) {
		// Clearing first means a failed response delivers an empty event list.
		listEventInfo.Clear();
		ProtocolEvent.RecvEventList recv = _recv as ProtocolEvent.RecvEventList;
		if (recv.apiSuccess) {
			listEventInfo = new List<EventInfo>(recv.eventInfos);

			bool bCheckGrow = false;
			bool bCheckBingo = false;
			for (int i = 0; i < listEventInfo.Count; ++i) {
				EventInfo eventInfo = listEventInfo[i];
				// Grow data is requested when at least one open event is of the Grow type; level
				// and area conditions are not considered.
				if (eventInfo.isOpen && eventInfo.enumEventType == EventType.Grow) {
					bCheckGrow = true;
				}
				// Bingo data is requested only for an open bingo event with no cached bingo info,
				// so already cached bingo events do not trigger another request.
				if (eventInfo.isOpen && eventInfo.enumEventType == EventType.Bingo
					     && GetBingoEventInfo(eventInfo.event_id) == null) {
					bCheckBingo = true;
				}
			}
			// 開催中イベントに制覇イベントがある場合制覇対象をリクエスト
			if (bCheckGrow) {
				// Sent after listEventInfo holds the new events, so the grow and bingo handlers
				// can link eventInfo through GetEventInfo.
				NetworkManager.f_Request(new ProtocolEvent.SendGrowEvent());
			}
			// 開催中イベントにビンゴイベントがある場合ビンゴシートリストをリクエスト
			// キャッシュが無い場合はシートを開かなくても取得（キャッシュが無いと開かない時に開催中イベント表示が出来ない。）
			if (bCheckBingo) {
				NetworkManager.f_Request(new ProtocolEvent.SendBingoEvent(true));
			}
				
			// 期間設定
			eventExpireTime = recv.expire_time;
			if (eventExpireTime == 0) {
				eventExpireTime = PlayerData.f_ServerUnixTime() + EventRefreshTime;
			}
		}
		if (callbackEvent != null) {
			callbackEvent(listEventInfo);
			callbackEvent = null;
		}
	}

	private void RecvCallback_GrowEventData(Protocol.NetworkRecvData _recv) {
		// 制覇情報は受け取る毎に取り直す
		listGrowEventInfo.Clear();

		ProtocolEvent.RecvGrowEvent recv = _recv as ProtocolEvent.RecvGrowEvent;
		if (recv.apiSuccess) {
			// リスト取得
			listGrowEventInfo = new List<GrowEventInfo>(recv.growInfos);

			// 関連するイベント情報も保持
			for (int i = 0; i < listGrowEventInfo.Count; ++i) {
				GrowEventInfo growEventInfo = listGrowEventInfo[i];
				// eventInfo stays null for ids missing from the cached event list, which makes
				// that grow event count as closed.
				growEventInfo.eventInfo = GetEventInfo(growEventInfo.event_id);
			}
		}
	}

	private void RecvCallback_GrowAccept(Protocol.NetworkRecvData _recv) {
		ProtocolEvent.RecvGrowAccept recv = _recv as ProtocolEvent.RecvGrowAccept;
		if (recv.apiSuccess) {
			// 制覇情報更新
			GrowEventInfo growInfo = GetGrowEventInfo(recv.eventID);
			// A grow accept for an event not in the cache is ignored.
			if (growInfo != null) {
				// キャラリスト作成
				List<GrowEventChara> listChara = new List<GrowEventChara>();
				for (int i = 0; i < recv.charaInfos.Length; ++i) {
					PlayerData.CharacterInfo charaInfo = recv.charaInfos[i];
					GrowEventChara addChara = new GrowEventChara();
					addChara.character_seq_num = charaInfo.serial;
					addChara.character_id = charaInfo.character_id;
					listChara.Add(addChara);
				}
				// Replaces the whole growth list with the accepted characters; limit_grade is left
				// at 0 because the response supplies only serial and character id.
				growInfo.growth_data = listChara.ToArray();
			}
		}
	}


	private void RecvCallback_BingoEventData(Protocol.NetworkRecvData _recv) {
		// Snapshot of the open bingo events before the cache is cleared, used to diff progress.
		// The copies share bingo_data arrays with the old entries and do not carry eventInfo.
		List<BingoEventInfo> listBeforeBingoEventInfo = new List<BingoEventInfo>();
		for (int i = 0; i < listBingoEventInfo.Count; i++) {
			if(listBingoEventInfo[i].isOpen){
				BingoEventInfo listBingoEvent=new BingoEventInfo();
				listBingoEvent.event_id=listBingoEventInfo[i].event_id;
				listBingoEvent.bingo_data=listBingoEventInfo[i].bingo_data;
				listBeforeBingoEventInfo.Add(listBingoEvent);
			}
		}
		// 制覇情報は受け取る毎に取り直す
		listBingoEventInfo.Clear();
		// Closed events are not in the snapshot, so their sheets get no diff.
		ProtocolEvent.RecvBingoEvent recv = _recv as ProtocolEvent.RecvBingoEvent;

		if (recv.apiSuccess) {
			// リスト取得
			listBingoEventInfo = new List<BingoEventInfo>(recv.bingoEvents);
			
			// 関連するイベント情報も保持
			for (int i = 0; i < listBingoEventInfo.Count; ++i) {
				BingoEventInfo bingoEventInfo = listBingoEventInfo[i];
				// Linking happens before the sheet helpers run.
				bingoEventInfo.eventInfo = GetEventInfo(bingoEventInfo.event_id);
				bingoEventInfo.isPlayedStamp = false;
				// Order matters: AddCompeletedSheet first restores sheets the server left out, so
				// SetCurrentClearMassID can diff those sheets as well.
				AddCompeletedSheet(listBeforeBingoEventInfo,bingoEventInfo);
				SetCurrentClearMassID(listBeforeBingoEventInfo,bingoEventInfo);
			}
		}
	}
	// ビンゴリクエストはサーバから制覇済みと未制覇済みとして返ってくるので
	// 前回と比較して新規に制覇したものだけ配列に格納する
	private void SetCurrentClearMassID(List<BingoEventInfo> _listBeforeBingoEventInfo,BingoEventInfo _afterBingoEventInfo)
	{
		// Runs once per sheet; a sheet with no matching previous event or sheet ends with an empty
		// currentClearMassIDs.
		for (int i = 0; i < _afterBingoEventInfo.bingo_data.Length; i++) {
			// When the server lists clear_mass_id directly, that list is taken as the new clears
			// and no diff is made.
			if(_afterBingoEventInfo.bingo_data[i].clear_mass_id.Length >0){
				_afterBingoEventInfo.bingo_data[i].currentClearMassIDs
					=_afterBingoEventInfo.bingo_data[i].clear_mass_id;
				continue;
			}else{
				_afterBingoEventInfo.bingo_data[i].currentClearMassIDs=new int[0];
			}
			for (int j = 0; j < _listBeforeBingoEventInfo.Count; j++) {
				if(_listBeforeBingoEventInfo[j].event_id == _afterBingoEventInfo.event_id){
					for (int k = 0; k < _listBeforeBingoEventInfo[j].bingo_data.Length; k++){
						if(_listBeforeBingoEventInfo[j].bingo_data[k].sheet_number == 
						   _afterBingoEventInfo.bingo_data[i].sheet_number){
							// Diff example: previous cleared {1,2} and current cleared {1,2,5}
							// give currentClearMassIDs {5}.
							int[] beforeClearedMassID=_listBeforeBingoEventInfo	[j].bingo_data[k].cleared_mass_id;
							int[] afterClearedMassID=_afterBingoEventInfo.bingo_data[i].cleared_mass_id;
							var listCurrentClearedMassID= new List<int> ();
							for (int l = 0; l < afterClearedMassID.Length; l++) {
									// Linear lookup per mass, so duplicates in the current list
									// are each added when absent before.
									if (!Array.Exists(beforeClearedMassID, _b => _b == afterClearedMassID[l])) {
										listCurrentClearedMassID.Add(afterClearedMassID[l]);
									}
							}
							_afterBingoEventInfo.bingo_data[i].currentClearMassIDs = listCurrentClearedMassID.ToArray();
							break;
						}
					}
					// Only the first previous entry with a matching event_id is used.
					break;
				}
			}
		}
	}
	// 一度でも制覇したシートは全て取得できない現象への対応
	// 差分が取れなくなるので片方にデータを足してあげる
	private void AddCompeletedSheet(List<BingoEventInfo> _listBeforeBingoEventInfo,BingoEventInfo _afterBingoEventInfo)
	{
		// Returns without changes when the event has no snapshot, such as on the first bingo
		// response or when the event was not open.
		BingoEventInfo beforeBingoEventInfo = null;
		for (int j = 0; j < _listBeforeBingoEventInfo.Count; j++) {
			if(_listBeforeBingoEventInfo[j].event_id == _afterBingoEventInfo.event_id){
				beforeBingoEventInfo = _listBeforeBingoEventInfo[j];
				break;
			}
		}
		if(beforeBingoEventInfo == null) return;

		// Sheets already at status 2 in the snapshot are skipped; a sheet built here with status 2
		// is therefore not rebuilt again if it is still missing from the next response.
		for (int j = 0; j <  beforeBingoEventInfo.bingo_data.Length; j++) {
			// 最初から取得出来ている場合と以前コンプリート済みの場合はスルー
			if( beforeBingoEventInfo.bingo_data[j].status == 2) continue;
			bool isExistsSheet = false;
			for (int k = 0; k <_afterBingoEventInfo.bingo_data.Length; k++) {
				if( beforeBingoEventInfo.bingo_data[j].sheet_number 
				   == _afterBingoEventInfo.bingo_data[k].sheet_number){
					// 現在のjsonの中に含まれている
					isExistsSheet = true;
					break;
				}
			}
			// 現在のjsonの中に含まれていなかったので
			// 以前のデータからデータを作成して配列に追加する
			if( isExistsSheet == false){
				// The rebuilt sheet marks every mass as cleared. For example, previous cleared
				// {1,2} and not cleared {3} give cleared {1,2,3} with an empty clear_mass_id.
				// SetCurrentClearMassID then diffs this against {1,2} and reports {3} as newly
				// cleared.
				BingoEventSheet bingoSheet = new BingoEventSheet();
				bingoSheet.sheet_number = beforeBingoEventInfo.bingo_data[j].sheet_number;
				bingoSheet.status = 2;
				bingoSheet.clear_mass_id = new int[0];

				List<int> array = new List<int>();
				array.AddRange(beforeBingoEventInfo.bingo_data[j].cleared_mass_id);
				array.AddRange(beforeBingoEventInfo.bingo_data[j].not_cleared_mass_id);
				bingoSheet.cleared_mass_id = array.ToArray() ;
				bingoSheet.not_cleared_mass_id = new int[0];

				// Each missing sheet is put in front of the current ones, so several restored
				// sheets end up in reverse snapshot order ahead of the received sheets.
				List<BingoEventSheet> afterCompleteSheets=new List<BingoEventSheet>();
				afterCompleteSheets.Add(bingoSheet);
				afterCompleteSheets.AddRange(_afterBingoEventInfo.bingo_data);
				_afterBingoEventInfo.bingo_data=afterCompleteSheets.ToArray();
			}
		}
	}

	private void RecvCallback_UserProfile(Protocol.NetworkRecvData _recv) {
		ProtocolPlayer.RecvUserProfile recv = _recv as ProtocolPlayer.RecvUserProfile;
		if (recv.apiSuccess) {
			// The cache key is the open_user_id in the response, and the cache lookup later uses
			// the id the caller requested.
			UserProfileInfo work = recv.userProfile;
			work.recv_time = PlayerData.f_ServerUnixTime();
			dicUserProfileInfo[work.open_user_id] = work;
			// 送信済みの判定を取るため、エラー時もコールバックは返す
			if (callbackProfile != null) {
				callbackProfile(work);
				callbackProfile = null;
			}
		} else {
			// On failure the waiting caller receives null and the cache is left unchanged.
			if (callbackProfile != null) {
				callbackProfile(null);
				callbackProfile = null;
			}
		}
	}

	private void RecvCallback_GoodNyan(Protocol.NetworkRecvData _recv) {
		ProtocolPlayer.RecvGoodNyan recv = _recv as ProtocolPlayer.RecvGoodNyan;
		// Runs when either the HTTP or the API call succeeded. The send flag is cleared in both
		// cases, but good_count is updated only when the API reports success.
		if (recv.httpSuccess || recv.apiSuccess) {
			// エラー結果を保持
			UserProfileInfo work = null;
			dicUserProfileInfo.TryGetValue(recv.sendOpenID, out work);
			// 処理済みとして送信不可状態にしておく
			if (work != null) {
				// Only the cached profile changes; an uncached profile is not created here.
				work.enable_send_good = 0;
				// 現在のnyan数を更新
				if (recv.apiSuccess) {
					work.good_count = recv.good_count;
				}
			}
		}
	}
	#endregion
}
