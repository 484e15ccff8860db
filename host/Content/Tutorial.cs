// The content of the tutorial's scenes (see Scenes.cs): its scenario files and the Lua components that its player drives.
using System.IO;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The scenario files (Assets/Tutorial/<name>.txt, text assets as the inspector holds them), in ScenarioId order.
	static readonly string[] ScenarioFiles = {
		"_tutorialIntro_001", "_tutorialGetTamaneko_001", "_tutorialEndGacha_001", "_tutorialSelectChara_001", "_tutorialGetNyawabari_001",
		"_tutorialResult_001", "_tutorialClearStage_001", "_tutorialMission_001", "_tutorialNyawabariUp_001", "xxx",
		"_tutorialClearMission_001", "_tutorialNekocan_001", "_tutorialDailyMission_001", "_tutorialChallengeBoss_001", "_tutrialUnlockArea_001",
		"_tutorialJamaBoss_001", "_tutorialUserLevelCap_001", "_tutorialTamanekoLevelCap_001", "_tutorialNyanotori1st_001", "_tutrialNothingNextArea_001" };

	static void Content(GeneralTutorial _tutorial)
	{
		_tutorial.scenarioFile = ScenarioFiles.Select(_name => new TextAsset(File.ReadAllText(Path.Combine(Boot.AssetsFolder, "Tutorial", _name + ".txt"))) { name = _name }).ToArray();
		// The functions the scenarios call: the language, the backdrop with its focus spot and arrow, the message window.
		Child(_tutorial, "General", typeof(LuaCompoTutoGeneral));
		Child(_tutorial, "Backdrop", typeof(LuaCompoTutoBackdrop));
		LuaCompoTutoWindow _window = Child(_tutorial, "Window", typeof(LuaCompoTutoWindow)).GetComponent<LuaCompoTutoWindow>();
		// The page number sits in its frame, which shows only for more than one page.
		_window.pageNo.transform.SetParent(Child(_window, "Page").transform, false);
	}
}
