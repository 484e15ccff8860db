using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Misc
{
	// The login bonus and notices shown at login (GeneralLogin, PopupLoginBonus, the news page) and the tips (GeneralTips).
	public class LoginInfoTests
	{
		[Fact]
		public void FirstLoginOfTheDayShowsTheNewsEachBonusTheMonthlyGemsAndTheRankings()
		{
			MiscWorld.World();
			Assert.Equal(new[] { NetworkManager.webConnectURL + "web/news.html", "ログインボーナス(テスト)", "スタートダッシュキャンペーン(テスト)", "祝！１億ダウンロード！！(テスト)",
				"MonthlyJewel", "WeeklyRanking", "RankingReward" }, MiscWorld.Shown());
			Assert.Equal("WorldRoot", GeneralRoot.popup.currentPopup.popupName);
			Assert.Empty(GameWorld.Errors);
		}

		// A bonus shows its limit, its last valid moment, as a date (its text a date format). The calendar, four days to
		// a line, scrolls to today's line (the last bonus's day 5, on its second line), and a drag to its end shows the last day, whose
		// tap tells that day's reward.
		[Fact]
		public void TheLoginBonusShowsItsLimitAsADateAndScrollsToToday()
		{
			MiscWorld.World();
			while (GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName != "LoginEmpty") && !(GeneralRoot.popup.currentPopup is PopupLoginBonus))
				GeneralRoot.popup.ClosePop();
			var _bonus = (PopupLoginBonus)GeneralRoot.popup.currentPopup;
			string _title = GameWorld.Text(_bonus.widgets, "Header/Title");
			long _expire = PlayerData.dicLoginBonus.Values.Single(_b => _b.title == _title).expire_time;
			Assert.Equal("Bonus_LimitTimeFormat " + PlayerData.f_ConvertDateTime(_expire - 1).ToString("yyyy/MM/dd HH:mm"), GameWorld.Text(_bonus.widgets, "Header/Time"));

			// The back button, to each bonus after it.
			PlayerData.LoginBonusInfo _last = null;
			foreach (PlayerData.LoginBonusInfo _next in PlayerData.dicLoginBonus.Values.OrderBy(_b => _b.sort_no).SkipWhile(_b => _b.title != _title).Skip(1))
			{
				GameWorld.Tap(GeneralRoot.hud.leftButton.button);
				Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == _bonus && GameWorld.Text(_bonus.widgets, "Header/Title") == _next.title));
				_last = _next;
			}
			// Its day 5, first on the second line, marked once the princess has spoken; the day tapped after the drag is the one she speaks of.
			global::Extra.UI.GridLayoutGroupEco _calendar = _bonus.scrollView.layoutGroupItem;
			System.Func<int, RefreshElementLoginBonus> _day = _d => _calendar.elements.Single(_e => _e.index == _d - 1).GetComponent<RefreshElementLoginBonus>();
			var _comment = _bonus.widgets.GetComponent<global::Extra.UI.TextTypeWriter>("Fukidashi/Comment");
			Assert.Equal(5, _last.login_days);
			Assert.True(GameWorld.Run(() => _comment.isFinish && _day(5).todayAnimator.gameObject.activeSelf));
			Assert.Equal("Bonus_ElementDateFormat 5", GameWorld.Text(_day(5).widgets, "Date/Text"));
			Assert.Equal(new Vector2(0f, -_calendar.cellSize.y), ((RectTransform)_day(5).transform).anchoredPosition);
			GameWorld.Drag(_calendar.scrollRect, Vector2.zero);
			Assert.Equal("Bonus_ElementDateFormat 21", GameWorld.Text(_day(21).widgets, "Date/Text"));
			_day(21).OnClick();
			Assert.True(GameWorld.Run(() => _comment.isFinish && _comment.text.text.StartsWith("Bonus_PrincessMessageFormat 21 ")));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void TheNewsShowsOnTheFirstLoginOfADayOnly()
		{
			MiscWorld.World();
			Assert.NotNull(MiscWorld.Shown());
			string _device = GameWorld.RunFolder;
			// A second start the same day: the server grants nothing new and the news is not shown again.
			MiscWorld.World(_device);
			Assert.Empty(MiscWorld.Shown());
			// The last login a day back: the news again, then the rankings (the server still counts the same day: no bonus).
			SaveData.f_SetInt("Local_LastLogin", (int)PlayerData.f_LocalUnixTime() - 86400);
			MiscWorld.World(_device);
			Assert.Equal(new[] { NetworkManager.webConnectURL + "web/news.html", "WeeklyRanking", "RankingReward" }, MiscWorld.Shown());
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void TipsFitTheLevelDoNotRepeatWhenTwoFitAndChangeEverySevenSeconds()
		{
			MiscWorld.Title();
			GeneralTips _tips = GeneralRoot.foreground.tips;
			System.Func<int, string> _tip = _level =>
			{
				SaveData.f_SetInt("Login.LastUserLevel", _level);
				_tips.Open();
				return _tips.title.text;
			};
			// Level 1: only the heart tip fits, every time; no tip fits level 0: the first one stands in.
			Assert.Equal(new[] { "ハート", "ハート", "ハート" }, new[] { _tip(1), _tip(1), _tip(0) });
			// From level 5 the snack tip fits too: a draw is never the tip just shown; the snack tip shows its item.
			List<string> _drawn = Enumerable.Range(0, 6).Select(_i => _tip(25)).ToList();
			Assert.Equal(new[] { "おやつ", "ハート" }, _drawn.Distinct().OrderBy(_t => _t, System.StringComparer.Ordinal));
			Assert.True(_drawn.Zip(_drawn.Skip(1), (_a, _b) => _a != _b).All(_x => _x));
			Assert.Equal(_drawn.Last() == "おやつ", _tips.icons.activeSelf);

			// Open, the tip changes after seven seconds.
			Assert.True(GameWorld.Run(() => _tips.window.isOpened));
			string _shown = _tips.title.text;
			GameWorld.Run(() => false, 6f);
			Assert.Equal(_shown, _tips.title.text);
			Assert.True(GameWorld.Run(() => _tips.title.text != _shown, 2f));

			// The title shows one while logging in: level 1 at a first start.
			_tips.Close();
			_tips.title.text = "";
			SaveData.f_DeleteKey("Login.LastUserLevel");
			GameWorld.Title.f_OnClick_StartButton();
			Assert.True(GameWorld.Run(() => _tips.title.text != ""));
			Assert.Equal("ハート", _tips.title.text);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
