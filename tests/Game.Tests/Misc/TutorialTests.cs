using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Id = GeneralTutorial.ScenarioId;

namespace Game.Tests.Misc
{
	// The intro and name entry (SceneTutorial, PopupTutorialMenu, PopupInputName), the first character's draw (the GetTamaneko and
	// EndGacha scenarios through SceneGacha) and the scenario flags (GeneralTutorial).
	// The Lua player itself (blocking, resuming, abort) is tested in Game.Tests.Lua.
	public class TutorialTests
	{
		// The tutorial window's close button, tapped once its page is written: the next page, or after the last one the touch.
		static LuaCompoTutoWindow Touch()
		{
			var _window = GeneralRoot.tutorial.GetComponentInChildren<LuaCompoTutoWindow>();
			Assert.True(GameWorld.Run(() => _window.closeButton.interactable));
			_window.OnClick_CloseButton();
			return _window;
		}

		[Fact]
		public void NewPlayerGoesFromTheIntroMenuThroughNameEntryToTheWorldAndItsFirstDraw()
		{
			MiscWorld.Title();
			// A new player: the server reports no scenario played.
			NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_PlayerInfo, _r => PlayerData.player.base_data.tutorial_status = 0);
			GameWorld.Title.f_OnClick_StartButton();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("Tutorial"), 120f));
			// The intro's shipped scenario: its first page, read on to the second, where it waits on the player's touch.
			var _window = Touch();
			Assert.Equal("2/2", _window.pageNo.text);
			Assert.NotEqual("", _window.typeWriter.text.text);
			Assert.True(GameWorld.Run(() => _window.closeButton.interactable));
			Assert.True(GeneralRoot.tutorial.isRunning && _window.isBlocking);
			// Touched, it runs to its end with no status sent (it is recorded after the name); the menu shows.
			Touch();
			Assert.True(GameWorld.Run(() => !GeneralRoot.tutorial.isRunning));
			Assert.Equal(Id.Intro, GeneralRoot.tutorial.scenarioId);
			Assert.Equal(0, PlayerData.player.tutorial);
			Assert.Equal("TutorialMenu", GeneralRoot.popup.currentPopup.popupName);

			// The menu's end button; its closed event hands on to the scene: the first name entry, empty.
			var _scene = Object.FindObjectOfType<SceneTutorial>();
			_scene.popupMenu.OnClick_TutorialEnd();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "InputName"));
			var _popup = (PopupInputName)GeneralRoot.popup.currentPopup;
			Assert.Equal("InputName", _popup.popupName);
			var _input = _popup.widgets.GetComponent<UnityEngine.UI.InputField>("Input");
			Assert.Equal("", _input.text);

			// Blank or longer than 10 characters once trimmed: the error dialog, no request. Then the name, sent trimmed.
			int _renames = 0;
			NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_Rename, _r => _renames++);
			foreach (string _bad in new[] { "   ", "12345678901" })
			{
				_input.text = _bad;
				_popup.OnClick_Commit();
				Assert.Equal("Rename_ErrorTitle", _popup.dialogMessageOK.widgets.GetComponent<UnityEngine.UI.Text>("Title").text);
				_popup.dialogMessageOK.widgets.GetComponent<UnityEngine.UI.Text>("Title").text = "";
			}
			GameWorld.Run(() => false, 1f);
			Assert.Equal(0, _renames);
			_input.text = " Tama ";
			_popup.OnClick_Commit();
			// The accepted name is kept, then the intro is recorded and the world follows.
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "World"));
			Assert.Equal(1, _renames);
			Assert.Equal("Tama", PlayerData.player.name);
			Assert.Equal("Tama", SaveData.f_GetString("CharacterName"));
			Assert.Equal(1, PlayerData.player.tutorial);
			Assert.True(GeneralRoot.tutorial.IsPlayedScenario(Id.Intro));

			// The world's start (the login's popups closed) runs the first character's scenario: its page touched, the spot on the
			// HUD's gacha button, which leads into the gacha; its page there touched, the spot on the tutorial draw's play button.
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World")));
			MiscWorld.Shown();
			Assert.True(GameWorld.Run(() => GeneralRoot.tutorial.isRunning && GeneralRoot.tutorial.scenarioId == Id.GetTamaneko));
			Touch();
			var _backdrop = GeneralRoot.tutorial.GetComponentInChildren<LuaCompoTutoBackdrop>();
			Assert.True(GameWorld.Run(() => _backdrop.isBlocking && !_backdrop.focusSpot.raycastCenter));
			GameWorld.Tap(GeneralRoot.hud.gacha.button);
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("Gacha") && _window.isBlocking));
			Touch();
			var _gacha = Object.FindObjectOfType<SceneGacha>();
			var _row = _gacha.pagingView.layoutGroupPage.elements[0].GetComponent<RefreshElementGacha>();
			Assert.True(GameWorld.Run(() => _backdrop.isBlocking && !_backdrop.focusSpot.raycastCenter));
			// The spot stays on the play button (the scenario's spot at -150, -380) until it is tapped.
			GameWorld.Run(() => false, 2f);
			Assert.Equal(new[] { -150f, -380f }, new[] { _backdrop.focusSpot.centerX, _backdrop.focusSpot.centerY });
			// The draw's play button opens the confirm and the spot moves to its Yes; the Yes ends the scenario, whose status reply
			// plays the draw of its character.
			GameWorld.Tap(_row.widgets.GetComponent<UnityEngine.UI.Button>("Buttons/Two/Left/Gacha"));
			Assert.True(GameWorld.Run(() => _gacha.dialogConfirm.dialog.window.isOpened && _backdrop.isBlocking && !_backdrop.focusSpot.raycastCenter));
			Assert.False(GeneralRoot.tutorial.IsPlayedScenario(Id.GetTamaneko));
			GameWorld.Tap(_gacha.dialogConfirm.widgets.GetComponent<UnityEngine.UI.Button>("YesButton"));
			Assert.True(GameWorld.Run(() => _gacha.dialogConfirm.dialog.window.isClosed));
			GachaPlayer _player = _gacha.gachaPlayer[0];
			Assert.True(GameWorld.Run(() => _player.state == GachaPlayer.State.Wait));
			Assert.True(GeneralRoot.tutorial.IsPlayedScenario(Id.GetTamaneko));
			Shop.GachaTests.Play(_player);
			// The new character's dialog closed, the scenario after the draw (EndGacha) runs and is recorded once touched.
			Assert.True(GameWorld.Run(() => _gacha.dialogNew.dialog.window.isOpened));
			_gacha.dialogNew.Close();
			Assert.True(GameWorld.Run(() => GeneralRoot.tutorial.isRunning && GeneralRoot.tutorial.scenarioId == Id.EndGacha));
			Touch();
			Assert.True(GameWorld.Run(() => GeneralRoot.tutorial.IsPlayedScenario(Id.EndGacha)));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void PlayedScenariosAreSkippedAndARunningOneDropsTheNext()
		{
			MiscWorld.World();
			GeneralTutorial _tutorial = GeneralRoot.tutorial;
			// Scenario n is bit n of the player's flags: the mock player has played 0 to 15.
			Assert.All(Enumerable.Range(0, 16), _i => Assert.True(_tutorial.IsPlayedScenario((Id)_i)));
			Assert.DoesNotContain(Enumerable.Range(16, 4), _i => _tutorial.IsPlayedScenario((Id)_i));

			// A played one is not run: its callback comes at once, as skipped.
			var _got = new List<string>();
			_tutorial.RunScenario(Id.Mission, _r => _got.Add("Mission " + _r.isSkip));
			Assert.False(_tutorial.isRunning);
			Assert.Equal(new[] { "Mission True" }, _got);

			// An unplayed one runs (the back key's exit is off meanwhile); another asked for meanwhile is dropped, callback and all.
			_tutorial.RunScenario(Id.UserLevelCap, _r => _got.Add("UserLevelCap " + _r.isSkip));
			_tutorial.RunScenario(Id.NothingNextArea, _r => _got.Add("NothingNextArea " + _r.isSkip));
			Assert.True(_tutorial.isRunning && !GeneralRoot.enableAndroidBackExit);
			Touch();
			Assert.True(GameWorld.Run(() => _got.Count == 2));
			GameWorld.Run(() => false, 1f);
			Assert.Equal(new[] { "Mission True", "UserLevelCap False" }, _got);
			Assert.True(GeneralRoot.enableAndroidBackExit);
			Assert.False(_tutorial.IsPlayedScenario(Id.NothingNextArea));

			// Forced, a played one runs again.
			_tutorial.RunScenario(Id.Mission, null, true);
			Assert.True(_tutorial.isRunning);

			// The mock flags hold one entry per scenario id.
			_tutorial.mockFlag = true;
			Assert.False(_tutorial.IsPlayedScenario(Id.NothingNextArea));
			_tutorial.mockPlayedFlags[(int)Id.NothingNextArea] = true;
			Assert.True(_tutorial.IsPlayedScenario(Id.NothingNextArea));
			Assert.Empty(GameWorld.Errors);
		}
	}
}
