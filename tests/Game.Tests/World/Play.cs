using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests.World
{
	// What these tests share: the player's way from the login to the map, a stage's start and its run.
	static class Play
	{
		public static SceneWorld World { get { return Object.FindObjectOfType<SceneWorld>(); } }
		public static string State { get { return GameWorld.WorldState; } }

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
				var _dialog = (DialogOk)typeof(UIResultDialogManager).GetField("currentDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_dialogs);
				_opened.Add(_dialog.name);
				_dialog.OnClickOk();
				Assert.True(GameWorld.Run(() => _dialogs.isClosed));
			}
			return _opened.ToArray();
		}

		// The Result's centre tap, until the map waits for a tap (Play) or for the treasure box's answer (Good).
		public static void BackToMap()
		{
			Centre();
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("World") && (State == "Play" || State == "Good"), 60f));
		}


		// The HUD's centre button tapped (it calls what the open popup set on it).
		public static void Centre()
		{
			GameWorld.Tap(GeneralRoot.hud.centerButton.button);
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
