// Part of the plain stand-in for the Unity engine: Mathf, Random, AnimationCurve.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Min(params float[] v) { if (v.Length == 0) return 0; float m = v[0]; foreach (var x in v) if (x < m) m = x; return m; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Min(params int[] v) { if (v.Length == 0) return 0; int m = v[0]; foreach (var x in v) if (x < m) m = x; return m; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Max(params float[] v) { if (v.Length == 0) return 0; float m = v[0]; foreach (var x in v) if (x > m) m = x; return m; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int Max(params int[] v) { if (v.Length == 0) return 0; int m = v[0]; foreach (var x in v) if (x > m) m = x; return m; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Exp(float p) { return (float)Math.Exp(p); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Log10(float f) { return (float)Math.Log10(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
		public static float LerpAngle(float a, float b, float t) { float d = Repeat(b - a, 360f); if (d > 180f) d -= 360f; return a + d * Clamp01(t); }
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
		public static float MoveTowards(float c, float t, float d) { return Math.Abs(t - c) <= d ? t : c + Sign(t - c) * d; }
		public static float DeltaAngle(float c, float t) { float d = Repeat(t - c, 360f); if (d > 180f) d -= 360f; return d; }
		public static float MoveTowardsAngle(float c, float t, float d) { float da = DeltaAngle(c, t); if (-d < da && da < d) return t; return MoveTowards(c, c + da, d); }
		public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Math.Abs(t - length); }
		public static bool Approximately(float a, float b) { return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f); }
		public static bool IsPowerOfTwo(int v) { return v > 0 && (v & (v - 1)) == 0; }
		public static int NextPowerOfTwo(int v) { int p = 1; while (p < v) p <<= 1; return p; }
		public static int ClosestPowerOfTwo(int v) { int n = NextPowerOfTwo(v), p = n >> 1; return (v - p < n - v) ? p : n; }
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed = Infinity) { return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime); }
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime, x = omega * deltaTime, exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target, orig = target, maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (orig - current > 0f == output > orig) { output = orig; currentVelocity = (output - orig) / deltaTime; }
			return output;
		}
		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed = Infinity) { target = current + DeltaAngle(current, target); return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime); }
	}

	public static class Random
	{
		static System.Random s_Rng = new System.Random();
		static int s_Seed;
		/// <summary>
		/// Numbers come from a System.Random seeded here, so a given seed gives a different
		/// sequence from the one Unity produces for it.
		/// </summary>
		public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }
		public static int seed { get { return s_Seed; } set { InitState(value); } }
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (max > min) return min + (int)(s_Rng.NextDouble() * ((long)max - min));
			return max + 1 + (int)(s_Rng.NextDouble() * ((long)min - max));
		}
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;
		[SerializeField] WrapMode m_PreInfinity, m_PostInfinity;
		public WrapMode preWrapMode { get { return m_PreInfinity; } set { m_PreInfinity = value; } }
		public WrapMode postWrapMode { get { return m_PostInfinity; } set { m_PostInfinity = value; } }
		public AnimationCurve() { m_Keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { m_Keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0]; Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
		public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } set { m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0]; Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); } }
		public int length { get { return m_Keys.Length; } }
		public Keyframe this[int i] { get { return m_Keys[i]; } }
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe k)
		{
			foreach (var e in m_Keys) if (e.time == k.time) return -1;
			var l = new System.Collections.Generic.List<Keyframe>(m_Keys) { k }; l.Sort((a, b) => a.time.CompareTo(b.time)); m_Keys = l.ToArray();
			return Array.IndexOf(m_Keys, k);
		}
		public void RemoveKey(int i) { var l = new System.Collections.Generic.List<Keyframe>(m_Keys); l.RemoveAt(i); m_Keys = l.ToArray(); }
		public int MoveKey(int i, Keyframe k) { RemoveKey(i); return AddKey(k); }
		public float Evaluate(float t)
		{
			int n = m_Keys.Length;
			if (n == 0) return 0f;
			if (n == 1) return m_Keys[0].value;
			float t0 = m_Keys[0].time, t1 = m_Keys[n - 1].time, len = t1 - t0;
			if (t < t0) t = Wrapped(preWrapMode, t, t0, len);
			else if (t > t1) t = Wrapped(postWrapMode, t, t0, len);
			if (t <= t0) return m_Keys[0].value;
			if (t >= t1) return m_Keys[n - 1].value;
			int i = 0; while (i < n - 2 && t > m_Keys[i + 1].time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time; if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
		}
		static float Wrapped(WrapMode m, float t, float t0, float len)
		{
			if (len <= 0f) return t;
			if (m == WrapMode.Loop) return t0 + Mathf.Repeat(t - t0, len);
			if (m == WrapMode.PingPong) return t0 + Mathf.PingPong(t - t0, len);
			return t;
		}
		public static AnimationCurve Linear(float ts, float vs, float te, float ve) { float tg = te != ts ? (ve - vs) / (te - ts) : 0; return new AnimationCurve(new Keyframe(ts, vs, 0, tg), new Keyframe(te, ve, tg, 0)); }
		public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) { return new AnimationCurve(new Keyframe(ts, vs, 0, 0), new Keyframe(te, ve, 0, 0)); }
		public static AnimationCurve Constant(float ts, float te, float v) { return new AnimationCurve(new Keyframe(ts, v, 0, 0), new Keyframe(te, v, 0, 0)); }
	}
}
