using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests.Shop
{
	// Job 18: the gacha list, a draw's odds, the draw and its result (SceneGacha, PopupGacha*, GachaPlayer), and the odds rule.
	public class GachaTests
	{
		static SceneGacha Enter()
		{
			Jobs.Login();
			SceneGacha gacha = Jobs.Scene<SceneGacha>("Gacha");
			Assert.True(GameWorld.Run(() => gacha.GetGachaInfoByIndex(0) != null));
			return gacha;
		}

		// The odds lines of the detail popup, in hundredths of a percent, for each section (base, bonus).
		static int[][] Odds(SceneGacha _gacha, int _id)
		{
			PopupGachaDetail.OpenGachaDetail(_id);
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

			// The detail is asked for once, then shown with odds that sum to 100%.
			Jobs.Reply<ProtocolGacha.RecvGachaDetail>(ProtocolGacha.MsgType_GachaDetail, () => gacha.OpenGachaDetail(200100001));
			Assert.Same(gacha.popupDetail, GeneralRoot.popup.currentPopup);
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			int[][] odds = Odds(gacha, 200100001);
			Assert.Equal(2, odds.Length);
			Assert.All(odds, _section => Assert.Equal(10000, _section.Sum()));

			// Ten coin draws: the cost shown, the request, then the reveal tapped through to the result list.
			gacha.PlayGacha(100100001, 10);
			Assert.Equal((PlayerData.player.coin - 15000 * 10).ToString(), GameWorld.Text(gacha.dialogConfirm.widgets, "Cost/Normal/CostTo/Text"));
			GachaPlayer player = gacha.gachaPlayer[0];
			var recv = Jobs.Reply<ProtocolGacha.RecvGachaPlay>(ProtocolGacha.MsgType_GachaPlay, gacha.OnClick_PlayConfirmYes);
			Assert.Equal(10, recv.prize.Length);
			Assert.Single(recv.bonus);
			PlayToTheResult(gacha, player);
			// The prizes are revealed one by one, then the result's back button is on.
			Assert.True(GameWorld.Run(() => gacha.popupResult.leftButton.interactable, 60f));
			Assert.Empty(GameWorld.Errors);
		}

		// The draw's player: the player's touch, the skip, then the finish, and the result list follows.
		static void PlayToTheResult(SceneGacha gacha, GachaPlayer player)
		{
			Assert.True(GameWorld.Run(() => player.state == GachaPlayer.State.Wait));
			player.OnPointerDown_Touch(new UnityEngine.EventSystems.PointerEventData(null));
			player.OnPointerUp_Touch();
			Assert.True(GameWorld.Run(() => player.state == GachaPlayer.State.End));
			player.OnClick_Skip();
			Assert.True(GameWorld.Run(() => player.state == GachaPlayer.State.Finished, 60f));
			player.OnClick_Finsihed();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == gacha.popupResult));
		}

		// Issue 23: a jewel draw has its own player (premium), which plays ten through to the result list.
		[Fact]
		public void PremiumTenDrawPlaysToTheResult()
		{
			SceneGacha gacha = Enter();
			gacha.PlayGacha(200100001, 10);
			Jobs.Reply<ProtocolGacha.RecvGachaPlay>(ProtocolGacha.MsgType_GachaPlay, gacha.OnClick_PlayConfirmYes);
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
				int[] shown = Odds(gacha, 100100001).Single();
				Assert.Equal(10000, shown.Sum());
				Assert.Equal(c[1].OrderByDescending(_o => _o), shown.OrderByDescending(_o => _o));
			}
			Assert.Empty(GameWorld.Errors);
		}
	}
}
