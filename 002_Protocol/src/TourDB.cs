/*
 * Stores the master tables for areas, stages, stage territory grades and their drop bonuses, and
 * stage missions with their localized text, as serialized lists on one scene object reached
 * through Instance. Lookups are static methods over these lists. Single-row lookups use Single;
 * when no row or more than one row matches, they call MasterDB.QueryError with the key arguments
 * and return null. Array lookups copy the matches and usually sort them by a number field. The
 * next-bonus methods build on the single-row grade lookups to find the following step up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class TourDB : MasterDB
{
	public const int	coinFactoryUnit	= 10;
	public const int	tutorialArea	= 101001;

	private static TourDB	instance;

	// ============================================================ //
	// Area

	[Serializable]
	public class Area : Data
	{	
		[SerializeField] private	int		m_id;
		public			int		id { get { return this.m_id; } }
		
		[SerializeField] private	int		m_area_id;
		public			int		area_id { get { return this.m_area_id; } }
		
		[SerializeField] private	int		m_world_id;
		public			int		world_id { get { return this.m_world_id; } }
		
		[SerializeField] private	int		m_area_num;
		public			int		area_num { get { return this.m_area_num; } }
		
		[SerializeField] private	int		m_need_clear_area_id;
		public			int		need_clear_area_id { get { return this.m_need_clear_area_id; } }
		
		[SerializeField] private	int		m_area_map_id;
		public			int		area_map_id { get { return this.m_area_map_id; } }
	}
		
		[SerializeField] private	List<Area>	listArea;

	
	[Serializable]
	public class AreaLocalize : DataLocalize
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_area_id;
		public			int		area_id { get { return m_area_id; } }
		
		[SerializeField] private	string		m_boss_comment_japanese;
		public			string		boss_comment_japanese { get { return m_boss_comment_japanese; } }
		[SerializeField] private	string		m_boss_comment_english;
		public			string		boss_comment_english { get { return m_boss_comment_english; } }
	}
		
		[SerializeField] private	List<AreaLocalize>	listAreaLocalize;
	
	
	/// <summary>
	/// Resolved lazily through FindObjectOfType and cached in the static field. It stays null, and
	/// is searched for again on every call, until a TourDB exists in the scene. The lists are read
	/// before each try block, so every lookup needs that object present.
	/// </summary>
	public static TourDB	Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (TourDB)FindObjectOfType(typeof(TourDB));
			}

			return instance;
		}
	}

	/// <summary>
	/// Returns a new array in stored order; the Area objects themselves are shared with the table.
	/// </summary>
	public static Area[]	f_GetAreaDataArrayAll()
	{
		return Instance.listArea.ToArray();
	}

	/// <summary>
	/// Keys on area_id, not the row id. A duplicated area_id counts as a failure and yields null,
	/// just like a missing one.
	/// </summary>
	public static Area f_GetAreaDataByAreaID(int _areaID)
	{
		var _query	= Instance.listArea.Where(_a => _a.area_id == _areaID);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_areaID); return null; }
	}

	public static AreaLocalize f_GetAreaLocalizeDataByAreaID(int _areaID)
	{
		var _query	= Instance.listAreaLocalize.Where(_a => _a.area_id == _areaID);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_areaID); return null; }
	}


	/// <summary>
	/// Returns the areas of one world ordered by area_num ascending, so area_num 3, 1, 2 come back
	/// as 1, 2, 3. An unknown world gives an empty array, not null.
	/// </summary>
	public static Area[]	f_GetAreaDataArrayByWorldID(int _worldID)
	{
		var	_query	= Instance.listArea.Where(_a => _a.world_id == _worldID);

		try
		{
			var _array	= _query.ToArray();
			Array.Sort(_array, (_a, _b) => _a.area_num - _b.area_num);

			return _array;
		}
		catch
		{
			MasterDB.QueryError(_worldID);
			return null;
		}
	}

	/// <summary>
	/// Finds the areas whose need_clear_area_id equals the given area, in list order without
	/// sorting. No match yields an empty array.
	/// </summary>
	public static Area[]	f_GetAreaDataArrayByNeedClearAreaID(int _areaID)
	{
		var	_query	= Instance.listArea.Where(_a => _a.need_clear_area_id == _areaID);

		try
		{
			return _query.ToArray();
		}
		catch
		{
			MasterDB.QueryError(_areaID);
			return null;
		}
	}

	// ============================================================ //
	// Stage

	[Serializable]
	public class Stage : Data
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_stage_id;
		public			int		stage_id { get { return m_stage_id; } }
		
		[SerializeField] private	int		m_area_id;
		public			int		area_id { get { return m_area_id; } }
		
		[SerializeField] private	int		m_stage_num;
		public			int		stage_num { get { return m_stage_num; } }
		
		[SerializeField] private	int		m_boss_stage_flg;
		public			int		boss_stage_flg { get { return m_boss_stage_flg; } }
		
		[SerializeField] private	int		m_boss_model_id;
		public			int		boss_model_id { get { return m_boss_model_id; } }
		
		[SerializeField] private	int		m_need_clear_stage_id;
		public			int		need_clear_stage_id { get { return m_need_clear_stage_id; } }
		
		[SerializeField] private	int		m_need_user_level;
		public			int		need_user_level { get { return m_need_user_level; } }
		
		[SerializeField] private	int		m_need_mission_clear_count;
		public			int		need_mission_clear_count { get { return m_need_mission_clear_count; } }
		
		[SerializeField] private	int		m_use_heart_count;
		public			int		use_heart_count { get { return m_use_heart_count; } }

		[SerializeField] private	float		m_pos_x;
		public			float		pos_x { get { return m_pos_x; } }
		
		[SerializeField] private	float		m_pos_y;
		public			float		pos_y { get { return m_pos_y; } }
		
		[SerializeField] private	int		m_field_id;
		public			int		field_id { get { return m_field_id; } }
		
		[SerializeField] private	int		m_stage_time;
		public			int		stage_time { get { return m_stage_time; } }
		
		[SerializeField] private	float		m_fever;
		public			float		fever { get { return m_fever; } }
		
		[SerializeField] private	int		m_element;
		public			int		element { get { return m_element; } }
		
		[SerializeField] private	int		m_battle_type;
		public			int		battle_type { get { return m_battle_type; } }
		
		[SerializeField] private	int		m_target_score;
		public			int		target_score { get { return m_target_score; } }
		
		[SerializeField] private	int		m_target_boss_id;
		public			int		target_boss_id { get { return m_target_boss_id; } }

		[SerializeField] private	int		m_get_user_exp;
		public			int		get_user_exp { get { return m_get_user_exp; } }
		
		[SerializeField] private	int		m_get_character_exp;
		public			int		get_character_exp { get { return m_get_character_exp; } }
		
		[SerializeField] private	int		m_get_coin_count;
		public			int		get_coin_count { get { return m_get_coin_count; } }
	}
		
		[SerializeField] private	List<Stage>						listStage;
	
	[Serializable]
	public class StageLocalize : DataLocalize
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_stage_id;
		public			int		stage_id { get { return m_stage_id; } }
		
		[SerializeField] private	string		m_japanese_hint;
		public			string		japanese_hint { get { return m_japanese_hint; } }
	}
		
		[SerializeField] private	List<StageLocalize>						listStageLocalize;

	/// <summary>
	/// One score band of a stage. A total score falls in this grade when from_total_score &lt;=
	/// score &lt;= to_total_score, with both ends inclusive, as f_GetStageTerritoryGradeByStageID
	/// tests.
	/// </summary>
	[Serializable]
	public class StageTerritoryGrade : Data
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_stage_id;
		public			int		stage_id { get { return m_stage_id; } }
		
		[SerializeField] private	int		m_territory_grade;
		public			int		territory_grade { get { return m_territory_grade; } }
		
		[SerializeField] private	int		m_from_total_score;
		public			int		from_total_score { get { return m_from_total_score; } }
		
		[SerializeField] private	int		m_to_total_score;
		public			int		to_total_score { get { return m_to_total_score; } }
		
		[SerializeField] private	int		m_max_create_count;
		public			int		max_create_count { get { return m_max_create_count; } }
	}
		
		[SerializeField] private	List<StageTerritoryGrade>						listStageTerritoryGrade;

	[Serializable]
	public class StageTerritoryGradeBonus : Data
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_territory_grade;
		public			int		territory_grade { get { return m_territory_grade; } }
		
		[SerializeField] private	int		m_drop_bonus_count;
		public			int		drop_bonus_count { get { return m_drop_bonus_count; } }
	}
		
		[SerializeField] private	List<StageTerritoryGradeBonus>	listStageTerritoryGradeBonus;

	public static Stage[]	f_GetStageDataArrayAll()
	{
		return Instance.listStage.ToArray();
	}

	public static Stage f_GetStageDataByStageID(int _stageID)
	{
		var _query	= Instance.listStage.Where(_s => _s.stage_id == _stageID);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_stageID); return null; }
	}

	public static StageLocalize f_GetStageLocalizeDataByStageID(int _stageID)
	{
		var _query	= Instance.listStageLocalize.Where(_s => _s.stage_id == _stageID);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_stageID); return null; }
	}


	/// <summary>
	/// Resolves each ID through f_GetStageDataByStageID, so a missing or duplicated ID reports a
	/// query error, logs a warning and is left out. The result is sorted by stage_id, not by input
	/// order: IDs {30, 10, 20} return stages 10, 20, 30, and a repeated input ID appears
	/// repeatedly.
	/// </summary>
	public static Stage[]	f_GetStageDataArrayByStageIDs(int[] _stageIDs)
	{
		var _list	= new List<Stage>();

		for (int i = 0; i < _stageIDs.Length; i++)
		{
			var _stageData	= f_GetStageDataByStageID(_stageIDs[i]);

			if (_stageData != null)
			{
				_list.Add(_stageData);
			}
			else
			{
				Debug.LogWarning("Stage Not Found! StageID[" + _stageIDs[i] + "]");	
			}
		}

		return _list.OrderBy(_s => _s.stage_id).ToArray();
	}

	public static Stage[]	f_GetStageDataArrayAllByAreaID(int _areaID)
	{
		var	_query	= Instance.listStage.Where(_s => _s.area_id == _areaID);

		try
		{
			var _array	= _query.ToArray();
			// Orders by stage_num and breaks ties by stage_id, so (num 2, id 7), (num 1, id 9),
			// (num 1, id 5) sort as (1, 5), (1, 9), (2, 7).
			Array.Sort(_array, (_a, _b) => _a.stage_num != _b.stage_num ? _a.stage_num - _b.stage_num : _a.stage_id - _b.stage_id);

			return _array;
		}
		catch
		{
			MasterDB.QueryError(_areaID);
			return null;
		}
	}

	/// <summary>
	/// Values of Stage.boss_stage_flg. f_GetStageDataArrayByAreaID compares the flag as a plain
	/// int, so a member must be cast to int to pass it.
	/// </summary>
	public enum BossStageFlag
	{
		Normal	= 0,
		AreaBoss	= 1,
		StageBoss	= 2
	}
	
	/// <summary>
	/// Same ordering as f_GetStageDataArrayAllByAreaID, restricted to stages whose boss_stage_flg
	/// equals the given value.
	/// </summary>
	public static Stage[]	f_GetStageDataArrayByAreaID(int _areaID, int _boss_stage_flg)
	{
		var	_query	= Instance.listStage.Where(_s => _s.area_id == _areaID && _s.boss_stage_flg == _boss_stage_flg);
						
		try
		{
			var _array	= _query.ToArray();
			Array.Sort(_array, (_a, _b) => _a.stage_num != _b.stage_num ? _a.stage_num - _b.stage_num : _a.stage_id - _b.stage_id);
			
			return _array;
		}
		catch
		{
			MasterDB.QueryError(_areaID);
			return null;
		}
	}

	/// <summary>
	/// Picks the grade band of a stage that contains the score. Bands that touch, such as 0–100 and
	/// 100–200, both match a score of 100, so Single fails and the result is null. A score outside
	/// every band also gives null.
	/// </summary>
	public static StageTerritoryGrade f_GetStageTerritoryGradeByStageID(int _stageID, int _score)
	{
		var _query	= Instance.listStageTerritoryGrade.Where(_s => _s.stage_id == _stageID && _s.from_total_score <= _score && _score <= _s.to_total_score);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_stageID, _score); return null; }
	}

	/// <summary>
	/// Returns all bands of a stage ordered by territory_grade ascending; an unknown stage gives an
	/// empty array.
	/// </summary>
	public static StageTerritoryGrade[]	f_GetStageTerritoryGradeAllByStageID(int _stageID)
	{
		var	_query	= Instance.listStageTerritoryGrade.Where(_s => _s.stage_id == _stageID);
						
		try
		{
			var _array	= _query.ToArray();
			Array.Sort(_array, (_a, _b) => _a.territory_grade - _b.territory_grade);
			
			return _array;
		}
		catch
		{
			MasterDB.QueryError(_stageID);
			return null;
		}
	}

	public static StageTerritoryGrade f_GetStageTerritoryGradeByStageIDGrade(int _stageID, int _grade)
	{
		var _query	= Instance.listStageTerritoryGrade.Where(_s => _s.stage_id == _stageID && _s.territory_grade == _grade);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_stageID, _grade); return null; }
	}

	/// <summary>
	/// Finds the lowest-graded band of the same stage whose max_create_count is strictly greater
	/// than the current grade's. With grades 1, 2, 3 having counts 1, 1, 2, asking from grade 1
	/// skips grade 2 (equal count) and returns grade 3. From grade 3 nothing is greater, so it logs
	/// and returns null. An unknown current grade returns null before the search.
	/// </summary>
	public static StageTerritoryGrade f_GetStageTerritoryGradeNextFactoryBonusByStageIDGrade(int _stageID, int _grade)
	{
		StageTerritoryGrade	_currentGrade	= f_GetStageTerritoryGradeByStageIDGrade(_stageID, _grade);

		if (_currentGrade == null)	return null;

		var	_query	= Instance.listStageTerritoryGrade.Where(_s => _s.stage_id == _stageID && _s.max_create_count > _currentGrade.max_create_count);
						
		try
		{
			var _array	= _query.ToArray();
			Array.Sort(_array, (_a, _b) => _a.territory_grade - _b.territory_grade);
			
			if (0 < _array.Length)	return _array[0];

			Debug.Log("Next Factory Bonus Not Found!");
			return null;
		}
		catch
		{
			MasterDB.QueryError(_stageID, _grade);
			return null;
		}
	}

	/// <summary>
	/// Keyed only by territory_grade, so the bonus rows are shared by all stages.
	/// </summary>
	public static StageTerritoryGradeBonus f_GetStageTerritoryBonusByGrade(int _grade)
	{
		var _query	= Instance.listStageTerritoryGradeBonus.Where(_s => _s.territory_grade == _grade);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_grade); return null; }
	}
	
	/// <summary>
	/// Works like the factory-bonus search but over every bonus row, with no stage filter. It
	/// returns the lowest territory_grade whose drop_bonus_count exceeds the current grade's. With
	/// counts 0, 1, 1, 3 for grades 1 to 4, grade 2 yields grade 4.
	/// </summary>
	public static StageTerritoryGradeBonus f_GetStageTerritoryBonusNextDropBonusByGrade(int _grade)
	{
		StageTerritoryGradeBonus	_currentGrade	= f_GetStageTerritoryBonusByGrade(_grade);
		
		if (_currentGrade == null)	return null;
		
		var	_query	= Instance.listStageTerritoryGradeBonus.Where(_s => _s.drop_bonus_count > _currentGrade.drop_bonus_count);
		
		try
		{
			var _array	= _query.ToArray();
			Array.Sort(_array, (_a, _b) => _a.territory_grade - _b.territory_grade);
			
			if (0 < _array.Length)	return _array[0];
			
			Debug.Log("Next Drop Bonus Not Found!");
			return null;
		}
		catch
		{
			MasterDB.QueryError(_grade);
			return null;
		}
	}

	// ============================================================ //
	// Mission
	
	[Serializable]
	public class StageMission : Data
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return this.m_id; } }
		
		[SerializeField] private	int		m_stage_id;
		public			int		stage_id { get { return this.m_stage_id; } }
		
		[SerializeField] private	int		m_mission_num;
		public			int		mission_num { get { return this.m_mission_num; } }
		
		[SerializeField] private	int		m_mission_type;
		public			int		mission_type { get { return this.m_mission_type; } }
		
		[SerializeField] private	int		m_mission_param;
		public			int		mission_param { get { return this.m_mission_param; } }
		
		[SerializeField] private	int		m_mission_count;
		public			int		mission_count { get { return this.m_mission_count; } }
		
		[SerializeField] private	int		m_range_type;
		public			int		range_type { get { return this.m_range_type; } }
		
		[SerializeField] private	string		m_mission_text;
		public			string		mission_text { get { return this.m_mission_text; } }
	}
		
		[SerializeField] private	List<StageMission>	listMission;

	[Serializable]
	public class MissionLocalize : DataLocalize
	{
		[SerializeField] private 	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_mission_type;
		public			int		mission_type { get { return m_mission_type; } }
		
		[SerializeField] private	int		m_range_type;
		public			int		range_type { get { return m_range_type; } }
	}
		
		[SerializeField] private	List<MissionLocalize> listMissionLocalize;

	[Serializable]
	public class StageMissionText : DataLocalize
	{	
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_stage_id;
		public			int		stage_id { get { return m_stage_id; } }

		[SerializeField] private	int		m_mission_num;
		public			int		mission_num { get { return m_mission_num; } }
	}

		[SerializeField] private	List<StageMissionText>	listMissionText;

	/// <summary>
	/// Returns every mission row for a stage and mission_num. The array is empty rather than null
	/// when none match, since ToArray does not throw on an empty sequence.
	/// </summary>
	public static StageMission[] f_GetMissionDataByStageID(int _stageID, int _missionNum)
	{
		var _query	= Instance.listMission.Where(_m => _m.stage_id == _stageID &&  _m.mission_num == _missionNum);
		try{ return _query.ToArray(); }
		catch{ MasterDB.QueryError(_stageID, _missionNum); return null; }
	}

	/// <summary>
	/// Without a range (the default -1 or any value below 1), or for types 11 and 12, the row is
	/// matched by mission_type alone, so Single succeeds only if exactly one row has that type.
	/// Otherwise type and range_type must both match. For example, (5, 2) selects the type-5 row
	/// with range_type 2, while (5) needs type 5 to be unique.
	/// </summary>
	public static MissionLocalize f_GetMissionLocalizeDataByMissionType(int _missionType, int _rangeType = -1)
	{
		if (_missionType == 11 || _missionType == 12 || _rangeType < 1)	// Time-Mission, No Range
		{
			var _query	= Instance.listMissionLocalize.Where(_m => _m.mission_type == _missionType);
			try{ return _query.Single(); }
			catch{ MasterDB.QueryError(_missionType, _rangeType); return null; }
		}
		else
		{
			var _query	= Instance.listMissionLocalize.Where(_m => _m.mission_type == _missionType && _m.range_type == _rangeType);
			try{ return _query.Single(); }
			catch{ MasterDB.QueryError(_missionType, _rangeType); return null; }
		}
	}





	/// <summary>
	/// Keyed by stage and mission_num like f_GetMissionDataByStageID, but expects exactly one text
	/// row per pair and returns null otherwise.
	/// </summary>
	public static StageMissionText f_GetMissionTextDataByStageID(int _stageID, int _missionNum)
	{
		var _query	= Instance.listMissionText.Where(_m => _m.stage_id == _stageID && _m.mission_num == _missionNum);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_stageID, _missionNum); return null; }
	}


}
