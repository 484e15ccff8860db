/*
 * Plays a shot that flies from a start point to a stage and then shows that stage's mission
 * marker. f_New picks the effect prefab by index and falls back to index 0 when the index is past
 * the array or its slot is empty. f_SetPath must run before f_StartMissionAttack. It builds a
 * three-point spline: start, 1.5 above the target, then the target, all at the effect's own z. The
 * coroutine waits, shows the ball, flies it, shows the splash, re-enables the marker and destroys
 * the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Extra.UI;

public class SpaceWorldEffectMissionAttack : MonoBehaviour {
	public GameObject ball = null;
	public GameObject splash = null;
	public PositionSpline posSpline = null;

	private SpaceWorldStage targetStage;

	//--------------------------------
	void Awake() {

	}

	// Use this for initialization
	void Start() {

	}

	// Update is called once per frame
	void Update() {

	}

	public static SpaceWorldEffectMissionAttack f_New(Transform _parent, SpaceWorldStage _stage, int _effectIndex = 0) {
		if (_effectIndex >= SpaceWorld.prefabs.o_missionAttacks.Length) {
			_effectIndex = 0;
		} else if (SpaceWorld.prefabs.o_missionAttacks[_effectIndex] == null) {
			_effectIndex = 0;
		}

		GameObject obj = Instantiate(SpaceWorld.prefabs.o_missionAttacks[_effectIndex]) as GameObject;
		obj.transform.SetParent(_parent);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.name = obj.name.Replace("(Clone)", string.Empty);
		obj.SetActive(true);

		SpaceWorldEffectMissionAttack script = obj.GetComponent<SpaceWorldEffectMissionAttack>();
		script.targetStage = _stage;

		return script;
	}

	public void f_SetPath(Vector3 _startPos) {
		Vector3 myPos = transform.position;
		Vector3 targetPos = targetStage.transform.position;

		// The effect keeps its own depth and only takes x and y from the start point.
		transform.position = new Vector3(_startPos.x, _startPos.y, myPos.z);

		List<Vector3> list = new List<Vector3>();
		list.Add(new Vector3(_startPos.x, _startPos.y, myPos.z));
		list.Add(new Vector3(targetPos.x, targetPos.y + 1.5f, myPos.z));
		list.Add(new Vector3(targetPos.x, targetPos.y, myPos.z));

		posSpline.path = list;
	}

	public void f_StartMissionAttack(float _delayTime) {
		StartCoroutine(MissionAttack(_delayTime));
	}

	//--------------------------------
	IEnumerator MissionAttack(float _delayTime) {
		yield return new WaitForSeconds(_delayTime);
		ball.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		posSpline.Play();
		// Waits frame by frame until the spline motion ends.
		while (posSpline.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		ball.SetActive(false);
		splash.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		targetStage.f_SetActiveMission(true);
		yield return new WaitForSeconds(1f);
		Destroy(gameObject);
	}
}
