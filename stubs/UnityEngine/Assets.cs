// Part of the plain stand-in for the Unity engine: TextAsset, ScriptableObject, AssetBundle (content that is not here answers blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			World.Call(so, Lifecycle(type, "Awake"));
			World.Call(so, Lifecycle(type, "OnEnable"));
			return so;
		}
		/// <summary>
		/// Always null in this stub, unlike Unity, which creates an instance of the
		/// ScriptableObject type with that name.
		/// </summary>
		public static ScriptableObject CreateInstance(string className) { return null; }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		static System.Reflection.MethodInfo Lifecycle(Type type, string name)
		{
			for (var t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				var m = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }

	// Holds the bytes it was made from and answers each asset asked for with a blank placeholder named after it, with the content
	// that the host gives it (EngineHost.assetContent).
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
		internal AssetBundle() { }
		public byte[] bytes { get; private set; }
		public Object mainAsset { get { return m_Destroyed ? null : LoadAsset(string.IsNullOrEmpty(name) ? "MainAsset" : name, typeof(GameObject)); } }
		public bool isStreamedSceneAssetBundle { get { return false; } }
		/// <summary>
		/// The bytes are never read or checked, so any non-null array gives a bundle, where Unity
		/// returns null for data that is not a valid bundle.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0) { return binary == null ? null : new AssetBundle { bytes = binary }; }
		public static AssetBundle LoadFromFile(string path, uint crc = 0, ulong offset = 0) { return File.Exists(path) ? new AssetBundle { bytes = File.ReadAllBytes(path), name = Path.GetFileName(path) } : null; }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
		public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) }; }
		/// <summary>
		/// Always true here, unlike Unity, which is true only for assets that are in the bundle.
		/// </summary>
		public bool Contains(string name) { return true; }
		public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }
		public Object Load(string name) { return LoadAsset(name, typeof(GameObject)); }
		public Object Load(string name, Type type) { return LoadAsset(name, type); }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			if (m_Destroyed) return null;
			string key = name + "|" + type.FullName;
			if (m_Assets.TryGetValue(key, out var a) && a != null) return a;
			string shortName = Path.GetFileNameWithoutExtension(name ?? "");
			World.assetMode++;
			try
			{
				if (type == typeof(GameObject) || type == typeof(Object)) a = new GameObject(shortName) { m_SceneContent = true };
				else if (typeof(Component).IsAssignableFrom(type))
				{
					var go = new GameObject(shortName) { m_SceneContent = true };
					a = typeof(Transform).IsAssignableFrom(type) ? (Object)go.transform : type.IsAbstract ? null : World.AddComponent(go, type, false);
					foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) World.Fill(c, 0);
				}
				else if (type == typeof(TextAsset)) a = new TextAsset { name = shortName };
				else if (!type.IsAbstract && type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) { a = (Object)Activator.CreateInstance(type, true); a.name = shortName; }
				if (a != null) EngineHost.LoadAssetContent(a);
			}
			finally { World.assetMode--; }
			m_Assets[key] = a;
			return a;
		}
		public Object[] LoadAllAssets() { return new List<Object>(m_Assets.Values).ToArray(); }
		public T[] LoadAllAssets<T>() where T : Object { var l = new List<T>(); foreach (var a in m_Assets.Values) if (a is T t) l.Add(t); return l.ToArray(); }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var a in m_Assets.Values) if (a != null) a.m_Destroyed = true;
			m_Assets.Clear();
			m_Destroyed = true;
		}
	}
}
