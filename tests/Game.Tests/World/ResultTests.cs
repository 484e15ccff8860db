using System.Linq;
using Xunit;

namespace Game.Tests.World
{
	// The result (SceneResult, UIResult*).
	public class ResultTests
	{
		// A run with kills and shots (8 of 10 balls hit, as the balls report when they go) ends in the Result: its end request
		// sends the score with the hit-rate bonus (the table's rate for 80 %) and the combo bonus (the best combo x the configured
		// score); a tap on the panel ends the count-ups at once; the reply's experience and coins are applied, the high-score
		// dialog opens (the reply's weekly flag), the character experience dialog shows each of the deck's three characters, the
		// treasure box is drawn; its centre tap leads back to the map.
		[Fact]
		public void TheResultSendsTheScoreWithItsBonusesAndAppliesTheReply()
		{
			Assert.True(GameWorld.LoginToMap());
			// A deck of three characters.
			SaveData.f_SetString("Stage.Deck.101001001", string.Join(",", PlayerData.dicCharacter.Keys.Take(3)));
			Play.StartStage(101001001);
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("Shooting") && SceneShooting.Instance.control.enableFlag && Play.Targets.Length == 4));
			foreach (ShootingObject _target in Play.Targets.Where(_t => _t.isLeader))
				Play.Hit(_target);
			for (int i = 0; i < 10; i++)
				SceneShooting.Instance.BallDestroy(i < 8);
			int _exp = PlayerData.player.experience, _coin = PlayerData.player.coin;
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "Result", 90f));
			int _score = ShootingCtx.score;
			int _hitRate = (int)(_score * ShootingCommonDB.f_GetHitRateBonusByHitRate(80).hit_rate_bonus);
			int _combo = ShootingCtx.comboCount * (int)ShootingCommonDB.f_GetConfigByKey("ComboBonusScore").param1;
			Assert.True(_score > 0 && _hitRate > 0 && _combo > 0);

			Assert.True(GameWorld.Run(() => TourCtx.endShooting != null));
			Assert.Equal(_score + _hitRate + _combo, TourCtx.endShooting.score);
			Assert.Equal(new[] { _hitRate, _combo }, new[] { Play.Result.hitRateBonusScore, Play.Result.comboBonusScore });
			TourDB.Stage _stage = TourDB.f_GetStageDataByStageID(101001001);
			Assert.Equal(_exp + _stage.get_user_exp, PlayerData.player.experience);
			Assert.Equal(_coin + (TourCtx.endShooting.isClear > 0 ? _stage.get_coin_count : 0), PlayerData.player.coin);

			global::Extra.UI.ImageValue _shown = Play.Result.resultNormal.scoreValue;
			Assert.True(GameWorld.Run(() => _shown.value > 0));
			Assert.True(_shown.value < _score);
			// The bonuses' effects show only once their count-ups come.
			UIResultMainNormal _panel = Play.Result.resultNormal;
			Assert.False(_panel.hitRateBonus.activeSelf || _panel.comboBonus.activeSelf);
			Play.Result.f_OnClick_TouchPanel();
			// Counted at once (the rest of the 0.3 s count-up skipped; the bonuses may follow as fast).
			GameWorld.Run(() => false, 0.05f);
			Assert.True(_shown.value >= _score);
			Assert.Contains("dialogHighScore", Play.FinishResult());
			// The character experience dialog showed each character that the reply gives.
			Assert.Equal(3, TourCtx.endShooting.bonusCharacterDatas.Length);
			Assert.Equal(TourCtx.endShooting.bonusCharacterDatas.Length, Play.Result.dialogManager.dialogCharaExpUp.charas.Count(_c => _c.gameObject.activeSelf));
			Assert.True(_panel.hitRateBonus.activeSelf && _panel.comboBonus.activeSelf);
			// The panel and the high-score dialog draw the new score in full.
			Assert.Equal(TourCtx.endShooting.score.ToString(), GameWorld.Drawn(_shown));
			Assert.Equal(TourCtx.endShooting.score.ToString(), GameWorld.Drawn(Play.Result.dialogManager.dialogHighScoreWidgets.Find("HighScore/NewScore/NewScoreValue").GetComponent<global::Extra.UI.ImageValue>()));
			Assert.NotNull(TourCtx.getTreasureBox);
			Play.BackToMap();
			Assert.Empty(GameWorld.Errors);
		}

		// A battle-map run (set up as GeneralStage does on the battle's start reply, here the code's own) ends with the battle's
		// end request, keyed by the battle start's reply (a battle leaves the normal start empty), and its result leads back to
		// the battle map.
		[Fact]
		public void ABattleRunEndsWithTheBattlesEndRequest()
		{
			Assert.True(GameWorld.LoginToMap());
			int[] _deck = { PlayerData.dicCharacter.Keys.First(), 0, 0 };
			// The battle's stage detail loads the stage's drops first.
			bool _drops = false;
			ShootingDB.ConnectOnlyDrop(201001001, () => _drops = true);
			Assert.True(GameWorld.Run(() => _drops));
			var _start = new ProtocolBattle.SendStartShooting(BattleCtx.instanceID, 201001001, _deck, 0);
			_start.f_DebugConnect();
			var _started = new ProtocolBattle.RecvStartShooting();
			_started.f_SetDebugData(_start);
			ShootingCtx.SetStartBattleMapShooting(_started, _deck);
			Assert.Null(ShootingCtx.startShooting);
			ProtocolBattle.RecvEndShooting _end = null;
			NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_EndShooting, _r => _end = (ProtocolBattle.RecvEndShooting)_r);
			SceneSequence.f_ChangeSceneForce("Shooting");
			Assert.True(GameWorld.Run(() => _end != null, 120f));
			Assert.True(_end.apiSuccess);
			Play.FinishResult();
			Play.Centre();
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "BattleMap"));
			Assert.Empty(GameWorld.Errors);
		}
	}
}
