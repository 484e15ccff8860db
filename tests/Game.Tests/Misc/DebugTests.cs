using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Misc
{
	// The debug menus (DebugRoot, SceneGeneralDebug, TitleDebugMenu), through the code.
	public class DebugTests
	{
		[Fact]
		public void DebugMenuSetsEveryTutorialFlagAndBrowsesAreasAndStages()
		{
			MiscWorld.World();
			MiscWorld.Shown();
			var _debug = Object.FindObjectOfType<DebugRoot>();
			// Outside a shooting scene the panel shows only when forced by the Escape key.
			EngineHost.RunFrames(1);
			Assert.False(_debug.panel.gameObject.activeSelf);
			EngineHost.SetKey(KeyCode.Escape, true);
			EngineHost.RunFrames(1);
			EngineHost.SetKey(KeyCode.Escape, false);
			EngineHost.RunFrames(1);
			Assert.True(_debug.panel.gameObject.activeSelf);

			// The window shows the player's id.
			_debug.f_OpenDebugWindow();
			Assert.True(_debug.debugWindow.gameObject.activeSelf);
			Assert.Equal(PlayerData.player.displayID, _debug.textPlayerID.text);

			// Tutorial all on: a request for every scenario id, the label set after the last reply.
			_debug.f_OnClick_Flags_TutorialAllOn();
			Assert.True(GameWorld.Run(() => _debug.flags.tutorialStatus.text != ""));
			Assert.Equal((1 << 20) - 1, PlayerData.player.tutorial);
			Assert.Equal("(" + ((1 << 20) - 1) + ")", _debug.flags.tutorialStatus.text);

			// The area list: each area of the tour once, in order; an area's stages in order.
			_debug.f_EnterSelectArea();
			Assert.Equal(new[] { 101001, 101002, 101003 }, _debug.selectArea.areaIDs);
			Assert.Equal(3, _debug.selectArea.areaScrollView.elementCount);
			_debug.f_OnClick_Area(101001);
			Assert.Equal(new[] { 101001001, 101001002, 101001003, 101001004, 101001005, 101001006, 101001007, 101001901 }, _debug.selectStage.stageIDs);

			_debug.f_OnChangeValue_Config_FingerOffset(0.3f);
			Assert.Equal(0.3f, ShootingCtx.fingerOffset);
			_debug.f_CloseDebugWindow();
			Assert.False(_debug.debugWindow.gameObject.activeSelf);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void DebugSceneLogsInAndLoadsTheDataAndThePlayerAndTheTitleHidesItsMenu()
		{
			Assert.True(GameWorld.Boot());
			Assert.False(GameWorld.Title.debugMenu.gameObject.activeSelf);
			Assert.Equal(0, PlayerData.player.level);

			// A development scene's starter, loaded over the booted system objects: its popup root, then login, master data and the player.
			UnityEngine.SceneManagement.SceneManager.LoadScene("GeneralDebug", UnityEngine.SceneManagement.LoadSceneMode.Additive);
			EngineHost.RunFrames(1);
			Assert.Equal("GeneralDebug", GeneralRoot.popup.currentPopup.popupName);
			Assert.True(GameWorld.Run(() => PlayerData.player.level == 25, 30f));
			Assert.NotEqual("", NetworkManager.accessToken);
			Assert.NotEmpty(TourDB.f_GetStageDataArrayAll());
			Assert.Empty(GameWorld.Errors);
		}
	}
}
