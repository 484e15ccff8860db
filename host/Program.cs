// dotnet run --project host: boots the game on the engine's stand-in and the mock server, prints each scene change and the log, and
// ends once the title waits for a player's tap.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] _args)
	{
		string _run = Path.Combine(Path.GetTempPath(), "game-host-run");
		if (Directory.Exists(_run))
			Directory.Delete(_run, true);
		Console.WriteLine("run folder: " + _run);

		// The log, one line per message.
		EngineHost.logToConsole = false;
		EngineHost.logged += (_type, _message) =>
		{
			string[] _lines = _message.Split('\n');
			string _line = _lines[0];
			if (_line.Length > 160) _line = _line.Substring(0, 160) + "...";
			// An exception also shows where it was thrown.
			if (_type == LogType.Exception && _lines.Length > 1) _line += " " + _lines[1].Trim();
			Console.WriteLine((_type == LogType.Log ? "  " : "  " + _type + ": ") + _line);
		};

		Boot.Settings(_run);
		Boot.Scene();

		string _scene = null;
		bool _title = EngineHost.RunUntil(() =>
		{
			SceneSequence _seq = Boot.Sequence;
			if (_seq != null && _seq.nowScene != _scene)
			{
				_scene = _seq.nowScene;
				Console.WriteLine("== scene: " + _scene);
			}
			return Boot.SceneStarted("Title") || EngineHost.quitRequested;
		}, 120f);
		// The title's own steps after its start (version check, terms, movie) run until it waits for a tap.
		EngineHost.RunSeconds(10f);
		if (!_title)
		{
			Console.WriteLine("== the start stopped before the title");
			return 1;
		}
		// What the title shows after its version check: the terms, an app update, maintenance, or its start button.
		SceneTitle _titleScene = UnityEngine.Object.FindObjectOfType<SceneTitle>();
		Console.WriteLine("== the title waits for a tap (" + Time.time.ToString("0.0") + " s of game time): app version " + UserData.localAppVersion
			+ ", server terms " + NetworkManager.serverAgreementVersion + ", maintenance " + NetworkManager.isMaintenance
			+ "; terms dialog " + (_titleScene.dialogAgreement.dialog.window.isOpened ? "open" : "closed")
			+ ", update dialog " + (_titleScene.dialogAppUpdate.window.isOpened ? "open" : "closed")
			+ ", start button " + (_titleScene.objectButtons.activeSelf ? "shown" : "hidden"));
		return 0;
	}
}
