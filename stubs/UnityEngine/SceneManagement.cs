// Part of the plain stand-in for the Unity engine: scenes, made from the project's own scene components (no scene files exist).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name { get { return m_Name ?? ""; } }
		public bool isLoaded { get { return m_Name != null && SceneManager.s_Loaded.Contains(m_Name); } }
		public bool IsValid() { return !string.IsNullOrEmpty(m_Name); }
		/// <summary>
		/// Scenes are equal here when their names match, unlike Unity, which compares scene
		/// handles, so two loads of one scene compare equal.
		/// </summary>
		public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
		public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return name.GetHashCode(); }
	}

	public static class SceneManager
	{
		static string s_Active = "";
		internal static readonly List<string> s_Loaded = new List<string>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();
		static Dictionary<string, Type> s_Types;
		static int s_AssemblyCount;

		internal static void Clear() { s_Active = ""; s_Loaded.Clear(); s_Pending.Clear(); s_LastRoot = null; }
		// The root that the last scene load made (FindObjectOfType answers what the scene lacks under it).
		internal static GameObject s_LastRoot;
		internal static void SetActiveName(string name) { s_Active = name ?? ""; if (!s_Loaded.Contains(s_Active)) s_Loaded.Add(s_Active); }

		public static Scene GetActiveScene() { return new Scene(s_Active); }

		// Loading completes at the start of the next frame, as in the engine.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }

		internal static void ProcessPendingLoads()
		{
			if (s_Pending.Count == 0) return;
			var loads = s_Pending.ToArray(); s_Pending.Clear();
			foreach (var l in loads) LoadNow(l.Key, l.Value);
		}

		static Type FindSceneType(string name)
		{
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			if (s_Types == null || asms.Length != s_AssemblyCount)
			{
				s_Types = new Dictionary<string, Type>(); s_AssemblyCount = asms.Length;
				foreach (var a in asms)
				{
					Type[] ts;
					try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
					foreach (var t in ts)
						if (t != null && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t) && (!s_Types.ContainsKey(t.Name) || t.Namespace == null))
							s_Types[t.Name] = t;
				}
			}
			return s_Types.TryGetValue(name, out var r) ? r : null;
		}

		static void LoadNow(string name, LoadSceneMode mode)
		{
			string rootName = "Scene" + name;
			var type = FindSceneType(rootName);
			if (type == null) { type = FindSceneType(name); rootName = name; }
			if (type == null)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (var r in World.Roots()) if (!r.gameObject.m_DontDestroy) World.DestroyNow(r.gameObject, true);
				s_Loaded.Clear();
				s_Active = name;
				Time.LevelLoaded();
			}
			if (!s_Loaded.Contains(name)) s_Loaded.Add(name);
			// What the scene file holds (EngineHost.sceneContent) is set before the scene wakes, as its serialized values are.
			World.suspendWake++;
			try { s_LastRoot = EngineHost.Make(rootName, true, type); EngineHost.LoadContent(new Scene(name), s_LastRoot); }
			finally { World.suspendWake--; }
			World.Activate(s_LastRoot);
			sceneLoaded?.Invoke(new Scene(name), mode);
		}

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
	}
}
