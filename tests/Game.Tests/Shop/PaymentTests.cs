using System;
using System.Collections.Generic;
using jp.battleship.payment;
using Xunit;

namespace Game.Tests.Shop
{
	// The product list, a purchase through the billing stand-in (unpaid, then paid by the test's own call), the monthly
	// pass and the buy info (PaymentManager, GeneralPayment, DialogPaymentPurchase); the products' price parsing.
	public class PaymentTests
	{
		static string Payment(string _key) { return LocalizeDB.f_GetLocalize("payment", _key); }

		static Dictionary<string, PaymentManager.ProductInfo> Products()
		{
			Dictionary<string, PaymentManager.ProductInfo> products = null;
			GameData.GetPaymentProductList(_p => products = _p);
			Assert.True(GameWorld.Run(() => products != null));
			return products;
		}

		// The purchase dialog's yes (its closing hands the purchase on); runs until a result dialog shows its title.
		static void Buy(DialogMessage _result, string _title)
		{
			GeneralPayment payment = GeneralRoot.payment;
			payment.dialogPayment.OnClickYes();
			Assert.True(GameWorld.Run(() => GameWorld.Text(_result.widgets, "Title") == _title), "no " + _title);
			_result.widgets.GetComponent<UnityEngine.UI.Text>("Title").text = "";
		}

		[Fact]
		public void ProductListThenPurchasesUnpaidPaidAndMonthly()
		{
			ShopWorld.Login();
			GeneralPayment payment = GeneralRoot.payment;
			Dictionary<string, PaymentManager.ProductInfo> products = Products();
			Assert.NotEmpty(products);
			Assert.All(products.Values, _p => Assert.True(_p.isSale));
			const string id = "jp.battleship.tamaneko.item301";
			int jewel = PlayerData.player.jewel;

			// Past the jewel cap the purchase is refused before the store is asked.
			PlayerData.player.jewel_data.free_jewel_count += GameDB.GetMaxJewelCount();
			payment.OpenPaymentPurchase(id);
			Assert.Equal(Payment("Jewel_WarningMaxTitle"), GameWorld.Text(payment.dialogMessageOK.widgets, "Title"));
			PlayerData.player.jewel_data.free_jewel_count -= GameDB.GetMaxJewelCount();

			// The billing stand-in answers unpaid: the purchase ends as cancelled and nothing is credited.
			payment.OpenPaymentPurchase(id);
			Buy(payment.dialogMessageOK, Payment("Jewel_PurchaseCancelTitle"));
			Assert.Equal(jewel, PlayerData.player.jewel);
			Assert.Empty(com.adjust.sdk.Adjust.tracked);

			// Paid (the test's own call): the receipt goes to the server, the purchase is consumed, the jewels credited.
			AppBilling.testPays = true;
			payment.OpenPaymentPurchase(id);
			Buy(payment.dialogMessageOK, Payment("Jewel_PurchaseSuccessTitle"));
			Assert.Equal(jewel + products[id].jewel, PlayerData.player.jewel);
			Assert.Empty(AppBilling.f_GetInstance().owned);
			Assert.Contains(TapjoyUnity.Tapjoy.tracked, _t => _t.StartsWith("purchase:" + id));
			// Adjust, started with GameDB's app token, gets one revenue event: the purchase's token from GameDB, the price and currency.
			com.adjust.sdk.AdjustEvent adjust = Assert.Single(com.adjust.sdk.Adjust.tracked);
			Assert.Equal(new object[] { GameDB.GetAdustTokenByKey("AppToken"), GameDB.GetAdustTokenByKey("Purchase"), (double?)products[id].price, "JPY" },
				new object[] { com.adjust.sdk.Adjust.config.appToken, adjust.eventToken, adjust.revenue, adjust.currency });
			// The buy info shows the paid and the free jewels apart.
			OptionPopupBuyInfo info = ((GeneralOption)GeneralRoot.scenes["GeneralOption"]).popupBuyInfo;
			info.Open();
			Assert.Equal(new[] { PlayerData.player.paid_jewel.ToString(), PlayerData.player.free_jewel.ToString() }, new[] { info.jewelPaidPoint.text, info.jewelFreePoint.text });

			// A first-purchase bonus ends the list. The next one, once the mock's lineup has turned, has other products: GameData,
			// which hands the list on, hears the reply before PaymentManager, yet the store is asked for this reply's products.
			Assert.True(GameData.IsPaymentListExpire());
			var diff = typeof(PlayerData).GetField("serverTimeDiff", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			System.DateTime time = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
			// The clock moves on to a minute of the other lineup (the one on minutes divisible by 3 holds item001).
			bool wasEvent = products.ContainsKey("jp.battleship.tamaneko.item001");
			int minutes = 1;
			while (((time.Minute + minutes) % 3 == 0) == wasEvent)
				minutes++;
			long shift = minutes * 60 - time.Second + 30;
			diff.SetValue(Singleton<PlayerData>.Instance, (long)diff.GetValue(Singleton<PlayerData>.Instance) + shift);
			var before = new HashSet<string>(products.Keys);
			products = Products();
			Assert.False(before.SetEquals(products.Keys));
			Assert.All(products.Values, _p => Assert.True(_p.isSale));
			// The monthly pass: its purchase ends in the pass's own message.
			payment.OpenPaymentPurchase("jp.battleship.tamaneko.month001");
			Buy(payment.dialogTicket, Payment("Jewel_PurchaseSuccessTitle"));
			Assert.Equal(jewel + products[id].jewel + products["jp.battleship.tamaneko.month001"].jewel, PlayerData.player.jewel);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void AnOwnedItemWhoseConsumeFailsAtStartLetsTheLoginGoOn()
		{
			// The store still holds an item at start (the test's own call): the server accepts its receipt, its consume fails.
			const string id = "jp.battleship.tamaneko.item301";
			var receipt = new Dictionary<string, object> { { "productId", id }, { "orderId", "GPA.0000-0000-0000-00001" }, { "original", "{}" }, { "signature", string.Empty } };
			Assert.True(GameWorld.Boot(null, () => AppBilling.f_GetInstance().owned["old." + id] = receipt) && GameWorld.ShowTitle());
			GameWorld.Title.f_OnClick_StartButton();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World"), 120f));
		}

		[Fact]
		public void ProductInfoParsesTheStorePriceAndCountsTheJewels()
		{
			Func<int, int, int, string, PaymentManager.ProductInfo> make = (_type, _free, _continue, _price) =>
			{
				var _p = new PaymentManager.ProductInfo
				{
					serverProduct = new GameData.PaymentProduct { product_id = "p", product_type = _type, paid_jewel_count = 100, free_jewel_count = _free, first_bonus_jewel_count = 5, continue_bonus_count = _continue, description = "" },
					platformProduct = _price == null ? null : new PaymentPlatform.PlatformProduct { id = "p", name = "store", price = _price },
				};
				_p.f_SetParam();
				return _p;
			};
			// The first digit run of the store's text, separators dropped; a decimal price keeps its whole part.
			PaymentManager.ProductInfo yen = make(1, 20, 0, "¥1,200");
			Assert.Equal(new object[] { 1200, "1,200", true }, new object[] { yen.price, yen.priceDisplay, yen.isSale });
			Assert.Equal(0, make(1, 20, 0, "$0.99").price);
			// Jewels: paid, plus free and the first-purchase bonus; the text counts them all, a monthly pass counts its days.
			Assert.Equal(new object[] { 125, 100, 25, "125個" }, new object[] { yen.jewel, yen.jewelNormal, yen.jewelBonus, yen.description });
			Assert.Equal("1日25個+4個", make(3, 25, 4, "¥400").description);
			Assert.Equal("1日25個", make(3, 25, 0, "¥300").description);
			// A product the store does not sell is not on sale.
			Assert.False(make(1, 20, 0, null).isSale);
		}

		[Fact]
		public void BackdropsFadeOnlyWhenTheyChange()
		{
			ShopWorld.Login();
			// Each backdrop's fade with its end handed back to it, as their content wires it; the fades that end are counted.
			System.Func<global::Extra.UI.AlphaTween, UnityEngine.Events.UnityAction, System.Func<int>> wire = (_panel, _finished) =>
			{
				int _fades = 0;
				_panel.onFinished.AddListener(_finished);
				_panel.onFinished.AddListener(() => _fades++);
				return () => { GameWorld.Run(() => false, 2f); return _fades; };
			};
			GeneralPayment payment = GeneralRoot.payment;
			var payFades = wire(payment.backdrop.panel, payment.backdrop.OnFinished);
			var hudFades = wire(GeneralRoot.hud.backdrop.panel, GeneralRoot.hud.backdrop.OnFinished);

			// Opening what is open, or closing what is closed, plays no fade.
			payment.SetPaymentBackdrop(true);
			Assert.Equal(1, payFades());
			payment.SetPaymentBackdrop(true);
			Assert.Equal(1, payFades());
			payment.SetPaymentBackdrop(false);
			Assert.Equal(2, payFades());
			payment.SetPaymentBackdrop(false);
			Assert.Equal(2, payFades());
			Assert.False(payment.backdrop.panel.gameObject.activeSelf);
			GeneralRoot.hud.backdrop.Open();
			Assert.Equal(1, hudFades());
			GeneralRoot.hud.backdrop.Open();
			Assert.Equal(1, hudFades());
			Assert.Empty(GameWorld.Errors);
		}
	}
}
