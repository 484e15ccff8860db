using System.Linq;
using Xunit;

namespace Game.Tests.Social
{
	// Achievements and missions (SceneAchieve, RefreshElementAchieve, DialogAchieveReward, UtilMission).
	public class AchieveTests
	{
		[Fact]
		public void ListAndClaimMissionsFromTheMenu()
		{
			PlayerData.DailyAchievementInfo _daily = null;
			var _scene = SocialWorld.Enter<SceneAchieve>("Achieve", _m =>
			{
				// Today's first daily reaches its count (the server's progress).
				_daily = PlayerData.dicDailyAchievement.Values.OrderBy(_d => _d.achievement_id).First();
				_daily.progress = _daily.dailyDB.achievement_count;
				// The server's friend missions (the offline list's draws) as of a lineup with claimable and challengeable ones.
				UnityEngine.Random.InitState(1);
				_m.OnClick_Achieve();
			});
			Assert.NotNull(_scene);
			Assert.True(_scene.tabDaily.isOn);

			// Friend missions: the server's list, one per friend, under the header.
			Assert.True(GameWorld.Run(() => _scene.scrollViewFriend.elementCount == PlayerData.dicFriend.Count));
			Assert.True(_scene.widgetsFriend.GetGameObject("Header").activeSelf);
			// The completed ones are claimable within their reward time: the header's claim-all claims them, the reward dialog lists them and they leave the list.
			int _done = PlayerData.dicFriendAchievement.Values.Count(_a => _a.status == 3);
			Assert.True(_done > 0);
			_scene.OnClick_GetAllFriend();
			Assert.True(GameWorld.Run(() => PlayerData.dicFriendAchievement.Values.All(_a => _a.status != 3)));
			Assert.Equal(_done, _scene.dialogReward.scrollViewReward.elementCount);
			Assert.Equal(PlayerData.dicFriend.Count - _done, _scene.scrollViewFriend.elementCount);
			// One that can be challenged, dragged into view: its row's button, then its dialog's Yes takes the challenge up, which the header counts.
			PlayerData.FriendAchievementInfo Friend(int _index) { return PlayerData.f_GetFriendAchievementInfo(_scene.GetFriendSeqNum(_index)); }
			var _friendRow = GameWorld.Scroll(_scene.scrollViewFriend, _i => Friend(_i).status == 1);
			int _seq = Friend(_friendRow.index).friend_seq_num, _challenges = _scene.GetNowChallengeCount();
			_friendRow.GetComponent<RefreshElementFriendAchieve>().OnClick();
			_friendRow.GetComponent<RefreshElementFriendAchieve>().dialog.OnClickYes();
			Assert.True(GameWorld.Run(() => PlayerData.f_GetFriendAchievementInfo(_seq).status == 2));
			Assert.Equal(_challenges + 1, _scene.GetNowChallengeCount());

			// Permanent missions: the claimable ones (1 day logged in, level 10) first, then by id.
			int[] _claimable = PlayerData.dicAchievement.Values.Where(_a => _a.enableClear).Select(_a => _a.achievement_id).OrderBy(_id => _id).ToArray();
			Assert.Equal(new[] { 1001, 2001 }, _claimable);
			Assert.Equal(PlayerData.dicAchievement.Count, _scene.scrollViewAchieve.elementCount);
			Assert.Equal(_claimable, new[] { 0, 1 }.Select(_scene.GetAchievementID));
			Assert.True(_scene.achieveBadge.activeSelf);
			// Claim all: the reward dialog lists them; they leave the list and the next step of the login chain comes in.
			_scene.OnClick_GetAllAchievement();
			Assert.True(GameWorld.Run(() => !PlayerData.dicAchievement.ContainsKey(1001)));
			Assert.Equal(new[] { 1002 }, PlayerData.dicAchievement.Keys.ToArray());
			Assert.Equal(2, _scene.dialogReward.scrollViewReward.elementCount);
			Assert.Equal(AchievementDB.GetAchievementById(2001).reward_id, _scene.dialogReward.GetAchieveReward(1).rewardID);
			Assert.False(_scene.dialogReward.dialog.window.isClosed);
			Assert.False(_scene.achieveBadge.activeSelf);

			// Daily: the reached one is listed first, complete; its row's button claims it alone.
			Assert.Equal(_daily.achievement_id, _scene.GetDailyAchievementID(0));
			var _row = _scene.scrollViewDaily.layoutGroupItem.elements[0].GetComponent<RefreshElementAchieve>();
			Assert.Equal(string.Format("{0}/{0}", _daily.dailyDB.achievement_count), GameWorld.Text(_row.widgets, "Progress"));
			_row.OnClick();
			Assert.True(GameWorld.Run(() => !PlayerData.dicDailyAchievement.ContainsKey(_daily.achievement_id)));
			Assert.Equal(_daily.dailyDB.reward_param, _scene.dialogReward.GetAchieveReward(0).rewardAmount);
			Assert.False(_scene.dailyBadge.activeSelf);

			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void MissionTextByType()
		{
			Assert.True(GameWorld.ImportMasterData());
			// A count mission fills in its count (the text of its type and range); the free text follows on its own line.
			Assert.Equal("スコア50000以上でクリア\n<color=#DA0F00FF>ミッション1</color>", UtilMission.GetMissionTextAll(101002001, 1, true));
			// The pass mission shows its own text; a stage without missions has none.
			Assert.Equal("ネコパスのキャラで出撃", UtilMission.GetMissionTextAll(101002001, 2));
			Assert.Equal("", UtilMission.GetMissionTextAll(101001007, 1));
			Assert.Empty(GameWorld.Errors);
		}
	}
}
