// Part of the plain stand-in for the Unity engine: AndroidJavaObject/Class/Proxy, routing calls by Java class name to the C# plug-in stand-ins of that full name.
using System;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
		static bool s_TriedPlugins;
		internal readonly string m_ClassName;
		internal readonly Type m_Type;
		internal readonly object m_Instance;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			// A class name with no matching C# type only logs a warning here and leaves a shell
			// whose calls return default values, where Unity throws an AndroidJavaException for a
			// Java class it cannot find.
			m_Type = Resolve(className);
			if (m_Type == null) return;
			try { m_Instance = Activator.CreateInstance(m_Type, Any | BindingFlags.Instance, null, Convert(args ?? new object[0], m_Type.GetConstructors(Any | BindingFlags.Instance)), null); }
			catch (Exception e) { Debug.LogWarning("AndroidJavaObject: cannot create " + className + ": " + (e.InnerException ?? e).Message); }
		}
		internal AndroidJavaObject(string className, Type type, object instance) { m_ClassName = className; m_Type = type; m_Instance = instance; }
		internal AndroidJavaObject(string className, bool statics) { m_ClassName = className; m_Type = Resolve(className); }

		internal static Type Resolve(string className)
		{
			string n = (className ?? "").Replace('/', '.').Replace('$', '+');
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				{
					var t = a.GetType(n, false);
					if (t != null) return t;
				}
				if (s_TriedPlugins) break;
				s_TriedPlugins = true;
				try { Assembly.Load("Plugins"); } catch (Exception) { }
			}
			Debug.LogWarning("AndroidJavaClass: java class not found: " + className);
			return null;
		}

		static object[] Convert(object[] args, MethodBase[] candidates)
		{
			foreach (var m in candidates)
			{
				var r = Match(m, args);
				if (r != null) return r;
			}
			return args;
		}
		static object[] Match(MethodBase m, object[] args)
		{
			var ps = m.GetParameters();
			if (ps.Length != args.Length) return null;
			var r = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				var pt = ps[i].ParameterType; object a = args[i];
				if (a == null) { if (pt.IsValueType) return null; r[i] = null; continue; }
				if (pt.IsInstanceOfType(a)) { r[i] = a; continue; }
				if (a is AndroidJavaObject j && (j.m_Instance == null || pt.IsInstanceOfType(j.m_Instance))) { r[i] = j.m_Instance; continue; }
				if (a is Delegate d && typeof(Delegate).IsAssignableFrom(pt)) { try { r[i] = Delegate.CreateDelegate(pt, d.Target, d.Method); continue; } catch (Exception) { return null; } }
				if (a is IConvertible && (pt.IsPrimitive || pt == typeof(string) || pt == typeof(decimal))) { try { r[i] = System.Convert.ChangeType(a, pt); continue; } catch (Exception) { return null; } }
				return null;
			}
			return r;
		}

		object Invoke(bool isStatic, string name, object[] args, out bool found)
		{
			found = false;
			if (m_Type == null || (!isStatic && m_Instance == null)) return null;
			var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			foreach (var m in m_Type.GetMethods(flags))
			{
				if (m.Name != name) continue;
				var r = Match(m, args ?? new object[0]);
				if (r == null) continue;
				found = true;
				try { return m.Invoke(isStatic ? null : m_Instance, r); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			}
			// A method with no matching name and arguments only logs here and gives null or
			// default(T), while Unity throws an AndroidJavaException.
			Debug.LogWarning("AndroidJavaObject: no method " + name + " on " + m_ClassName);
			return null;
		}
		object Field(bool isStatic, string name, out bool found)
		{
			found = false;
			if (m_Type == null || (!isStatic && m_Instance == null)) return null;
			var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			var target = isStatic ? null : m_Instance;
			var f = m_Type.GetField(name, flags);
			if (f != null) { found = true; return f.GetValue(target); }
			var p = m_Type.GetProperty(name, flags);
			if (p != null) { found = true; return p.GetValue(target); }
			Debug.LogWarning("AndroidJavaObject: no field " + name + " on " + m_ClassName);
			return null;
		}
		void SetField(bool isStatic, string name, object value)
		{
			if (m_Type == null || (!isStatic && m_Instance == null)) return;
			var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			var target = isStatic ? null : m_Instance;
			if (value is AndroidJavaObject j) value = j.m_Instance;
			var f = m_Type.GetField(name, flags);
			if (f != null) { f.SetValue(target, value); return; }
			var p = m_Type.GetProperty(name, flags);
			if (p != null) { p.SetValue(target, value); return; }
			Debug.LogWarning("AndroidJavaObject: no field " + name + " on " + m_ClassName);
		}
		static T Result<T>(object r, bool found)
		{
			if (!found || r == null) return default(T);
			if (r is T t) return t;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(r.GetType().FullName, r.GetType(), r);
			if (r is AndroidJavaObject j && j.m_Instance is T ti) return ti;
			try { return (T)System.Convert.ChangeType(r, typeof(T)); } catch (Exception) { return default(T); }
		}

		public void Call(string methodName, params object[] args) { Invoke(false, methodName, args, out _); }
		public T Call<T>(string methodName, params object[] args) { var r = Invoke(false, methodName, args, out bool f); return Result<T>(r, f); }
		public void CallStatic(string methodName, params object[] args) { Invoke(true, methodName, args, out _); }
		public T CallStatic<T>(string methodName, params object[] args) { var r = Invoke(true, methodName, args, out bool f); return Result<T>(r, f); }
		public T Get<T>(string fieldName) { var r = Field(false, fieldName, out bool f); return Result<T>(r, f); }
		public void Set<T>(string fieldName, T val) { SetField(false, fieldName, val); }
		public T GetStatic<T>(string fieldName) { var r = Field(true, fieldName, out bool f); return Result<T>(r, f); }
		public void SetStatic<T>(string fieldName, T val) { SetField(true, fieldName, val); }
		/// <summary>
		/// No JNI pointer exists here, so both raw getters give IntPtr.Zero, unlike Unity, which
		/// returns the object's or class's JNI reference.
		/// </summary>
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		/// <summary>
		/// Releases nothing in this stub, where Unity frees the underlying Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	// The Java side calls the proxy's methods of the interface by name.
	public class AndroidJavaProxy
	{
		public readonly string javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.Name == methodName && m.GetParameters().Length == (args ?? new object[0]).Length)
				{
					var r = m.Invoke(this, args);
					return r == null ? null : r as AndroidJavaObject ?? new AndroidJavaObject(r.GetType().FullName, r.GetType(), r);
				}
			Debug.LogWarning("AndroidJavaProxy: no method " + methodName + " on " + javaInterface);
			return null;
		}
		public virtual bool equals(AndroidJavaObject obj) { return obj != null && ReferenceEquals(obj.m_Instance, this); }
		public virtual int hashCode() { return GetHashCode(); }
		public virtual string toString() { return javaInterface; }
	}
}
