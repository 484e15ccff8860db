// Stands in for iTween (the tweening library): ScaleTo / MoveTo / Hash / Pause / Resume with the keys and ease types the game passes.
using System;
using System.Collections;
using UnityEngine;

// One component per tween on the target; it moves or scales the target each frame and removes itself when done.
// Keys (case does not matter): "x","y","z","scale","position","path","time","delay","easetype","islocal",
// "oncomplete","oncompletetarget","oncompleteparams".
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuart,
		easeOutBounce,
	}

	Hashtable args;
	bool isScale;
	bool isLocal;
	bool paused;
	bool started;
	float time;
	float delay;
	float elapsed;
	EaseType ease;
	Vector3 from, to;
	Vector3[] path; // Catmull-Rom control points (start and end repeated by reflection)

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true); }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	// Pauses / resumes the running tweens on the target.
	public static void Pause(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.paused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.paused = false;
	}

	static void Launch(GameObject target, Hashtable args, bool scale)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		tween.isScale = scale;
		tween.isLocal = tween.args.ContainsKey("islocal") && Convert.ToBoolean(tween.args["islocal"]);
		tween.time = tween.args.ContainsKey("time") ? Convert.ToSingle(tween.args["time"]) : 1f;
		tween.delay = tween.args.ContainsKey("delay") ? Convert.ToSingle(tween.args["delay"]) : 0f;
		object ease = tween.args["easetype"];
		tween.ease = ease == null ? EaseType.linear
			: ease is EaseType e ? e : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
	}

	void Update()
	{
		if (paused || args == null)
			return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			Begin();
			started = true;
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Ease(ease, t));
		if (t >= 1f)
			Complete();
	}

	// The start values are taken when the tween starts, after its delay.
	void Begin()
	{
		from = isScale ? transform.localScale : isLocal ? transform.localPosition : transform.position;
		to = from;
		if (args.ContainsKey(isScale ? "scale" : "position"))
			to = (Vector3)args[isScale ? "scale" : "position"];
		if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);

		if (!isScale && args["path"] is Vector3[] points && points.Length > 0)
		{
			// The path runs from the current position through every given point.
			path = new Vector3[points.Length + 3];
			path[1] = from;
			Array.Copy(points, 0, path, 2, points.Length);
			path[0] = path[1] + (path[1] - path[2]);
			int last = path.Length - 2;
			path[last + 1] = path[last] + (path[last] - path[last - 1]);
		}
	}

	void Apply(float t)
	{
		Vector3 value = path != null ? PointOnPath(path, t) : Vector3.LerpUnclamped(from, to, t);
		if (isScale) transform.localScale = value;
		else if (isLocal) transform.localPosition = value;
		else transform.position = value;
	}

	void Complete()
	{
		Hashtable done = args;
		args = null;
		if (done["oncomplete"] is string method)
		{
			GameObject receiver = done["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage(method, done["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	// Each path section takes an equal share of t.
	static Vector3 PointOnPath(Vector3[] pts, float t)
	{
		int sections = pts.Length - 3;
		int i = Math.Min((int)(t * sections), sections - 1);
		float u = t * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuart:
				return t * t * t * t;
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
		}
	}
}
