using UnityEngine;
using Xunit;
using Id = GeneralTutorial.ScenarioId;

namespace Game.Tests.Lua
{
	// The shipped scenarios through GeneralTutorial, LuaPlayer and the LuaCompo* components, as the start holds them.
	public class LuaScenarioTests
	{
		GeneralTutorial tutorial;
		LuaCompoTutoWindow window;
		int finished;

		// Login, until the World scene has started.
		void World()
		{
			Assert.True(GameWorld.Login());
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World"), 120f));
			tutorial = GeneralRoot.tutorial;
			window = tutorial.GetComponentInChildren<LuaCompoTutoWindow>();
		}

		[Fact]
		public void ScenarioWaitsOnTheTouchAndOnTheButtonItPointsAt()
		{
			World();
			PlayerData.player.base_data.tutorial_status &= ~(1 << (int)Id.GetTamaneko);
			tutorial.RunScenario(Id.GetTamaneko, _r => finished++);
			// Its page written, it waits on the touch: the close button.
			Assert.True(GameWorld.Run(() => window.closeButton.interactable));
			Assert.True(window.isBlocking);
			window.OnClick_CloseButton();
			// Then the spot grows on the header's gacha button, with the arrow, and waits on that button.
			var _backdrop = tutorial.GetComponentInChildren<LuaCompoTutoBackdrop>();
			Assert.True(GameWorld.Run(() => !_backdrop.focusSpot.raycastCenter));
			Assert.True(_backdrop.isBlocking && _backdrop.arrow.activeSelf);
			Assert.Equal(160f, _backdrop.focusSpot.width);
			GameWorld.Run(() => false, 1f);
			Assert.Equal(0, finished);

			// The header's gacha button: the Gacha scene follows, where the scenario goes on to its next page (not yet recorded).
			GameWorld.Tap(GeneralRoot.hud.gacha.button);
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("Gacha") && window.isBlocking));
			Assert.False(_backdrop.arrow.activeSelf);
			Assert.True(tutorial.isRunning);
			Assert.Equal(0, finished);
			Assert.False(tutorial.IsPlayedScenario(Id.GetTamaneko));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void AbortEndsABlockedScenarioAndResetsItsComponents()
		{
			World();
			tutorial.RunScenario(Id.Intro, _r => finished++, true);
			Assert.True(GameWorld.Run(() => window.isBlocking));

			tutorial.AbortScenario();
			Assert.Equal(1, finished);
			Assert.False(tutorial.isRunning || window.isBlocking);
			// A touch afterwards resumes nothing.
			Assert.True(GameWorld.Run(() => window.closeButton.interactable));
			window.OnClick_CloseButton();
			GameWorld.Run(() => false, 1f);
			Assert.Equal(1, finished);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
