using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests.Misc
{
	// The local notifications set at login and rebuilt (PushManager, PushPlatformAndroid, the notify plug-in).
	public class PushTests
	{
		// The reminders the plug-in holds: request code -> local time, to the second it was set for (the delay is whole seconds).
		static Dictionary<int, DateTime> Reminders()
		{
			return jp.battleship.notifyplugin.NotifyRegister.f_GetInstance().scheduled.ToDictionary(_n => _n.requestCode,
				_n => DateTimeOffset.FromUnixTimeMilliseconds(_n.timeMillis).LocalDateTime);
		}
		static void Near(DateTime _expected, DateTime _actual) { Assert.InRange((_actual - _expected).TotalSeconds, -2, 0); }

		// Cleared and set again, as the options' close and a factory update do.
		static Dictionary<int, DateTime> Rebuilt()
		{
			PushManager.f_ClearLocalNotification();
			PushManager.f_SetAllLocalNotifications();
			return Reminders();
		}

		[Fact]
		public void LoginSetsTheComebackReminderThreeDaysOnAt19()
		{
			MiscWorld.World();
			var _set = jp.battleship.notifyplugin.NotifyRegister.f_GetInstance().scheduled.Single(_n => _n.requestCode == 3000);
			Assert.Equal(new[] { "たまねこウォーズ", "ログインしてね" }, new[] { _set.title, _set.message });
			Near(DateTime.Today.AddDays(3).AddHours(19), Reminders()[3000]);
			// The factories' reminder and the monthly pass's (the mock's pass has 5 to 7 days left) are set with it.
			Assert.Contains(3001, Reminders().Keys);
			Near(DateTime.Today.AddDays(PlayerData.listMonthlyJewel[0].remain_days - 1).AddHours(12), Reminders()[3005]);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void SaleReminderHoursSwitchesAndMonthlyPassDays()
		{
			MiscWorld.World();
			// Server time 07:00 tomorrow: that day's 08:00 and 18:00 sales, and the next day's.
			DateTime _day = DateTime.Today.AddDays(1);
			GameWorld.Later(new DateTimeOffset(_day.AddHours(7)).ToUnixTimeSeconds() - PlayerData.f_ServerUnixTime());
			var _set = Rebuilt();
			Near(_day.AddHours(8), _set[3002]);
			Near(_day.AddHours(18), _set[3003]);
			Near(_day.AddDays(1).AddHours(8), _set[3007]);
			Near(_day.AddDays(1).AddHours(18), _set[3008]);
			// 19:00: only the next day's.
			GameWorld.Later(12 * 3600);
			_set = Rebuilt();
			Assert.False(_set.ContainsKey(3002) || _set.ContainsKey(3003));
			Assert.True(_set.ContainsKey(3007) && _set.ContainsKey(3008));

			// Switched off, or the story tutorial (daily missions) not done: no sale or factory reminders; the comeback stays.
			foreach (Action _off in new Action[] {
				() => { SaveData.f_SetInt("Option.PushingTimeSale", 0); SaveData.f_SetInt("Option.PushingGenerate", 0); },
				() => PlayerData.player.base_data.tutorial_status &= ~(1 << (int)GeneralTutorial.ScenarioId.DailyMission) })
			{
				_off();
				Assert.DoesNotContain(Rebuilt().Keys, _c => _c == 3001 || _c == 3007 || _c == 3008);
				Assert.Contains(3000, Reminders().Keys);
				SaveData.f_SetInt("Option.PushingTimeSale", 1);
				SaveData.f_SetInt("Option.PushingGenerate", 1);
			}

			// A monthly pass with 10 days left: the come-back reminder in 7 days; the 3-days-left one falls on that day too and
			// is dropped; the last-day one in 9. With 2 days left: only the last-day one, tomorrow. With none: none.
			PlayerData.listMonthlyJewel.Clear();
			PlayerData.listMonthlyJewel.Add(new PlayerData.MonthlyJewelInfo { remain_days = 10 });
			_set = Rebuilt();
			Near(DateTime.Today.AddDays(7).AddHours(12), _set[3006]);
			Assert.False(_set.ContainsKey(3004));
			Near(DateTime.Today.AddDays(9).AddHours(12), _set[3005]);
			PlayerData.listMonthlyJewel[0].remain_days = 2;
			_set = Rebuilt();
			Assert.Equal(new[] { 3005 }, _set.Keys.Where(_c => _c >= 3004 && _c <= 3006));
			Near(DateTime.Today.AddDays(1).AddHours(12), _set[3005]);
			PlayerData.listMonthlyJewel.Clear();
			Assert.DoesNotContain(Rebuilt().Keys, _c => _c >= 3004 && _c <= 3006);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
