// Part of the plain stand-in for the Unity engine: yield instructions and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		double m_Until;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; m_Until = Time.s_Unscaled + time; }
		public override bool keepWaiting { get { return Time.s_Unscaled < m_Until - 1e-6; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> m_Done;
		public bool isDone { get { return m_Done == null || m_Done(); } }
		/// <summary>
		/// Progress here is only ever 0 or 1, following isDone; Unity reports values in between
		/// while an operation loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int kind;            // 0 next frame, 1 scaled time, 2 end of frame, 3 another coroutine, 4 poll
		internal int frame;
		internal double until;
		internal Func<bool> poll;
		internal Coroutine child;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_Active = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			s_Active.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (true)
			{
				if (c.done) return;
				if (c.owner.m_Destroyed) { Kill(c); return; }
				object cur;
				try
				{
					if (!c.routine.MoveNext()) { Finish(c); return; }
					cur = c.routine.Current;
				}
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				c.child = null; c.poll = null;
				c.frame = World.FrameForWait();
				// Yielding WaitForFixedUpdate here waits like null, so the routine resumes after
				// the next frame's Update; Unity resumes it after the next physics step
				// (FixedUpdate).
				if (cur == null || cur is WaitForFixedUpdate) { c.kind = 0; return; }
				if (cur is WaitForSeconds ws) { c.kind = 1; c.until = Time.s_Time + ws.m_Seconds; return; }
				if (cur is WaitForEndOfFrame) { c.kind = 2; c.frame = World.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; return; }
				Coroutine other = cur as Coroutine;
				if (other == null && cur is IEnumerator nested && !(cur is CustomYieldInstruction))
				{
					other = new Coroutine { owner = c.owner, routine = nested, methodName = null };
					c.child = other;
					s_Active.Add(other);
					c.kind = 3;
					Advance(other);
					if (other.done) continue;
					other.waiters.Add(c);
					return;
				}
				if (other != null)
				{
					if (other.done) continue;
					c.kind = 3; other.waiters.Add(c); return;
				}
				c.kind = 4;
				if (cur is CustomYieldInstruction cy) c.poll = () => !cy.keepWaiting;
				else if (cur is AsyncOperation ao) c.poll = () => ao.isDone;
				else if (cur is WWW www) c.poll = () => www.isDone;
				else c.kind = 0;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			if (c.done) return;
			c.done = true;
			var w = c.waiters.ToArray(); c.waiters.Clear();
			foreach (var p in w) if (!p.done && p.kind == 3) Advance(p);
		}

		static void Kill(Coroutine c)
		{
			c.done = true;
			if (c.child != null && !c.child.done) Kill(c.child);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in s_Active.ToArray()) if (!c.done && ReferenceEquals(c.owner, owner) && match(c)) Kill(c);
		}

		internal static void StopAll(Predicate<MonoBehaviour> owners)
		{
			foreach (var c in s_Active.ToArray()) if (!c.done && owners(c.owner)) Kill(c);
		}

		// The coroutines due in the normal phase of the frame (after Update) or at the end of the frame.
		internal static void Run(bool endOfFrame)
		{
			var snap = s_Active.ToArray();
			int frame = Time.frameCount;
			foreach (var c in snap)
			{
				if (c.done) continue;
				bool due;
				if (endOfFrame) due = c.kind == 2 && frame >= c.frame;
				else switch (c.kind)
					{
						case 0: due = frame > c.frame; break;
						case 1: due = frame > c.frame && Time.s_Time >= c.until - 1e-6; break;
						case 4: due = frame > c.frame && SafePoll(c); break;
						default: due = false; break;
					}
				if (due) Advance(c);
			}
			s_Active.RemoveAll(c => c.done);
		}

		static bool SafePoll(Coroutine c)
		{
			try { return c.poll(); } catch (Exception e) { Debug.LogException(e); Kill(c); return false; }
		}
	}
}
