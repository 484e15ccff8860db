// Part of the plain stand-in for the Unity engine: the frame loop and the only non-engine API, for the host program and tests.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float frameStep = 1f / 30f;
		public static bool quitRequested;
		public static bool logToConsole = true;
		public static event Action<LogType, string> logged;
		// The content of a scene file (inspector values, event wiring, prefabs), given by the host: called with the loaded scene's
		// root, made and filled but not yet awake. An exception in it is logged and the load goes on.
		public static event Action<Scene, GameObject> sceneContent;
		internal static void LoadContent(Scene scene, GameObject root)
		{
			try { sceneContent?.Invoke(scene, root); }
			catch (Exception e) { Debug.LogException(e); }
		}
		// The content of a bundle's asset (a prefab's components), given by the host: called with each asset that a bundle makes,
		// before it is handed out. An exception in it is logged and the load goes on.
		public static event Action<Object> assetContent;
		internal static void LoadAssetContent(Object asset)
		{
			try { assetContent?.Invoke(asset); }
			catch (Exception e) { Debug.LogException(e); }
		}
		// The content of a component that scene content lacks, made when the code first asks for it (GetComponent,
		// GetComponentInChildren, FindObjectOfType), given by the host: called with it, filled but not yet awake.
		public static event Action<Component> componentContent;
		internal static void LoadComponentContent(Component component)
		{
			try { componentContent?.Invoke(component); }
			catch (Exception e) { Debug.LogException(e); }
		}
		public static int placeholderDepth { get { return World.placeholderDepth; } set { World.placeholderDepth = value; } }

		internal static readonly object s_LogLock = new object();
		internal static void Log(LogType type, string message)
		{
			lock (s_LogLock)
			{
				if (logToConsole)
					Console.Out.WriteLine(type == LogType.Log ? message : type == LogType.Warning ? "Warning: " + message : type.ToString() + ": " + message);
				logged?.Invoke(type, message);
			}
		}

		// A new world: what is alive gets OnDisable and OnDestroy first, as at the engine's quit.
		public static void Reset(string runFolder)
		{
			foreach (var r in World.Roots()) World.DestroyNow(r.gameObject, true);
			World.Clear();
			SceneManager.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			quitRequested = false;
			runFolder = Path.GetFullPath(runFolder);
			Application.persistentDataPath = Path.Combine(runFolder, "persistent");
			Application.temporaryCachePath = Path.Combine(runFolder, "cache");
			Application.dataPath = Path.Combine(runFolder, "Assets");
			Application.streamingAssetsPath = null;
			Directory.CreateDirectory(Application.persistentDataPath);
			Directory.CreateDirectory(Application.temporaryCachePath);
			Directory.CreateDirectory(Application.dataPath);
		}

		public static void SetActiveSceneName(string name) { SceneManager.SetActiveName(name); }

		// One frame in the engine's order: Invoke timers and the coroutines due (null, WaitForSeconds, WWW...) run after Update, as in the engine.
		public static void Step()
		{
			World.inStep = true;
			try
			{
				World.Compact();
				SceneManager.ProcessPendingLoads();
				World.RunStarts();
				Time.RunFixed();
				World.RunUpdates("Update");
				World.RunInvokes();
				Coroutines.Run(false);
				World.RunUpdates("LateUpdate");
				UI.Graphic.RebuildDirty();
				World.inEndOfFrame = true;
				Coroutines.Run(true);
				World.inEndOfFrame = false;
				World.ProcessDestroys();
				Input.EndFrame();
			}
			finally { World.inStep = false; World.inEndOfFrame = false; }
			WWW.PaceFrame(frameStep);
			Time.Advance(frameStep);
		}
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void RunSeconds(float s) { double end = Time.s_Unscaled + s - 1e-6; while (Time.s_Unscaled < end) Step(); }
		// Steps until done() holds or maxSeconds of play pass (unscaled, so a paused game still ends).
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			double end = Time.s_Unscaled + maxSeconds;
			while (true)
			{
				if (done()) return true;
				if (Time.s_Unscaled >= end) return false;
				Step();
			}
		}

		// Makes the object at path ("System" or "System/Database"), adds the components, gives null
		// serialized fields blank placeholders and wakes them as a loaded scene would.
		public static GameObject CreateObject(string path, params Type[] components) { return Make(path, false, components); }
		internal static GameObject Make(string path, bool newLeaf, params Type[] components)
		{
			GameObject go = null, firstNew = null;
			World.suspendWake++;
			try
			{
				Transform parent = null;
				var parts = path.Trim('/').Split('/');
				for (int i = 0; i < parts.Length; i++)
				{
					string part = parts[i];
					Transform found = null;
					if (newLeaf && i == parts.Length - 1) { }
					else if (parent == null) { foreach (var r in World.Roots()) if (r.name == part) { found = r; break; } }
					else found = parent.Find(part, false);
					if (found == null)
					{
						var n = new GameObject(part);
						n.m_SceneContent = true;
						n.transform.SetParent(parent, false);
						found = n.transform;
						if (firstNew == null) firstNew = n;
					}
					parent = found; go = found.gameObject;
				}
				var before = new HashSet<Component>(go.m_Components);
				foreach (var t in components) World.AddComponent(go, t, false);
				foreach (var c in go.m_Components.ToArray()) if (!before.Contains(c)) World.Fill(c, 0);
			}
			finally { World.suspendWake--; }
			World.Activate(firstNew ?? go);
			return go;
		}

		// Runs build (CreateObject calls) as one scene: nothing wakes until all of it exists, then Awake/OnEnable run parents first.
		public static void BuildScene(Action build)
		{
			World.suspendWake++;
			try { build(); }
			finally { World.suspendWake--; }
			foreach (var r in World.Roots()) World.Activate(r.gameObject);
		}

		public static void Pause(bool paused) { World.SendToAll("OnApplicationPause", paused); }
		public static void Focus(bool focused) { World.SendToAll("OnApplicationFocus", focused); }
		public static void Quit() { World.SendToAll("OnApplicationQuit", null); quitRequested = true; }

		// Input as a device would give it; the Down/Up edges last one frame.
		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetMouseButton(int button, bool held) { Input.SetKey(KeyCode.Mouse0 + button, held); }
		public static Vector3 mousePosition { get { return Input.s_MousePosition; } set { Input.s_MousePosition = value; } }
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }
	}
}
