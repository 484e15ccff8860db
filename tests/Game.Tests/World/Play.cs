using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.World
{
	// What these tests share: the content the scenes' inspector would hold (popup names, deck slots, the shooting field's prefabs by
	// model id), and the player's way from the login to the map, a stage's start and its run.
	static class Play
	{
		static void Named(PopupBase _popup, string _name)
		{
			_popup.popupName = _name;
			// A general scene registered its popups in Awake, before they had names.
			if (!GeneralRoot.popup.IsResister(_popup))
				GeneralRoot.popup.Register(_popup);
		}

		static T Slot<T>(string _path, System.Action<T> _set) where T : Component
		{
			T _c = EngineHost.CreateObject(_path, typeof(T)).GetComponent<T>();
			_set(_c);
			// A prefab: it waits to be cloned.
			_c.gameObject.SetActive(false);
			return _c;
		}

		// An inspector array of _count slots: its blank first slot and clones of it.
		static T[] Slots<T>(T[] _slots, int _count) where T : Component
		{
			return Enumerable.Range(0, _count).Select(i => i < _slots.Length ? _slots[i] : Object.Instantiate(_slots[0], _slots[0].transform.parent)).ToArray();
		}

		// The territory gauges' ring.
		static void Rings(Component _root)
		{
			foreach (UITorusGauge _gauge in _root.GetComponentsInChildren<UITorusGauge>(true).Where(_g => _g.gauges.Count == 0))
				_gauge.gauges.Add(new GameObject("Ring").AddComponent<global::Extra.UI.TorusImage>());
		}

		static void OnLoaded(Scene _scene, LoadSceneMode _mode)
		{
			if (_scene.name == "World")
				Object.FindObjectOfType<SceneWorld>().popupRoot.popupName = "WorldRoot";
			if (_scene.name == "Result")
			{
				SceneResult _result = Object.FindObjectOfType<SceneResult>();
				_result.popupRoot.popupName = "ResultRoot";
				Rings(_result);
				// The score's digits.
				_result.resultNormal.scoreValue.maxValue = 99999999;
			}
			if (_scene.name != "Shooting")
				return;
			SceneShooting _shooting = Object.FindObjectOfType<SceneShooting>();
			// The control aims the scene's cannon with the scene's camera; the cannon's ball is a prefab.
			_shooting.control.cannon.ball.gameObject.SetActive(false);
			_shooting.control.cannon = _shooting.cannon;
			_shooting.control.shootingCamera = _shooting.GetComponent<ShootingCamera>();
			_shooting.cannon.ball.gameObject.SetActive(false);
			_shooting.dialogInfo.missionIcons = Slots(_shooting.dialogInfo.missionIcons, 3);
			_shooting.dialogPause.missionIcons = Slots(_shooting.dialogPause.missionIcons, 3);
			// Three characters' slots, each button with a balloon per skill type (1 to 3).
			for (int i = 0; i < 3; i++)
			{
				UIShootingCharaButton _button = EngineHost.CreateObject("SceneShooting/Chara/Chara" + i, typeof(ShootingChara)).GetComponent<ShootingChara>().uiCharaButton;
				_button.skillBalloon = Slots(_button.skillBalloon, 4);
			}
			foreach (int _model in new[] { 0, 1 })
				Slot<ShootingBall>("SceneShooting/Space/Resources/Balls/Ball" + _model, _b => _b.model_id = _model);
			EngineHost.CreateObject("SceneShooting/Space/Resources/Objects/Props/Sky/Model", typeof(Animator));
			// The targets' model (every shipped stage has the one).
			Slot<ShootingMatoneko>("SceneShooting/Space/Resources/Objects/Object300100100", _o => _o.model_id = 300100100);
		}

		public static SceneWorld World { get { return Object.FindObjectOfType<SceneWorld>(); } }
		public static string State { get { return (string)typeof(SceneWorld).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(World); } }

		// The login, then the map's start (the login bonus popups answered as their opening hands on) until the map waits for a tap.
		public static void Login()
		{
			SceneManager.sceneLoaded -= OnLoaded;
			SceneManager.sceneLoaded += OnLoaded;
			Assert.True(GameWorld.Login());
			GeneralLogin _login = GeneralRoot.login;
			Named(_login.popupEmpty, "LoginEmpty");
			Named(_login.popupLoginBonus, "LoginBonus");
			Named(_login.popupMonthly, "MonthlyJewel");
			GeneralStage _stage = GeneralRoot.stage;
			Named(_stage.popupStageDetail, "StageStageDetail");
			Named(_stage.popupSelectChara, "StageSelectChara");
			Named(_stage.popupSelectBanneko, "StageSelectBanneko");
			// The deck popup shows the stage's deck, of three slots.
			_stage.popupSelectChara.selectChara = _stage.selectChara;
			StageDeckChara _deck = _stage.selectChara.deckCharas[0];
			_stage.selectChara.deckCharas = new[] { _deck, Object.Instantiate(_deck, _deck.transform.parent), Object.Instantiate(_deck, _deck.transform.parent) };
			// The detail's territory gauge (found by its path when the detail opens) with its ring.
			_stage.popupStageDetail.widgetsRoot.Find("StageType/UITorus").GetComponent<UITerritoryGrade>();
			Rings(_stage);
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("World")));
			for (int i = 0; i < 10 && State == "LoginBonus"; i++)
			{
				_login.OnOpenPopupEmpty();
				GameWorld.Run(() => false, 1f);
			}
			Assert.True(GameWorld.Run(() => State == "Play", 60f));
		}

		// The shooting run's live targets.
		public static ShootingObject[] Targets { get { return SceneShooting.objectManager.instances.Values.Where(_o => _o.isStarted && !_o.isDead).ToArray(); } }

		// A hit that takes all of a target's hp, as a ball's or an effect's collision gives it (the physics is not here).
		public static void Hit(ShootingObject _target)
		{
			_target.CalcEffectDamage(_target.hp, ShootingChara.currentChara);
		}

		public static SceneResult Result { get { return Object.FindObjectOfType<SceneResult>(); } }
		public static string ResultState { get { return (string)typeof(SceneResult).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Result); } }

		// The Result scene shown to its end, each of its dialogs closed with its OK as it opens; returns the dialogs' names.
		public static string[] FinishResult()
		{
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "Result" && !GameWorld.Sequence.sceneChanging));
			UIResultDialogManager _dialogs = Result.dialogManager;
			var _opened = new System.Collections.Generic.List<string>();
			while (ResultState != "Play")
			{
				Assert.True(GameWorld.Run(() => !_dialogs.isClosed || ResultState == "Play", 60f));
				if (_dialogs.isClosed)
					break;
				_opened.Add(((DialogBase)typeof(UIResultDialogManager).GetField("currentDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_dialogs)).name);
				_dialogs.OnClick_DialogYes();
				Assert.True(GameWorld.Run(() => _dialogs.isClosed));
			}
			return _opened.ToArray();
		}

		// The Result's centre tap, until the map waits for a tap (Play) or for the treasure box's answer (Good).
		public static void BackToMap()
		{
			Result.f_OnClick_CenterButton_Root();
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("World") && (State == "Play" || State == "Good"), 60f));
		}

		// The server clock the game reads moved on, as if the seconds had passed.
		public static void Later(long _seconds)
		{
			FieldInfo _diff = typeof(PlayerData).GetField("serverTimeDiff", BindingFlags.NonPublic | BindingFlags.Instance);
			_diff.SetValue(Singleton<PlayerData>.Instance, (long)_diff.GetValue(Singleton<PlayerData>.Instance) + _seconds);
		}

		// The HUD's centre button tapped (it calls what the open popup set on it).
		public static void Centre()
		{
			GeneralRoot.hud.centerButton.button.onClick.Invoke();
		}

		// The stage tapped on the map, until its detail shows.
		public static void OpenStage(int _stageID)
		{
			World.f_OnClick_Stage(_stageID);
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "StageStageDetail"));
		}

		// The stage opened, its detail's start tap, the first listed character tapped into an empty deck, and the deck's start tap,
		// until the Shooting scene has begun.
		public static void StartStage(int _stageID)
		{
			OpenStage(_stageID);
			Centre();
			Assert.Equal("StageSelectChara", GeneralRoot.popup.currentPopup.popupName);
			if (GeneralRoot.stage.selectChara.deckCharaSerials.All(_s => _s == 0))
				GeneralRoot.stage.selectChara.Select_CharaIcon(0);
			Centre();
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "Shooting"));
		}
	}
}
