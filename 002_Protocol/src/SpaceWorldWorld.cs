/*
 * Builds one world's areas and moves the camera between them. f_New instantiates the world prefab,
 * builds one list of maruneko IDs shared by every area, then creates an area for each database
 * area the player has info for. Worlds with three or fewer areas use clamp mode, where every area
 * stays loaded and the camera is clamped to their span; larger worlds keep only the current area
 * and its two neighbours loaded. Moves, warps and the staged sequences run as coroutines that wait
 * for loading and report completion through isMoveAreaFinished or isDirectionFinished, which
 * callers can poll.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceWorldWorld : MonoBehaviour
{

	/// <summary>
	/// A world with this many created areas or fewer is in clamp mode; with four or more, only
	/// three areas are kept loaded.
	/// </summary>
	private const int clampModeMaxAreaCount = 3;

	/// <summary>
	/// IsLoopMode returns this value, and because it is false every wrap-around branch is skipped,
	/// so the first and last areas act as their own outer neighbours.
	/// </summary>
	private const bool areaLoopMode = false;
	
	private Dictionary<int,SpaceWorldArea> dicAreaInfo = new Dictionary<int, SpaceWorldArea>();

	/// <summary>
	/// Holds the IDs of created areas only, in database order. SetAreaIndex finds neighbours by
	/// their position in this list, and the list's count at creation time becomes each area's
	/// index.
	/// </summary>
	private List<int> listAreaID = new List<int>();
	
	public int currentAreaID { get; private set; }
	
	public int prevAreaID { get; private set; }
	
	public int nextAreaID { get; private set; }


	private int currentWorld = -1;

	private List<int> listMarunekoID = new List<int>();
	
	public Dictionary<int,SpaceWorldArea> dicArea
	{
		get { return dicAreaInfo; }
	}
	
	public bool isLoading
	{
		get{ return f_GetLoading(); }
	}

	/// <summary>
	/// Cleared when a move or warp coroutine starts and set once the camera has been sent to the
	/// area.
	/// </summary>
	public bool isMoveAreaFinished { get; private set; }
	
	/// <summary>
	/// Cleared and set around the whole sequence of each direction coroutine (first clear, boss
	/// appearance, mission, area boss, open area).
	/// </summary>
	public bool isDirectionFinished { get; private set; }

	public Transform instances;


	void Awake() {}
	void Start() {}
	void Update() {}

	public static SpaceWorldWorld f_New(int _worldID, Transform _parent)
	{
		GameObject _obj = Instantiate<GameObject>(SpaceWorld.prefabs.o_world);
		_obj.transform.SetParent(_parent);
		_obj.transform.localPosition = Vector3.zero;
		_obj.transform.localScale = Vector3.one;
		_obj.name = _worldID.ToString();

		SpaceWorldWorld _world = _obj.GetComponent<SpaceWorldWorld>();
		// currentWorld must be set before f_CreateAreas, which queries the database by it, and the
		// maruneko list must exist before the areas, which each receive it.
		_world.currentWorld = _worldID;
		_world.f_CreateMarunekoList();
		_world.f_CreateAreas();
		return _world;
	}

	private void f_Reset()
	{
		foreach (Transform _instance in instances.transform) {
			Destroy(_instance.gameObject);
		}
		dicArea.Clear();
		listAreaID.Clear ();
		listMarunekoID.Clear();
		currentWorld = -1;
	}

	private void f_CreateMarunekoList()
	{
		// With no library entries, the list is filled with 41 copies of one fixed ID.
		if (PlayerData.dicLibraryMaruneko.Values.Count < 1) {
			Debug.LogWarning("Maruneko Inaiyo! Use Dummy!");
			//Dummy
			for (int i = 0; i < 41; i++) {
				listMarunekoID.Add(130001000);
			}
			return;
		}
		
		List<PlayerData.LibraryMarunekoInfo> _list = PlayerData.dicLibraryMaruneko.Values.ToList ();
		// Sorts by descending rare, so a rare-3 entry comes before a rare-1 entry and higher
		// rarities are added first in each pass.
		_list.Sort ((_m1, _m2) => {
			return _m2.marunekoDB.rare - _m1.marunekoDB.rare;
		});
		
		List<PlayerData.LibraryMarunekoInfo> _listIterator = new List<PlayerData.LibraryMarunekoInfo>();
		// Copies are made so that the count decrements below change only these objects and not the
		// entries in PlayerData; f_CalculateParam runs on each copy before its marunekoDB is read.
		for (int i = 0; i < _list.Count; i++) {
			PlayerData.LibraryMarunekoInfo _obj = new PlayerData.LibraryMarunekoInfo();
			_obj.maruneko_id = _list [i].maruneko_id;
			_obj.maruneko_count = _list [i].maruneko_count;
			_obj.first_get_time = _list [i].first_get_time;
			_obj.f_CalculateParam ();
			_listIterator.Add (_obj);
		}
		
		// Each pass adds every entry with a remaining count, plus rare-1 entries with no limit,
		// until at least 41 are in. The last pass can overshoot, so the count may end above 41. A
		// pass that adds nobody ends the loop, so the list can stay shorter than 41.
		while (listMarunekoID.Count < 41) {
			int _countBefore = listMarunekoID.Count;
			for (int i = 0; i < _listIterator.Count; i++) {
				if (_listIterator [i].maruneko_count > 0 || _listIterator [i].marunekoDB.rare == 1) {
					listMarunekoID.Add (_listIterator [i].maruneko_id);
					_listIterator [i].maruneko_count--;
				}
			}
			// Without a rare-1 entry, passes stop once every copied count reaches zero; for
			// example, counts 5 and 3 give 8 IDs, and the next pass adds nothing and ends the
			// loop.
			if (listMarunekoID.Count == _countBefore)
				break;
		}

		// Builds a log line of id(rare)(count) triples, taking rare and count from PlayerData's
		// own entry rather than from the decremented copy.
		string _repID = string.Empty;
		for (int i = 0; i < listMarunekoID.Count; i++) {
			PlayerData.LibraryMarunekoInfo _obj = PlayerData.f_GetLibraryMarunekoInfo(listMarunekoID[i]);
			_repID += string.Format("{0}({1})({2}),", 
			                        listMarunekoID [i],
			                        _obj.marunekoDB.rare,
			                        _obj.maruneko_count
			                        );
		}
		Debug.Log ("Maruneko IDs: " + _repID);
	}
	
	private void f_CreateAreas()
	{
		Debug.Log ("Create World: " + currentWorld);
		// Areas without a PlayerData.AreaInfo are skipped, so they get no object, no listAreaID
		// slot and no part in the camera range.
		TourDB.Area[] _arrayAreaDB = TourDB.f_GetAreaDataArrayByWorldID (currentWorld);
		for (int i = 0; i < _arrayAreaDB.Length; i++) {
			PlayerData.AreaInfo _areaInfo = PlayerData.f_GetAreaInfo(_arrayAreaDB[i].area_id);
			if (_areaInfo != null) {
				SpaceWorldArea _area = SpaceWorldArea.f_New(_arrayAreaDB[i].area_id, instances, listAreaID.Count, listMarunekoID);
				dicArea.Add (_arrayAreaDB [i].area_id, _area);
				listAreaID.Add (_arrayAreaDB [i].area_id);
			}
		}
		
		// Runs after all areas exist, because the clamp range is measured from their positions.
		f_SetCamera();
	}
	
	private void f_SetCamera()
	{
		// The loop camera is used only for worlds past the clamp limit with loop mode on;
		// otherwise the camera is clamped between the outermost area x positions.
		if (!IsClampMode() && IsLoopMode()) {
			SpaceWorld.view.f_SetCameraModeClamp(SpaceWorldViewCamera.CameraMode.Loop, 0, 0);
			return;
		}
		
		List<SpaceWorldArea> _listArea = new List<SpaceWorldArea>(dicArea.Values);
		
		float _minPosX = _listArea[0].transform.localPosition.x;
		float _maxPosX = _listArea[0].transform.localPosition.x;
		for (int i = 1; i < _listArea.Count; i++) {
			Vector3 _pos = _listArea[i].transform.localPosition;
			if (_pos.x < _minPosX) _minPosX = _pos.x;
			if (_pos.x > _maxPosX) _maxPosX = _pos.x;
		}
		
		// Widens the range by 3.6 units on each side; for example, areas at x 0 and 10 give a
		// clamp from -3.6 to 13.6.
		_minPosX -= 3.6f;
		_maxPosX += 3.6f;
		
		SpaceWorld.view.f_SetCameraModeClamp(SpaceWorldViewCamera.CameraMode.Clamp, _minPosX, _maxPosX);
	}
	
	private bool f_GetLoading()
	{
		// In clamp mode every area is loaded, so any area still loading counts; otherwise only the
		// current area and its two neighbours are checked.
		if (IsClampMode()) {
			foreach (SpaceWorldArea _area in dicAreaInfo.Values) {
				if(_area.isLoading) {
					return true;
				}
			}
			return false;
		}
		return
			f_GetArea (currentAreaID).isLoading ||
			f_GetArea (prevAreaID).isLoading ||
			f_GetArea (nextAreaID).isLoading;
	}
	
	/// <summary>
	/// Neighbours come from listAreaID order, and without looping an edge area is its own
	/// neighbour. With areas [10,11,12,13], current 10 gives prev 10 and next 11, and current 13
	/// gives prev 12 and next 13.
	/// </summary>
	private void SetAreaIndex(int _areaID)
	{
		currentAreaID = _areaID;
		int _currentIndex = listAreaID.IndexOf (currentAreaID);

		int _prevIndex = _currentIndex - 1;
		if (_prevIndex < 0) {
			if (IsClampMode() || !IsLoopMode()) {
				_prevIndex = _currentIndex;
			} else {
				_prevIndex = listAreaID.Count - 1;
			}
		}
		prevAreaID = listAreaID [_prevIndex];
		
		int _nextIndex = _currentIndex + 1;
		if (_nextIndex > listAreaID.Count - 1) {
			if (IsClampMode() || !IsLoopMode()) {
				_nextIndex = _currentIndex;
			} else {
				_nextIndex = 0;
			}
		}
		nextAreaID = listAreaID [_nextIndex];
	}

	public SpaceWorldArea f_GetArea(int _areaID)
	{
		SpaceWorldArea _result = null;
		if (dicAreaInfo != null) {
			dicAreaInfo.TryGetValue(_areaID, out _result);
		}
		return _result;
	}
	
	public void f_RefreshWorld()
	{
		foreach (SpaceWorldArea _area in dicArea.Values) {
			_area.f_Refresh();
		}
		
		f_LoadArea ();
		f_UnloadArea ();
	}

	public void f_MoveArea(int _areaID)
	{
		Debug.Log (string.Format("OldAreaInfo: MoveArea({0}) PrevArea({1}) NextArea({2}) TargetArea({3})", 
		                         currentAreaID,
		                         prevAreaID,
		                         nextAreaID,
		                         _areaID)
		           );

		// Only the current area or one of its neighbours is slid to; any other target is warped to
		// with a fade.
		if (_areaID != nextAreaID && _areaID != prevAreaID && _areaID != currentAreaID) {
			f_WarpArea (_areaID);
			return;
		}

		// Neighbours are recomputed first so that the new current area's neighbours load and the
		// rest unload; the slide in StartMoveCurrentArea then waits until loading finishes.
		SetAreaIndex (_areaID);
		
		f_LoadArea ();
		f_UnloadArea ();
		
		Debug.Log (string.Format("MoveAreaInfo: MoveArea({0}) PrevArea({1}) NextArea({2})", 
		                         	currentAreaID,
		                          	prevAreaID,
		                          	nextAreaID)
		           );

		StartCoroutine("StartMoveCurrentArea");
	}

	public void f_MoveNextArea()
	{
		int _moveAreaID = nextAreaID;

		// At the last area without looping, next equals current, so this jumps to the first area
		// instead. With four or more areas that area is not a neighbour, so f_MoveArea warps to
		// it; for example, areas 1 to 5 sitting at 5 warp to 1.
		if (!IsClampMode () && !IsLoopMode () && currentAreaID == nextAreaID)
		{
			_moveAreaID = listAreaID[0];
		}

		f_MoveArea(_moveAreaID);
	}
	
	public void f_MovePrevArea()
	{
		int _moveAreaID = prevAreaID;

		// Mirrors f_MoveNextArea: at the first area it jumps to the last one.
		if (!IsClampMode () && !IsLoopMode () && currentAreaID == prevAreaID)
		{
			_moveAreaID = listAreaID[listAreaID.Count - 1];
		}

		f_MoveArea(_moveAreaID);
	}
	
	public void f_MoveCurrentArea()
	{
		f_MoveArea (currentAreaID);
	}

	public void f_WarpArea(int _areaID, bool _isFade = true)
	{
		// Unlike f_MoveArea, loading and unloading happen inside the coroutine so that they can
		// come before and after the fade.
		SetAreaIndex (_areaID);
		
		Debug.Log (string.Format("WarpAreaInfo: WarpArea({0}) PrevArea({1}) NextArea({2})", 
		                         currentAreaID,
		                         prevAreaID,
		                         nextAreaID)
		           );

		StartCoroutine (StartWarpCurrentArea (_isFade));
	}

	private IEnumerator StartMoveCurrentArea()
	{
		isMoveAreaFinished = false;

		while (isLoading)
		{
			yield return new WaitForEndOfFrame();
		}

		SpaceWorldArea _currentArea = f_GetArea (currentAreaID);
		SpaceWorld.view.f_MoveTo (_currentArea.transform.position);

		isMoveAreaFinished = true;
	}

	private IEnumerator StartWarpCurrentArea(bool _isFade = true)
	{
		isMoveAreaFinished = false;

		// New areas start loading before the fade-out, and f_UnloadArea runs only after the
		// fade-out ends, so when fading the old areas are removed while the screen is black.
		f_LoadArea ();

		if (_isFade) {
			GeneralRoot.foreground.f_FadeBlackOut(0.3f);
			while (GeneralRoot.foreground.isFadeNow)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		f_UnloadArea ();
		
		while (isLoading)
		{
			yield return new WaitForEndOfFrame();
		}
		
		SpaceWorldArea _currentArea = f_GetArea (currentAreaID);
		SpaceWorld.view.f_WarpTo (_currentArea.transform.position);

		if (_isFade) {
			GeneralRoot.foreground.f_FadeBlackIn(0.3f);
			while (GeneralRoot.foreground.isFadeNow)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		isMoveAreaFinished = true;
	}

	private bool IsClampMode()
	{
		return dicArea.Values.Count <= clampModeMaxAreaCount;
	}

	private bool IsLoopMode()
	{
		return areaLoopMode;
	}
	
	private void f_LoadArea()
	{
		if (IsClampMode()) {
			foreach (SpaceWorldArea _area in dicAreaInfo.Values) {
				_area.f_Load();
			}
			return;
		}
		
		// Outside clamp mode, only the current area and any neighbour that differs from it are
		// loaded; a prev or next equal to current is skipped.
		SpaceWorldArea _ca = f_GetArea (currentAreaID);
		_ca.f_Load ();

		if (currentAreaID != prevAreaID) {
			SpaceWorldArea _pa = f_GetArea (prevAreaID);

			if (IsLoopMode()) {
				// Only in loop mode, a wrapped neighbour lying on the wrong side is moved relative
				// to the current area before it loads.
				if (_ca.transform.localPosition.x < _pa.transform.localPosition.x) {
					//ループに伴う反対周りの配置変更関連
					_pa.f_MoveRefPos (_ca.transform.localPosition, false);
				}
			}

			_pa.f_Load();
		}

		if (currentAreaID != nextAreaID) {
			SpaceWorldArea _na = f_GetArea (nextAreaID);

			if (IsLoopMode()) {
				if (_ca.transform.localPosition.x > _na.transform.localPosition.x) {
					//ループに伴う反対周りの配置変更関連
					_na.f_MoveRefPos (_ca.transform.localPosition, true);
				}
			}

			_na.f_Load();
		}

	}

	private void f_UnloadArea()
	{
		if (IsClampMode()) {
			//全エリアロードするので、アンロードはやらない
			return;
		}

		foreach (SpaceWorldArea _area in dicAreaInfo.Values) {
			if (_area.areaID != currentAreaID && _area.areaID != prevAreaID && _area.areaID != nextAreaID) {
				_area.f_Unload();
			}
		}
	}

	public void InitFirstClearStage(int _stageID)
	{
		// Stage IDs carry their area in the thousands; for example, stage 2003005 / 1000 gives
		// area 2003.
		int _areaID = _stageID / 1000;
		SpaceWorldArea _area = f_GetArea (_areaID);
		SpaceWorldStage _stage = _area.f_GetStage (_stageID);

		_stage.f_InitFirstClearStage ();
	}

	public void StartFirstClearStage(int _stageID)
	{
		StartCoroutine (FirstClearStage (_stageID));
	}

	private IEnumerator FirstClearStage(int _stageID)
	{
		isDirectionFinished = false;
		
		// Moves to the stage's area, waits for loading plus one second, plays the stage's
		// first-clear effect, then waits one more second before reporting completion.
		f_MoveArea (_stageID / 1000);
		
		while (isLoading)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(1f);

		int _areaID = _stageID / 1000;
		SpaceWorldArea _area = f_GetArea (_areaID);
		SpaceWorldStage _stage = _area.f_GetStage (_stageID);
		
		_stage.f_StartFirstClearStage ();

		Debug.Log ("FirstClearStage! stageID:" + _stageID);

		yield return new WaitForSeconds(1f);

		isDirectionFinished = true;
	}

	public void InitAppearStageBoss(List<int> _listStageID)
	{
		for (int i = 0; i < _listStageID.Count; i++) {
			int _areaID = _listStageID [i] / 1000;
			SpaceWorldArea _area = f_GetArea (_areaID);
			SpaceWorldStage _stage = _area.f_GetStage (_listStageID [i]);
			
			_stage.f_InitAppearStageBoss ();
		}
	}

	public void StartAppearStageBoss(List<int> _listStageID)
	{
		StartCoroutine (AppearStageBoss (_listStageID));
	}

	/// <summary>
	/// For each stage, this moves to its area, waits for loading and 1 s, starts the boss
	/// appearance, then holds for 6 s. One final second follows, so two stages take at least 15 s.
	/// </summary>
	private IEnumerator AppearStageBoss(List<int> _listStageID)
	{
		isDirectionFinished = false;

		for (int i = 0; i < _listStageID.Count; i++) {
			f_MoveArea (_listStageID [i] / 1000);
			
			while (isLoading) {
				yield return new WaitForEndOfFrame ();
			}
			
			yield return new WaitForSeconds (1f);
			
			int _areaID = _listStageID [i] / 1000;
			SpaceWorldArea _area = f_GetArea (_areaID);
			SpaceWorldStage _stage = _area.f_GetStage (_listStageID [i]);
			
			_stage.f_StartAppearStageBoss ();

			yield return new WaitForSeconds (6);
		}

		yield return new WaitForSeconds (1f);
		
		isDirectionFinished = true;
	}
	
	public void InitEnableMission(List<int> _listAreaID)
	{
		for (int i = 0; i < _listAreaID.Count; i++) {
			SpaceWorldArea _area = f_GetArea (_listAreaID[i]);
			_area.f_InitEnableMission();
		}
	}

	public void StartEnableMission(List<int> _listAreaID)
	{
		StartCoroutine (EnableMission (_listAreaID));
	}

	private IEnumerator EnableMission(List<int> _listAreaID)
	{
		isDirectionFinished = false;

		// Visits each listed area in order and allows 5 s after its mission effect starts.
		for (int i = 0; i < _listAreaID.Count; i++) {
			f_MoveArea (_listAreaID [i]);
			
			while (isLoading) {
				yield return new WaitForEndOfFrame ();
			}
			
			SpaceWorldArea _area = f_GetArea (_listAreaID [i]);
			_area.f_StartEnableMission ();
			
			yield return new WaitForSeconds (5f);
		}


		isDirectionFinished = true;
	}
	
	public void InitClearAreaBoss(int _stageID)
	{
		TourDB.Stage _stageDB = TourDB.f_GetStageDataByStageID (_stageID);
		int _areaID = _stageDB.area_id;
		SpaceWorldArea _area = f_GetArea (_areaID);
		_area.f_InitClearAreaBoss (_stageID);
	}
	
	public void StartClearAreaBoss(int _stageID)
	{
		StartCoroutine (ClearAreaBoss (_stageID));
	}
	
	private IEnumerator ClearAreaBoss(int _stageID)
	{
		isDirectionFinished = false;
		
		// The area comes from the stage's database record here, not from dividing the stage ID.
		TourDB.Stage _stageDB = TourDB.f_GetStageDataByStageID (_stageID);
		int _areaID = _stageDB.area_id;
		f_MoveArea (_areaID);
		
		while (isLoading) {
			yield return new WaitForEndOfFrame ();
		}
		
		SpaceWorldArea _area = f_GetArea (_areaID);
		_area.f_StartClearAreaBoss ();

		//ボス撃破演出の時間
		yield return new WaitForSeconds (7f);
		
		isDirectionFinished = true;
	}

	public void InitOpenArea(List<int> _listAreaID)
	{
		for (int i = 0; i < _listAreaID.Count; i++) {
			TourDB.Area _areaDB = TourDB.f_GetAreaDataByAreaID(_listAreaID[i]);
			// Only areas with a positive need_clear_area_id have a prerequisite area, and the
			// unlock key is prepared on that prerequisite area.
			if (_areaDB.need_clear_area_id > 0) {
				SpaceWorldArea _needArea = f_GetArea(_areaDB.need_clear_area_id);
				_needArea.f_InitUnlockKey();
			}
		}
	}

	public void StartOpenArea(List<int> _listAreaID)
	{
		StartCoroutine (OpenArea (_listAreaID));
	}

	private IEnumerator OpenArea(List<int> _listAreaID)
	{
		isDirectionFinished = false;

		// For each new area that has a prerequisite, this visits the prerequisite, waits for
		// loading and 1 s, plays its unlock key and waits 3 s. It then moves to the new area,
		// plays the NewArea sound and waits 1 s, without waiting for that area to load.
		for (int i = 0; i < _listAreaID.Count; i++) {
			TourDB.Area _areaDB = TourDB.f_GetAreaDataByAreaID(_listAreaID[i]);
			if (_areaDB.need_clear_area_id > 0) {
				Debug.Log("Unlock Key! AreaID: " + _areaDB.need_clear_area_id);
				f_MoveArea(_areaDB.need_clear_area_id);
				
				while (isLoading) { yield return new WaitForEndOfFrame(); }
				
				yield return new WaitForSeconds(1f);
				
				SpaceWorldArea _needArea = f_GetArea(_areaDB.need_clear_area_id);
				_needArea.f_StartUnlockKey();

				yield return new WaitForSeconds(3f);
			}
			Debug.Log("Open New Area! AreaID: " + _listAreaID[i]);
			f_MoveArea(_listAreaID[i]);
			AudioManager.f_PlaySE("NewArea");
			yield return new WaitForSeconds(1f);
		}

		isDirectionFinished = true;
	}
}
