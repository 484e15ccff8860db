// Part of the plain stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_IsAsset;
		// Scene content (made by scene loading, EngineHost.CreateObject, placeholders, bundles, or cloned from these): what it
		// lacks is answered with blank placeholders by GetComponent, GetComponentInChildren and Transform.Find.
		internal bool m_SceneContent;
		string m_Tag = "Untagged";
		RectTransform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, World.assetMode > 0) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			base.SetName(name);
			m_IsAsset = asset;
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset) World.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		internal RectTransform rectTransform { get { return m_Transform; } }
		public int layer { get; set; }
		/// <summary>
		/// Accepts any string here, and null becomes "Untagged"; Unity throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Always gives the active scene here, whereas Unity gives the scene this object belongs
		/// to.
		/// </summary>
		public SceneManagement.Scene scene { get { return SceneManagement.SceneManager.GetActiveScene(); } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			if (!value && was) World.Deactivating(this);
			m_ActiveSelf = value;
			if (value && activeInHierarchy) World.Activate(this);
		}

		public Component AddComponent(Type componentType) { return World.AddComponent(this, componentType, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component Strict(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
		/// <summary>
		/// Unity returns null for a missing component; for scene content this stub answers with a
		/// placeholder instead.
		/// </summary>
		public Component GetComponent(Type type) { return Strict(type) ?? (m_SceneContent ? World.AnswerMissing(this, type) : null); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { foreach (var c in m_Components) if (c.GetType().Name == type && !c.m_Destroyed) return c; return null; }
		public bool TryGetComponent<T>(out T component) { component = (T)(object)Strict(typeof(T)); return component != null; }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); Collect(type, l, false, false, false); return l.ToArray(); }
		public T[] GetComponents<T>() { var l = new List<Component>(); Collect(typeof(T), l, false, false, false); return Cast<T>(l); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			var l = new List<Component>(); Collect(type, l, true, includeInactive, true);
			if (l.Count == 0 && m_SceneContent && World.CanAnswer(type)) return World.AnswerMissing(World.BlankChild(m_Transform, type.Name), type);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { var l = new List<Component>(); Collect(type, l, true, includeInactive, false); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<Component>(); Collect(typeof(T), l, true, includeInactive, false); return Cast<T>(l); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				var c = t.m_GameObject.Strict(type); if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var l = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.activeInHierarchy) t.m_GameObject.Collect(type, l, false, true, false);
			return l.ToArray();
		}
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Cast<T>(new List<Component>(GetComponentsInParent(typeof(T), includeInactive))); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		internal void Collect(Type type, List<Component> into, bool recurse, bool includeInactive, bool firstOnly)
		{
			if (recurse && !includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
			if (!recurse) return;
			foreach (var ch in m_Transform.m_Children.ToArray())
			{
				if (!includeInactive && !ch.m_GameObject.m_ActiveSelf) continue;
				ch.m_GameObject.Collect(type, into, true, includeInactive, firstOnly);
				if (firstOnly && into.Count > 0) return;
			}
		}
		static T[] Cast<T>(List<Component> l) { var a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) any |= World.CallByName(mb, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (var mb in GetComponentsInChildren<MonoBehaviour>(false))
				if (!mb.m_Destroyed) any |= World.CallByName(mb, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// Each level is sent DontRequireReceiver and the options argument is ignored, so no
			// error is ever logged; Unity logs one under RequireReceiver when nothing along the
			// chain receives the message.
			for (Transform t = m_Transform; t != null; t = t.m_Parent) t.m_GameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		// Finds only active objects, as the engine does; "/A/B" starts at a root object.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (var go in World.LiveObjects()) if (go.GetName() == name && go.activeInHierarchy) return go;
				return null;
			}
			bool rooted = name[0] == '/';
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash), rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (var go in World.LiveObjects())
			{
				if (go.GetName() != first || (rooted && go.m_Transform.m_Parent != null)) continue;
				var t = rest == null ? go.m_Transform : go.m_Transform.Find(rest, false);
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined simply finds nothing here, while Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { foreach (var go in World.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go; return null; }
		public static GameObject[] FindGameObjectsWithTag(string tag) { var l = new List<GameObject>(); foreach (var go in World.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) l.Add(go); return l.ToArray(); }
	}
}
