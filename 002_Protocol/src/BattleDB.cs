/*
 * Holds the battle master tables (areas, area maps, area settings, stages, their localized rows
 * and messages) as Unity-serialized lists on one scene object, and answers lookups on them through
 * static methods. Every method reaches the lists through Instance, which finds the BattleDB in the
 * scene and caches it. Single-row lookups use LINQ Single, so a key with no row or with several
 * rows is passed to QueryError and yields null. Array lookups filter the rows, copy them to a new
 * array and sort that copy by a number column, so the stored lists keep their order.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class BattleDB : MasterDB
{
	// -------------------------
	// [public static]	Instance
	// 
	// Get Instance.
	// -------------------------
	private static BattleDB instance;
	/// <summary>
	/// Finds the BattleDB in the loaded scene on first access and caches it; if the scene has none,
	/// null is returned and the search runs again on the next access.
	/// </summary>
	public static BattleDB Instance
	{
		get
		{
			if( instance == null )
			{
				// Unity's FindObjectOfType returns null when no matching object exists, so the
				// cache only fills once an instance is present.
				instance = (BattleDB)FindObjectOfType( typeof( BattleDB ) );
			}
			return instance;
		}
	}
	
	
	#region DBuse


	// -------------------------
	// [System.Serializable]
	// DB_Def
	// 
	// db_[e].txtに対応
	// -------------------------


	// -------------------------
	// db_area.txt
	// -------------------------
	[Serializable]
	public class Area : Data
	{
		/// <summary>
		/// Fields are private and filled through Unity serialization; the read-only properties
		/// below keep callers from changing master rows.
		/// </summary>
		[SerializeField]private int		m_id;				// ID.
		[SerializeField]private int		m_area_id;			// エリアID.
		[SerializeField]private int		m_world_id;			// ワールドID.
		/// <summary>
		/// area_number is the sort key of f_GetAreaDataArrayAll, while area_id is the key that the
		/// area lookups match on.
		/// </summary>
		[SerializeField]private int		m_area_number;		// エリア番号.
		[SerializeField]private int		m_use_heart_count;	// 消費ハート数.
		[SerializeField]private int		m_play_time;		// プレイ時間.
		[SerializeField]private int		m_need_user_level;	// 必要ユーザーレベル.
		[SerializeField]private int		m_reward_id;		// おまけID.
		[SerializeField]private int		m_reward_count;		// おまけ個数.

		public int id				{ get{ return m_id; } }
		public int area_id			{ get{ return m_area_id; } }
		public int world_id			{ get{ return m_world_id; } }
		public int area_number		{ get{ return m_area_number; } }
		public int use_heart_count	{ get{ return m_use_heart_count; } }
		public int play_time		{ get{ return m_play_time; } }
		public int need_user_level	{ get{ return m_need_user_level; } }
		public int reward_id		{ get{ return m_reward_id; } }
		public int reward_count		{ get{ return m_reward_count; } }
	}
	
	
	// -------------------------
	// db_area_map.txt
	// -------------------------
	[Serializable]
	public class AreaMap : Data
	{
		[SerializeField]private int		m_id;			// ID.
		[SerializeField]private int		m_area_id;		// エリアID.
		/// <summary>
		/// Orders the maps of one area in f_GetAreaMapDataArrayByAreaID.
		/// </summary>
		[SerializeField]private int		m_map_index;	// マップインデックス.
		[SerializeField]private int		m_area_map_id;	// エリアマップID.

		public int id			{ get{ return m_id; } }
		public int area_id		{ get{ return m_area_id; } }
		public int map_index	{ get{ return m_map_index; } }
		public int area_map_id	{ get{ return m_area_map_id; } }
	}
	
	
	// -------------------------
	// db_area_localize.txt
	// -------------------------
	[Serializable]
	public class AreaLocalize : DataLocalize
	{
		[SerializeField]private int		m_id;			// ID.
		[SerializeField]private int		m_area_id;		// エリアID.

		public int id			{ get{ return m_id; } }
		public int area_id		{ get{ return m_area_id; } }
	}
	
	
	// -------------------------
	// db_area_setting.txt
	// -------------------------
	[Serializable]
	public class AreaSetting : Data
	{
		[SerializeField]private int		m_id;			// ID.
		[SerializeField]private int		m_area_id;		// エリアID.
		/// <summary>
		/// One area has several rows; stage_number orders them, and together with area_id it picks
		/// one row in f_GetAreaSettingDataByAreaID.
		/// </summary>
		[SerializeField]private int		m_stage_number;	// ステージ番号.
		/// <summary>
		/// Only rows where this is 0 are returned by
		/// f_GetAreaSettingDataArrayOnlyPlayStageByAreaID.
		/// </summary>
		[SerializeField]private int		m_player_number;// プレイヤー番号.
		[SerializeField]private float	m_pos_x;		// X座標.
		[SerializeField]private float	m_pos_y;		// Y座標.

		public int id			{ get{ return m_id; } }
		public int area_id		{ get{ return m_area_id; } }
		public int stage_number	{ get{ return m_stage_number; } }
		public int player_number{ get{ return m_player_number; } }
		public float pos_x		{ get{ return m_pos_x; } }
		public float pos_y		{ get{ return m_pos_y; } }
	}
	
	
	// -------------------------
	// db_stage.txt
	// -------------------------
	[Serializable]
	public class Stage : Data
	{
		[SerializeField]private int		m_id;				// ID.
		/// <summary>
		/// stage_id, not id, is the key that f_GetStageDataByStageID matches on; StageLocalize rows
		/// join on the same value.
		/// </summary>
		[SerializeField]private int		m_stage_id;			// ステージID.
		[SerializeField]private int		m_use_heart_count;	// 消費ハート数.
		[SerializeField]private int		m_field_id;			// フィールド番号.
		[SerializeField]private int		m_stage_time;		// ステージ時間.
		[SerializeField]private float	m_fever;			// フィーバー時間.
		[SerializeField]private int		m_element;			// 属性.
		[SerializeField]private int		m_battle_type;		// バトル種類.
		[SerializeField]private int		m_get_user_exp;		// 獲得ユーザー経験値.
		[SerializeField]private int		m_get_character_exp;// 獲得キャラクター経験値.

		public int id					{ get{ return m_id; } }
		public int stage_id				{ get{ return m_stage_id; } }
		public int use_heart_count		{ get{ return m_use_heart_count; } }
		public int field_id				{ get{ return m_field_id; } }
		public int stage_time			{ get{ return m_stage_time; } }
		public float fever				{ get{ return m_fever; } }
		public int element				{ get{ return m_element; } }
		public int battle_type			{ get{ return m_battle_type; } }
		public int get_user_exp			{ get{ return m_get_user_exp; } }
		public int get_character_exp	{ get{ return m_get_character_exp; } }
	}
	[Serializable]
	public class StageLocalize : DataLocalize
	{
		[SerializeField]private int		m_id;				// ID.
		[SerializeField]private int		m_stage_id;			// ステージID.
		[SerializeField]private string	m_japanese_hint;	// 和名(ヒント).
		
		public int id					{ get{ return m_id; } }
		public int stage_id				{ get{ return m_stage_id; } }
		public string japanese_hint		{ get{ return m_japanese_hint; } }
	}
	
	
	// -------------------------
	// db_message.txt
	// -------------------------
	[Serializable]
	public class Message : Data
	{
		[SerializeField]private int		m_id;			// ID.
		/// <summary>
		/// message_id is both the sort key of f_GetMessageDataArrayAll and the key of
		/// f_GetMessageDataByMessageID.
		/// </summary>
		[SerializeField]private int		m_message_id;	// メッセージID.
		[SerializeField]private int		m_category;		// 種類.
		[SerializeField]private string	m_message;		// メッセージ.
		
		public int id			{ get{ return m_id; } }
		public int message_id	{ get{ return m_message_id; } }
		public int category		{ get{ return m_category; } }
		public string message	{ get{ return m_message; } }
	}
	#endregion

	// --------------------------------------------
	// listDB
	// --------------------------------------------

	// -------------------------
	// db_area.txt
	// -------------------------
	[SerializeField]private List<Area>				listArea = null;
	
	// -------------------------
	// db_area_map.txt
	// -------------------------
	[SerializeField]private List<AreaMap>			listAreaMap = null;
	
	// -------------------------
	// db_area_localize.txt
	// -------------------------
	[SerializeField]private List<AreaLocalize>		listAreaLocalize = null;

	// -------------------------
	// db_area_setting.txt
	// -------------------------
	[SerializeField]private List<AreaSetting>		listAreaSetting = null;

	// -------------------------
	// db_stage.txt
	// -------------------------
	[SerializeField]private List<Stage>				listStage = null;

	// -------------------------
	// db_stage_localize.txt
	// -------------------------
	[SerializeField]private List<StageLocalize>	listStageLocalize = null;

	// -------------------------
	// db_message.txt
	// -------------------------
	[SerializeField]private List<Message>			listMessage = null;


	// --------------------------------------------
	// [public] BattleDB.Func
	// テーブル検索.
	// 
	// 該当データが無い場合、QueryError を出して null を返す.
	// --------------------------------------------


	// -------------------------
	// db_area.txt
	// -------------------------
	public static Area[] f_GetAreaDataArrayAll()
	{
		// ToArray makes a new array, so the sort below reorders only the copy and listArea keeps
		// its serialized order; with no filter there is no catch, and an empty list gives an empty
		// array.
		Area[] datas = Instance.listArea.ToArray();
		// The comparer subtracts keys: area_number 3 against 1 gives 2, which is positive, so 3 is
		// placed after 1. Array.Sort is not stable, so rows with equal area_number can come back
		// in any order.
		Array.Sort( datas, (_a,_b) => _a.area_number - _b.area_number );	//, area_number で昇順に並び替え.
		return datas;
	}
	public static Area f_GetAreaDataByAreaID( int _areaID )
	{
		var filtered = from _a in Instance.listArea
					   where _a.area_id == _areaID
					   select _a;
		
		try
		{
			// Single throws both when no row and when more than one row has this area_id, so a
			// duplicate area_id also ends in the catch and returns null.
			return filtered.Single();
		}
		catch
		{
			QueryError( _areaID );
			return null;
		}
	}


	// -------------------------
	// db_area_map.txt
	// -------------------------
	public static AreaMap[] f_GetAreaMapDataArrayByAreaID( int _areaID )
	{
		var filtered = from _am in Instance.listAreaMap
					   where _am.area_id == _areaID
					   select _am;

		try
		{
			// ToArray does not throw when nothing matches, so an unknown area_id gives an empty
			// array rather than QueryError and null.
			AreaMap[] datas = filtered.ToArray();
			// Returns the maps of one area by map_index, e.g. indexes 2, 0, 1 come back as 0, 1,
			// 2.
			Array.Sort( datas, (_a,_b) => _a.map_index - _b.map_index );	//, index で昇順に並び替え.
			return datas;
		}
		catch
		{
			QueryError( _areaID );
			return null;
		}
	}
	
	
	// -------------------------
	// db_area_localize.txt
	// -------------------------
	public static AreaLocalize f_GetAreaLocalizeDataByAreaID( int _areaID )
	{
		var filtered = from _al in Instance.listAreaLocalize
					   where _al.area_id == _areaID
					   select _al;
		
		try
		{
			// Exactly one localized row must carry this area_id; zero or duplicates give null.
			return filtered.Single();
		}
		catch
		{
			QueryError( _areaID );
			return null;
		}
	}


	// -------------------------
	// db_area_setting.txt
	// -------------------------
	public static AreaSetting[] f_GetAreaSettingDataArrayByAreaID( int _areaID )
	{
		var filtered = from _as in Instance.listAreaSetting
					   where _as.area_id == _areaID
					   select _as;

		try
		{
			// As with area maps, an area with no settings yields an empty array, not null.
			AreaSetting[] datas = filtered.ToArray();
			Array.Sort( datas, (_a,_b) => _a.stage_number - _b.stage_number );	//, stage_number で昇順に並び替え.
			return datas;
		}
		catch
		{
			QueryError( _areaID );
			return null;
		}
	}
	public static AreaSetting[] f_GetAreaSettingDataArrayOnlyPlayStageByAreaID( int _areaID )
	{
		// Same as f_GetAreaSettingDataArrayByAreaID but with a second filter: for rows with
		// stage_number 1, 2 and 3 where row 2 has player_number 1, the result holds rows 1 and 3
		// in that order.
		var filtered = from _as in Instance.listAreaSetting
					   where (_as.area_id == _areaID) &&
							 (_as.player_number == 0)
					   select _as;
		
		try
		{
			AreaSetting[] datas = filtered.ToArray();
			Array.Sort( datas, (_a,_b) => _a.stage_number - _b.stage_number );	//, stage_number で昇順に並び替え.
			return datas;
		}
		catch
		{
			QueryError( _areaID );
			return null;
		}
	}
	public static AreaSetting f_GetAreaSettingDataByAreaID( int _areaID, int _stageNum )
	{
		// Both area_id and stage_number must match, and Single needs that pair to occur in exactly
		// one row.
		var filtered = from _as in Instance.listAreaSetting
					   where (_as.area_id == _areaID) &&
							 (_as.stage_number == _stageNum)
					   select _as;
		
		try
		{
			return filtered.Single();
		}
		catch
		{
			// QueryError receives the area ID only; _stageNum is not passed to it.
			QueryError( _areaID );
			return null;
		}
	}


	// -------------------------
	// db_stage.txt
	// -------------------------
	public static Stage f_GetStageDataByStageID( int _stageID )
    {
		var filtered = from _s in Instance.listStage
					   where _s.stage_id == _stageID
					   select _s;
				
		try
		{
			// A stage_id that is missing or occurs in several rows returns null after QueryError.
			return filtered.Single();
		}
		catch
		{
			QueryError( _stageID );
			return null;
		}
    }


	// -------------------------
	// db_stage_localize.txt
	// -------------------------
	public static StageLocalize f_GetStageLocalizeDataByStageID( int _stageID )
	{
		var filtered = from _s in Instance.listStageLocalize
					   where _s.stage_id == _stageID
					   select _s;
		
		try
		{
			// Matches on stage_id, so a stage's localized row is found with the same ID used for
			// its Stage row.
			return filtered.Single();
		}
		catch
		{
			QueryError( _stageID );
			return null;
		}
	}


	// -------------------------
	// db_message.txt
	// -------------------------
	public static Message[] f_GetMessageDataArrayAll()
	{
		// Copies listMessage before sorting, so the serialized list keeps its order; an empty list
		// returns an empty array without QueryError.
		Message[] datas = Instance.listMessage.ToArray();
		Array.Sort( datas, (_a,_b) => _a.message_id - _b.message_id );	//, message_id で昇順に並び替え.
		return datas;
	}
	public static Message f_GetMessageDataByMessageID( int _messageID )
	{
		var filtered = from _m in Instance.listMessage
					   where _m.message_id == _messageID
					   select _m;

		try
		{
			// Zero or several rows with this message_id both end in the catch and give null.
			return filtered.Single();
		}
		catch
		{
			QueryError( _messageID );
			return null;
		}
	}
}
