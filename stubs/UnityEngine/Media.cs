// Part of the plain stand-in for the Unity engine: audio, animation, particles and physics (plain data holders).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 2;
		public int frequency { get; set; } = 44100;
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		/// <summary>
		/// The stream flag is ignored and the clip holds no sample data; only the size fields and
		/// the length are set.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 }; }
	}

	// Play marks the source playing until its clip's length has passed (game time).
	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] double m_EndTime = double.NegativeInfinity;
		[NonSerialized] bool m_Playing, m_Paused;
		[SerializeField, Placeholder] AudioClip m_Clip;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public float time { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool isPlaying { get { return m_Playing && !m_Paused && (loop || Time.s_Time < m_EndTime); } }
		void Begin(AudioClip c, double delay)
		{
			if (c == null) return;
			m_Playing = true; m_Paused = false;
			m_EndTime = Math.Max(m_EndTime, Time.s_Time + delay + c.length / Math.Max(0.01f, Math.Abs(pitch)));
		}
		public void Play() { m_EndTime = double.NegativeInfinity; Begin(clip, 0); }
		public void Play(ulong delay) { m_EndTime = double.NegativeInfinity; Begin(clip, delay / 44100.0); }
		public void PlayDelayed(float delay) { m_EndTime = double.NegativeInfinity; Begin(clip, delay); }
		public void PlayOneShot(AudioClip c) { Begin(c, 0); }
		/// <summary>
		/// volumeScale is ignored here, while Unity scales the one-shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { Begin(c, 0); }
		public void Stop() { m_Playing = false; m_EndTime = double.NegativeInfinity; }
		public void Pause() { m_Paused = true; }
		public void UnPause() { m_Paused = false; }
		/// <summary>
		/// Empty body in this stub, unlike Unity, which creates a temporary object with an
		/// AudioSource at the position, plays the clip and then destroys that object.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}

	public struct AnimatorStateInfo
	{
		internal int m_Hash, m_FullHash, m_TagHash;
		internal float m_Normalized, m_Length, m_Speed;
		internal bool m_Loop;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Hash || h == m_FullHash; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_TagHash; }
		public int shortNameHash { get { return m_Hash; } }
		public int fullPathHash { get { return m_FullHash; } }
		public int nameHash { get { return m_FullHash; } }
		public int tagHash { get { return m_TagHash; } }
		public float normalizedTime { get { return m_Normalized; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get { return m_Loop; } }
	}
	public class RuntimeAnimatorController : Object { }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	// Stores parameters; the state played reports a normalized time that advances by 1 per second of play.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		[NonSerialized] int m_State;
		[NonSerialized] double m_StateStart;
		[NonSerialized] float m_StartNormalized;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return true; } }
		public int layerCount { get { return 1; } }
		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; }
		}
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_State = stateNameHash; m_StateStart = Time.s_Time;
			m_StartNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Play(stateName, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime); }
		/// <summary>
		/// The transition duration is ignored: the state switches at once, and IsInTransition
		/// always gives false, unlike Unity, which blends over that time.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateName, layer, normalizedTime); }
		public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateNameHash, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, fixedTime); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// Length is fixed at 1 second whatever the state, and the tag hash is left at zero,
			// unlike Unity, which reports the clip's length and the state's tag.
			return new AnimatorStateInfo { m_Hash = m_State, m_FullHash = m_State, m_Length = 1f, m_Speed = speed, m_Normalized = m_StartNormalized + (float)(Time.s_Time - m_StateStart) * speed };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public bool IsInTransition(int layerIndex) { return false; }
		T Get<T>(string n) { return m_Params.TryGetValue(StringToHash(n), out var v) && v is T t ? t : default(T); }
		/// <summary>
		/// The trigger stays set until ResetTrigger or Rebind, as nothing here consumes it, unlike
		/// Unity, where a transition does.
		/// </summary>
		public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_Params[id] = true; }
		public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_Params[id] = false; }
		public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Params[id] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Params[id] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Params[id] = value; }
		/// <summary>
		/// dampTime and deltaTime are ignored; the value is set at once instead of being damped
		/// toward it as in Unity.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void Rebind() { m_Params.Clear(); m_State = 0; m_StateStart = Time.s_Time; }
		public void Update(float deltaTime) { }
		public void StopPlayback() { }
		public string GetLayerName(int layerIndex) { return "Base Layer"; }
		public void SetLayerWeight(int layerIndex, float weight) { }
	}

	public sealed class ParticleSystem : Component
	{
		[NonSerialized] bool m_Playing, m_Paused;
		[NonSerialized] double m_Start;
		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public float constantMin { get; set; }
			public float constantMax { get; set; }
			public MinMaxCurve(float constant) : this() { this.constant = constant; constantMax = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct EmissionModule
		{
			public bool enabled { get; set; }
			public MinMaxCurve rate { get; set; }
			public MinMaxCurve rateOverTime { get; set; }
		}
		float m_Duration = 5f;
		public EmissionModule emission { get; set; } = new EmissionModule { enabled = true };
		public float duration { get { return m_Duration; } }
		public bool loop { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int particleCount { get { return 0; } }
		public float time { get { return m_Playing ? (float)(Time.s_Time - m_Start) : 0f; } set { m_Start = Time.s_Time - value; } }
		public bool isPlaying { get { return m_Playing && !m_Paused && (loop || Time.s_Time - m_Start < m_Duration + startLifetime); } }
		public bool isStopped { get { return !isPlaying && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isEmitting { get { return isPlaying; } }
		public bool IsAlive(bool withChildren = true) { return isPlaying; }
		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? (IEnumerable<ParticleSystem>)GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) { if (!p.m_Playing || p.m_Paused) { if (!p.m_Paused) p.m_Start = Time.s_Time; } p.m_Playing = true; p.m_Paused = false; } }
		public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
		public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.m_Paused = true; }
		/// <summary>
		/// Clear, Emit and Simulate do nothing and particleCount is fixed at 0, as this stub spawns
		/// no particles, unlike Unity.
		/// </summary>
		public void Clear(bool withChildren = true) { }
		public void Emit(int count) { }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>
		/// A zero-size box at the transform's position, unlike Unity, which gives the world-space
		/// box around the collider's shape.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public bool freezeRotation { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * Time.fixedDeltaTime / mass; }
		public void MovePosition(Vector3 p) { position = p; }
		public void MoveRotation(Quaternion r) { rotation = r; }
		public void Sleep() { } public void WakeUp() { }
	}
	public class Collision
	{
		public Collider collider { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Vector3 relativeVelocity { get; set; }
	}
}
