/*
 * Builds and drives one area of the world map. f_New instantiates the area prefab, shifts it
 * sideways by its index times the area width, sets the lock display from player progress, creates
 * the stage objects listed in TourDB and spreads the given maruneko IDs across them. f_Load and
 * f_Unload switch the object on or off and load or free the background prefab and every stage;
 * isLoading stays true until the background exists and no stage is still loading. The unlock key,
 * mission attack and boss clear effects each take two calls: an Init call prepares objects and a
 * Start call runs the timed animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceWorldArea : MonoBehaviour {
	public Transform transformBG = null;
	public Transform transformObjects = null;
	public Transform transformStages = null;
	public Transform transformEffects = null;
	public GameObject areaLock = null;
	public GameObject lockKey = null;
	public GameObject unlockKeyAnime = null;
	/// <summary>
	/// Horizontal spacing between neighbouring areas; index 2 puts an area at x = 14.4.
	/// </summary>
	const float areaWidth = 7.2f;
	/// <summary>
	/// The placeholder is filled with area_map_id in f_LoadBG, so map ID 3 gives
	/// "World/Areas/Area3.prefab".
	/// </summary>
	const string path = "World/Areas/Area{0}.prefab";

	/// <summary>
	/// Stays null until the asynchronous load succeeds and becomes null again on unload;
	/// f_GetLoading relies on this.
	/// </summary>
	private GameObject o_resourceBG = null;
	/// <summary>
	/// Not stored in dicStageInfo, so f_Load, f_Unload and isLoading ignore it; the ClearAreaBoss
	/// coroutine destroys it.
	/// </summary>
	private SpaceWorldStage clearAreaBossStage = null;
	private Dictionary<int, SpaceWorldStage> dicStageInfo = new Dictionary<int, SpaceWorldStage>();
	/// <summary>
	/// Filled by f_InitEnableMission and emptied by f_StartEnableMission.
	/// </summary>
	private List<SpaceWorldEffectMissionAttack> listMissionAttack = new List<SpaceWorldEffectMissionAttack>();

	public int areaID { get; private set; }
	public Dictionary<int, SpaceWorldStage> dicStage { get { return dicStageInfo; } }
	/// <summary>
	/// Also true before f_Load has ever run, because the background is still null then.
	/// </summary>
	public bool isLoading { get { return f_GetLoading(); } }
	public bool dispObjects { get { return transformObjects.gameObject.activeSelf; } set { transformObjects.gameObject.SetActive(value); } }

	//--------------------------------
	private void Awake() {

	}

	private void Start() {

	}

	private void Update() {
	
	}

	/// <summary>
	/// areaID must be set before f_SetAreaInfo and f_CreateStages, which query by it, and the
	/// stages must exist before marunekos are handed out to them.
	/// </summary>
	public static SpaceWorldArea f_New(int _areaID, Transform _parent, int _areaIndex, List<int> _listMarunekoID) {
		GameObject objArea = Instantiate(SpaceWorld.prefabs.o_area) as GameObject;
		objArea.transform.SetParent(_parent);
		objArea.transform.localPosition = new Vector3(areaWidth * _areaIndex, 0f, 0f);
		objArea.transform.localRotation = Quaternion.identity;
		objArea.transform.localScale = Vector3.one;
		objArea.name = _areaID.ToString();

		SpaceWorldArea script = objArea.GetComponent<SpaceWorldArea>();
		script.areaID = _areaID;
		script.f_SetAreaInfo();
		script.f_CreateStages();
		script.f_DistributeMarunekos(_listMarunekoID);

		return script;
	}

	/// <summary>
	/// StageIDから該当のStage情報を返す
	/// </summary>
	/// <returns>The stage.</returns>
	public SpaceWorldStage f_GetStage(int _stageID) {
		SpaceWorldStage script = null;

		// Returns null when the stage ID is not in this area.
		if (dicStageInfo != null)
			dicStageInfo.TryGetValue(_stageID, out script);

		return script;
	}

	/// <summary>
	/// ロード
	/// </summary>
	public void f_Load() {
		gameObject.SetActive(true);
		// f_LoadBG returns early when a background already exists, so calling f_Load twice does
		// not create a second copy.
		f_LoadBG();
		foreach (SpaceWorldStage script in dicStageInfo.Values) {
			script.f_Load();
		}
	}

	/// <summary>
	/// アンロード
	/// </summary>
	public void f_Unload() {
		f_UnloadBG();
		foreach (SpaceWorldStage script in dicStageInfo.Values) {
			script.f_Unload();
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 基準座標に合わせて自分の位置を移動
	/// </summary>
	public void f_MoveRefPos(Vector3 _refPos, bool _isNext) {
		// Places this area one width right of the reference when _isNext is true, otherwise left:
		// reference (7.2,0,0) with _isNext false gives (0,0,0).
		transform.localPosition = _refPos + new Vector3(areaWidth * (_isNext ? 1f : -1f), 0f, 0f);
	}

	/// <summary>
	/// リフレッシュ（Activeの表示の切り替えを行う）
	/// </summary>
	public void f_Refresh() {
		foreach (SpaceWorldStage script in dicStage.Values) {
			script.f_Refresh();
		}
	}

	/// <summary>
	/// Stageを開放するキーの初期化
	/// </summary>
	public void f_InitUnlockKey() {
		// Shows the locked state whatever the player's progress, ready for f_StartUnlockKey.
		areaLock.SetActive(true);
		lockKey.SetActive(true);
		unlockKeyAnime.SetActive(false);
	}
	/// <summary>
	/// Stageを開放するキーのアニメーション開始
	/// </summary>
	public void f_StartUnlockKey() {
		StartCoroutine("UnlockKey");
	}

	/// <summary>
	/// 追加Stageのミッション達成オブジェクトを初期化（非表示にして、弾を飛ばすオブジェクトは格納）
	/// </summary>
	public void f_InitEnableMission() {
		TourDB.Area dataArea = TourDB.f_GetAreaDataByAreaID(areaID);
		foreach (SpaceWorldStage script in dicStage.Values) {
			TourDB.Stage dataStage = TourDB.f_GetStageDataByStageID(script.stageID);
			// Only non-boss stages hide their mission marker and get an attack effect; area_num
			// picks the effect prefab, and f_New falls back to index 0 when it is out of range.
			if (dataStage.boss_stage_flg == 0) {
				script.f_SetActiveMission(false);
				listMissionAttack.Add(SpaceWorldEffectMissionAttack.f_New(transformEffects, script, dataArea.area_num));
			}
		}
	}
	/// <summary>
	/// 追加Stageのミッション達成アニメーション開始
	/// </summary>
	public void f_StartEnableMission() {
		// Stays Vector3.zero when no boss stage exists, so the effects then fly from the origin.
		Vector3 targetPos = Vector3.zero;

		foreach (SpaceWorldStage script in dicStage.Values) {
			TourDB.Stage dataStage = TourDB.f_GetStageDataByStageID(script.stageID);
			// Only the first boss stage found is used, because the loop breaks there.
			if (dataStage.boss_stage_flg == 1) {
				targetPos = script.f_GetMissionAttackPos();
				script.f_StartMissionAttack();
				break;
			}
		}
		
		for (int i = 0; i < listMissionAttack.Count; i++) {
			listMissionAttack[i].f_SetPath(targetPos);
			// Staggers launches by 0.1 seconds: effects 0, 1 and 2 start after 1.2, 1.3 and 1.4
			// seconds.
			listMissionAttack[i].f_StartMissionAttack(1.2f + 0.1f * i);
		}
		// Each effect destroys itself when done, so the list is dropped, and another start call
		// without a new Init launches nothing.
		listMissionAttack.Clear();
	}

	/// <summary>
	/// エリアクリアになったStageのクリアアニメーションを行うStageオブジェクトを初期化
	/// </summary>
	public void f_InitClearAreaBoss(int _stageID) {
		clearAreaBossStage = SpaceWorldStage.f_New(_stageID, transformStages);
		clearAreaBossStage.f_Load();
	}
	/// <summary>
	/// エリアクリアになったStageのクリアアニメーションを開始
	/// </summary>
	public void f_StartClearAreaBoss() {
		StartCoroutine("ClearAreaBoss");
	}

	//--------------------------------
	void f_SetAreaInfo() {
		// If the player has an AreaInfo for any area this query returns, the lock and key are
		// hidden; an empty result leaves the area locked.
		TourDB.Area[] dataArea = TourDB.f_GetAreaDataArrayByNeedClearAreaID(areaID);
		bool isClear = false;

		for (int i = 0; i < dataArea.Length; i++) {
			PlayerData.AreaInfo info = PlayerData.f_GetAreaInfo(dataArea[i].area_id);
			if (info != null) {
				isClear = true;
				break;
			}
		}

		areaLock.SetActive(!isClear);
		lockKey.SetActive(!isClear);
		unlockKeyAnime.SetActive(false);
	}

	void f_CreateStages() {
		TourDB.Stage[] data1 = TourDB.f_GetStageDataArrayByAreaID(areaID, 0);
		for (int i = 0; i < data1.Length; i++) {
			SpaceWorldStage script = SpaceWorldStage.f_New(data1[i].stage_id, transformStages);
			dicStageInfo.Add(data1[i].stage_id, script);
		}

		// The area's own AreaInfo is used without a null check, so PlayerData must hold it.
		PlayerData.AreaInfo info = PlayerData.f_GetAreaInfo(areaID);

		// Stages from the second query (flag 1) are created only while the area status is below 4.
		if (info.status < 4) {
			TourDB.Stage[] data2 = TourDB.f_GetStageDataArrayByAreaID(areaID, 1);
			for (int i = 0; i < data2.Length; i++) {
				SpaceWorldStage script = SpaceWorldStage.f_New(data2[i].stage_id, transformStages);
				dicStageInfo.Add(data2[i].stage_id, script);
			}
		}
	}

	void f_DistributeMarunekos(List<int> _listMarunekoID) {
		// Hands out IDs one per stage per pass, in key-list order, skipping stages whose
		// f_AddMaruneko refuses. With five IDs and two stages that accept all, the first gets IDs
		// 0, 2 and 4 and the second gets 1 and 3. The loop ends when every ID is placed or when a
		// full pass places none, and leftover IDs are dropped.
		List<int> listStage = new List<int>(dicStageInfo.Keys);
		int marunekoIndex = 0;

		while (true) {
			bool isAdd = false;

			for (int i = 0; i < listStage.Count; i++) {
				if (marunekoIndex >= _listMarunekoID.Count)
					break;

				if (dicStageInfo[listStage[i]].f_AddMaruneko(_listMarunekoID[marunekoIndex])) {
					marunekoIndex++;
					isAdd = true;
				}
			}

			if (isAdd == false)
				break;

			if (marunekoIndex >= _listMarunekoID.Count)
				break;
		}
	}

	void f_LoadBG() {
		if (o_resourceBG != null)
			return;

		TourDB.Area dataArea = TourDB.f_GetAreaDataByAreaID(areaID);
		int areaMapID = dataArea.area_map_id;
		string resourceName = string.Format(path, areaMapID);

		// The callback may run later, and isLoading stays true until it sets o_resourceBG.
		AssetLoader.f_Load(resourceName, 
				(_object) => { 
						if (_object != null) {
							o_resourceBG = InstantiateModel(_object);
						} else {
							// On failure o_resourceBG stays null, so isLoading keeps returning
							// true.
							Debug.LogWarning("Resource Not Found! resourceName:" + resourceName);
						}
					}, 
				typeof(GameObject), AssetLoader.Target.Auto);
	}

	void f_UnloadBG() {
		if (o_resourceBG != null) {
			Destroy(o_resourceBG.gameObject);
			o_resourceBG = null;
		}
	}

	/// <summary>
	/// Puts the background under transformBG with an identity local transform.
	/// </summary>
	private GameObject InstantiateModel(UnityEngine.Object _object) {
		GameObject obj = ((GameObject)Instantiate(_object));
		obj.transform.SetParent(transformBG);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		obj.name = areaID.ToString();
		obj.SetActive(true);

		return obj;
	}

	bool f_GetLoading() {
		if (o_resourceBG == null)
			return true;

		foreach (SpaceWorldStage script in dicStageInfo.Values) {
			if (script.isLoading)
				return true;
		}

		return false;
	}

	IEnumerator ClearAreaBoss() {
		clearAreaBossStage.f_StartClearAreaBoss();
		// The clear animation gets 7 seconds before the temporary stage is removed.
		yield return new WaitForSeconds(7.0f);
		Destroy(clearAreaBossStage.gameObject);
		clearAreaBossStage = null;
	}

	/// <summary>
	/// Hides the lock and key, then plays the unlock animation for 3 seconds before hiding it too.
	/// </summary>
	IEnumerator UnlockKey() {
		areaLock.SetActive(false);
		lockKey.SetActive(false);
		unlockKeyAnime.SetActive(true);
		yield return new WaitForSeconds(3.0f);
		unlockKeyAnime.SetActive(false);
	}
}
