/*
 * Shows one maruneko at a given local position with a random facing and a recurring action. f_New
 * instantiates the prefab and records the ID. Load starts a coroutine that creates the
 * CharacterModel, waits until it has loaded and sets the idle pose for its facing. After that,
 * Update plays the front or back action every 3 to 10 seconds. Unload destroys the model so a
 * later Load can create it again.
 */
using UnityEngine;
using System.Collections;

public class SpaceWorldMaruneko : MonoBehaviour {
	private CharacterModel model = null;
	private float waitTime = 5.0f;
	private bool isFront = true;

	private float currentTime = 0f;

	/// <summary>
	/// False when no model exists, as before Load or after Unload.
	/// </summary>
	public bool isLoading { get { return model == null ? false : !model.isLoaded; } }
	public int marunekoID { get; private set; }

	//--------------------------------
	private void Awake() {

	}

	// Use this for initialization
	private void Start() {
	}

	// Update is called once per frame
	private void Update() {
		// Nothing runs until the model has finished loading, so the timer starts only after
		// LoadModel.
		if (model != null && model.isLoaded) {
			currentTime += Time.deltaTime;
			if (currentTime > waitTime) {
				if (isFront) {
					model.ChangeState("action_front", true);
				} else {
					model.ChangeState("action_back", true);
				}
				waitTime = Random.Range(3f, 10f);
				currentTime = 0f;
			}
		}
	}

	public static SpaceWorldMaruneko f_New(int _marunekoID, Transform _parent, Vector3 _localPosition) {
		GameObject objChara = Instantiate(SpaceWorld.prefabs.o_maruneko) as GameObject;
		objChara.transform.SetParent(_parent);
		objChara.transform.localPosition = _localPosition;
		objChara.transform.localRotation = Quaternion.identity;
		objChara.transform.localScale = Vector3.one;
		objChara.name = _marunekoID.ToString();

		SpaceWorldMaruneko script = objChara.GetComponent<SpaceWorldMaruneko>();
		script.marunekoID = _marunekoID;

		return script;
	}

	public void Load() {
		// Returns early when a model already exists, so repeated calls do not start a second load.
		if (model != null)
			return;

		StartCoroutine("LoadModel");
	}

	public void Unload() {
		if (model != null) {
			Destroy(model.gameObject);
			model = null;
		}
	}

	//--------------------------------
	private IEnumerator LoadModel() {
		// An even value from 0 to 99 means facing front, so each facing has an equal chance.
		isFront = Random.Range(0, 100) % 2 == 0;
		model = CharacterModel.NewByCharaID(marunekoID, transform, Vector3.zero, Vector3.one, false, string.Empty);
		model.Load();

		while (!model.isLoaded) {
			yield return new WaitForEndOfFrame();
		}

		if (isFront) {
			model.ChangeState("idle_front", false);
		} else {
			model.ChangeState("idle_back", false);
		}
		waitTime = Random.Range(3f, 10f);
		currentTime = 0f;
	}
}
