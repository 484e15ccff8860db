// Part of the plain stand-in for the Unity engine: the object world, lifecycle calls, destroy and instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static int assetMode;
		internal static int suspendWake;
		internal static bool inStep, inEndOfFrame;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
		class InvokeEntry { public MonoBehaviour owner; public string name; public double time; public float repeat; }
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < s_Objects.Count; i++) if (!s_Objects[i].m_Destroyed) yield return s_Objects[i];
		}
		internal static List<Transform> Roots()
		{
			var l = new List<Transform>();
			foreach (var go in LiveObjects()) if ((object)go.transform.m_Parent == null) l.Add(go.transform);
			return l;
		}
		internal static List<Object> FindAll(Type type)
		{
			var res = new List<Object>();
			foreach (var go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { res.Add(go); continue; }
				foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
			}
			return res;
		}
		internal static int FrameForWait() { return inStep ? Time.frameCount : Time.frameCount - 1; }

		internal static void Clear()
		{
			foreach (var go in s_Objects) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
			s_Objects.Clear(); s_Behaviours.Clear(); s_PendingDestroy.Clear(); s_DelayedDestroy.Clear(); s_Invokes.Clear();
			Coroutines.s_Active.Clear();
			UI.Graphic.s_Dirty.Clear();
			suspendWake = 0; assetMode = 0; inStep = false; inEndOfFrame = false;
		}
		internal static void Compact()
		{
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		// ---- methods called by name ----
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Lifecycle(Type type, string name, int args = 0)
		{
			var key = (type, name, args);
			if (s_Methods.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var mi in t.GetMethods(Declared))
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
				if (m != null) break;
			}
			s_Methods[key] = m;
			return m;
		}
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			MethodInfo zero = null, one = null;
			for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (var mi in t.GetMethods(Declared))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					var ps = mi.GetParameters();
					if (ps.Length == 0 && zero == null) zero = mi;
					else if (ps.Length == 1 && one == null && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = mi;
				}
			return arg != null ? (one ?? zero) : (zero ?? one);
		}
		internal static object Call(object target, MethodInfo m, params object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static bool CallByName(MonoBehaviour mb, string name, object arg)
		{
			var m = FindMethod(mb.GetType(), name, arg);
			if (m == null) return false;
			object a = arg;
			if (a == null && m.GetParameters().Length == 1) { var pt = m.GetParameters()[0].ParameterType; a = pt.IsValueType ? Activator.CreateInstance(pt) : null; }
			Call(mb, m, a);
			return true;
		}
		static void CallLifecycle(MonoBehaviour mb, string name) { Call(mb, Lifecycle(mb.GetType(), name)); }

		// ---- components and activation ----
		internal static Component CreateComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour mb && !go.m_IsAsset) s_Behaviours.Add(mb);
			return c;
		}
		internal static Component AddComponent(GameObject go, Type type, bool wake)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add '" + type.Name + "' to " + go.name);
				return null;
			}
			if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.Strict(type) != null) return null;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (rt != null && go.Strict(rt) == null && !rt.IsAbstract) AddComponent(go, rt, wake);
			var c = CreateComponent(go, type);
			if (wake && !go.m_IsAsset && suspendWake == 0 && go.activeInHierarchy) WakeComponent(c);
			return c;
		}
		static void WakeComponent(Component c)
		{
			var go = c.m_GameObject;
			if (c.m_Destroyed || !go.activeInHierarchy) return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c is MonoBehaviour mb) CallLifecycle(mb, "Awake");
			}
			if (c is Behaviour b && b.m_Enabled && !b.m_EnabledCalled && !c.m_Destroyed && go.activeInHierarchy) CallEnable(b);
		}
		internal static void CallEnable(Behaviour b)
		{
			b.m_EnabledCalled = true;
			if (b is MonoBehaviour mb) CallLifecycle(mb, "OnEnable");
			else if (b is AudioSource a && a.playOnAwake) a.Play();
		}
		internal static void CallDisable(Behaviour b)
		{
			if (!b.m_EnabledCalled) return;
			b.m_EnabledCalled = false;
			if (b is MonoBehaviour mb) CallLifecycle(mb, "OnDisable");
		}
		// Awake and OnEnable through a hierarchy that has just become active, parents first.
		internal static void Activate(GameObject go)
		{
			if (suspendWake > 0 || go.m_IsAsset || go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.m_Components.ToArray()) WakeComponent(c);
			foreach (var ch in go.transform.m_Children.ToArray())
				if (ch.m_GameObject.m_ActiveSelf) Activate(ch.m_GameObject);
		}
		// OnDisable through a hierarchy about to become inactive; its coroutines stop.
		internal static void Deactivating(GameObject go)
		{
			var owners = new HashSet<MonoBehaviour>();
			DisableTree(go, owners);
			if (owners.Count > 0) Coroutines.StopAll(owners.Contains);
		}
		static void DisableTree(GameObject go, HashSet<MonoBehaviour> owners)
		{
			if (!go.m_ActiveSelf) return;
			foreach (var c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb) owners.Add(mb);
				if (c is Behaviour b && !c.m_Destroyed) CallDisable(b);
			}
			foreach (var ch in go.transform.m_Children.ToArray()) DisableTree(ch.m_GameObject, owners);
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) { s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t)); return; }
			if (obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			s_PendingDestroy.Add(obj);
		}
		internal static void ProcessDestroys()
		{
			for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
				if (s_DelayedDestroy[i].Value <= Time.s_Time + 1e-6) { ScheduleDestroy(s_DelayedDestroy[i].Key, 0f); s_DelayedDestroy.RemoveAt(i); }
			for (int guard = 0; s_PendingDestroy.Count > 0 && guard < 100; guard++)
			{
				var l = s_PendingDestroy.ToArray(); s_PendingDestroy.Clear();
				foreach (var o in l) if (!o.m_Destroyed) DestroyNow(o, true);
			}
		}
		internal static void DestroyNow(Object obj, bool callbacks)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (callbacks && !go.m_IsAsset)
				{
					if (go.activeInHierarchy) Deactivating(go);
					CallDestroyTree(go);
				}
				if (obj.m_Destroyed) return;
				var p = go.transform.m_Parent;
				if ((object)p != null) p.m_Children.Remove(go.transform);
				MarkDestroyed(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
				if (callbacks)
				{
					if (c is Behaviour b) CallDisable(b);
					if (c is MonoBehaviour mb) { Coroutines.Stop(mb, x => true); CancelInvoke(mb, null); if (mb.m_Awoken) CallLifecycle(mb, "OnDestroy"); }
				}
				c.m_GameObject?.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}
		static void CallDestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) { CancelInvoke(mb, null); CallLifecycle(mb, "OnDestroy"); }
			foreach (var ch in go.transform.m_Children.ToArray()) CallDestroyTree(ch.m_GameObject);
		}
		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (var c in go.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) Coroutines.Stop(mb, x => true); }
			foreach (var ch in go.transform.m_Children) MarkDestroyed(ch.m_GameObject);
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { owner = mb, name = name, time = Time.s_Time + Math.Max(0f, time), repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, mb) && (name == null || e.name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return s_Invokes.Exists(e => ReferenceEquals(e.owner, mb) && (name == null || e.name == name)); }
		internal static void RunInvokes()
		{
			foreach (var e in s_Invokes.ToArray())
			{
				if (e.owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (e.time > Time.s_Time + 1e-6 || !e.owner.gameObject.activeInHierarchy) continue;
				if (e.repeat > 0f) e.time += e.repeat; else s_Invokes.Remove(e);
				if (!CallByName(e.owner, e.name, null)) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}

		// ---- frame phases ----
		internal static void RunStarts()
		{
			for (int round = 0; round < 16; round++)
			{
				var todo = s_Behaviours.FindAll(b => !b.m_Started && b.m_Awoken && !b.m_Destroyed && b.m_Enabled && b.gameObject.activeInHierarchy);
				if (todo.Count == 0) return;
				foreach (var b in todo)
				{
					if (b.m_Started || b.m_Destroyed || !b.m_Enabled || !b.gameObject.activeInHierarchy) continue;
					b.m_Started = true;
					var r = Call(b, Lifecycle(b.GetType(), "Start"));
					if (r is IEnumerator it && !b.m_Destroyed && b.gameObject.activeInHierarchy) Coroutines.Start(b, it, "Start");
				}
			}
		}
		internal static void RunUpdates(string name)
		{
			foreach (var b in s_Behaviours.ToArray())
			{
				if (!b.m_Started || b.m_Destroyed || !b.m_Enabled) continue;
				var m = Lifecycle(b.GetType(), name);
				if (m != null && b.gameObject.activeInHierarchy) Call(b, m);
			}
		}
		internal static void SendToAll(string name, object arg)
		{
			foreach (var b in s_Behaviours.ToArray())
			{
				if (b.m_Destroyed || !b.gameObject.activeInHierarchy) continue;
				var m = Lifecycle(b.GetType(), name, arg == null ? 0 : 1);
				if (m != null) Call(b, m, arg);
			}
		}

		// ---- instantiate ----
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			suspendWake++;
			try
			{
				root = CloneTree(src, map);
				foreach (var kv in map)
					if (kv.Key is Component sc && !(sc is Transform)) CopySerialized(sc, kv.Value, map);
				root.name = src.name + "(Clone)";
				var st = src.transform; var rt = root.transform;
				if (parent != null)
				{
					rt.SetParent(parent, false);
					if (worldStays && !pos.HasValue) { rt.rotation = st.rotation; rt.position = st.position; }
				}
				else if (!src.m_IsAsset && (object)st.m_Parent != null)
				{
					rt.m_LocalRotation = st.rotation; rt.m_LocalScale = st.lossyScale; rt.localPosition = st.position;
				}
				if (pos.HasValue) { rt.rotation = rot ?? Quaternion.identity; rt.position = pos.Value; }
			}
			finally { suspendWake--; }
			Activate(root);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go.m_ActiveSelf = src.m_ActiveSelf; go.tag = src.tag; go.layer = src.layer; go.m_SceneContent = src.m_SceneContent;
			map[src] = go;
			RectTransform s = src.rectTransform, d = go.rectTransform;
			map[s] = d;
			d.m_LocalPosition = s.m_LocalPosition; d.m_LocalRotation = s.m_LocalRotation; d.m_LocalScale = s.m_LocalScale;
			d.m_AnchorMin = s.m_AnchorMin; d.m_AnchorMax = s.m_AnchorMax; d.m_AnchoredPosition = s.m_AnchoredPosition; d.m_SizeDelta = s.m_SizeDelta; d.m_Pivot = s.m_Pivot;
			foreach (var c in src.m_Components)
				if (!(c is Transform) && !c.m_Destroyed) map[c] = CreateComponent(go, c.GetType());
			foreach (var ch in src.transform.m_Children)
			{
				if (ch.m_Destroyed) continue;
				var cc = CloneTree(ch.m_GameObject, map);
				cc.transform.m_Parent = d; d.m_Children.Add(cc.transform);
			}
			return go;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}
		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t != typeof(string) && !t.IsArray && !(t.Namespace ?? "").StartsWith("System");
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static readonly object Keep = new object();

		internal static void CopySerialized(object src, object dst, Dictionary<object, Object> map, int depth = 0)
		{
			for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				// The engine's own components keep their settings in plain fields; all but the runtime state ([NonSerialized]) are copied.
				bool engine = t.Assembly == typeof(World).Assembly && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
				foreach (var f in t.GetFields(Declared))
				{
					if (!IsSerialized(f) && !(engine && !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized)) continue;
					var v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
					if (!ReferenceEquals(v, Keep)) f.SetValue(dst, v);
				}
			}
		}
		// A clone's event keeps the listeners whose target is inside the cloned object, remapped to the clone's own, as the engine
		// remaps serialized references inside a clone; the others are not copied (runtime listeners are not serialized).
		static Events.UnityEventBase CopyEvent(Events.UnityEventBase e, Dictionary<object, Object> map)
		{
			var n = (Events.UnityEventBase)Activator.CreateInstance(e.GetType(), true);
			foreach (var d in e.Calls())
				if (d.Target != null && map.TryGetValue(d.Target, out var t)) n.Add(Delegate.CreateDelegate(d.GetType(), t, d.Method));
			return n;
		}
		static object CopyValue(object v, Type ft, Dictionary<object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Events.UnityEventBase ev) return CopyEvent(ev, map);
			if (v is Delegate) return Keep;
			if (depth > 10) return Keep;
			if (v is Array arr)
			{
				var et = t.GetElementType();
				var na = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) { var e = CopyValue(arr.GetValue(i), et, map, depth + 1); na.SetValue(ReferenceEquals(e, Keep) ? arr.GetValue(i) : e, i); }
				return na;
			}
			if (IsList(t))
			{
				var et = t.GetGenericArguments()[0];
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var e = CopyValue(x, et, map, depth + 1); nl.Add(ReferenceEquals(e, Keep) ? x : e); }
				return nl;
			}
			if (IsPlainSerializable(t))
			{
				object n;
				try { n = Activator.CreateInstance(t, true); } catch { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
				CopySerialized(v, n, map, depth + 1);
				return n;
			}
			return Keep;
		}

		// ---- blank placeholders for scene content that is not here ----
		// Each null serialized reference gets a blank object (a child of its owner, itself scene content), filled in turn down
		// to placeholderDepth; a reference to a type that is being filled further up gets that component (a back-reference,
		// as a widget's reference to its panel), so no cycle is made.
		internal static int placeholderDepth = 8;
		static readonly List<Component> s_Filling = new List<Component>();
		internal static void Fill(Component c, int depth)
		{
			s_Filling.Add(c);
			try { FillFields(c, c.transform, depth); }
			finally { s_Filling.RemoveAt(s_Filling.Count - 1); }
		}
		// The usual concrete type of an abstract engine type that a field names.
		static Type Concrete(Type t)
		{
			if (t == typeof(UI.Graphic) || t == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
			if (t == typeof(UI.Selectable)) return typeof(UI.Button);
			return t;
		}
		internal static bool CanAnswer(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !typeof(Transform).IsAssignableFrom(t)
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}
		internal static GameObject BlankChild(Transform parent, string name)
		{
			var go = new GameObject(name, parent.m_GameObject.m_IsAsset) { m_SceneContent = true };
			go.transform.SetParent(parent, false);
			return go;
		}
		// A component that scene content lacks: added blank and filled, given the host's content for it, then woken as the scene would have woken it.
		internal static Component AnswerMissing(GameObject go, Type type)
		{
			if (!CanAnswer(type) || go.m_Destroyed) return null;
			var before = new HashSet<Component>(go.m_Components);
			Component c;
			suspendWake++;
			try
			{
				c = AddComponent(go, type, false);
				foreach (var x in go.m_Components.ToArray()) if (!before.Contains(x) && !(x is Transform)) Fill(x, 0);
				EngineHost.LoadComponentContent(c);
			}
			finally { suspendWake--; }
			Activate(go);
			return c;
		}
		// A reference to a script that the top object holds (a scene root's own component) gets that component.
		static GameObject Top(Transform t) { while ((object)t.m_Parent != null) t = t.m_Parent; return t.m_GameObject; }
		// A project object that a loaded scene lacks, asked for with FindObjectOfType (a scene's singletons): made blank under
		// the last root that scene loading made, while it is active. Another scene's root ("Scene..." types) is not made.
		internal static Object AnswerFind(Type type)
		{
			// Unity's FindObjectOfType gives null when no such object exists. Here a blank object
			// can be made instead, so a later search finds it where Unity would find none.
			var root = SceneManagement.SceneManager.s_LastRoot;
			if (root == null || !root.activeInHierarchy || !CanAnswer(type) || type.Assembly == typeof(World).Assembly || type.Name.StartsWith("Scene")) return null;
			return AnswerMissing(BlankChild(root.transform, type.Name), type);
		}
		static void FillFields(object target, Transform owner, int depth)
		{
			for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					if (!IsSerialized(f)) continue;
					if (t.Assembly == typeof(World).Assembly && !f.IsDefined(typeof(PlaceholderAttribute), false)) continue;
					var v = f.GetValue(target);
					string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
					if (v == null)
					{
						var nv = Required(target, f.FieldType) ?? MakePlaceholder(f.FieldType, name, owner, depth);
						if (nv != null) f.SetValue(target, nv);
					}
					else if (v is IList l && !(v is Object) && (f.FieldType.IsArray || IsList(f.FieldType)))
					{
						var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
						if (typeof(Object).IsAssignableFrom(et) || IsPlainSerializable(et))
							for (int i = 0; i < l.Count; i++)
							{
								if (l[i] == null) { var e = MakePlaceholder(et, name + i, owner, depth); if (e != null) l[i] = e; }
								else if (!(l[i] is Object) && depth < placeholderDepth) FillFields(l[i], owner, depth + 1);
							}
					}
					else if (!(v is Object) && IsPlainSerializable(v.GetType()) && depth < placeholderDepth) FillFields(v, owner, depth + 1);
				}
		}
		// A reference to a component that the script requires on its object (RequireComponent), but its transform, is that object's own.
		static Component Required(object target, Type ft)
		{
			if (target is Component c)
				foreach (RequireComponent rc in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
					foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (rt != null && ft.IsAssignableFrom(rt) && !typeof(Transform).IsAssignableFrom(rt)) return c.m_GameObject.Strict(rt);
			return null;
		}
		static object MakePlaceholder(Type ft, string name, Transform owner, int depth)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray)
			{
				// An array of objects gets one blank element (the inspector's first slot, which code reads as [0]).
				var et = ft.GetElementType();
				var e = typeof(Object).IsAssignableFrom(et) && depth < placeholderDepth ? MakePlaceholder(et, name + "0", owner, depth) : null;
				var arr = Array.CreateInstance(et, e != null ? 1 : 0);
				if (e != null) arr.SetValue(e, 0);
				return arr;
			}
			if (IsList(ft)) return Activator.CreateInstance(ft);
			ft = Concrete(ft);
			if (ft.IsAbstract || ft.IsInterface) return null;
			// Unity keeps an unassigned object reference null. Here a blank child object is made
			// instead, so code reading the field gets an object and not null.
			if (ft == typeof(GameObject))
			{
				if (depth >= placeholderDepth) return null;
				return BlankChild(owner, name);
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				var up = s_Filling.FindLast(ft.IsInstanceOfType) ?? (typeof(MonoBehaviour).IsAssignableFrom(ft) ? Top(owner).Strict(ft) : null);
				if (up != null) return up;
				if (depth >= placeholderDepth) return null;
				var go = BlankChild(owner, name);
				if (typeof(Transform).IsAssignableFrom(ft)) return go.transform;
				var c = AddComponent(go, ft, false);
				foreach (var x in go.m_Components.ToArray()) if (!(x is Transform)) Fill(x, depth + 1);
				return c;
			}
			// A blank ScriptableObject or asset is made where Unity would keep the reference null.
			// A type without a parameterless constructor still stays null.
			if (typeof(Object).IsAssignableFrom(ft))
			{
				if (typeof(ScriptableObject).IsAssignableFrom(ft)) { var so = ScriptableObject.CreateInstance(ft); if (so != null) { so.name = name; if (depth < placeholderDepth) FillFields(so, owner, depth + 1); } return so; }
				if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
				var a = (Object)Activator.CreateInstance(ft, true); a.name = name; return a;
			}
			if (IsPlainSerializable(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var o = Activator.CreateInstance(ft, true);
				if (depth < placeholderDepth) FillFields(o, owner, depth + 1);
				return o;
			}
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class PlaceholderAttribute : Attribute { }
}
