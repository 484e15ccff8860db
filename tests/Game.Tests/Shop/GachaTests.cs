using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests.Shop
{
	// The gacha list, a draw's odds, the draw and its result (SceneGacha, PopupGacha*, GachaPlayer), and the odds rule.
	public class GachaTests
	{
		static SceneGacha Enter()
		{
			ShopWorld.Login();
			SceneGacha gacha = ShopWorld.Scene<SceneGacha>("Gacha");
			Assert.True(GameWorld.Run(() => gacha.GetGachaInfoByIndex(0) != null));
			return gacha;
		}

		// The draw on the page, as the paging view made it.
		static RefreshElementGacha Draw(SceneGacha _gacha, int _page)
		{
			return _gacha.pagingView.layoutGroupPage.elements.Single(_e => _e.index == _page).GetComponent<RefreshElementGacha>();
		}

		// The odds lines of the detail popup that the draw's detail button opens, in hundredths of a percent, for each section (base,
		// bonus).
		static int[][] Odds(SceneGacha _gacha, RefreshElementGacha _draw)
		{
			_draw.OnClick_Detail();
			string text = GameWorld.Text(_gacha.popupDetail.widgets, "ScrollView/Panel/ScrollRect/Viewport/Content/Text");
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			return text.Split("\n\n").Select(_s => Regex.Matches(_s, @"(\d+)\.(\d\d)%").Select(_m => int.Parse(_m.Groups[1].Value) * 100 + int.Parse(_m.Groups[2].Value)).ToArray())
				.Where(_s => _s.Length > 0).ToArray();
		}

		[Fact]
		public void GachaListsDrawsShowsOddsAndPlaysTheDraw()
		{
			SceneGacha gacha = Enter();
			// Draws by sort order, without the VIP draw above the player's VIP level; the ticket page shows the first ticket held.
			Assert.Equal(new[] { 100100001, 200100001, 200200001 }, Enumerable.Range(0, 3).Select(_i => gacha.GetGachaInfoByIndex(_i).gacha_id));
			Assert.True(PlayerData.player.vip < 5);
			Assert.Equal(230000001, gacha.GetActiveTicketID());
			Assert.Equal(300100001, gacha.GetGachaInfoByIndex(3).gacha_id);
			// The page counter: the first of the four draws' pages.
			Assert.True(GameWorld.Run(() => gacha.pageNo.text == "1/4"));

			// The arrows page on to the event draw; its detail is asked for once, then shown with odds that sum to 100%.
			GameWorld.Tap(gacha.paginate.nextButton);
			GameWorld.Tap(gacha.paginate.nextButton);
			Assert.True(GameWorld.Run(() => gacha.pageNo.text == "3/4" && gacha.pagingView.layoutGroupPage.elements.Any(_e => _e.index == 2)));
			RefreshElementGacha draw = Draw(gacha, 2);
			Assert.Equal(gacha.GetGachaInfoByIndex(2).description, GameWorld.Text(draw.widgets, "Title"));
			ShopWorld.Reply<ProtocolGacha.RecvGachaDetail>(ProtocolGacha.MsgType_GachaDetail, draw.OnClick_Detail);
			Assert.Same(gacha.popupDetail, GeneralRoot.popup.currentPopup);
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			int[][] odds = Odds(gacha, draw);
			Assert.Equal(2, odds.Length);
			Assert.All(odds, _section => Assert.Equal(10000, _section.Sum()));

			// Ten event draws: the cost shown, the request, then the reveal tapped through to the result list.
			draw.OnClick_PlayMax();
			Assert.Equal((PlayerData.player.jewel - 50 * 10).ToString(), GameWorld.Text(gacha.dialogConfirm.widgets, "Cost/Normal/CostTo/Text"));
			var recv = ShopWorld.Reply<ProtocolGacha.RecvGachaPlay>(ProtocolGacha.MsgType_GachaPlay, gacha.OnClick_PlayConfirmYes);
			Assert.Equal(10, recv.prize.Length);
			Assert.Single(recv.bonus);
			PlayToTheResult(gacha, gacha.gachaPlayer[2]);
			Reveal(gacha, recv);
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);

			// A drag to the last page shows the ticket draw: ten draws for ten of the tickets held.
			GameWorld.Drag(gacha.pagingView.scrollRectPaging.scrollRect, Vector2.one);
			draw = Draw(gacha, 3);
			Assert.Equal(gacha.GetGachaInfoByIndex(3).description, GameWorld.Text(draw.widgets, "Title"));
			int tickets = PlayerData.f_GetItemCount(230000001);
			draw.OnClick_PlayMax();
			Assert.Equal((tickets - 10).ToString(), GameWorld.Text(gacha.dialogConfirm.widgets, "Cost/Ticket/CostTo/Text"));
			recv = ShopWorld.Reply<ProtocolGacha.RecvGachaPlay>(ProtocolGacha.MsgType_GachaPlay, gacha.OnClick_PlayConfirmYes);
			Assert.Equal(10, recv.prize.Length);
			PlayToTheResult(gacha, gacha.gachaPlayer[4]);
			Reveal(gacha, recv);
			Assert.Empty(GameWorld.Errors);
		}

		// The draw's player, waiting: the player's touch, the skip, then the finish.
		internal static void Play(GachaPlayer player)
		{
			player.OnPointerDown_Touch(new UnityEngine.EventSystems.PointerEventData(null));
			player.OnPointerUp_Touch();
			Assert.True(GameWorld.Run(() => player.state == GachaPlayer.State.End));
			player.OnClick_Skip();
			Assert.True(GameWorld.Run(() => player.state == GachaPlayer.State.Finished, 60f));
			player.OnClick_Finsihed();
		}

		// The draw played once its player waits, and the result list follows.
		static void PlayToTheResult(SceneGacha gacha, GachaPlayer player)
		{
			Assert.True(GameWorld.Run(() => player.state == GachaPlayer.State.Wait));
			Play(player);
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == gacha.popupResult));
		}

		// The prizes are revealed one by one, each new character's dialog shown once and closed by its own Close, then the result's
		// back button is on.
		static void Reveal(SceneGacha gacha, ProtocolGacha.RecvGachaPlay recv)
		{
			DialogGachaNewCharacter dialog = gacha.popupResult.dialogNew;
			int shown = 0;
			while (GameWorld.Run(() => gacha.popupResult.leftButton.interactable || dialog.dialog.window.isOpened, 60f) && !gacha.popupResult.leftButton.interactable)
			{
				shown++;
				dialog.Close();
				Assert.True(GameWorld.Run(() => dialog.dialog.window.isClosed));
			}
			Assert.True(gacha.popupResult.leftButton.interactable);
			Assert.Equal(recv.prize.Concat(recv.bonus).Where(_p => _p.isChara && _p.isNew).Select(_p => _p.id).Distinct().Count(), shown);
		}

		// A jewel draw has its own player (premium), which plays ten through to the result list.
		[Fact]
		public void PremiumTenDrawPlaysToTheResult()
		{
			SceneGacha gacha = Enter();
			Draw(gacha, 1).OnClick_PlayMax();
			ShopWorld.Reply<ProtocolGacha.RecvGachaPlay>(ProtocolGacha.MsgType_GachaPlay, gacha.OnClick_PlayConfirmYes);
			PlayToTheResult(gacha, gacha.gachaPlayer[1]);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void GachaOddsAreRoundedToHundredthsAndCorrectedTo10000()
		{
			SceneGacha gacha = Enter();
			GameData.GachaInfo info = GameData.GetGachaInfo(100100001);
			info.detail = true;
			// Each case: weights, then the odds shown (type 1 first, higher rarity first).
			var cases = new[]
			{
				// Three equal thirds round to 33.33% each: the largest gets the missing hundredth.
				new[] { new[] { 1, 1, 1 }, new[] { 3334, 3333, 3333 } },
				// Six sixths round to 16.67% each: two of them give back the extra hundredths.
				new[] { new[] { 1, 1, 1, 1, 1, 1 }, new[] { 1666, 1666, 1667, 1667, 1667, 1667 } },
				// A weight that rounds to nothing shows as 0.01%, taken from the largest; a zero weight is not shown.
				new[] { new[] { 1, 100000, 0 }, new[] { 9999, 1 } },
			};
			foreach (var c in cases)
			{
				info.weightDetails = c[0].Select((_w, _i) => new GameData.GachaDetailWeight { type = 1, rare = c[0].Length - _i, weight = _w }).ToArray();
				info.weightDetailsBonus = null;
				int[] shown = Odds(gacha, Draw(gacha, 0)).Single();
				Assert.Equal(10000, shown.Sum());
				Assert.Equal(c[1].OrderByDescending(_o => _o), shown.OrderByDescending(_o => _o));
			}
			Assert.Empty(GameWorld.Errors);
		}
	}
}
