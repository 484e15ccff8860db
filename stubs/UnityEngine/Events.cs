// Part of the plain stand-in for the Unity engine: UnityEvent and UnityAction (runtime listeners only; no persistent calls exist).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal readonly List<Delegate> m_Calls = new List<Delegate>();
		/// <summary>
		/// Always 0 in this stub, which keeps only listeners added at runtime; Unity counts the
		/// persistent listeners set up in the Inspector.
		/// </summary>
		public int GetPersistentEventCount() { return 0; }
		public Object GetPersistentTarget(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
		public string GetPersistentMethodName(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
		/// <summary>
		/// Ignores both arguments here, unlike Unity, which sets the call state of the persistent
		/// listener at that index.
		/// </summary>
		public void SetPersistentListenerState(int index, UnityEventCallState state) { }
		public void RemoveAllListeners() { m_Calls.Clear(); }
		internal void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
		internal void Remove(Delegate d) { m_Calls.RemoveAll(x => Equals(x, d)); }
		internal Delegate[] Calls() { return m_Calls.ToArray(); }
		public override string ToString() { return base.ToString() + " " + GetType().FullName; }
	}
	public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (UnityAction d in Calls()) d(); }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Calls()) d(arg0); }
	}
	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> d in Calls()) d(arg0, arg1); }
	}
	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> d in Calls()) d(arg0, arg1, arg2); }
	}
	[Serializable]
	public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (UnityAction<T0, T1, T2, T3> d in Calls()) d(arg0, arg1, arg2, arg3); }
	}
}
