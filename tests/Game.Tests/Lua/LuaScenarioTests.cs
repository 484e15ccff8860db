using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests.Lua
{
	// JOBS 28: a Lua scenario through GeneralTutorial, LuaPlayer and LuaCompoMesWindow.
	public class LuaScenarioTests
	{
		GeneralTutorial tutorial;
		LuaCompoMesWindow window;
		int finished;
		GeneralTutorial.FinishedRecv last;

		void Boot(GeneralTutorial.ScenarioId id, string script)
		{
			EngineHost.Reset(Path.Combine(Path.GetTempPath(), "game-tests-lua"));
			EngineHost.logToConsole = false;
			EngineHost.BuildScene(() =>
			{
				EngineHost.CreateObject("System", typeof(NetworkManager), typeof(ProtocolPlayer), typeof(PlayerData));
				EngineHost.CreateObject("General", typeof(GeneralRoot));
				tutorial = EngineHost.CreateObject("GeneralTutorial", typeof(GeneralTutorial)).GetComponent<GeneralTutorial>();
				window = EngineHost.CreateObject("GeneralTutorial/luaPlayer/MesWindow", typeof(LuaCompoMesWindow)).GetComponent<LuaCompoMesWindow>();
			});
			Object.FindObjectOfType<NetworkManager>().useMockServer = true;
			GeneralRoot.foreground.nowWaiting.gameObject.AddComponent<global::Extra.UI.ScaleTween>(); // scene content the loading display plays
			EngineHost.RunFrames(2);
			tutorial.scenarioFile = new TextAsset[20];
			tutorial.scenarioFile[(int)id] = new TextAsset(script) { name = "test" };
			tutorial.RunScenario(id, r => { finished++; last = r; });
		}

		[Fact]
		public void ScenarioWaitsOnUbTouchUntilCbTouchThenFlagsItselfPlayed()
		{
			var id = GeneralTutorial.ScenarioId.Mission;
			Boot(id, "ua_open_window()\nua_write_message('hello')\nub_touch()\nua_close_window()\n");
			Assert.False(tutorial.IsPlayedScenario(id));
			EngineHost.RunFrames(10);
			Assert.True(tutorial.isRunning && window.isBlocking);
			Assert.Equal(1, window.uv_message_count);
			Assert.Equal(0, finished);

			window.cb_touch();
			Assert.True(EngineHost.RunUntil(() => finished == 1, 2f));
			Assert.False(tutorial.isRunning);
			Assert.True(last.isSuccess && !last.isSkip);
			Assert.True(tutorial.IsPlayedScenario(id));
		}

		[Fact]
		public void AbortEndsABlockedScenarioAndResetsItsComponents()
		{
			Boot(GeneralTutorial.ScenarioId.Intro, "ub_touch()\nerror('resumed after abort')\n");
			EngineHost.RunFrames(5);
			Assert.True(window.isBlocking);

			tutorial.AbortScenario();
			Assert.Equal(1, finished);
			Assert.False(tutorial.isRunning || window.isBlocking);
			window.cb_touch();
			EngineHost.RunFrames(5);
			Assert.Equal(1, finished);
		}
	}
}
