/*
 * Defines the shop network messages. Each message type string has a Send class that writes request
 * fields with f_AddData and a Recv class that reads reply fields back out, and Awake registers
 * every Recv class with NetworkManager under its type string. Every Recv class also overrides
 * f_SetDebugData to build a fake successful reply from PlayerData, GameData and server time, then
 * calls the base method last. Requests and responses share state through static fields: the
 * exchange and reset request constructors store a product ID or jewel cost that the matching
 * response property later returns, so the request must be built first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Deriving from MonoBehaviour is what makes Unity call Awake and run the registrations. The nested
/// message classes are reached as ProtocolShop.X and need no instance of this component.
/// </summary>
public class ProtocolShop : MonoBehaviour
{
	/// <summary>
	/// メッセージタイプ
	/// </summary>
	public static string MsgType_NekocanShopList { get { return "shop/get-heart-shop-data"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
	public class SendNekocanShopList
		: Protocol.BaseSendData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SendNekocanShopList() : base(MsgType_NekocanShopList) { }
	}

	/// <summary>
	/// レスポンス
	/// </summary>
	public class RecvNekocanShopList
		: Protocol.BaseRecvData
	{

        /// <summary>
        /// 有効期号にゃんこキャンデー情報配列
        /// </summary>
        public GameData.NekocanProduct[] nekocans { get; private set; }

        /// <summary>
        /// 情報更新時間
        /// </summary>
		public long expire_time { get { return f_GetValue<long>("next_update_time", 0); } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RecvNekocanShopList() : base(MsgType_NekocanShopList) { }

		/// <summary>
		/// パース
		/// </summary>
		public override void f_ParseContent()
		{
            // Parsing fills nekocans once from the shop_data array. expire_time, by contrast, is
            // looked up from next_update_time on every access rather than stored during this step.
            nekocans = f_GetClassArray<GameData.NekocanProduct>("shop_data");
		}

		/// <summary>
		/// デバッグデータ
		/// </summary>
		/// <param name="_send"></param>
		public override void f_SetDebugData(Protocol.NetworkSendData _send)
		{
			// The status is set to success before any field is added. The rest of the method
			// writes the same keys that f_ParseContent and expire_time read, shop_data and
			// next_update_time.
			f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

			// Both the expiry and the choice between the two product lists come from server time.
			// Converting it to a DateTime gives the current minute and second.
			long nowTime = PlayerData.f_ServerUnixTime();
			System.DateTime nowDt = PlayerData.f_ConvertDateTime(nowTime);
			// Collects the products in a list first because the product count depends on the
			// branch below; it is turned into an array only when added to the reply.
			List<GameData.NekocanProduct> serverSendData = new List<GameData.NekocanProduct>();

			// Even minutes give the first list and odd minutes the second, so the debug shop
			// alternates once a minute. Example: at 10:34:45 the minute is 34, 34 % 2 is 0,
			// bPromotionFlg is true and ids 1001–1005 are sent.
			bool bPromotionFlg = nowDt.Minute % 2 == 0;

			//キャッシュの有効期限を作成
			long expireTime = nowTime + (60 - nowDt.Second);
			// expireTime lands on the next minute boundary, the moment the even/odd choice flips.
			// Example: at 10:34:45 Second is 45, so expireTime is nowTime + 15. Writing it under
			// next_update_time makes expire_time return the same value.
			f_Debug_AddData<long>("next_update_time", expireTime);

			if (bPromotionFlg)
			{
                // First set: shop_id and shop_type 1, end_time 0, and extra amounts in bonus_count
                // with regular_count 0. Example: id 1002 costs jewel_count 50 for exchange_count
                // 20, with bonus_count 10.
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 1001, exchange_count = 5, jewel_count = 25, icon = 1, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 0, regular_count = 0 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 1002, exchange_count = 20, jewel_count = 50, icon = 2, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 10, regular_count = 0 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 1003, exchange_count = 50, jewel_count = 100, icon = 2, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 30, regular_count = 0 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 1004, exchange_count = 100, jewel_count = 300, icon = 3, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 40, regular_count = 0 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 1005, exchange_count = 1000, jewel_count = 1000, icon = 3, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 800, regular_count = 0 });
			}
			else
			{
                // Second set: shop_id and shop_type 2, bonus_count 0, and regular_count equal to
                // half of exchange_count (5 of 10 up to 1000 of 2000). end_time is expireTime, so
                // these entries end together with the cached list.
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 2001, exchange_count = 10, jewel_count = 25, icon = 1, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 5 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 2002, exchange_count = 40, jewel_count = 50, icon = 2, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 20 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 2003, exchange_count = 100, jewel_count = 100, icon = 2, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 50 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 2004, exchange_count = 200, jewel_count = 300, icon = 2, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 100 });
                serverSendData.Add(new GameData.NekocanProduct { exchange_id = 2005, exchange_count = 2000, jewel_count = 1000, icon = 3, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 1000 });
			}

			// The products go under shop_data, the key f_ParseContent reads. base.f_SetDebugData
			// is called only after every field has been added.
			f_Debug_AddClassArray<GameData.NekocanProduct>("shop_data", serverSendData.ToArray());
			base.f_SetDebugData(_send);
		}
	}

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendNekocanExchange
        : Protocol.BaseSendData
    {
        /// <summary>
        /// The request carries the chosen exchange_id and the caller-supplied jewel_count. It also
        /// copies the ID into the static sendNekocanProductID, which RecvNekocanExchange.productID
        /// returns. A later SendNekocanExchange overwrites that static, so productID always
        /// reflects the most recently constructed request.
        /// </summary>
        public SendNekocanExchange(int _productID, int _nowJewel) : base(MsgType_NekocanExchange)
        {
            f_AddData<int>("exchange_id", _productID);
            f_AddData<int>("jewel_count", _nowJewel);

            // Written after both f_AddData calls. Nothing between them reads the static, so the
            // order only matters relative to the response that reads it later.
            sendNekocanProductID = _productID;
        }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvNekocanExchange
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// These properties read the reply on every access instead of caching in f_ParseContent.
        /// The string arrays are key paths matching the ones f_SetDebugData writes, so
        /// total_nekocan is heart_count inside heart_data, and the jewel values sit inside
        /// jewel_data.
        /// </summary>
        public int exchage_nekocan { get { return f_GetValue<int>("add_heart_count", 0); } }
        public int total_nekocan { get { return f_GetValue<int>(new[] { "heart_data", "heart_count" }, 0); } }
        public int paid_jewel { get { return f_GetValue<int>(new[] { "jewel_data", "paid_jewel_count" }, 0); } }
        public int free_jewel { get { return f_GetValue<int>(new[] { "jewel_data", "free_jewel_count" }, 0); } }
        /// <summary>
        /// Comes from the static set by the SendNekocanExchange constructor, not from the reply.
        /// </summary>
        public int productID { get { return sendNekocanProductID; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvNekocanExchange() : base(MsgType_NekocanExchange) { }

        /// <summary>
        /// デバッグデータ
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            //パラメーターをもらう
            ProtocolShop.SendNekocanExchange sendData = _send as ProtocolShop.SendNekocanExchange;
            // The request is cast back to SendNekocanExchange so the exchange_id it stored with
            // f_AddData can be read with f_DebugGetData.
            int productID = sendData.f_DebugGetData<int>("exchange_id");

            // The requested ID is echoed into the reply under the same key.
            f_Debug_AddData<int>("exchange_id", productID);

            // The product is looked up in GameData by exchange_id. When it is found, its
            // exchange_count and jewel_count drive the reply; otherwise the fixed amounts in the
            // else branch are used.
            GameData.NekocanProduct nekocanProduct = GameData.GetNekocanProductInfo(productID);

            //レスポンスデータを作っている
            if(nekocanProduct != null)
            {
                // The amount granted is the product's exchange_count, for example 20 for id 1002
                // or 40 for id 2002.
                f_Debug_AddData<int>("add_heart_count", nekocanProduct.exchange_count);

                // The new total is the player's current heart_count plus exchange_count, for
                // example 30 + 20 = 50. max_heart_count is passed through unchanged from
                // PlayerData.player.max_heart.
                f_Debug_AddData<int>(new string[] { "heart_data", "heart_count" }, PlayerData.player.heart_data.heart_count + nekocanProduct.exchange_count);
                f_Debug_AddData<int>(new string[] { "heart_data", "max_heart_count" }, PlayerData.player.max_heart);

                // These are working copies of both jewel counts. PlayerData is only read in this
                // method, and the results go into the reply.
                int paidJewel = PlayerData.player.paid_jewel;
                int freeJewel = PlayerData.player.free_jewel;

                // The cost comes out of paid jewels first. Example: paid 40, cost 25 leaves paid
                // 15 and free untouched. Example: paid 10, free 30, cost 25, and the player's
                // jewel value is at least 25: paid becomes 0 and free drops by 25 - 10 = 15, down
                // to 15.
                if (PlayerData.player.paid_jewel >= nekocanProduct.jewel_count)
                {
                    paidJewel -= nekocanProduct.jewel_count;
                }
                else if (PlayerData.player.jewel >= nekocanProduct.jewel_count)
                {
                    // Paid is used up entirely. Only the part of the cost that paid could not
                    // cover is taken from free.
                    paidJewel = 0;
                    freeJewel -= nekocanProduct.jewel_count - PlayerData.player.paid_jewel;
                }
                else
                {
                    // When neither check passes, both counts are reported as 0.
                    paidJewel = freeJewel = 0;
                }
                // Both counts go under jewel_data, the path that paid_jewel and free_jewel read.
                f_Debug_AddData<int>(new string[] { "jewel_data", "paid_jewel_count" }, paidJewel);
                f_Debug_AddData<int>(new string[] { "jewel_data", "free_jewel_count" }, freeJewel);
            }
            else
            {
                // For an unknown product, a fixed 5 is granted and added to heart_count, and the
                // jewel counts drop by 1 paid and 2 free.
                f_Debug_AddData<int>("add_heart_count", 5);

                f_Debug_AddData<int>(new string[] { "heart_data", "heart_count" }, PlayerData.player.heart_data.heart_count + 5);
                f_Debug_AddData<int>(new string[] { "heart_data", "max_heart_count" }, PlayerData.player.max_heart);


                // The conditionals keep each count from going below zero. Example: paid_jewel 1
                // gives 0, free_jewel 1 gives 0 instead of -1, and free_jewel 10 gives 8.
                f_Debug_AddData<int>(new string[] { "jewel_data", "paid_jewel_count" }, PlayerData.player.paid_jewel > 1 ? PlayerData.player.paid_jewel - 1 : 0);
                f_Debug_AddData<int>(new string[] { "jewel_data", "free_jewel_count" }, PlayerData.player.free_jewel > 2 ? PlayerData.player.free_jewel - 2 : 0);
            }

            // Called after every field has been added, as in the other debug builders.
            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_NekocanExchange { get { return "shop/exchange-heart"; } }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_CoinShopList { get { return "shop/get-coin-shop-data"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendCoinShopList
        : Protocol.BaseSendData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendCoinShopList() : base(MsgType_CoinShopList) { }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvCoinShopList
        : Protocol.BaseRecvData
    {

        /// <summary>
        /// コイン商品情報配列
        /// </summary>
        public GameData.CoinProduct[] coins { get; private set; }
         
        /// <summary>
        /// 情報更新時間
        /// </summary>
        public long expire_time { get { return f_GetValue<long>("next_update_time", 0); } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvCoinShopList() : base(MsgType_CoinShopList) { }

        /// <summary>
        /// パース
        /// </summary>
        public override void f_ParseContent()
        {
            // Mirrors the Nekocan list. coins is parsed once from shop_data, while expire_time
            // reads next_update_time on each access.
            coins = f_GetClassArray<GameData.CoinProduct>("shop_data");
        }

        /// <summary>
        /// デバッグデータ
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            // This builds the fake coin shop list with the same status, expiry and list-switch
            // steps as the Nekocan list.
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            long nowTime = PlayerData.f_ServerUnixTime();
            System.DateTime nowDt = PlayerData.f_ConvertDateTime(nowTime);
            // This is the same even/odd minute switch as the Nekocan list, so both debug shops
            // change together. Example: at 10:35:12 the minute is odd, ids 2001–2005 are sent, and
            // expireTime is nowTime + 48.
            bool bPromotionFlg = nowDt.Minute % 2 == 0;

            //キャッシュの有効期限を作成
            long expireTime = nowTime + (60 - nowDt.Second);

            // The minute-boundary expiry is stored under next_update_time before the list is
            // built. Either order gives the same reply.
            f_Debug_AddData<long>("next_update_time", expireTime);

            List<GameData.CoinProduct> serverSendData = new List<GameData.CoinProduct>();

            if (bPromotionFlg)
            {
                // Promotion set: end_time 0 and regular_count 0, with the extra amount in
                // bonus_count. Example: id 1003 costs 100 jewels for exchange_count 30000 with
                // bonus_count 20000.
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 1001, exchange_count = 2500, jewel_count = 25, icon = 1, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 0, regular_count = 0 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 1002, exchange_count = 10000, jewel_count = 50, icon = 2, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 5000, regular_count = 0 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 1003, exchange_count = 30000, jewel_count = 100, icon = 2, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 20000, regular_count = 0 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 1004, exchange_count = 60000, jewel_count = 300, icon = 2, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 30000, regular_count = 0 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 1005, exchange_count = 500000, jewel_count = 1000, icon = 3, shop_id = 1, shop_type = 1, end_time = 0, bonus_count = 400000, regular_count = 0 });
            }
            else
            {
                // Non-promotion set: regular_count is half of exchange_count in every entry, from
                // 2500 of 5000 up to 500000 of 1000000. end_time is expireTime.
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 2001, exchange_count = 5000, jewel_count = 25, icon = 1, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 2500 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 2002, exchange_count = 20000, jewel_count = 50, icon = 2, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 10000 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 2003, exchange_count = 60000, jewel_count = 100, icon = 2, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 30000 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 2004, exchange_count = 120000, jewel_count = 300, icon = 2, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 60000 });
                serverSendData.Add(new GameData.CoinProduct { exchange_id = 2005, exchange_count = 1000000, jewel_count = 1000, icon = 3, shop_id = 2, shop_type = 2, end_time = expireTime, bonus_count = 0, regular_count = 500000 });
            }


            // The coin products go under shop_data, the key RecvCoinShopList.f_ParseContent reads.
            f_Debug_AddClassArray<GameData.CoinProduct>("shop_data", serverSendData.ToArray());
            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendCoinExchange
        : Protocol.BaseSendData
    {
        /// <summary>
        /// Works like SendNekocanExchange but stores the ID in its own static, sendCoinProductID. A
        /// coin exchange and a Nekocan exchange therefore do not overwrite each other's recorded
        /// product.
        /// </summary>
        public SendCoinExchange(int _productID, int _nowJewel) : base(MsgType_CoinExchange)
        {
            f_AddData<int>("exchange_id", _productID);
            f_AddData<int>("jewel_count", _nowJewel);

            sendCoinProductID = _productID;
        }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvCoinExchange
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// These properties read the reply on each access by key path: coins under coin_data and
        /// jewels under jewel_data, matching what f_SetDebugData writes. productID returns
        /// sendCoinProductID.
        /// </summary>
        public int exchage_coin { get { return f_GetValue<int>("add_coin_count", 0); } }
        public int paid_coin { get { return f_GetValue<int>(new[] { "coin_data", "paid_coin_count" }, 0); } }
        public int free_coin { get { return f_GetValue<int>(new[] { "coin_data", "free_coin_count" }, 0); } }
        public int paid_jewel { get { return f_GetValue<int>(new[] { "jewel_data", "paid_jewel_count" }, 0); } }
        public int free_jewel { get { return f_GetValue<int>(new[] { "jewel_data", "free_jewel_count" }, 0); } }
        public int productID { get { return sendCoinProductID; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvCoinExchange() : base(MsgType_CoinExchange) { }

        /// <summary>
        /// デバッグデータ
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            //パラメーターをもらう
            ProtocolShop.SendCoinExchange sendData = _send as ProtocolShop.SendCoinExchange;
            // The exchange_id stored by SendCoinExchange is read back and echoed in the reply.
            int productID = sendData.f_DebugGetData<int>("exchange_id");

            f_Debug_AddData<int>("exchange_id", productID);

            // The coin product is looked up in GameData. A missing product falls to the fixed
            // amounts in the else branch.
            GameData.CoinProduct coinProduct = GameData.GetCoinProductInfo(productID);

            //レスポンスデータを作っている
            if (coinProduct != null)
            {
                // Coins are added to paid_coin_count only, and free_coin_count is echoed
                // unchanged. Example: paid 1000 plus product 1002's exchange_count 10000 gives
                // 11000.
                f_Debug_AddData<int>("add_coin_count", coinProduct.exchange_count);
                //paid
                f_Debug_AddData<int>(new string[] { "coin_data", "paid_coin_count" }, PlayerData.player.coin_data.paid_coin_count + coinProduct.exchange_count);
                //free
                f_Debug_AddData<int>(new string[] { "coin_data", "free_coin_count" }, PlayerData.player.coin_data.free_coin_count);

                // These are working copies of the jewel counts for the paid-first deduction below.
                int paidJewel = PlayerData.player.paid_jewel;
                int freeJewel = PlayerData.player.free_jewel;

                // This is the same paid-first deduction as the Nekocan exchange. Example: paid
                // 100, free 500, cost 300, with enough total jewels, gives paid 0 and free 500 -
                // 200 = 300.
                if (PlayerData.player.paid_jewel >= coinProduct.jewel_count)
                {
                    paidJewel -= coinProduct.jewel_count;
                }
                else if (PlayerData.player.jewel >= coinProduct.jewel_count)
                {
                    paidJewel = 0;
                    freeJewel -= coinProduct.jewel_count - PlayerData.player.paid_jewel;
                }
                else
                {
                    // If even the player's jewel value is short of the cost, both counts are
                    // reported as 0.
                    paidJewel = freeJewel = 0;
                }
                f_Debug_AddData<int>(new string[] { "jewel_data", "paid_jewel_count" }, paidJewel);
                f_Debug_AddData<int>(new string[] { "jewel_data", "free_jewel_count" }, freeJewel);
            }
            else
            {
                // For an unknown product, 5 coins go to paid_coin_count. Jewels drop by 1 paid and
                // 2 free, with the same zero floor as the Nekocan exchange.
                f_Debug_AddData<int>("add_coin_count", 5);
                //paid
                f_Debug_AddData<int>(new string[] { "coin_data", "paid_coin_count" }, PlayerData.player.coin_data.paid_coin_count + 5);
                //free
                f_Debug_AddData<int>(new string[] { "coin_data", "free_coin_count" }, PlayerData.player.coin_data.free_coin_count);

                f_Debug_AddData<int>(new string[] { "jewel_data", "paid_jewel_count" }, PlayerData.player.paid_jewel > 1 ? PlayerData.player.paid_jewel - 1 : 0);
                f_Debug_AddData<int>(new string[] { "jewel_data", "free_jewel_count" }, PlayerData.player.free_jewel > 2 ? PlayerData.player.free_jewel - 2 : 0);
            }

            // Called after all coin and jewel fields are in place.
            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_CoinExchange { get { return "shop/exchange-coin"; } }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_ShopBoostInfo { get { return "shop/get-boost-data"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendShopBoostInfo
        : Protocol.BaseSendData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendShopBoostInfo() : base(MsgType_ShopBoostInfo) { }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvShopBoostInfo
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// These four times and shopBoostInfo are set once in f_ParseContent and hold those values
        /// until the next parse.
        /// </summary>
        public long access_time { get; private set; }
        public long next_update_time { get; private set; }
        public long next_timesale_start_time { get; private set; }
        public long next_limited_item_start_time { get; private set; }
        /// <summary>
        /// フラグ情報
        /// </summary>
        public GameData.ShopBoostInfo shopBoostInfo { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvShopBoostInfo() : base(MsgType_ShopBoostInfo) { }

        /// <summary>
        /// パース
        /// </summary>
        public override void f_ParseContent()
        {
            access_time = f_GetValue<long>("access_time", 0);
            next_update_time = f_GetValue<long>("next_update_time", 0);
            next_timesale_start_time = f_GetValue<long>("next_timesale_start_time", 0);
            next_limited_item_start_time = f_GetValue<long>("next_tlimited_item_start_time", 0);
            // boost_data becomes a ShopBoostInfo. Its time_sale_flg field is the one
            // RecvShopData's debug builder checks through GameData.GetShopBoostFlg to choose
            // between 12 and 6 orders.
            shopBoostInfo = f_GetClass<GameData.ShopBoostInfo>("boost_data");
        }

        /// <summary>
        /// デバッグの時のデータ設定
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            // This builds a random fake boost reply. Only the flags and the next update time are
            // filled in.
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            long nowTime = PlayerData.f_ServerUnixTime();

            GameData.ShopBoostInfo sendClass = new GameData.ShopBoostInfo();
            // Random.Range with int arguments excludes the upper bound, so randVal is 0 to 3. Each
            // case sets one of the four on/off combinations of time_sale_flg and limited_item_flg,
            // so every value is covered.
            int randVal = Random.Range(0, 4);
            switch (randVal)
            {
                case 0:
                    sendClass.time_sale_flg = 1;
                    sendClass.limited_item_flg = 1;   
                    break;

                case 1:
                    sendClass.time_sale_flg = 1;
                    sendClass.limited_item_flg = 0;
                    break;

                case 2:
                    sendClass.time_sale_flg = 0;
                    sendClass.limited_item_flg = 1;
                    break;

                case 3:
                    sendClass.time_sale_flg = 0;
                    sendClass.limited_item_flg = 0;
                    break;
            }

            // Only boost_data and next_update_time, one minute ahead, are added to this fake
            // reply.
            f_Debug_AddClass<GameData.ShopBoostInfo>("boost_data", sendClass);
            f_Debug_AddData<long>("next_update_time", nowTime + 60);

            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_ShopData { get { return "shop/get-shop-data"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendShopData
        : Protocol.BaseSendData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendShopData() : base(MsgType_ShopData) { }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvShopData
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// 連続立ち入り時間
        /// </summary>
        public long access_time { get; private set; }
        /// <summary>
        /// 次回更新時間
        /// </summary>
        public long next_update_time { get; private set; }
        /// <summary>
        /// タイムセール終了時間
        /// </summary>
        public long time_sale_end_time { get; private set; }
        /// <summary>
        /// 商品期限切れ時間
        /// </summary>
        public long date_line_time { get; private set; }
        /// <summary>
        /// オヤツ部屋のセリフ
        /// </summary>
        public string chara_text { get; private set; }
        /// <summary>
        /// ノーマルショップ情報
        /// </summary>
        public GameData.NormalShopInfo[] normal_shop_list { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvShopData() : base(MsgType_ShopData) { }

        /// <summary>
        /// パース
        /// </summary>
        public override void f_ParseContent()
        {
            // Every field is read once here. The time fields pass 0 as the second argument,
            // chara_text uses the overload without one, and shop_data becomes one NormalShopInfo
            // per tab.
            access_time = f_GetValue<long>("access_time", 0);
            next_update_time = f_GetValue<long>("next_update_time", 0);
            time_sale_end_time = f_GetValue<long>("time_sale_end_time", 0);
            date_line_time = f_GetValue<long>("date_line_time", 0);
            chara_text = f_GetValue<string>("chara_text");
            normal_shop_list = f_GetClassArray<GameData.NormalShopInfo>("shop_data");
        }

        /// <summary>
        /// デバッグの時のデータ設定
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            // This builds a fake normal shop with two tabs. The number of orders per tab depends
            // on the time-sale flag already held by GameData.
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            long nowTime = PlayerData.f_ServerUnixTime();

            List<GameData.NormalShopInfo> shopInfoList = new List<GameData.NormalShopInfo>();

            // Builds tab_type 1 and then 2; the bound 3 is exclusive, so shop_data always has
            // exactly two entries.
            for(int ii = 1; ii < 3; ii++)
            {
                GameData.NormalShopInfo normalShopInfo = new GameData.NormalShopInfo();
                normalShopInfo.tab_type = ii;
                // reset_count is copied from max_reset_count of the freshly created object, so
                // whatever a new NormalShopInfo holds for that field is sent.
                // need_reset_jewel_count is 0, so resets in this debug shop cost no jewels.
                normalShopInfo.reset_count = normalShopInfo.max_reset_count;
                normalShopInfo.need_reset_jewel_count = 0;

                if (ii == 1)
                {
                    // Tab 1 with time_sale_flg 1 gets 12 orders: six discounted order_type 103
                    // entries followed by six regular ones. Without the flag, it gets only six
                    // regular orders.
                    if (GameData.GetShopBoostFlg.time_sale_flg == 1)
                    {
                        normalShopInfo.order_data = new GameData.NormalShopOrderData[12] {
                    new GameData.NormalShopOrderData { 
                        // Discounted ids are 300000001–300000006. discount_price 900 is buy_price
                        // 1000 less discount_rate 10 percent. item_id spans 210001001–210050004,
                        // because Random.Range(1,51) adds 1–50 thousands and Random.Range(1,5)
                        // adds 1–4. buy_type is 1 or 2, except for the sixth entry, which is fixed
                        // at 2.
                        order_id = 300000001,
                        order_type = 103,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = 1000,
                        discount_rate = 10,
                        discount_price = 900,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 300000002,
                        order_type = 103,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = 1000,
                        discount_rate = 10,
                        discount_price = 900,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData
                        {
                        order_id = 300000003,
                        order_type = 103,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = 1000,
                        discount_rate = 10,
                        discount_price = 900,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty
                        },

                        new GameData.NormalShopOrderData {
                        order_id = 300000004,
                        order_type = 103,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = 1000,
                        discount_rate = 10,
                        discount_price = 900,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 300000005,
                        order_type = 103,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = 1000,
                        discount_rate = 10,
                        discount_price = 900,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 300000006,
                        order_type = 103,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = 2,
                        buy_price = 1000,
                        discount_rate = 10,
                        discount_price = 900,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                            order_id = 100000001,
                            order_type = 102,
                            item_id = 210021002,
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            discount_rate = 0,
                            discount_price = 0,
                            item_count = Random.Range(1,100),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 1000,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000002,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000003,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,10000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000004,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000005,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000006,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = 2,
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty}};

                        // In the time-sale branch, tab 1 sets next_update_time one minute ahead.
                        // The tab 2 branches never write this key, so tab 1 alone decides the
                        // refresh time.
                        f_Debug_AddData<long>("next_update_time", nowTime + 60);
                    }
                    else {
                        // Regular tab 1 set with ids 100000001–100000006. Here 100000006 is the
                        // order_type 102 entry with limited_count 1000, while in the 12-order set
                        // that role falls to 100000001 with fixed item_id 210021002.
                        normalShopInfo.order_data = new GameData.NormalShopOrderData[6] {

                        new GameData.NormalShopOrderData {
                            order_id = 100000001,
                            order_type = 101,
                            item_id = 210021002,
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            discount_rate = 0,
                            discount_price = 0,
                            item_count = Random.Range(1,100),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000002,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000003,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,10000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000004,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000005,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000006,
                        order_type = 102,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = 2,
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 1000,
                        limited_text = string.Empty}};

                        // Without a time sale, the refresh is ten minutes out at nowTime + 600.
                        f_Debug_AddData<long>("next_update_time", nowTime + 600);
                    }
                }
                else
                {
                    // Tab 2 follows the same 12-or-6 rule but uses item_type 11 and buy_type fixed
                    // at 3. Its item_id spans 110001001–110030003, because Random.Range(1,31)
                    // gives 1–30 and Random.Range(1,4) gives 1–3.
                    if (GameData.GetShopBoostFlg.time_sale_flg == 1)
                    {
                        normalShopInfo.order_data = new GameData.NormalShopOrderData[12] {
                        new GameData.NormalShopOrderData { 
                            // Discounted tab 2 orders 300000007–300000012 have buy_price 200 and
                            // discount_price 180, again 10 percent off. item_count ranges from 1
                            // to 999.
                            order_id = 300000007,
                            order_type = 103,
                            item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                            item_type = 11,
                            buy_type = 3,
                            buy_price = 200,
                            discount_rate = 10,
                            discount_price = 180,
                            item_count = Random.Range(1,1000),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                            order_id = 300000008,
                            order_type = 103,
                            item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                            item_type = 11,
                            buy_type = 3,
                            buy_price = 200,
                            discount_rate = 10,
                            discount_price = 180,
                            item_count = Random.Range(1,1000),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                            order_id = 300000009,
                            order_type = 103,
                            item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                            item_type = 11,
                            buy_type = 3,
                            buy_price = 200,
                            discount_rate = 10,
                            discount_price = 180,
                            item_count = Random.Range(1,1000),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                            order_id = 300000010,
                            order_type = 103,
                            item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                            item_type = 11,
                            buy_type = 3,
                            buy_price = 200,
                            discount_rate = 10,
                            discount_price = 180,
                            item_count = Random.Range(1,1000),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                            order_id = 300000011,
                            order_type = 103,
                            item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                            item_type = 11,
                            buy_type = 3,
                            buy_price = 200,
                            discount_rate = 10,
                            discount_price = 180,
                            item_count = Random.Range(1,1000),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                            order_id = 300000012,
                            order_type = 103,
                            item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                            item_type = 11,
                            buy_type = 3,
                            buy_price = 200,
                            discount_rate = 10,
                            discount_price = 180,
                            item_count = Random.Range(1,1000),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000007,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000008,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000009,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000010,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000011,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000012,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,10000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty}};
                    }
                    else
                    {
                        // Regular tab 2 set with ids 100000007–100000012, the same ids that follow
                        // the discounted entries in the 12-order set. Their buy_price ranges
                        // differ by entry, from 1–99 up to 1–9999.
                        normalShopInfo.order_data = new GameData.NormalShopOrderData[6] {

                        new GameData.NormalShopOrderData {
                        order_id = 100000007,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000008,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000009,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000010,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000011,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000012,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,10000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty}};
                    }
                }

                // Each tab is added once, in tab order 1 then 2.
                shopInfoList.Add(normalShopInfo);
            }

            // The two tab entries go under shop_data, the key f_ParseContent turns into
            // normal_shop_list.
            f_Debug_AddClassArray<GameData.NormalShopInfo>("shop_data", shopInfoList.ToArray());

            // access_time and date_line_time are ten minutes ahead, and time_sale_end_time is one
            // minute ahead, the same as the time-sale next_update_time.
            f_Debug_AddData<long>("access_time", nowTime + 600);
            f_Debug_AddData<long>("time_sale_end_time", nowTime + 60);
            f_Debug_AddData<long>("date_line_time", nowTime + 600);
            // chara_text is a fixed string that f_ParseContent reads back into chara_text.
            f_Debug_AddData<string>("chara_text", "営業中にゃぁ〜");

            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_ResetShopData { get { return "shop/reset-shop-data"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendResetShopData
        : Protocol.BaseSendData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendResetShopData(int _tab_type,int _request_reset_count) : base(MsgType_ResetShopData)
        { 
            // Both the tab to reset and the requested reset count are sent. The debug builder
            // below reads only tab_type.
            f_AddData<int>("tab_type", _tab_type);
            f_AddData<int>("request_reset_count", _request_reset_count);

            // The jewel cost is captured from the tab's current info at request time and kept in
            // useJewelResetShop for RecvResetShopData.use_jewel. If GameData has no info for the
            // tab, the static keeps whatever value it already held.
            GameData.NormalShopInfo normalShopInfo = GameData.GetNormalShopInfo(_tab_type);
            if(normalShopInfo!=null)
                useJewelResetShop = normalShopInfo.need_reset_jewel_count;
        }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvResetShopData
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// リセット情報
        /// </summary>
        public GameData.NormalShopInfo[] shop_data { get; private set; }
        /// <summary>
        /// 消費ジュエル情報
        /// </summary>
        public PlayerData.PlayerJewelData jewel_data { get; private set; }
        /// <summary>
        /// Returns the cost recorded by the SendResetShopData constructor, not a value parsed from
        /// the reply.
        /// </summary>
        public int use_jewel { get { return useJewelResetShop; } }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvResetShopData() : base(MsgType_ResetShopData) { }

        /// <summary>
        /// パース
        /// </summary>
        public override void f_ParseContent()
        {
            // result, the reset tab list and the jewel balances are each parsed once.
            result = f_GetValue<int>("result", 0);
            shop_data = f_GetClassArray<GameData.NormalShopInfo>("shop_data");
            jewel_data = f_GetClass<PlayerData.PlayerJewelData>("jewel_data");
        }

        /// <summary>
        /// デバッグの時のデータ設定
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            ProtocolShop.SendResetShopData sendData = _send as ProtocolShop.SendResetShopData;
            // The tab comes from the request's stored tab_type.
            int tab_type = sendData.f_DebugGetData<int>("tab_type");

            // The tab's current info supplies the reset_count and jewel cost that the rebuilt tab
            // carries forward and that the deduction below uses.
            GameData.NormalShopInfo currentShopInfo = GameData.GetNormalShopInfo(tab_type);

            GameData.NormalShopInfo normalShopInfo = new GameData.NormalShopInfo();
            List<GameData.NormalShopInfo> shopInfoList = new List<GameData.NormalShopInfo>();

            // Tab 1 is rebuilt with reset_count lowered by one (3 becomes 2), the same
            // need_reset_jewel_count, and six fresh regular orders. Any other tab_type takes the
            // else branch and is rebuilt as tab 2.
            if (tab_type == 1)
            {
                normalShopInfo.tab_type = 1;
                normalShopInfo.reset_count = currentShopInfo.reset_count-1;
                normalShopInfo.need_reset_jewel_count = currentShopInfo.need_reset_jewel_count;
                normalShopInfo.order_data = new GameData.NormalShopOrderData[6] {

                        new GameData.NormalShopOrderData {
                            // These use the same ids 100000001–100000006 and random ranges as the
                            // regular tab 1 list in RecvShopData, all order_type 101 here.
                            order_id = 100000001,
                            order_type = 101,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            discount_rate = 0,
                            discount_price = 0,
                            item_count = Random.Range(1,100),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0,
                            limited_count = 0,
                            limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000002,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000003,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,10000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000004,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000005,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = Random.Range(1,3),
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000006,
                        order_type = 101,
                        item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                        item_type = 21,
                        buy_type = 2,
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,100),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty}};

                // The reply's shop_data holds only the reset tab, so it has a single entry.
                shopInfoList.Add(normalShopInfo);
            }
            else
            {
                // Tab 2 is rebuilt the same way, with its reset_count lowered by one and its jewel
                // cost carried over.
                normalShopInfo.tab_type = 2;
                normalShopInfo.reset_count = currentShopInfo.reset_count - 1;
                normalShopInfo.need_reset_jewel_count = currentShopInfo.need_reset_jewel_count;
                normalShopInfo.order_data = new GameData.NormalShopOrderData[6] {

                        new GameData.NormalShopOrderData {
                        // These use the same ids 100000007–100000012, item_type 11 and buy_type 3
                        // as the regular tab 2 list.
                        order_id = 100000007,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData {
                        order_id = 100000008,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000009,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000010,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,1000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000011,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,100),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty},

                        new GameData.NormalShopOrderData{
                        order_id = 100000012,
                        order_type = 101,
                        item_id = 110000000 + (Random.Range(1,31) *1000 + Random.Range(1,4)),
                        item_type = 11,
                        buy_type = 3,
                        buy_price = Random.Range(1,10000),
                        discount_rate = 0,
                        discount_price = 0,
                        item_count = Random.Range(1,1000),
                        bonus_count = 0,
                        free_text = string.Empty,
                        buy_flg = 0,
                        limited_count = 0,
                        limited_text = string.Empty}};
                shopInfoList.Add(normalShopInfo);
            }

            // Both jewel counts are ints copied into a new PlayerJewelData, so
            // PlayerData.player.jewel_data itself is not changed here.
            PlayerData.PlayerJewelData jewelData= new PlayerData.PlayerJewelData();
            jewelData.free_jewel_count = PlayerData.player.jewel_data.free_jewel_count;
            jewelData.paid_jewel_count = PlayerData.player.jewel_data.paid_jewel_count;

            // The reset cost comes out of paid jewels first, and any shortfall carries into free.
            // Example: paid 3, free 20, cost 10 gives paid -7, so free becomes 20 - 7 = 13 and
            // paid becomes 0.
            jewelData.paid_jewel_count -= currentShopInfo.need_reset_jewel_count;

            if(jewelData.paid_jewel_count<0)
            {
                jewelData.free_jewel_count += jewelData.paid_jewel_count;
                jewelData.paid_jewel_count = 0;
            }

            // result is written as 0, alongside the single-tab shop_data and the adjusted jewel
            // balances.
            f_Debug_AddData<int>("result", 0);
            f_Debug_AddClassArray<GameData.NormalShopInfo>("shop_data", shopInfoList.ToArray());
            f_Debug_AddClass<PlayerData.PlayerJewelData>("jewel_data", jewelData);

            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_TemporaryShopData { get { return "shop/get-temporary-shop-data"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendTemporaryShopData
        : Protocol.BaseSendData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendTemporaryShopData() : base(MsgType_TemporaryShopData) { }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvTemporaryShopData
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// 次回更新時間
        /// </summary>
        public long next_update_time { get; private set; }
        /// <summary>
        /// オヤツ部屋のセリフ
        /// </summary>
        public string chara_text { get; private set; }
        /// <summary>
        /// 一時ショップ情報
        /// </summary>
        public GameData.TemporaryShopInfo[] temporary_shop_list { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvTemporaryShopData() : base(MsgType_TemporaryShopData) { }

        /// <summary>
        /// パース
        /// </summary>
        public override void f_ParseContent()
        {
            // Parsed once: the refresh time, the text line and one TemporaryShopInfo per tab.
            next_update_time = f_GetValue<long>("next_update_time", 0);
            chara_text = f_GetValue<string>("chara_text");
            temporary_shop_list = f_GetClassArray<GameData.TemporaryShopInfo>("shop_data");
        }

        /// <summary>
        /// デバッグの時のデータ設定
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            // This builds a fake temporary shop with two tab entries, ten minutes until refresh
            // and a fixed text line.
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            long nowTime = PlayerData.f_ServerUnixTime();

            List<GameData.TemporaryShopInfo> shopInfoList = new List<GameData.TemporaryShopInfo>();

            // Two tabs are added, but only tab 1 receives order_data. Tab 2 is added with whatever
            // order_data a new TemporaryShopInfo holds.
            for (int ii = 1; ii < 3; ii++)
            {
                GameData.TemporaryShopInfo temporaryShopInfo = new GameData.TemporaryShopInfo();
                temporaryShopInfo.tab_type = ii;
                // As in the normal shop, reset_count starts from the new object's max_reset_count,
                // and the reset cost is 0.
                temporaryShopInfo.reset_count = temporaryShopInfo.max_reset_count;
                temporaryShopInfo.need_reset_jewel_count = 0;

                if (ii == 1)
                {
                    temporaryShopInfo.order_data = new GameData.TemporaryShopOrderData[6] {

                        new GameData.TemporaryShopOrderData {
                            // Temporary orders use ids 200000001–200000006 and order_type 201 and
                            // have no discount_rate field. The first has fixed item_id 210021002,
                            // and the last has buy_type fixed at 2.
                            order_id = 200000001,
                            order_type = 201,
                            item_id = 210021002,
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,100),
                            bonus_count = 0,
                            free_text = string.Empty,
                            buy_flg = 0},
                            
                        new GameData.TemporaryShopOrderData {
                            order_id = 200000002,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,1000),
                            item_count = Random.Range(1,100),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,
                            free_text = string.Empty
                        },

                        new GameData.TemporaryShopOrderData
                        {
                            order_id = 200000003,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,10000),
                            item_count = Random.Range(1,100),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,
                            free_text = string.Empty
                            
                        },

                        new GameData.TemporaryShopOrderData {
                            order_id = 200000004,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,100),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,
                            free_text = string.Empty
                        },

                        new GameData.TemporaryShopOrderData {
                            order_id = 200000005,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,1000),
                            item_count = Random.Range(1,100),
                            discount_price = 0,
                            bonus_count = 0,
                            free_text = string.Empty
                        },

                        new GameData.TemporaryShopOrderData {
                            order_id = 200000006,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = 2,
                            buy_price = Random.Range(1,1000),
                            item_count = Random.Range(1,100),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,
                            free_text = string.Empty
                        }};
                }
                shopInfoList.Add(temporaryShopInfo);
            }

            f_Debug_AddClassArray<GameData.TemporaryShopInfo>("shop_data", shopInfoList.ToArray());

            // next_update_time is ten minutes ahead, and chara_text is a fixed string read back by
            // f_ParseContent.
            f_Debug_AddData<long>("next_update_time", nowTime + 600);
            f_Debug_AddData<string>("chara_text", "にゃぁ〜にゃぁ〜");

            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_ResetTemporaryShopData { get { return "shop/reset-temporary-shop-data"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendResetTemporaryShopData
        : Protocol.BaseSendData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendResetTemporaryShopData(int _tab_type, int _request_reset_count) : base(MsgType_ResetTemporaryShopData)
        {
            // Sends the tab and requested reset count, as SendResetShopData does for the normal
            // shop.
            f_AddData<int>("tab_type", _tab_type);
            f_AddData<int>("request_reset_count", _request_reset_count);

            // The temporary tab's reset cost is recorded in useJewelResetTempShop, separate from
            // the normal shop's static. A missing tab leaves the previous value in place.
            GameData.TemporaryShopInfo tempShopInfo = GameData.GetTemporaryShopInfo(_tab_type);
            if (tempShopInfo != null)
                useJewelResetTempShop = tempShopInfo.need_reset_jewel_count;
        }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvResetTemporaryShopData
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// リセット情報
        /// </summary>
        public GameData.TemporaryShopInfo[] shop_data { get; private set; }
        /// <summary>
        /// 消費ジュエル情報
        /// </summary>
        public PlayerData.PlayerJewelData jewel_data { get; private set; }
        /// <summary>
        /// Returns the cost recorded by the SendResetTemporaryShopData constructor.
        /// </summary>
        public int use_jewel { get { return useJewelResetTempShop; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvResetTemporaryShopData() : base(MsgType_ResetTemporaryShopData) { }

        /// <summary>
        /// パース
        /// </summary>
        public override void f_ParseContent()
        {
            // result, the reset tab data and the jewel balances are each parsed once.
            result = f_GetValue<int>("result", 0);
            shop_data = f_GetClassArray<GameData.TemporaryShopInfo>("shop_data");
            jewel_data = f_GetClass<PlayerData.PlayerJewelData>("jewel_data");
        }

        /// <summary>
        /// デバッグの時のデータ設定
        /// </summary>
        /// <param name="_send"></param>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            ProtocolShop.SendResetTemporaryShopData sendData = _send as ProtocolShop.SendResetTemporaryShopData;
            // The tab comes from the stored request field. The current temporary info for it is
            // looked up next.
            int tab_type = sendData.f_DebugGetData<int>("tab_type");

            GameData.TemporaryShopInfo tempShopInfo = GameData.GetTemporaryShopInfo(tab_type);

            GameData.TemporaryShopInfo temporaryShopInfo = new GameData.TemporaryShopInfo();
            List<GameData.TemporaryShopInfo> shopInfoList = new List<GameData.TemporaryShopInfo>();
            // Only tab_type 1 adds an entry to shopInfoList here. For any other tab the list stays
            // empty, and shop_data is sent as an empty array.
            for (int ii = 1; ii < 3; ii++)
            {
                if (tab_type == 1) {
                    temporaryShopInfo.tab_type = tab_type;
                    // reset_count is the current value minus one, and the jewel cost is carried
                    // over unchanged.
                    temporaryShopInfo.reset_count = tempShopInfo.reset_count-1;
                    temporaryShopInfo.need_reset_jewel_count = tempShopInfo.need_reset_jewel_count;
                    temporaryShopInfo.order_data = new GameData.TemporaryShopOrderData[6] {

                        new GameData.TemporaryShopOrderData {
                            // In this rebuilt list every buy_price is 1–99 and every item_count is
                            // 1–999. The sixth entry's buy_type is fixed at 2.
                            order_id = 200000001,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,1000),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,
                            free_text = string.Empty},
                            
                        new GameData.TemporaryShopOrderData {
                            order_id = 200000002,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,1000),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,

                            free_text = string.Empty},
                        new GameData.TemporaryShopOrderData {
                            order_id = 200000003,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,1000),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,

                            free_text = string.Empty
                        },

                        new GameData.TemporaryShopOrderData {
                            order_id = 200000004,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,1000),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,
                            free_text = string.Empty
                        },

                        new GameData.TemporaryShopOrderData {
                            order_id = 200000005,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = Random.Range(1,3),
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,1000),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,

                            free_text = string.Empty
                        },

                        new GameData.TemporaryShopOrderData {
                            order_id = 200000006,
                            order_type = 201,
                            item_id = 210000000 + Random.Range(1,51) * 1000 + Random.Range(1,5),
                            item_type = 21,
                            buy_type = 2,
                            buy_price = Random.Range(1,100),
                            item_count = Random.Range(1,1000),
                            buy_flg = 0,
                            discount_price = 0,
                            bonus_count = 0,

                            free_text = string.Empty
                        }};
                    shopInfoList.Add(temporaryShopInfo);
                }
            }

            PlayerData.PlayerJewelData jewelData = new PlayerData.PlayerJewelData();
            jewelData.free_jewel_count = PlayerData.player.jewel_data.free_jewel_count;
            jewelData.paid_jewel_count = PlayerData.player.jewel_data.paid_jewel_count;

            // Uses the same paid-then-free deduction as the normal shop reset, with the temporary
            // shop's need_reset_jewel_count. With a cost of 0, both counts pass through unchanged.
            jewelData.paid_jewel_count -= tempShopInfo.need_reset_jewel_count;

            if (jewelData.paid_jewel_count < 0)
            {
                jewelData.free_jewel_count += jewelData.paid_jewel_count;
                jewelData.paid_jewel_count = 0;
            }

            // result 0, the rebuilt tab list and the adjusted jewel balances form the reply.
            f_Debug_AddData<int>("result", 0);
            f_Debug_AddClassArray<GameData.TemporaryShopInfo>("shop_data", shopInfoList.ToArray());
            f_Debug_AddClass<PlayerData.PlayerJewelData>("jewel_data", jewelData);

            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public static string MsgType_ShopBuyItem { get { return "shop/buy-item"; } }

    /// <summary>
    /// リクエスト
    /// </summary>
    public class SendShopBuyItem
        : Protocol.BaseSendData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendShopBuyItem(int _order_id) : base(MsgType_ShopBuyItem)
        {
            // Only order_id is sent. The debug reply finds the matching order in GameData's normal
            // and temporary shop tabs by this id.
            f_AddData<int>("order_id", _order_id);
        }
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    public class RecvShopBuyItem
        : Protocol.BaseRecvData
    {
        /// <summary>
        /// 処理結果
        /// </summary>
        public int result { get; private set; }
        /// <summary>
        /// 購入したオーダーID
        /// </summary>
        public int order_id { get; private set; }
        /// <summary>
        /// 購入したアイテム情報
        /// </summary>
        public PlayerData.ItemInfo[] items { get; private set; }
        /// <summary>
        /// 購入したオヤツ情報
        /// </summary>
        public PlayerData.OyatsuInfo[] oyatsus { get; private set; }
        /// <summary>
        /// 購入したキャラクター情報
        /// </summary>
        public PlayerData.CharacterInfo[] characters { get; private set; }

        /// <summary>
        /// コインの保持数
        /// </summary>
        public PlayerData.PlayerCoinData coin_data { get; private set; }
        /// <summary>
        /// 有償ジュエル
        /// </summary>
        public PlayerData.PlayerJewelData jewel_data { get; private set; }
        /// <summary>
        /// 交換券の保持数
        /// </summary>
        public PlayerData.PlayerMedalData medal_data { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecvShopBuyItem() : base(MsgType_ShopBuyItem) { }

        /// <summary>
        /// パース
        /// </summary>
        public override void f_ParseContent()
        {
            result = f_GetValue<int>("result", 0);
            order_id = f_GetValue<int>("order_id", 0);
            // The three granted-goods arrays are read from item_data, oyatsu_data and
            // character_data.
            items = f_GetClassArray<PlayerData.ItemInfo>("item_data");
            oyatsus = f_GetClassArray<PlayerData.OyatsuInfo>("oyatsu_data");
            characters = f_GetClassArray<PlayerData.CharacterInfo>("character_data");
            // coin_data, jewel_data and medal_data are checked with f_IsExist first, and a missing
            // key leaves the property null. Callers must test for null before applying a balance.
            coin_data = f_IsExist("coin_data") ? f_GetClass<PlayerData.PlayerCoinData>("coin_data") : null;
            jewel_data = f_IsExist("jewel_data") ? f_GetClass<PlayerData.PlayerJewelData>("jewel_data") : null;
            medal_data = f_IsExist("medal_data") ? f_GetClass<PlayerData.PlayerMedalData>("medal_data") : null;
        }

        /// <summary>
        /// Builds a fake purchase reply by finding the order in GameData, granting its goods and
        /// charging its price against copies of the player's balances.
        /// </summary>
        public override void f_SetDebugData(Protocol.NetworkSendData _send)
        {
            f_SetDebugStatus(Protocol.NetworkRecvDataHttp.ApiStatus.Success);

            ProtocolShop.SendShopBuyItem sendData = _send as ProtocolShop.SendShopBuyItem;
            // The bought order_id comes back from the request. It is the only input besides
            // PlayerData and GameData.
            int order_id = sendData.f_DebugGetData<int>("order_id");
            int buyPrice;
            // Granted goods are collected in dictionaries keyed by item_id, so repeated grants of
            // an existing id merge into one entry. Each dictionary's Values becomes a reply array.
            Dictionary<int, PlayerData.OyatsuInfo> oyatsuList = new Dictionary<int, PlayerData.OyatsuInfo>();
            PlayerData.OyatsuInfo oyatsuInfo = null;
            Dictionary<int, PlayerData.ItemInfo> itemList = new Dictionary<int, PlayerData.ItemInfo>();
            PlayerData.ItemInfo itemInfo = null;
            Dictionary<int, PlayerData.CharacterInfo> character_List = new Dictionary<int, PlayerData.CharacterInfo>();
            // Balances are copied count by count into new objects, so the deductions below change
            // these copies rather than the player's own coin, jewel and medal objects.
            PlayerData.PlayerCoinData playerCoinData = new PlayerData.PlayerCoinData();
            playerCoinData.free_coin_count = PlayerData.player.coin_data.free_coin_count;
            playerCoinData.paid_coin_count = PlayerData.player.coin_data.paid_coin_count;
            PlayerData.PlayerJewelData playerJewelData = new PlayerData.PlayerJewelData();
            playerJewelData.free_jewel_count = PlayerData.player.jewel_data.free_jewel_count;
            playerJewelData.paid_jewel_count = PlayerData.player.jewel_data.paid_jewel_count;
            PlayerData.PlayerMedalData playerMedalData = new PlayerData.PlayerMedalData();
            playerMedalData.medal_count = PlayerData.player.medal_data.medal_count;

            // Tabs 1 and 2 of both the normal and the temporary shop are scanned. Every order
            // whose order_id matches is granted and charged, and the scan does not stop at the
            // first match.
            for (int ii = 1; ii < 3; ii++)
            {
                if (GameData.GetNormalShopInfo(ii)!=null)
                {
                    // The order list is fetched again after the null check. The loop then walks
                    // every order in the tab.
                    GameData.NormalShopOrderData[] orderData = GameData.GetNormalShopInfo(ii).order_data;

                    for (int jj = 0; jj < orderData.Length; jj++)
                    {
                        if (orderData[jj].order_id == order_id)
                        {
                            // The grant depends on item_type compared with GameShopItemType
                            // values. An order matching none of the three types is still charged
                            // below.
                            if (orderData[jj].item_type == (int)GameData.GameShopItemType.OYATSU)
                            {
                                // For oyatsu the player already has, the object returned by
                                // f_GetOyatsuInfo is reused and its oyatsu_count raised.
                                // TryGetValue makes later matches add to the same object: owning 5
                                // and matching twice with 3 each reports 11.
                                if (PlayerData.f_GetOyatsuInfo(orderData[jj].item_id) != null)
                                {
                                    if (!oyatsuList.TryGetValue(orderData[jj].item_id, out oyatsuInfo))
                                    {
                                        oyatsuInfo = PlayerData.f_GetOyatsuInfo(orderData[jj].item_id);
                                        oyatsuList.Add(orderData[jj].item_id, oyatsuInfo);
                                    }

                                    oyatsuInfo.oyatsu_count += orderData[jj].item_count;
                                    oyatsuInfo.last_update_time = PlayerData.f_LocalUnixTime();
                                }
                                else
                                {
                                    // A new oyatsu gets a fresh OyatsuInfo, with both
                                    // first_get_time and last_update_time set from local time.
                                    oyatsuList.Add(orderData[jj].item_id, new PlayerData.OyatsuInfo
                                    {
                                        oyatsu_id = orderData[jj].item_id,
                                        oyatsu_count = orderData[jj].item_count,
                                        first_get_time = PlayerData.f_LocalUnixTime(),
                                        last_update_time = PlayerData.f_LocalUnixTime()
                                    });
                                }
                            }
                            else if (orderData[jj].item_type == (int)GameData.GameShopItemType.ITEM)
                            {
                                // Items follow the same rule: an owned item's count is raised on
                                // the object from f_GetItemInfo, and an unowned one gets a new
                                // ItemInfo with the order's item_count.
                                if (PlayerData.f_GetItemInfo(orderData[jj].item_id) != null)
                                {
                                    if (!itemList.TryGetValue(orderData[jj].item_id, out itemInfo))
                                    {
                                        itemInfo = PlayerData.f_GetItemInfo(orderData[jj].item_id);
                                        itemList.Add(orderData[jj].item_id, itemInfo);
                                    }

                                    itemInfo.item_count += orderData[jj].item_count;
                                    itemInfo.last_update_time = PlayerData.f_LocalUnixTime();
                                }
                                else
                                {
                                    itemList.Add(orderData[jj].item_id, new PlayerData.ItemInfo
                                    {
                                        item_id = orderData[jj].item_id,
                                        item_count = orderData[jj].item_count,
                                        last_update_time = PlayerData.f_LocalUnixTime()
                                    });
                                }
                            }
                            else if (orderData[jj].item_type == (int)GameData.GameShopItemType.CHARACTER)
                            {
                                // The new character's sequence number is one past the largest key
                                // in dicCharacter, so keys 4, 9 and 12 give 13. The character
                                // starts at level 1 with exp 0 and six slots, positions 1–6, all
                                // at status 0.
                                int maxSeqNum = PlayerData.dicCharacter.Keys.Max();

                                character_List.Add(orderData[jj].item_id, new PlayerData.CharacterInfo
                                {
                                    character_seq_num = maxSeqNum + 1,
                                    character_id = orderData[jj].item_id,
                                    level = 1,
                                    exp = 0,
                                    set_oyatsu_data = new PlayerData.SetOyatsu[6]
                                    {
                                            new PlayerData.SetOyatsu{ position = 1, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 2, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 3, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 4, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 5, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 6, status = 0 }
                                    },
                                    favorite = false,
                                    keeper_stage_id = 0,
                                    first_get_time = PlayerData.f_ServerUnixTime(),
                                    last_use_time = PlayerData.f_ServerUnixTime()
                                });
                            }

                            // A nonzero discount_price overrides buy_price. Example: buy_price
                            // 1000 with discount_price 900 charges 900, while regular orders have
                            // discount_price 0 and charge buy_price.
                            if (orderData[jj].discount_price == 0)
                            {
                                buyPrice = orderData[jj].buy_price;
                            }
                            else
                                buyPrice = orderData[jj].discount_price;

                            // Coins are paid from paid_coin_count first, and the rest from free.
                            // Example: paid 50, free 500, price 180 leaves paid at -130, so free
                            // becomes 370 and paid becomes 0.
                            if (orderData[jj].buy_type == (int)GameData.GameShopBuyType.COIN)
                            {
                                playerCoinData.paid_coin_count -= buyPrice;

                                if (playerCoinData.paid_coin_count < 0)
                                {
                                    playerCoinData.free_coin_count += playerCoinData.paid_coin_count;
                                    playerCoinData.paid_coin_count = 0;
                                }
                            }
                            else if (orderData[jj].buy_type == (int)GameData.GameShopBuyType.JEWEL)
                            {
                                // Jewels use the same paid-first split. Example: paid 0, free 40,
                                // price 25 gives free 15.
                                playerJewelData.paid_jewel_count -= buyPrice;

                                if (playerJewelData.paid_jewel_count < 0)
                                {
                                    playerJewelData.free_jewel_count += playerJewelData.paid_jewel_count;
                                    playerJewelData.paid_jewel_count = 0;
                                }
                            }
                            else if (orderData[jj].buy_type == (int)GameData.GameShopBuyType.MEDAL)
                            {
                                // Medals have a single count, so the price is subtracted directly
                                // with no split between pools.
                                playerMedalData.medal_count -= buyPrice;
                            }
                        }
                    }
                }

                // The temporary shop branch repeats the same grant and charge steps. It writes
                // into the same dictionaries and balance copies, so matches from both shops
                // accumulate in one reply.
                if (GameData.GetTemporaryShopInfo(ii) != null)
                {
                    GameData.TemporaryShopOrderData[] orderData = GameData.GetTemporaryShopInfo(ii).order_data;

                    for (int jj = 0; jj < orderData.Length; jj++)
                    {
                        // The same order_id check as the normal shop loop. buyPrice is assigned
                        // only inside a match, just before it is used.
                        if (orderData[jj].order_id == order_id)
                        {
                            if (orderData[jj].item_type == (int)GameData.GameShopItemType.OYATSU)
                            {
                                if (PlayerData.f_GetOyatsuInfo(orderData[jj].item_id) != null)
                                {
                                    if (!oyatsuList.TryGetValue(orderData[jj].item_id, out oyatsuInfo))
                                    {
                                        oyatsuInfo = PlayerData.f_GetOyatsuInfo(orderData[jj].item_id);
                                        oyatsuList.Add(orderData[jj].item_id, oyatsuInfo);
                                    }

                                    oyatsuInfo.oyatsu_count += orderData[jj].item_count;
                                    oyatsuInfo.last_update_time = PlayerData.f_LocalUnixTime();
                                }
                                else
                                {
                                    oyatsuList.Add(orderData[jj].item_id, new PlayerData.OyatsuInfo
                                    {
                                        oyatsu_id = orderData[jj].item_id,
                                        oyatsu_count = orderData[jj].item_count,
                                        first_get_time = PlayerData.f_LocalUnixTime(),
                                        last_update_time = PlayerData.f_LocalUnixTime()
                                    });
                                }
                            }
                            else if (orderData[jj].item_type == (int)GameData.GameShopItemType.ITEM)
                            {
                                if (PlayerData.f_GetItemInfo(orderData[jj].item_id) != null)
                                {
                                    if (!itemList.TryGetValue(orderData[jj].item_id, out itemInfo))
                                    {
                                        itemInfo = PlayerData.f_GetItemInfo(orderData[jj].item_id);
                                        itemList.Add(orderData[jj].item_id, itemInfo);
                                    }

                                    itemInfo.item_count += orderData[jj].item_count;
                                    itemInfo.last_update_time = PlayerData.f_LocalUnixTime();
                                }
                                else
                                {
                                    itemList.Add(orderData[jj].item_id, new PlayerData.ItemInfo
                                    {
                                        item_id = orderData[jj].item_id,
                                        item_count = orderData[jj].item_count,
                                        last_update_time = PlayerData.f_LocalUnixTime()
                                    });
                                }
                            }
                            else if (orderData[jj].item_type == (int)GameData.GameShopItemType.CHARACTER)
                            {
                                int maxSeqNum = PlayerData.dicCharacter.Keys.Max();

                                character_List.Add(orderData[jj].item_id, new PlayerData.CharacterInfo
                                {
                                    character_seq_num = maxSeqNum + 1,
                                    character_id = orderData[jj].item_id,
                                    level = 1,
                                    exp = 0,
                                    set_oyatsu_data = new PlayerData.SetOyatsu[6]
                                    {
                                            new PlayerData.SetOyatsu{ position = 1, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 2, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 3, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 4, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 5, status = 0 },
                                            new PlayerData.SetOyatsu{ position = 6, status = 0 }
                                    },
                                    favorite = false,
                                    keeper_stage_id = 0,
                                    first_get_time = PlayerData.f_ServerUnixTime(),
                                    last_use_time = PlayerData.f_ServerUnixTime()
                                });
                            }

                            // The temporary order's price is chosen the same way: discount_price
                            // if it is nonzero, otherwise buy_price.
                            if (orderData[jj].discount_price == 0)
                            {
                                buyPrice = orderData[jj].buy_price;
                            }
                            else
                                buyPrice = orderData[jj].discount_price;

                            if (orderData[jj].buy_type == (int)GameData.GameShopBuyType.COIN)
                            {
                                playerCoinData.paid_coin_count -= buyPrice;

                                if (playerCoinData.paid_coin_count < 0)
                                {
                                    playerCoinData.free_coin_count += playerCoinData.paid_coin_count;
                                    playerCoinData.paid_coin_count = 0;
                                }
                            }
                            else if (orderData[jj].buy_type == (int)GameData.GameShopBuyType.JEWEL)
                            {
                                playerJewelData.paid_jewel_count -= buyPrice;

                                if (playerJewelData.paid_jewel_count < 0)
                                {
                                    playerJewelData.free_jewel_count += playerJewelData.paid_jewel_count;
                                    playerJewelData.paid_jewel_count = 0;
                                }
                            }
                            else if (orderData[jj].buy_type == (int)GameData.GameShopBuyType.MEDAL)
                            {
                                playerMedalData.medal_count -= buyPrice;
                            }
                        }
                    }
                }
            }

            // result is written as 3 and the requested order_id is echoed. All arrays and all
            // three balance objects are always added, so debug replies include every optional key
            // f_ParseContent checks.
            f_Debug_AddData<int>("result", 3);
            f_Debug_AddData<int>("order_id", order_id);
            // ToArray over each dictionary's values gives one entry per distinct item_id. When
            // nothing of that type was granted, the array is empty.
            f_Debug_AddClassArray<PlayerData.ItemInfo>("item_data", itemList.Values.ToArray<PlayerData.ItemInfo>());
            f_Debug_AddClassArray<PlayerData.OyatsuInfo>("oyatsu_data", oyatsuList.Values.ToArray<PlayerData.OyatsuInfo>());
            f_Debug_AddClassArray<PlayerData.CharacterInfo>("character_data", character_List.Values.ToArray<PlayerData.CharacterInfo>());
            f_Debug_AddClass<PlayerData.PlayerCoinData>("coin_data", playerCoinData);
            f_Debug_AddClass<PlayerData.PlayerJewelData>("jewel_data", playerJewelData);
            f_Debug_AddClass<PlayerData.PlayerMedalData>("medal_data", playerMedalData);

            // Called once every reply field has been added.
            base.f_SetDebugData(_send);
        }
    }

    /// <summary>
    /// Written by the SendNekocanExchange constructor and read by RecvNekocanExchange.productID. It
    /// is static and shared by all instances, so only the last request's ID is kept.
    /// </summary>
    public static int sendNekocanProductID;

    /// <summary>
    /// Written by the SendCoinExchange constructor and read by RecvCoinExchange.productID, with the
    /// same last-request-wins rule.
    /// </summary>
    public static int sendCoinProductID;
    /// <summary>
    /// 通常ショップリセットで消費するジュエル
    /// </summary>
    public static int useJewelResetShop;
    /// <summary>
    /// 一時ショップリセットで消費するジュエル
    /// </summary>
    public static int useJewelResetTempShop;

    /// <summary>
    /// Unity calls Awake when this component wakes. Here each of the ten message type strings
    /// defined above is paired with its Recv class, and a new message type needs its pairing added
    /// here too.
    /// </summary>
    private void Awake()
    {
      // Shop list and exchange messages for the Nekocan shop, then the coin shop.
      NetworkManager.f_RegisterMessageType(MsgType_NekocanShopList, typeof(RecvNekocanShopList));
        NetworkManager.f_RegisterMessageType(MsgType_NekocanExchange, typeof(RecvNekocanExchange));

        NetworkManager.f_RegisterMessageType(MsgType_CoinShopList, typeof(RecvCoinShopList));
        NetworkManager.f_RegisterMessageType(MsgType_CoinExchange, typeof(RecvCoinExchange));

        // Boost info, normal shop, temporary shop, their resets, and item purchase.
        NetworkManager.f_RegisterMessageType(MsgType_ShopBoostInfo, typeof(RecvShopBoostInfo));
        NetworkManager.f_RegisterMessageType(MsgType_ShopData, typeof(RecvShopData));
        NetworkManager.f_RegisterMessageType(MsgType_ResetShopData, typeof(RecvResetShopData));
        NetworkManager.f_RegisterMessageType(MsgType_TemporaryShopData, typeof(RecvTemporaryShopData));
        NetworkManager.f_RegisterMessageType(MsgType_ResetTemporaryShopData, typeof(RecvResetTemporaryShopData));
        NetworkManager.f_RegisterMessageType(MsgType_ShopBuyItem, typeof(RecvShopBuyItem));

    }
}
