using UnityEngine;
using UnityEngine.Events;

namespace Extra.UI
{
/// <summary>
/// Base of the one-value tweens (AlphaTween, ColorTween, PositionTween...). Time is stepped each
/// frame as in Spline, and each step hands the eased factor to the subclass's OnUpdate.
/// Play and Reverse only arm the tween: the first sample comes with the next Update, so a listener
/// added to onFinished right after Play is still called.
/// </summary>
public abstract class Tweener : MonoBehaviour
{
	#region Enum
	public enum PlayStyle
	{
		Stop,
		Once,
		// Runs back and forth until stopped or given another style: UIShootingBackground.Vibration
		// starts it once and the bars keep pulsing until Close plays them Once.
		YoYo,
	}
	#endregion

	public float				duration = 1.0f;
	public float				delay;
	public Easing.Type			easingType = Easing.Type.Linear;
	public PlayStyle			playStyle = PlayStyle.Once;
	public UnityEvent			onFinished = new UnityEvent();

	float		m_playTime;
	float		m_timeScale = 1.0f;
	bool		m_startFlag;
	float		m_startTime;
	bool		m_finished;

	void Start()
	{
		// A tween left playing in the inspector starts by itself, counting its delay from here.
		if (!m_startFlag) { m_startTime = delay + Time.time; }
	}

	void Update()
	{
		if (playStyle == PlayStyle.Stop) { return; }

		var deltaTime = Time.deltaTime;
		var time = Time.time;

		// While the delay runs the current end is held: from, or to when reversed.
		if (time < m_startTime) {
			Sample(normalizedTime, false);
			return;
		}
		else if (!m_startFlag) {
			m_startFlag = true;
			// The first frame after the delay advances only by the time since the start moment.
			deltaTime = time - m_startTime;
		}
		m_playTime += deltaTime * m_timeScale;
		if (m_timeScale > 0.0f) {
			if (m_playTime >= duration) {
				switch (playStyle) {
				case PlayStyle.Once:
					m_playTime = duration;
					playStyle = PlayStyle.Stop;
					break;
				case PlayStyle.YoYo:
					// Reflects the overshoot and turns back: duration 2 and playTime 2.3 become 1.7.
					m_playTime = duration - m_playTime % duration;
					m_timeScale = -m_timeScale;
					break;
				}
			}
		}
		else if (m_playTime <= 0.0f) {
			switch (playStyle) {
			case PlayStyle.Once:
				m_playTime = 0.0f;
				playStyle = PlayStyle.Stop;
				break;
			case PlayStyle.YoYo:
				m_playTime = -m_playTime % duration;
				m_timeScale = -m_timeScale;
				break;
			}
		}
		m_finished = playStyle == PlayStyle.Stop;
		Sample(normalizedTime, m_finished);
	}

	void LateUpdate()
	{
		// onFinished fires on the frame Once reaches its end, after every tween has stepped, so a
		// listener that stops a sibling tween (PopupWindow's Opened) does not cut its last sample.
		if (m_finished) {
			m_finished = false;
			onFinished.Invoke();
		}
	}

	/// <summary>
	/// A zero duration counts as already at the end it is heading for.
	/// </summary>
	float normalizedTime => duration > 0.0f ? m_playTime / duration : (m_timeScale > 0.0f ? 1.0f : 0.0f);

	/// <summary>
	/// Plays from `from` to `to` in the play style set beforehand; a stopped tween plays Once.
	/// </summary>
	public void Play() { PlayInternal(1.0f); }

	/// <summary>
	/// Plays back from `to` to `from`.
	/// </summary>
	public void Reverse() { PlayInternal(-1.0f); }

	/// <summary>
	/// A running tween turns round where it is; a stopped one plays back the way it last came.
	/// </summary>
	public void Toggle()
	{
		if (playStyle != PlayStyle.Stop) {
			m_timeScale = -m_timeScale;
		}
		else if (m_timeScale > 0.0f) {
			Reverse();
		}
		else {
			Play();
		}
	}

	/// <summary>
	/// Halts where it is without calling onFinished.
	/// </summary>
	public void Stop()
	{
		playStyle = PlayStyle.Stop;
	}

	/// <summary>
	/// Eases the factor and applies it; easings that overshoot 0..1 pass the overshoot on.
	/// </summary>
	public void Sample(float _factor, bool _isFinished)
	{
		OnUpdate(Easing.EasingFromType(_factor, easingType), _isFinished);
	}

	#region Protected Methods
	void PlayInternal(float _timeScale)
	{
		if (playStyle == PlayStyle.Stop) {
			playStyle = PlayStyle.Once;
		}
		m_playTime = _timeScale >= 0.0f ? 0.0f : duration;
		m_timeScale = _timeScale;
		m_startFlag = false;
		m_startTime = delay + Time.time;
		m_finished = false;
		enabled = true;
	}

	protected abstract void OnUpdate(float _factor, bool _isFinished);
	#endregion

	#region Static Methods
	/// <summary>
	/// Finds the tweener of type T on the object, adding one if there is none, and plays it.
	/// </summary>
	public static T Begin<T>(
		GameObject _go,
		Easing.Type _easingType,
		PlayStyle _playStyle,
		float _duration,
		float _delay) where T : Tweener
	{
		var tweener = _go.GetComponent<T>();
		if (tweener == null) {
			tweener = _go.AddComponent<T>();
		}
		tweener.easingType = _easingType;
		tweener.playStyle = _playStyle;
		tweener.duration = _duration;
		tweener.delay = _delay;
		tweener.Play();
		return tweener;
	}
	#endregion
}
}
