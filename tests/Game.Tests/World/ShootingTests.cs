using System.Linq;
using System.Reflection;
using Xunit;

namespace Game.Tests.World
{
	// The shooting run (SceneShooting, Shooting*).
	public class ShootingTests
	{
		static ShootingObject[] Targets { get { return Play.Targets; } }

		static void Hit(ShootingObject _target)
		{
			Play.Hit(_target);
		}

		// Stage 101001001 run after its start: a group of three item targets and a single score target appear. The group's leader
		// shot down blows up the other two (a bomb chain of 2, each paid once, each charging the skill gauge); the score target,
		// shot three seconds later (the combo over), scores by the formula (base x attack x snacks x chara at combo level 1,
		// attribute 1, no fever); three seconds before the end the bars shake; the timer runs out and the run's end data (score,
		// counts, per target, element and model, the score timeline) goes with the Result.
		[Fact]
		public void ARunScoresItsKillsAndHandsItsEndDataToTheResult()
		{
			Assert.True(GameWorld.LoginToMap());
			// The deck saved for the stage: a character of the group's element (1).
			SaveData.f_SetString("Stage.Deck.101001001", PlayerData.dicCharacter.Values.First(_c => _c.charaDB.element == 1).serial.ToString());
			Play.StartStage(101001001);
			// The Game state lets the player aim.
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("Shooting") && SceneShooting.Instance.control.enableFlag && Targets.Length == 4));
			ShootingLog _log = SceneShooting.Instance.GetComponent<ShootingLog>();
			ShootingObject _scorer = Targets.Single(_t => ShootingCtx.dropInfo[_t.drop_id].drop_type == 1);
			Hit(Targets.Single(_t => _t.isLeader && _t != _scorer));
			Assert.True(GameWorld.Run(() => _log.doonCount == 3, 2f));
			Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { _log.comboCount, _log.bombChain, _log.groupDoonCount, _log.totalScore });
			// Each kill of its element charges the character's skill gauge (kills within the gauge's smoothing all count).
			ShootingChara _chara = ShootingChara.currentChara;
			Assert.Equal(UnityEngine.Mathf.Clamp01(3f / _chara.skillDB.energy * _chara.skillCoefficient), _chara.button.skillGaugeValue, 4);
			float _score = 100f * (1 + _chara.shooting.total_attack * ShootingCommonDB.f_GetConfigByKey("AttackScoreCoefficient").param1)
				* (1 + _chara.info.set_oyatsu_count * ShootingCommonDB.f_GetConfigByKey("OyatsuScoreCoefficient").param1) * _chara.scoreCoefficient;
			GameWorld.Run(() => false, 3f);
			Hit(_scorer);
			// Its pop-up draws the score it adds in full.
			global::Extra.UI.ImageValue _popup = null;
			Assert.True(GameWorld.Run(() => (_popup = SceneShooting.uiInstance.GetComponentsInChildren<global::Extra.UI.ImageValue>(true).LastOrDefault()) != null, 2f));
			Assert.Equal(((int)_score).ToString(), GameWorld.Drawn(_popup));
			Assert.True(GameWorld.Run(() => _log.doonCount == 4, 2f));
			Assert.Equal((int)_score, _log.totalScore);
			Assert.Equal(2, _log.groupDoonCount);
			// The gauge full (as the skill's energy in kills fills it): the skill button's tap shows the character's cut-in, then the
			// skill (1001) raises the character's attack by its value for its time.
			Assert.Equal(1001, _chara.skillDB.skill_id);
			_chara.button.f_SetSkillGauge(1f, true);
			float _attack = _chara.shooting.total_attack;
			GameWorld.Tap(_chara.button.GetComponent<UnityEngine.UI.Button>());
			Assert.True(GameWorld.Run(() => _chara.isSkillCutin, 1f));
			Assert.True(GameWorld.Run(() => _chara.isSkillBuff, 2f));
			Assert.False(_chara.isSkillCutin);
			Assert.Equal(_attack + _chara.skillDB.attack, _chara.shooting.total_attack, 4);
			Assert.True(GameWorld.Run(() => !_chara.isSkill, 10f));
			Assert.Equal(_attack, _chara.shooting.total_attack, 4);

			// Three seconds before the end the bars shake once (170 to 220 and back in 0.4 s), not restarted each frame.
			UIShootingTimer _timer = SceneShooting.Instance.timer;
			global::Extra.UI.SizeDeltaTween _bar = SceneShooting.Instance.background.header;
			Assert.True(GameWorld.Run(() => _timer.nowTime <= 3f, 90f));
			float _high = 0;
			GameWorld.Run(() => (_high = System.Math.Max(_high, _bar.value.y)) < 0, 0.4f);
			Assert.True(_high > 215f);
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "Result", 90f));
			Assert.Equal(new[] { (int)_score, 4, 2, 3, 2 }, new[] { ShootingCtx.score, ShootingCtx.doonCount, ShootingCtx.groupDoonCount, ShootingCtx.comboCount, ShootingCtx.bombChainCount });
			Assert.Equal(new[] { "1:3", "2:1" }, ShootingCtx.targetDatas.Select(_d => _d.target_id + ":" + _d.doon_count).OrderBy(_d => _d));
			Assert.Equal(new[] { "1:3", "2:1" }, ShootingCtx.elementDatas.Select(_d => _d.element_type + ":" + _d.doon_count).OrderBy(_d => _d));
			// Model 300100100 is the matoneko 120100100.
			Assert.Equal("120100100:4", string.Join(",", ShootingCtx.matonekoDatas.Select(_d => _d.matoneko_id + ":" + _d.doon_count)));
			Assert.Equal((int)_score, ShootingCtx.timelineDatas.Last().score);
			Assert.True(ShootingCtx.endFlag);
			Assert.Empty(GameWorld.Errors);
		}

		// Stage 101001002's data: its object (instance 5) restates itself (state 1 to 2); state 2's first command, its collision
		// off, is not skipped (the self-check), and its second spawns a target at its place (locate "-", no lane). On the live run:
		// damage is the attack less the defence, at least 1; the score's combo factor steps every comboMax/4 kills up to level 5;
		// the fever gauge fills by (100 - 100 x coefficient x the part of the hp taken, at most all) / 1000, to fever at 1 (the
		// score x the fever coefficient); the drop table keeps the reply's drops (a drop whose mission is not cleared left out)
		// and adds the empty, skill and score drops.
		[Fact]
		public void TheRunFollowsItsRules()
		{
			Assert.True(GameWorld.LoginToMap());
			PlayerData.f_GetStageInfo(101001002).mission_clear_count = 0;
			Play.StartStage(101001002);
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("Shooting") && SceneShooting.Instance.control.enableFlag && Targets.Length == 2));
			ShootingObject _self = SceneShooting.objectManager.GetInstance(500), _spawned = Targets.Single(_t => _t != _self);
			Hit(_self);
			GameWorld.Run(() => false, 0.5f);
			Assert.Equal(3, _self.hp);
			Assert.True(UnityEngine.Vector3.Distance(_self.transform.position, _spawned.transform.position) < 0.05f);	// spawns jitter 0.01 in z
			Assert.Equal(new[] { 1, 1, 7 }, new[] { _self.CalcDamage(-2), _self.CalcDamage(1), _self.CalcDamage(7) });

			SceneShooting _scene = SceneShooting.Instance;
			System.Func<float> _score = () => _scene.CalcScore(_spawned, 100, null);
			float _combo = ShootingCommonDB.f_GetConfigByKey("ComboScoreCoefficient").param1;
			_scene.ResetCombo();
			Assert.Equal(100f, _score());
			for (int i = 0; i <= ShootingCtx.comboMax / 4; i++)
				_scene.UpdateCombo();
			Assert.Equal(100f * (1 + _combo), _score(), 3);
			for (int i = 0; i < ShootingCtx.comboMax * 2; i++)
				_scene.UpdateCombo();
			Assert.Equal(100f * (1 + 4 * _combo), _score(), 3);
			_scene.ResetCombo();

			_scene.UpdateFever(10, 10, 0f);
			Assert.Equal(0f, _scene.feverGauge.gaugeValue);
			for (int i = 0; i < 19; i++)
				_scene.UpdateFever(10, 20, 0.5f);
			Assert.Equal(0.95f, _scene.feverGauge.gaugeValue, 3);
			Assert.False(_scene.isFever);
			_scene.UpdateFever(10, 5, 1f);
			Assert.True(_scene.isFever);
			Assert.Equal(100f * ShootingCommonDB.f_GetConfigByKey("FeverScoreCoefficient").param1, _score(), 3);

			var _drops = ShootingCtx.dropInfo;
			Assert.Equal(new[] { 2, 210001001, 1, 100 }, new[] { _drops[1].drop_type, _drops[1].drop_value, _drops[2].drop_type, _drops[2].drop_value });
			// The mission drop 3 (its mission not cleared) is left out, and the score drop 3 takes its id.
			Assert.Equal(new[] { 1, 3 }, new[] { _drops[3].drop_type, _drops[3].drop_value });
			Assert.Equal(new[] { 2, 900001, 1, 500 }, new[] { _drops[900001].drop_type, _drops[900001].drop_value, _drops[500].drop_type, _drops[500].drop_value });
			Assert.True(_drops.ContainsKey(-1));

			// A skill of one colour reaches a target drawn that colour at random (its table's colour negative).
			ShootingChara _chara = ShootingChara.currentChara;
			var _affect = new SkillDB.Affect();
			Set(_affect, "m_target_kind", _spawned.target_type);
			Set(_affect, "m_target_color", _spawned.color);
			typeof(ShootingChara).GetProperty("skillAffect").SetValue(_chara, _affect);
			Set(typeof(ShootingObject).GetField("target", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_spawned), "m_color", -1);
			Assert.True(_spawned.CheckSkillAffect(_chara));

			// A jump (speed 10, up gravity 10, down 1) rises for a second to its top, 5 up, then falls slowly.
			float _y = _self.transform.localPosition.y, _top = _y;
			_self.Jump(10f, 10f, 1f);
			GameWorld.Run(() => (_top = System.Math.Max(_top, _self.transform.localPosition.y)) < _y - 100f, 1.5f);
			Assert.InRange(_top - _y, 4.5f, 5.5f);
			Assert.Empty(GameWorld.Errors);
		}

		static void Set(object _record, string _field, object _value)
		{
			_record.GetType().GetField(_field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_record, _value);
		}
	}
}
