using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests.Social
{
	// Ranking (SceneRanking, RankingView*, RankingDialog*).
	public class RankingTests
	{
		[Fact]
		public void DailyWeeklyRewardAndResetFromTheMenu()
		{
			var _scene = SocialWorld.Enter<SceneRanking>("Ranking", _m => _m.OnClick_Ranking());
			Assert.NotNull(_scene);
			// Daily tab first: the mock ranks nobody today, so the "not ranked" panel shows; the counts come from the reply.
			Assert.True(GameWorld.Run(() => _scene.viewDaily.recv != null && _scene.viewDaily.widgets.GetGameObject("Header").activeSelf));
			Assert.True(_scene.viewDaily.disablePanel.activeSelf);
			Assert.False(_scene.viewDaily.enablePanel.activeSelf);
			var _vip = VipDB.GetVipByVipLevel(PlayerData.player.vip);
			Assert.Equal(_vip.ranking_challengeable_count, PlayerData.GetRankingData.challenge_count);
			// The challenge counter shows them from the entry.
			Assert.Equal(_vip.ranking_challengeable_count + "/" + _vip.ranking_challengeable_count, _scene.challengeCount.text);

			// Reset: with the jewels for it, the attempts are bought back.
			PlayerData.player.jewel_data.free_jewel_count = 5;
			_scene.OnClick_Reset();
			RankingDialogReset _reset = _scene.dialogReset;
			Assert.False(_reset.dialog.window.isClosed);
			PlayerData.GetRankingData.challenge_count = 0;
			_reset.OnClickYes();
			Assert.True(GameWorld.Run(() => PlayerData.GetRankingData.challenge_count == _vip.ranking_challengeable_count));
			Assert.Equal("Reset_SuccessTitle", GameWorld.Text(_reset.dialogOK.widgets, "Title"));
			Assert.Equal(_vip.ranking_challengeable_count + "/" + _vip.ranking_challengeable_count, _scene.challengeCount.text);

			// Weekly tab (a switch fires two toggle events): the friends' ranking with the player's row.
			_scene.OnClick_Tab(2);
			_scene.OnClick_Tab(2);
			RankingViewWeekly _weekly = _scene.viewWeekly;
			Assert.True(GameWorld.Run(() => _weekly.recv != null && _weekly.recv.rankingData.Length > 0));
			var _recv = _weekly.recv;
			Assert.Same(_recv, PlayerData.GetWeeklyRankingData);
			// Its reply keeps the counts: the counter and the resets left.
			Assert.Equal(_vip.ranking_challengeable_count + "/" + _vip.ranking_challengeable_count, _scene.challengeCount.text);
			Assert.Equal(_vip.ranking_resetable_count, PlayerData.GetRankingData.reset_count);
			Assert.Equal("Rank_Format " + _recv.myRank, _weekly.myRank.text);
			Assert.Equal(Enumerable.Range(1, _recv.rankingData.Length), _recv.rankingData.Select(_r => _r.rank));
			Assert.Equal(_recv.rankingData.Length, _weekly.scrollView.elementCount);
			Assert.Equal(1, _recv.rankingData[_recv.myRank - 1].my_user_flg);
			// A row's challenge is open only from the player's rank down: the friends ranked above cannot be challenged.
			var _rows = _weekly.scrollView.layoutGroupItem.elements.Where(_r => _r.index >= 0).ToList();
			Assert.Contains(_rows, _r => _recv.rankingData[_r.index].rank < _recv.myRank);
			Assert.Contains(_rows, _r => _recv.rankingData[_r.index].rank > _recv.myRank);
			Assert.All(_rows, _r => Assert.Equal(_recv.rankingData[_r.index].rank >= _recv.myRank, _r.GetComponent<RankingElementWeekly>().challengeButton.interactable));

			// Its reward dialog: the weekly reward for the player's rank.
			_weekly.OnClick_Reward();
			int _reward = RankingDB.GetWeeklyReward().reward_param * (_recv.rankingData.Length - _recv.myRank + 1);
			Assert.Equal("Reward_Format " + _reward, GameWorld.Text(_weekly.dialogReward.widgets, "Header/Reward/Panel/Count"));

			Assert.Empty(GameWorld.Errors);
		}

		// A reply as the server sends it: my_rank, the category and rows of the given scores (rank = row + 1; the row at my_rank is the player's).
		static T Reply<T>(int _myRank, params int[] _scores) where T : Protocol.NetworkRecvDataMsgPack, new()
		{
			var _reply = new T();
			_reply.f_SetDebugDictionary(new Dictionary<string, object> { { "my_rank", _myRank }, { "category_id", "A" },
				{ "ranking_data", _scores.Select((_s, _i) => (object)new Dictionary<string, object> {
					{ "rank", _i + 1 }, { "score", _s }, { "my_user_flg", _i + 1 == _myRank ? 1 : 0 } }).ToList() } });
			return _reply;
		}

		[Fact]
		public void RewardIsParamTimesRowsBelowTheRankPlusOne()
		{
			var _scene = SocialWorld.Enter<SceneRanking>("Ranking", _m => _m.OnClick_Ranking());
			Assert.NotNull(_scene);
			RankingDialogRewardDaily _daily = _scene.viewDaily.dialogReward;
			// Category A pays 3 a step: rank 2 of 5 gets 3 * 4; the rows pay rank 1 the most, then a step less a rank.
			_daily.OpenDailyReward(Reply<ProtocolRanking.RecvDailyRanking>(2, 900, 800, 700, 600, 500));
			Assert.Equal("Reward_Format 12", _daily.count.text);
			Assert.Equal("Score_Format 800", _daily.myScore.text);
			Assert.Equal(5, _daily.scrollView.elementCount);
			Assert.Equal(new[] { "Reward_Format 15", "Reward_Format 12" }, _daily.scrollView.layoutGroupItem.elements.Take(2).Select(_r => _r.GetComponent<RankingDialogElementDaily>().count.text));
			// Unranked: no reward and no list.
			_daily.OpenDailyReward(Reply<ProtocolRanking.RecvDailyRanking>(0, 900, 800));
			Assert.Equal("Reward_Format -", _daily.count.text);
			Assert.Equal(0, _daily.scrollView.elementCount);

			// Weekly: the list shows only the scored friends, while the reward counts every friend in the ranking (1 * (5 - 2 + 1)).
			RankingDialogRewardWeekly _weekly = _scene.viewWeekly.dialogReward;
			_weekly.OpenWeeklyReward(Reply<ProtocolRanking.RecvWeeklyRanking>(2, 900, 800, 700, 0, 0), 3);
			Assert.Equal("Reward_Format 4", GameWorld.Text(_weekly.widgets, "Header/Reward/Panel/Count"));
			Assert.Equal(3, _weekly.scrollView.elementCount);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
