/*
 * Shows one character on a stage and reacts to clicks on it. f_New instantiates the prefab,
 * records the character, stage and type, and turns the click collider on or off; a click sends the
 * stage ID to the scene. Load creates the CharacterModel with a position offset and scale chosen
 * by type, and it also turns on an idle timer that Update advances. A Tamaneko switches between
 * "idle" and "idle_win", while other types play "laugh_front" every 15 to 30 seconds.
 */
using UnityEngine;
using Extra.UI;

public class SpaceWorldChara : MonoBehaviour {
	public ColliderButtonEvent buttonEvent = null;

	/// <summary>
	/// Indexed by the integer value of charaType, as is charaScale, so each CharaType value used
	/// must be below 3.
	/// </summary>
	private Vector3[] offSetPos = new Vector3[] {
		new Vector3(0f, 0.12f, 0f),
		new Vector3(0f, 0.38f, -6f),
		new Vector3(0f, 0.38f, -9f)
	};

	private Vector3[] charaScale = new Vector3[] {
		new Vector3(1.6f, 1.6f, 1.6f),
		new Vector3(1.4f, 1.4f, 1.4f),
		new Vector3(1.5f, 1.5f, 1.5f)
	};

	private CharacterModel model = null;
	private SpaceWorldStage.CharaType charaType;
	private int stageID = -1;
	private bool isEnableAction = false;
	private bool isAction = false;
	private bool isMustSetWaitTime = false;
	private float waitTime = 5.0f;
	private float currentTime = 0f;

	/// <summary>
	/// False when no model has been created.
	/// </summary>
	public bool isLoading { get { return model == null ? false : !model.isLoaded; } }
	public int characterID { get; private set; }

	//--------------------------------
	private void Awake() {

	}

	// Use this for initialization
	private void Start() {

	}

	// Update is called once per frame
	private void Update() {
		if (isEnableAction)
			UpdateActionState();
	}

	public void f_OnClick() {
		Debug.Log("f_OnClick: " + stageID);
		SpaceWorld.scene.f_OnClick_Stage(stageID);
	}

	public static SpaceWorldChara f_New(int _charaID, Transform _parent, SpaceWorldStage.CharaType _charaType, bool _enableCollider, int _stageID) {
		GameObject objChara = Instantiate(SpaceWorld.prefabs.o_chara) as GameObject;
		objChara.transform.SetParent(_parent);
		objChara.transform.localPosition = Vector3.zero;
		objChara.transform.localRotation = Quaternion.identity;
		objChara.transform.localScale = Vector3.one;
		objChara.name = _charaID.ToString();

		SpaceWorldChara script = objChara.GetComponent<SpaceWorldChara>();
		script.characterID = _charaID;
		script.stageID = _stageID;
		script.buttonEvent.interactable = _enableCollider;
		// The collider is switched along with the interactable flag, so a disabled character also
		// cannot be hit.
		script.buttonEvent.targetCollider.enabled = _enableCollider;
		script.charaType = _charaType;

		return script;
	}

	public void Load() {
		if (model == null) {
			Vector3 pos = offSetPos[(int)charaType];
			if (charaType == SpaceWorldStage.CharaType.Tamaneko) {
				TourDB.Stage dataStage = TourDB.f_GetStageDataByStageID(stageID);
				// Tamaneko are pushed back by 0.5 per stage number, so stage_num 3 adds -1.0 on z.
				pos = pos + new Vector3(0, 0, -0.5f * (dataStage.stage_num - 1));
			}
			model = CharacterModel.NewByCharaID(characterID, transform, pos, charaScale[(int)charaType], false, string.Empty);
			model.Load();
			// The first idle action comes 15 to 30 seconds after loading.
			waitTime = Random.Range(15.0f, 30.0f);
			isEnableAction = true;
		}
	}

	public void Unload() {
		if (model != null) {
			Destroy(model.gameObject);
			model = null;
		}
	}

	public void ChangeState(string _state, bool _isFade = false) {
		if (model != null) {
			model.ChangeState(_state, _isFade);
		}
	}

	public Vector3 GetMissionAttackPos() {
		if (model != null) {
			// Searches inactive children as well and returns the first mouth position found, or
			// Vector3.zero when there is no model or none is found.
			ShootingMatoBoss[] comps = model.GetComponentsInChildren<ShootingMatoBoss>(true);
			for (int i = 0; i < comps.Length; i++) {
				if (comps[i].mouthPosition != null)
					return comps[i].mouthPosition.transform.position;
			}
		}
		return Vector3.zero;
	}

	public void SetEnableAction(bool _isEnableAction) {
		isEnableAction = _isEnableAction;
	}

	//--------------------------------
	void UpdateActionState() {
		if (model != null && model.isLoaded) {
			// Runs once after switching to "idle_win". If that state is current or coming next,
			// the wait becomes twice its clip length; otherwise the random 2 to 3 seconds is kept.
			if (isAction && isMustSetWaitTime && charaType == SpaceWorldStage.CharaType.Tamaneko) {
				if (model.modelAnimator != null) {
					if (model.modelAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("idle_win")) {
						waitTime = model.modelAnimator.GetCurrentAnimatorStateInfo(0).length * 2f;
					} else if (model.modelAnimator.GetNextAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("idle_win")) {
						waitTime = model.modelAnimator.GetNextAnimatorStateInfo(0).length * 2f;
					}
				}
				isMustSetWaitTime = false;
			}
				
			currentTime += Time.deltaTime;
			// For a Tamaneko each timeout toggles isAction: "idle_win" for a short time, then back
			// to "idle" for 15 to 30 seconds.
			if (currentTime > waitTime) {
				if (charaType == SpaceWorldStage.CharaType.Tamaneko) {
					if (isAction == false) {
						model.ChangeState("idle_win", true);
						waitTime = Random.Range(2f, 3f);
						isMustSetWaitTime = true;
					} else {
						model.ChangeState("idle", true);
						waitTime = Random.Range(15.0f, 30.0f);
					}
					isAction = !isAction;
				} else {
					model.ChangeState("laugh_front", true);
					waitTime = Random.Range(15.0f, 30.0f);
				}
				currentTime = 0f;
			}
		}
	}
}
