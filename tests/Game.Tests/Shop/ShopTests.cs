using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Shop
{
	// The normal and the timed shop (buy, reset), the jewel exchanges for hearts and coins, the VIP list; the shops' rules.
	public class ShopTests
	{
		static string Message { get { return GameWorld.Text(GeneralRoot.shop.dialogMessageOK.widgets, "Message"); } }
		static string Shop(string _key) { return LocalizeDB.f_GetLocalize("shop", _key); }

		[Fact]
		public void NormalShopListsBuysAndResets()
		{
			ShopWorld.Login();
			GeneralShop shop = GeneralRoot.shop;
			GeneralNormalShopPopupBase normal = shop.generalNormalShop;
			ShopWorld.Reply<ProtocolShop.RecvShopData>(ProtocolShop.MsgType_ShopData, GeneralRoot.menu.popupMenu.OnClick_Shop);
			// Tab 1 (coins and jewels) and the others (medals), without empty offers, unbought first, then by order id down.
			var offers = GameData.dicNormalShop.Values.SelectMany(_s => _s.order_data.Select(_o => new { _s.tab_type, _o })).Where(_x => _x._o.item_id != 0).ToList();
			var order = offers.OrderBy(_x => _x._o.buy_flg).ThenByDescending(_x => _x._o.order_id);
			Assert.Equal(order.Where(_x => _x.tab_type == 1).Select(_x => _x._o.order_id), GeneralNormalShopPopupBase.listTab1.Select(_o => _o.order_id));
			Assert.Equal(order.Where(_x => _x.tab_type != 1).Select(_x => _x._o.order_id), GeneralNormalShopPopupBase.listTab2.Select(_o => _o.order_id));

			// A coin offer, through its row's buy button (on: under the item cap): the dialog shows the balance after it, the reply takes the price and gives the snacks.
			global::Extra.UI.LayoutElementEco row = GameWorld.Scroll(normal.coinDiaScrollView, _i => GeneralNormalShopPopupBase.listTab1[_i].buy_type == 1 && GeneralNormalShopPopupBase.listTab1[_i].buy_flg == 0);
			GameData.NormalShopOrderData offer = GeneralNormalShopPopupBase.listTab1[row.index];
			int price = offer.discount_price != 0 ? offer.discount_price : offer.buy_price;
			int coin = PlayerData.player.coin, snacks = PlayerData.f_GetOyatsuCount(offer.item_id);
			Assert.True(row.GetComponent<GeneralNormalShopCoinDiaElementEco>().widgets.GetComponent<Button>("BuyButton").interactable);
			row.GetComponent<GeneralNormalShopCoinDiaElementEco>().OnClick(row);
			Assert.Equal((coin - price).ToString(), GameWorld.Text(shop.dialogNormalShopBuy.widgets, "Frame/Price/To/Text"));
			ShopWorld.Reply<ProtocolShop.RecvShopBuyItem>(ProtocolShop.MsgType_ShopBuyItem, shop.dialogNormalShopBuy.OnClickYes);
			Assert.Equal(coin - price, PlayerData.player.coin);
			Assert.Equal(snacks + offer.item_count, PlayerData.f_GetOyatsuCount(offer.item_id));
			Assert.Equal(Shop("Buy_SuccessMessage"), Message);

			// A character for medals, through its row: the reply gives the character, with its master data.
			row = GameWorld.Scroll(normal.medalScrollView, _i => GeneralNormalShopPopupBase.listTab2[_i].item_type == 11 && GeneralNormalShopPopupBase.listTab2[_i].buy_flg == 0);
			offer = GeneralNormalShopPopupBase.listTab2[row.index];
			// The server's medal count just meets its price (the offline player holds 100).
			price = offer.discount_price != 0 ? offer.discount_price : offer.buy_price;
			PlayerData.player.medal_data.medal_count = price;
			row.GetComponent<GeneralNormalShopMedalElementEco>().OnClick(row);
			ShopWorld.Reply<ProtocolShop.RecvShopBuyItem>(ProtocolShop.MsgType_ShopBuyItem, shop.dialogNormalShopBuy.OnClickYes);
			PlayerData.CharacterInfo bought = PlayerData.dicCharacter[PlayerData.dicCharacter.Keys.Max()];
			Assert.Equal(offer.item_id, bought.character_id);
			Assert.Equal(0, PlayerData.player.medal);
			Assert.Equal(CharacterDB.f_GetLocalizeById(offer.item_id).name, bought.name);
			Assert.Equal(Shop("Buy_SuccessMessage"), Message);

			// A reset of tab 1 costs one of its resets and brings a new list.
			int resets = GameData.GetNormalShopInfo(1).reset_count;
			normal.OnReset(1);
			ShopWorld.Reply<ProtocolShop.RecvResetShopData>(ProtocolShop.MsgType_ResetShopData, shop.dialogNormalShopReset.OnClickYes);
			Assert.Equal(resets - 1, GameData.GetNormalShopInfo(1).reset_count);
			Assert.Equal(Shop("Reset_SuccessMessage"), Message);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void TimedShopBuysAndShowsACharacterOfferAsACharacter()
		{
			ShopWorld.Login();
			GeneralShop shop = GeneralRoot.shop;
			GeneralTemporaryShopPopupBase timed = shop.generalTemporaryShop;
			GeneralRoot.popup.PushOpen("TemporaryShop");
			Assert.True(GameWorld.Run(() => GeneralTemporaryShopPopupBase._orderList.Count > 0));
			Assert.Equal(GameData.GetTemporaryShopInfo(1).order_data.Where(_o => _o.item_id != 0).Count(), GeneralTemporaryShopPopupBase._orderList.Count);

			// A row's buy button: the first offer bought, in coins or jewels as it asks.
			global::Extra.UI.LayoutElementEco row = timed.temporaryShopScrollView.layoutGroupItem.elements[0];
			GameData.TemporaryShopOrderData offer = GeneralTemporaryShopPopupBase._orderList[row.index];
			Assert.Equal(ItemDB.f_GetLocalizeById(offer.item_id).name, GameWorld.Text(row.GetComponent<GeneralTemporaryShopElementEco>().widgets, "ItemName"));
			PlayerData.player.jewel_data.free_jewel_count = 5000;
			int coin = PlayerData.player.coin, jewel = PlayerData.player.jewel, snacks = PlayerData.f_GetOyatsuCount(offer.item_id);
			timed.OnBuyButton(row);
			ShopWorld.Reply<ProtocolShop.RecvShopBuyItem>(ProtocolShop.MsgType_ShopBuyItem, shop.dialogTemporaryShopBuy.OnClickYes);
			int price = offer.discount_price != 0 ? offer.discount_price : offer.buy_price;
			Assert.Equal(offer.buy_type == 1 ? new[] { coin - price, jewel } : new[] { coin, jewel - price }, new[] { PlayerData.player.coin, PlayerData.player.jewel });
			Assert.Equal(snacks + offer.item_count, PlayerData.f_GetOyatsuCount(offer.item_id));

			// A character offer (item type 11) shows the character, without an item count or an item text.
			shop.dialogTemporaryShopBuy.Open(new GameData.TemporaryShopOrderData { order_id = 1, item_type = 11, item_id = 110001002, item_count = 1, buy_type = 1, buy_price = 10 });
			Assert.Equal(CharacterDB.f_GetLocalizeById(110001002).name, GameWorld.Text(shop.dialogTemporaryShopBuy.widgets, "Panel/ItemName"));
			Assert.False(shop.dialogTemporaryShopBuy.widgets.GetGameObject("Detail").activeSelf);
			Assert.False(shop.dialogTemporaryShopBuy.widgets.GetGameObject("Panel/ItemCount").activeSelf);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void JewelsExchangeForCoinsAndHeartsAndTheVipListShowsTheTier()
		{
			ShopWorld.Login();
			GeneralPayment payment = GeneralRoot.payment;
			PlayerData.player.jewel_data.free_jewel_count = 5000;
			List<GameData.CoinProduct> coins = null;
			List<GameData.NekocanProduct> hearts = null;
			GameData.GetCoinProductList(_l => coins = _l);
			GameData.GetNekocanProductList(_l => hearts = _l);
			Assert.True(GameWorld.Run(() => coins != null && hearts != null));

			// Coins: the confirmation's closing sends the exchange; the reply adds the coins and takes the jewels.
			GameData.CoinProduct coinOffer = coins.First();
			int coin = PlayerData.player.coin, jewel = PlayerData.player.jewel;
			payment.OpenCoinExchange(coinOffer.exchange_id);
			ShopWorld.Reply<ProtocolShop.RecvCoinExchange>(ProtocolShop.MsgType_CoinExchange, payment.dialogCoin.OnClickYes);
			Assert.Equal(coin + coinOffer.exchange_count, PlayerData.player.coin);
			Assert.Equal(jewel - coinOffer.jewel_count, PlayerData.player.jewel);

			// Hearts: the same, then refused with a warning once they would pass the heart cap.
			GameData.NekocanProduct heartOffer = hearts.First();
			int heart = PlayerData.player.heart;
			jewel = PlayerData.player.jewel;
			payment.OpenNekocanExchange(heartOffer.exchange_id);
			ShopWorld.Reply<ProtocolShop.RecvNekocanExchange>(ProtocolShop.MsgType_NekocanExchange, payment.dialogNekocan.OnClickYes);
			Assert.Equal(heart + heartOffer.exchange_count, PlayerData.player.heart);
			Assert.Equal(jewel - heartOffer.jewel_count, PlayerData.player.jewel);
			PlayerData.player.heart_data.heart_count = GameDB.GetMaxHeartCount();
			payment.OpenNekocanExchange(heartOffer.exchange_id);
			Assert.Equal(LocalizeDB.f_GetLocalize("payment", "Nekocan_WarningTitle"), GameWorld.Text(payment.dialogMessageOK.widgets, "Title"));

			// The shop's VIP button: the VIP list opens on the player's tier.
			PopupVipList vips = payment.popupVipList;
			GeneralRoot.shop.OnVipDetail();
			Assert.Same(vips, GeneralRoot.popup.currentPopup);
			Assert.Equal(PlayerData.player.vip + "/" + VipDB.GetAllVip().Length, GameWorld.Text(vips.widgets, "SubInfo/PageNo/Text"));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void ShopRowsShowThePriceAndKeepOffersUnderTheirCaps()
		{
			ShopWorld.Login();
			GeneralNormalShopPopupBase normal = GeneralRoot.shop.generalNormalShop;
			ShopWorld.Reply<ProtocolShop.RecvShopData>(ProtocolShop.MsgType_ShopData, GeneralRoot.menu.popupMenu.OnClick_Shop);
			PlayerData.player.jewel_data.free_jewel_count = 0;
			int charas = PlayerData.dicCharacter.Count;
			int snack = PlayerData.dicOyatsu.Keys.First();
			PlayerData.f_GetOyatsuInfo(snack).oyatsu_count = GameDB.GetMaxItemCount() - 5;
			// What the coin and jewel tab's first two rows show for two offers (the higher order id first), as its refresh shows them.
			(string price, bool buy, string warning)[] Rows(GameData.NormalShopOrderData _first, GameData.NormalShopOrderData _second)
			{
				_first.order_id = 2;
				_second.order_id = 1;
				GeneralNormalShopPopupBase.listTab1.Clear();
				GeneralNormalShopPopupBase.listTab1.AddRange(new[] { _first, _second });
				normal.RefreshElements();
				return normal.coinDiaScrollView.layoutGroupItem.elements.Take(2).Select(_r => _r.GetComponent<GeneralNormalShopCoinDiaElementEco>().widgets)
					.Select(_w => (GameWorld.Text(_w, "BuyPrice"), _w.GetComponent<Button>("BuyButton").interactable, GameWorld.Text(_w, "WarningText"))).ToArray();
			}
			// A discounted jewel offer the player cannot pay for; a snack offer that would pass the item cap.
			var rows = Rows(new GameData.NormalShopOrderData { item_id = snack, item_type = 21, item_count = 5, buy_type = 2, buy_price = 500, discount_price = 400, limited_text = "" },
				new GameData.NormalShopOrderData { item_id = snack, item_type = 21, item_count = 5, bonus_count = 1, buy_type = 1, buy_price = 500, limited_text = "" })
				// Characters are held up to the character list's cap, not the item cap.
				.Concat(Rows(new GameData.NormalShopOrderData { item_id = 110001001, item_type = 11, item_count = GameDB.GetMaxCharacterList() - charas, buy_type = 1, buy_price = 10, limited_text = "" },
				new GameData.NormalShopOrderData { item_id = 110001001, item_type = 11, item_count = GameDB.GetMaxCharacterList() - charas + 1, buy_type = 1, buy_price = 10, limited_text = "" })).ToArray();
			Assert.Equal(new[] { "400", "500", "10", "10" }, rows.Select(_r => _r.price));
			Assert.Equal(new[] { true, false, true, false }, rows.Select(_r => _r.buy));
			string over = Shop("List_WarningUnitOverMessage");
			Assert.Equal(new[] { string.Format(Shop("List_WarningAssetsMessage"), "ダイヤ"), over, "", over }, rows.Select(_r => _r.warning));
			Assert.Empty(GameWorld.Errors);
		}
	}
}
