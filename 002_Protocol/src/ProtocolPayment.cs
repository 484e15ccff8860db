/*
 * Defines the product-list and purchase messages and registers both with NetworkManager in Awake.
 * The product-list response reads two arrays, jewel packs and tickets, and converts each entry
 * into a common PaymentProduct through its GetProductInfo method; packs come first in the result.
 * The purchase request stores its product ID in a static field that the purchase response reads
 * back, so the two are linked through shared state rather than through the reply. The purchase
 * result, jewel and VIP values are read from the reply on each property access. Both response
 * classes can build simulated replies from the current clock, game data and player data.
 */
using UnityEngine;
using System.Collections.Generic;

using static GameData;
using Protocol;



/// <summary>
/// プロトコル(決済)
/// </summary>
public class ProtocolPayment : MonoBehaviour
{
	// メッセージタイプ
	public static string MsgType_ProductList {
		get {
			return "product/get-view-product-data";
		}
	}
	public static string MsgType_Purchase {
		get {
			return "product/payment";
		}
	}

	/// <summary>
	/// This field is written by both SendPurchase constructors and read by RecvPurchase.productID.
	/// It is empty until the first SendPurchase is built, and each new one overwrites it, so it
	/// always holds the most recently built request's ID.
	/// </summary>
	public static string sendProductID = string.Empty;

	void Awake()
	{
		// メッセージ登録
		NetworkManager.f_RegisterMessageType( MsgType_ProductList, typeof(RecvProductList) );
		NetworkManager.f_RegisterMessageType( MsgType_Purchase, typeof(RecvPurchase) );
	}



	public class JewelData
	{
		public string product_id;
		public string description;
		public int icon;
		public int sort_no;
		public int paid_jewel_count;
		public int free_jewel_count;
		public int first_bonus_jewel_count;
		public int price;
		public int vip_point;
		public int regular_jewel_count;
		public int regular_price;
		public long end_time;

		public PaymentProduct GetProductInfo()
		{
			PaymentProduct product = new PaymentProduct();
			product.product_id = this.product_id;
			product.description = this.description;
			product.icon = this.icon;
			product.sort_no = this.sort_no;
			// A positive end_time marks a pack as type 2, otherwise type 1. The ticket-only fields
			// are zeroed because a jewel pack has none.
			product.product_type = (this.end_time > 0) ? 2 : 1;
			product.paid_jewel_count = this.paid_jewel_count;
			product.free_jewel_count = this.free_jewel_count;
			product.first_bonus_jewel_count = this.first_bonus_jewel_count;
			product.price = this.price;
			product.vip_point = this.vip_point;
			product.regular_jewel_count = this.regular_jewel_count;
			product.regular_price = this.regular_price;
			product.end_time = this.end_time;
			product.period = 0;
			product.remain_days = 0;
			product.continue_bonus_count = 0;
			product.purchasable_remain_days = 0;
			return product;
		}
	}


	public class TicketData
	{
		public string product_id;
		public string description;
		public int icon;
		public int sort_no;
		public int free_jewel_count;
		public int bonus_count;
		public int price;
		public int vip_point;
		public int period;
		public int remain_days;
		public int purchasable_remain_days;

		public PaymentProduct GetProductInfo()
		{
			PaymentProduct product = new PaymentProduct();
			product.product_id = this.product_id;
			product.description = this.description;
			product.icon = this.icon;
			product.sort_no = this.sort_no;
			// A ticket is always type 3, with its pack-only fields set to 0, and its bonus_count
			// becomes continue_bonus_count.
			product.product_type = 3;
			product.paid_jewel_count = 0;
			product.free_jewel_count = this.free_jewel_count;
			product.first_bonus_jewel_count = 0;
			product.price = this.price;
			product.vip_point = this.vip_point;
			product.regular_jewel_count = 0;
			product.regular_price = 0;
			product.end_time = 0;
			product.period = this.period;
			product.remain_days = this.remain_days;
			product.continue_bonus_count = this.bonus_count;
			product.purchasable_remain_days = this.purchasable_remain_days;
			return product;
		}
	}
	
	/// <summary>
	/// リクエスト(一覧)
	/// </summary>
	public class SendProductList : BaseSendData
	{
		public SendProductList() : base(MsgType_ProductList)
		{
		}
	}

	/// <summary>
	/// レスポンス(一覧)
	/// </summary>
	public class RecvProductList : BaseRecvData
	{
		public RecvProductList() : base(MsgType_ProductList)
		{
		}

		// 次回更新時刻
		public long expire_time {
			get {
				// Defaults to 0 when next_update_time is absent.
				return f_GetValue<long>( "next_update_time", 0 );
			}
		}

		public PaymentProduct[] listProduct;


		/// <summary>
		/// Packs are added first, then tickets, so listProduct holds all jewel packs followed by
		/// all tickets, in the order received.
		/// </summary>
		public override void f_ParseContent()
		{
			List<PaymentProduct> info = new List<PaymentProduct>();

			JewelData[] jewels = this.f_GetClassArray<JewelData>( "product_data" );
			for (int i = 0; i < jewels.Length; i++)
			{
				info.Add( jewels[i].GetProductInfo() );
			}
			
			TicketData[] tickets = this.f_GetClassArray<TicketData>( "ticket_product_data" );
			for (int i = 0; i < tickets.Length; i++)
			{
				info.Add( tickets[i].GetProductInfo() );
			}
			

			this.listProduct = info.ToArray();
		}

		public override void f_SetDebugData( NetworkSendData _send )
		{
			this.f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success );

			long nextUpdateTime = PlayerData.f_ServerUnixTime();
			System.DateTime dtNow = PlayerData.f_ConvertDateTime( nextUpdateTime );
			// The event pack set is offered when the server minute is divisible by 3, so the
			// simulated list changes from minute to minute.
			bool enableEvent = dtNow.Minute % 3 == 0;
			// Rounds up to the start of the next minute: at second 42 it adds 18, and at second 0
			// it adds a full 60.
			long timeBase = nextUpdateTime + (60 - dtNow.Second);
			this.f_Debug_AddData<long>( "next_update_time", timeBase );
			
			List<JewelData> jewels = new List<JewelData>();
			// The event branch sends five packs with end_time 0 (product type 1). The other branch
			// sends five packs whose end_time equals the next update time, so they become type 2.
			if( enableEvent ) {
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item001", description = string.Empty, icon = 1, paid_jewel_count = 100, free_jewel_count = 0, first_bonus_jewel_count = 0, price = 100, vip_point = 100, sort_no = 12, regular_jewel_count = 0, regular_price = 0, end_time = 0});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item002", description = string.Empty, icon = 1, paid_jewel_count = 500, free_jewel_count = 100, first_bonus_jewel_count = 0, price = 500, vip_point = 500, sort_no = 13, regular_jewel_count = 0, regular_price = 0, end_time = 0});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item003", description = string.Empty, icon = 2, paid_jewel_count = 2000, free_jewel_count = 1000, first_bonus_jewel_count = 0, price = 2000, vip_point = 2000, sort_no = 14, regular_jewel_count = 0, regular_price = 0, end_time = 0});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item004", description = string.Empty, icon = 2, paid_jewel_count = 5000, free_jewel_count = 3000, first_bonus_jewel_count = 0, price = 5000, vip_point = 5000, sort_no = 15, regular_jewel_count = 0, regular_price = 0, end_time = 0});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item005", description = string.Empty, icon = 3, paid_jewel_count = 10000, free_jewel_count = 10000, first_bonus_jewel_count = 0, price = 10000, vip_point = 10000, sort_no = 16, regular_jewel_count = 0, regular_price = 0, end_time = 0});
			} else {
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item201", description = string.Empty, icon = 1, paid_jewel_count = 200, free_jewel_count = 0, first_bonus_jewel_count = 0, price = 100, vip_point = 100, sort_no = 12, regular_jewel_count = 100, regular_price = 0, end_time = timeBase});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item202", description = string.Empty, icon = 2, paid_jewel_count = 1000, free_jewel_count = 200, first_bonus_jewel_count = 0, price = 500, vip_point = 500, sort_no = 13, regular_jewel_count = 600, regular_price = 0, end_time = timeBase});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item203", description = string.Empty, icon = 2, paid_jewel_count = 4000, free_jewel_count = 2000, first_bonus_jewel_count = 0, price = 2000, vip_point = 2000, sort_no = 14, regular_jewel_count = 3000, regular_price = 0, end_time = timeBase});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item204", description = string.Empty, icon = 2, paid_jewel_count = 5000, free_jewel_count = 3000, first_bonus_jewel_count = 0, price = 3000, vip_point = 3000, sort_no = 15, regular_jewel_count = 0, regular_price = 5000, end_time = timeBase});
				jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item205", description = string.Empty, icon = 3, paid_jewel_count = 10000, free_jewel_count = 10000, first_bonus_jewel_count = 0, price = 6000, vip_point = 6000, sort_no = 16, regular_jewel_count = 0, regular_price = 10000, end_time = timeBase});
			}
			// One pack with a 900 first-purchase bonus is always added, giving six packs in total.
			jewels.Add(new JewelData(){product_id = "jp.battleship.tamaneko.item301", description = string.Empty, icon = 1, paid_jewel_count = 100, free_jewel_count = 0, first_bonus_jewel_count = 900, price = 100, vip_point = 100, sort_no = 22, regular_jewel_count = 0, regular_price = 0, end_time = 0});
			this.f_Debug_AddClassArray<JewelData>( "product_data", jewels.ToArray() );
			
			List<TicketData> tickets = new List<TicketData>();
			// Three tickets are listed, with rising period, remain_days and bonus_count.
			tickets.Add(new TicketData(){product_id = "jp.battleship.tamaneko.month001", description = string.Empty, icon = 4, free_jewel_count = 25, price = 300, vip_point = 300, sort_no = 1, period = 30, remain_days = 0, bonus_count = 0});
			tickets.Add(new TicketData(){product_id = "jp.battleship.tamaneko.month002", description = string.Empty, icon = 4, free_jewel_count = 25, price = 400, vip_point = 400, sort_no = 2, period = 40, remain_days = 4, bonus_count = 4});
			tickets.Add(new TicketData(){product_id = "jp.battleship.tamaneko.month003", description = string.Empty, icon = 4, free_jewel_count = 25, price = 500, vip_point = 500, sort_no = 3, period = 50, remain_days = 15, bonus_count = 7});
			this.f_Debug_AddClassArray<TicketData>( "ticket_product_data", tickets.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
	
	/// <summary>
	/// リクエスト(商品購入)
	/// </summary>
	public class SendPurchase : BaseSendData
	{
		/// <summary>
		/// The two overloads differ only in the extra signature field. Both set the shared static
		/// ID before adding the fields.
		/// </summary>
		public SendPurchase( string _id, string _receipt, int _price)
			: base(MsgType_Purchase)
		{
			ProtocolPayment.sendProductID = _id;
			this.f_AddData<string>( "product_id", _id );
			this.f_AddData<string>( "receipt", _receipt );
			this.f_AddData<int>( "price", _price );
		}

		public SendPurchase( string _id, string _receipt, string _signature, int _price)
			: base(MsgType_Purchase)
		{
			ProtocolPayment.sendProductID = _id;
			this.f_AddData<string>( "product_id", _id );
			this.f_AddData<string>( "receipt", _receipt );
			this.f_AddData<string>( "signature", _signature );
			this.f_AddData<int>( "price", _price );
		}
	}

	/// <summary>
	/// レスポンス(商品購入)
	/// </summary>
	public class RecvPurchase : BaseRecvData
	{
		public RecvPurchase() : base(MsgType_Purchase)
		{
		}

		public string productID {
			get { return ProtocolPayment.sendProductID; }
		}
			
		public bool purchaseResult {
			get {
				// Success is result 0 or 2. A missing result defaults to -1 and reads as false.
				return (0 == f_GetValue<int>( "result", -1 )) || (2 == f_GetValue<int>( "result", -1 ));
			}
		}

		public bool purchaseOrderIDError {
			get {
				// True only for result 5. For any code other than 0, 2 or 5, both this and
				// purchaseResult are false.
				return (5 == f_GetValue<int>( "result", -1 ));
			}
		}
		
		// 有料ジュエル
		public int paid_jewel {
			get {
				return f_GetValue<int>( new string[]{"jewel_data", "paid_jewel_count"}, 0 );
			}
		}
		
		// 無料ジュエル
		public int free_jewel {
			get {
				return f_GetValue<int>( new string[]{"jewel_data", "free_jewel_count"}, 0 );
			}
		}
		
		// Vipレベル
		public int vip_level {
			get {
				return f_GetValue<int>( new string[]{"vip_data", "vip_level"}, 0 );
			}
		}
		
		// Vipポイント
		public int vip_amount {
			get {
				return f_GetValue<int>( new string[]{"vip_data", "vip_point"}, 0 );
			}
		}

		// 更新されたガチャショップ
		public NormalShopInfo[] normalShopInfo {
			// Each access to this or the next two properties parses the reply again through
			// f_GetClassArray or f_GetClass.
			get { return f_GetClassArray<NormalShopInfo>( "normal_shop_data" ); }
		}
		// 新規のガチャショップ
		public TemporaryShopInfo[] temporaryShopInfo {
			get { return f_GetClassArray<TemporaryShopInfo>( "temporary_shop_data" ); }
		}

		// ランキング情報
		public PlayerData.DailyRankingInfo rankingData {
			get { return f_GetClass<PlayerData.DailyRankingInfo>( "ranking_data" ); }
		}


		/// <summary>
		/// Left empty because the properties read the reply on demand.
		/// </summary>
		public override void f_ParseContent()
		{
		}


		public override void f_SetDebugData( NetworkSendData _send )
		{
			this.f_SetDebugStatus( NetworkRecvDataHttp.ApiStatus.Success );
			
			// Expects the request passed in to be a SendPurchase; otherwise send is null and the
			// next line cannot read from it.
			SendPurchase send = _send as SendPurchase;

			string productID = send.f_DebugGetData<string>("product_id");
			// For a known product, the current jewel totals plus the product's amounts are sent.
			// The new VIP point total is the current amount plus the price, and the VIP level is
			// looked up from VipDB by that total.
			PaymentManager.ProductInfo product = GameData.GetPaymentProductInfo( productID );
			if( product != null ) {
				this.f_Debug_AddData<int>( "result", 0 );
				this.f_Debug_AddData<int>( new string[]{"jewel_data", "paid_jewel_count"}, PlayerData.player.paid_jewel + product.jewelNormal );
				this.f_Debug_AddData<int>( new string[]{"jewel_data", "free_jewel_count"}, PlayerData.player.free_jewel + product.jewelBonus );
				int vipPoint = PlayerData.player.vip_amount + product.price;
				VipDB.Vip vipInfo = VipDB.GetVipByPoint(vipPoint);
				this.f_Debug_AddData<int>( new string[]{"vip_data", "vip_level"}, vipInfo.vip );
				this.f_Debug_AddData<int>( new string[]{"vip_data", "vip_point"}, vipPoint );
			} else {
				// For an unknown product, the counts are absolute rather than added to the
				// player's totals, and the VIP level is left unchanged. For example, price 500
				// gives 500 paid, 1000 free, and VIP points increased by 500.
				int price = send.f_DebugGetData<int>("price");
				this.f_Debug_AddData<int>( "result", 0 );
				this.f_Debug_AddData<int>( new string[]{"jewel_data", "paid_jewel_count"}, price );
				this.f_Debug_AddData<int>( new string[]{"jewel_data", "free_jewel_count"}, price * 2 );
				this.f_Debug_AddData<int>( new string[]{"vip_data", "vip_level"}, PlayerData.player.vip );
				this.f_Debug_AddData<int>( new string[]{"vip_data", "vip_point"}, PlayerData.player.vip_amount + price );
			}

			// Empty shop arrays are sent, so the simulated purchase reports no changed or new
			// shops.
			List<NormalShopInfo> normalList = new List<NormalShopInfo>();
			this.f_Debug_AddClassArray<NormalShopInfo>( "normal_shop_data", normalList.ToArray() );


			List<TemporaryShopInfo> tempList = new List<TemporaryShopInfo>();
			this.f_Debug_AddClassArray<TemporaryShopInfo>( "temporary_shop_data", tempList.ToArray() );

			base.f_SetDebugData( _send );
		}
	}
}
