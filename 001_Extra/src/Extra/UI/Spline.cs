/*
 * Moves a point along a polyline or Catmull-Rom curve over time and hands each position to
 * OnSample for subclasses to apply. Update advances a play time by frame delta times a signed
 * rate, wraps or stops it at the ends per PlayStyle, then Sample eases the normalized time and
 * evaluates the path. Play and Reverse set the style before PlayInternal, which does nothing under
 * Stop. The nested CatmullRom and Linear classes are static evaluators usable on their own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Extra.UI
{
public class Spline : MonoBehaviour
{
	#region Enum
	public enum Type
	{
		Linear,
		CatmullRom,
	}

	public enum PathType
	{
		/// <summary>
		/// Opener runs from the first point to the last; Closed adds a segment from the last point
		/// back to the first.
		/// </summary>
		Opener,
		Closed,
	}
	
	public enum PlayStyle
	{
		Stop,
		Once,
		Loop,
		PingPong,
	}
	#endregion

	public Type					splineType = Type.CatmullRom;
	public PathType				pathType;
	public PlayStyle			playStyle = PlayStyle.Once;
	public bool					playOnEnable;
	public float				duration = 1.0f;
	public float				delay;
	public Easing.Type			durationEasing = Easing.Type.Linear;
	public EasingCustom			easingCustom;
	public bool					ignoreTimeScale;
	public UnityEvent			onFinished = new UnityEvent();
	/// <summary>
	/// Open Catmull-Rom reads path[0] to path[2] unconditionally, so it needs at least three
	/// points.
	/// </summary>
	public List<Vector3>		path = new List<Vector3> {Vector3.zero, Vector3.zero, Vector3.zero};

	public bool isPlaying => isActiveAndEnabled && playStyle != PlayStyle.Stop;
	public bool isPause => m_isPause;
	public float playTime => m_playTime;
	public float normalizedTime => m_playTime / duration;
	public float timeScale {
		get => m_timeScale;
		set => m_timeScale = value;
	}
	bool		m_isPause;
	float		m_playTime;
	/// <summary>
	/// Signed playback rate: +1 forward or -1 backward as PlayInternal sets it; Toggle and PingPong
	/// flip its sign.
	/// </summary>
	float		m_timeScale;
	/// <summary>
	/// m_startFlag records whether the first frame after the delay has run; m_startTime is when the
	/// delay ends.
	/// </summary>
	bool		m_startFlag;
	float		m_startTime;

	void OnEnable()
	{
		if (playOnEnable) { PlayInternal(1.0f); }
	}

	void Start()
	{
		if (!playOnEnable) { PlayInternal(1.0f); }
	}

	void Update()
	{
		if (playStyle != PlayStyle.Stop && !isPause)
		{
			var deltaTime = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			var unscaledTime = ignoreTimeScale ? Time.unscaledTime : Time.time;

			// Still inside the delay: keep re-applying the current pose without advancing time.
			if (unscaledTime < m_startTime) {
				Sample(m_playTime / duration);
				return;
			}
			else if (!m_startFlag) {
				m_startFlag = true;
				// The first frame after the delay counts only time since the delay ended: a delay
				// ending at 2.00 with the frame at 2.03 advances 0.03, whatever the frame length.
				deltaTime = unscaledTime - m_startTime;
			}
			m_playTime += deltaTime * m_timeScale;
			if (m_timeScale > 0.0f) {
				if (m_playTime >= duration) {
					switch (playStyle) {
					case PlayStyle.Once:
						m_playTime = duration;
						playStyle = PlayStyle.Stop;
						break;
					case PlayStyle.Loop:
						// Example with duration 1: play time 1.2 wraps to 0.2.
						m_playTime = 0 + m_playTime % duration;
						break;
					case PlayStyle.PingPong:
						// Reflects the overshoot and reverses: 1.2 becomes 0.8, now running
						// backward.
						m_playTime = duration - m_playTime % duration;
						m_timeScale = -m_timeScale;
						break;
					}
				}
			}
			else if (m_playTime <= 0.0f) {
				// Running backward past 0: -m_playTime % duration binds as (-m_playTime) %
				// duration, so with duration 1 a play time of -0.2 loops to 0.8 or ping-pongs to
				// 0.2 going forward.
				switch (playStyle) {
				case PlayStyle.Once:
					m_playTime = 0.0f;
					playStyle = PlayStyle.Stop;
					break;
				case PlayStyle.Loop:
					m_playTime = duration - -m_playTime % duration;
					break;
				case PlayStyle.PingPong:
					m_playTime = 0 + -m_playTime % duration;
					m_timeScale = -m_timeScale;
					break;
				}
			}
			Sample(m_playTime / duration);
			// Fires only on the frame a Once play reaches an end; after Stop() Update skips
			// everything and raises nothing.
			if (playStyle == PlayStyle.Stop) {
				onFinished.Invoke();
			}
		}
	}
	
	public void Play(PlayStyle _playStyle)
	{
		playStyle = _playStyle;
		PlayInternal(1.0f);
	}

	public void Play() { Play(PlayStyle.Once); }
	public void PlayOnce() { Play(PlayStyle.Once); }
	public void PlayLoop() { Play(PlayStyle.Loop); }
	public void PlayPingPong() { Play(PlayStyle.PingPong); }

	public void Reverse(PlayStyle _playStyle)
	{
		playStyle = _playStyle;
		PlayInternal(-1.0f);
	}

	public void Reverse() { Reverse(PlayStyle.Once); }
	public void ReverseOnce() { Reverse(PlayStyle.Once); }
	public void ReverseLoop() { Reverse(PlayStyle.Loop); }
	public void ReversePingPong() { Reverse(PlayStyle.PingPong); }
	
	public void Pause(bool _flag)
	{
		if (playStyle != PlayStyle.Stop) {
			m_isPause = _flag;
		}
	}
	public void PauseOn() { Pause(true); }
	public void PauseOff() { Pause(false); }
	
	public void Stop()
	{
		playStyle = PlayStyle.Stop;
	}

	public void Toggle()
	{
		if (playStyle != PlayStyle.Stop) {
			m_timeScale = -m_timeScale;
		}
	}
	
	public void Warp(float _time)
	{
		// Clamps into 0 to duration and samples at once without changing play state, so a running
		// spline continues from there.
		m_playTime = Mathf.Clamp(_time, 0.0f, duration);
		Sample(m_playTime / duration);
	}
	
	public void WarpNormalizedTime(float _time)
	{
		m_playTime = Mathf.Clamp01(_time) * duration;
		Sample(m_playTime / duration);
	}

	#region Protected Methods
	/// <summary>
	/// Resets timing and calls Update immediately so the start pose is applied this frame; the
	/// delay is added to the start time on the same clock Update reads.
	/// </summary>
	void PlayInternal(float _timeScale)
	{
		if (playStyle != PlayStyle.Stop) {
			m_playTime = _timeScale >= 0.0f ? 0.0f : duration;
			m_timeScale = _timeScale;
			m_startFlag = false;
			m_startTime = delay + (ignoreTimeScale ? Time.unscaledTime : Time.time);
			m_isPause = false;
			Update();
		}
	}

	/// <summary>
	/// Eases the normalized time first, then evaluates the path; Custom without an asset uses the
	/// time unchanged.
	/// </summary>
	public void Sample(float _normalized)
	{
		if (durationEasing == Easing.Type.Custom) {
			_normalized = easingCustom != null ? easingCustom.curve.Evaluate(_normalized) : _normalized;
		}
		else {
			_normalized = Easing.EasingFromType(_normalized, durationEasing);
		}
		var value = Vector3.zero;
		switch (pathType)
		{
		case PathType.Opener:
			switch (splineType)
			{
			case Type.Linear:
				value = Linear.OpenerPath(_normalized, path);
				break;
			case Type.CatmullRom:
				value = CatmullRom.OpenerPath(_normalized, path);
				break;
			}
			break;
		case PathType.Closed:
			switch (splineType)
			{
			case Type.Linear:
				value = Linear.ClosedPath(_normalized, path);
				break;
			case Type.CatmullRom:
				value = CatmullRom.ClosedPath(_normalized, path);
				break;
			}
			break;
		}
		OnSample(value);
	}

	protected virtual void OnSample(Vector3 _value) {}
	#endregion

	#region PathType
	/// <summary>
	/// Open paths treat Count-1 gaps as segments: end segments use the quadratic Calc0 and CalcN
	/// since no neighbour lies beyond the ends, inner ones the cubic CalcI. Example with 4 points:
	/// t=0.5 scales to 1.5, giving CalcI(0.5, p0, p1, p2, p3).
	/// </summary>
	public class CatmullRom
	{
		#region Public Methods
		public static Vector3 OpenerPath(float t, List<Vector3> path)
		{
			var len = path.Count - 1;
			t *= len;
			int i = (int)t;

			if (i == 0) { return Calc0(t, path[0], path[1], path[2]); }
			if (i < len - 1) { return CalcI(t - i, path[i - 1], path[i], path[i + 1], path[i + 2]); }
			// Covers the last segment and t=1 itself: with 4 points, t=1 gives CalcN(1, p1, p2,
			// p3), which is p3.
			return CalcN(t - (len - 1), path[len - 2], path[len - 1], path[len]);
		}

		public static Vector3 OpenerPath(float t, Vector3[] path)
		{
			var len = path.Length - 1;
			t *= len;
			int i = (int)t;

			if (i == 0) { return Calc0(t, path[0], path[1], path[2]); }
			if (i < len - 1) { return CalcI(t - i, path[i - 1], path[i], path[i + 1], path[i + 2]); }
			return CalcN(t - (len - 1), path[len - 2], path[len - 1], path[len]);
		}

		/// <summary>
		/// Every point starts a segment and indices wrap, so t=1 gives i=len and CalcI(0, ...)
		/// returns path[0], closing the loop.
		/// </summary>
		public static Vector3 ClosedPath(float t, List<Vector3> path)
		{
			var len = path.Count;
			t *= len;
			int i = (int)t;
			return CalcI(t - i, path[(i - 1 + len) % len], path[i % len], path[(i + 1) % len], path[(i + 2) % len]);
		}

		public static Vector3 ClosedPath(float t, Vector3[] path)
		{
			var len = path.Length;
			t *= len;
			int i = (int)t;
			return CalcI(t - i, path[(i - 1 + len) % len], path[i % len], path[(i + 1) % len], path[(i + 2) % len]);
		}
		#endregion
		
		#region Private Methods
		static Vector3 Calc0(float t, Vector3 p0, Vector3 p1, Vector3 p2)
		{
			var t2 = t * t;
			var b0 =  1 * t2 + -3 * t + 2;
			var b1 = -2 * t2 +  4 * t;
			var b2 =  1 * t2 + -1 * t;
			return 0.5f * (b0 * p0 + b1 * p1 + b2 * p2);
		}

		/// <summary>
		/// Catmull-Rom basis times 0.5: t=0 gives p1 and t=1 gives p2, with p0 and p3 shaping the
		/// tangents.
		/// </summary>
		static Vector3 CalcI(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			var t2 = t * t;
			var t3 = t * t2;
			var b0 = -1 * t3 + 2 * t2 + -1 * t;
			var b1 =  3 * t3 + -5 * t2 + 2;
			var b2 = -3 * t3 + 4 * t2 + 1 * t;
			var b3 =  1 * t3 + -1 * t2;
			return 0.5f * (b0 * p0 + b1 * p1 + b2 * p2 + b3 * p3);
		}

		static Vector3 CalcN(float t, Vector3 p0, Vector3 p1, Vector3 p2)
		{
			var t2 = t * t;
			var b0 =  1 * t2 + -1 * t;
			var b1 = -2 * t2 + 2;
			var b2 =  1 * t2 + 1 * t;
			return 0.5f * (b0 * p0 + b1 * p1 + b2 * p2);
		}
		#endregion
	}

	/// <summary>
	/// Moves at constant speed by arc length: cumulative distances pick the segment, then a lerp
	/// runs within it. Example: points (0,0), (1,0), (1,3) give lengths 0, 1, 4; t=0.5 maps to 2,
	/// in the second segment at ratio 1/3, giving (1,1).
	/// </summary>
	public class Linear
	{
		public static Vector3 OpenerPath(float t, List<Vector3> path)
		{
			var length = new float[path.Count];
			length[0] = 0.0f;
			int i = 1;
			for (; i < path.Count; i++) {
				length[i] = length[i - 1] + Vector3.Distance(path[i - 1], path[i]);
			}
			t *= length[i - 1];
			i = 1;
			// Stopping at Count-2 keeps i on the last segment even when t exceeds the total
			// length, and LerpUnclamped then extrapolates.
			for (; i < path.Count - 1; i++) {
				if (t <= length[i]) { break; }
			}
			var ratio = (t - length[i - 1]) / (length[i] - length[i - 1]);
			return Vector3.LerpUnclamped(path[i - 1], path[i], ratio);
		}

		public static Vector3 OpenerPath(float t, Vector3[] path)
		{
			var length = new float[path.Length];
			length[0] = 0.0f;
			int i = 1;
			for (; i < path.Length; i++) {
				length[i] = length[i - 1] + Vector3.Distance(path[i - 1], path[i]);
			}
			t *= length[i - 1];
			i = 1;
			for (; i < path.Length - 1; i++) {
				if (t <= length[i]) { break; }
			}
			var ratio = (t - length[i - 1]) / (length[i] - length[i - 1]);
			return Vector3.LerpUnclamped(path[i - 1], path[i], ratio);
		}

		public static Vector3 ClosedPath(float t, List<Vector3> path)
		{
			var length = new float[path.Count + 1];
			length[0] = 0.0f;
			int i = 1;
			for (; i < path.Count; i++) {
				length[i] = length[i - 1] + Vector3.Distance(path[i - 1], path[i]);
			}
			length[i] = length[i - 1] + Vector3.Distance(path[i - 1], path[0]);
			// Keeps only the fraction of t, so 1.25 acts as 0.25 and 1 as 0; the extra length
			// entry holds the closing segment, whose end i % Count maps to path[0].
			t = (t - Mathf.Floor(t)) * length[i];
			i = 1;
			for (; i < path.Count; i++) {
				if (t <= length[i]) { break; }
			}
			var ratio = (t - length[i - 1]) / (length[i] - length[i - 1]);
			return Vector3.LerpUnclamped(path[i - 1], path[i % path.Count], ratio);
		}

		public static Vector3 ClosedPath(float t, Vector3[] path)
		{
			var length = new float[path.Length + 1];
			length[0] = 0.0f;
			int i = 1;
			for (; i < path.Length; i++) {
				length[i] = length[i - 1] + Vector3.Distance(path[i - 1], path[i]);
			}
			length[i] = length[i - 1] + Vector3.Distance(path[i - 1], path[0]);
			t = (t - Mathf.Floor(t)) * length[i];
			i = 1;
			for (; i < path.Length; i++) {
				if (t <= length[i]) { break; }
			}
			var ratio = (t - length[i - 1]) / (length[i] - length[i - 1]);
			return Vector3.LerpUnclamped(path[i - 1], path[i % path.Length], ratio);
		}
	}
	#endregion
}
}
