/*
 * Holds the player level and rank tables as serialized lists on one scene object reached through
 * Instance, and answers static lookups over them. Each lookup reports a miss through QueryError
 * and returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerDB : MasterDB
{
	private static PlayerDB instance;
	public static PlayerDB Instance
	{
		get
		{
			if(instance == null) instance = (PlayerDB)FindObjectOfType(typeof(PlayerDB));
			return instance;
		}
	}


	//
	// [JCT] 通常テーブル
	//
	[System.Serializable] public class LevelTable : Data
	{
		//[JCT] ID
		[SerializeField] int m_id;
		public int id {get{return m_id;}}

		//[JCT] レベル
		[SerializeField] int m_level;
		public int level {get{return m_level;}}

		//[JCT] 到達経験値
		[SerializeField] int m_total_exp;
		public int total_exp {get{return m_total_exp;}}

		//[JCT] ハートの最大値
		[SerializeField] int m_max_heart;
		public int max_heart {get{return m_max_heart;}}

		//[JCT] キャラクターの最大レベル
		[SerializeField] int m_max_character_level;
		public int max_character_level {get{return m_max_character_level;}}

		
		//[C] Constructor
		public LevelTable()
		{
		}
	}
	[SerializeField] List<LevelTable> listLevelTable;
	public static LevelTable f_GetLevelTableByLevel(int _level)
	{
		var query = Instance.listLevelTable.Where(_l => _l.level == _level);
		try
		{
			// Single throws on no match or on a duplicated level, so either case ends in
			// QueryError and null.
			return query.Single();
		}
		catch
		{
			QueryError(_level);
		}
		return null;
	}
	public static LevelTable f_GetLevelTableByTotalExp(int _totalExp)
	{
		// Returns the highest level already reached. With thresholds 0, 100 and 250 for levels 1
		// to 3, an exp of 180 keeps levels 1 and 2 and returns level 2. Exp below every threshold
		// leaves nothing for First, which throws.
		var query = Instance.listLevelTable.Where(_l => _l.total_exp <= _totalExp).OrderByDescending(_l => _l.level);
		try
		{
			return query.First();
		}
		catch
		{
			QueryError(_totalExp);
		}
		return null;
	}

	//
	// [JCT] 通常テーブル
	//
	[System.Serializable] public class RankTable : Data
	{
		//[JCT] ID
		[SerializeField] int m_id;
		public int id {get{return m_id;}}

		//[JCT] ランク
		[SerializeField] string m_rank;
		public string rank {get{return m_rank;}}

		//[JCT] 最低レベル
		[SerializeField] int m_min_level;
		public int min_level {get{return m_min_level;}}


		//[C] Constructor
		public RankTable()
		{
		}
	}
	[SerializeField] List<RankTable> listRankTable;
	public static string f_GetRankByLevel(int _level)
	{
		// Picks the largest min_level not above the level: with C at 1, B at 10 and A at 30, level
		// 15 gives B.
		var query = Instance.listRankTable.Where(_r => _r.min_level <= _level).OrderByDescending(_r => _r.min_level);
		try
		{
			return query.First().rank;
		}
		catch
		{
			QueryError(_level);
		}
		return null;
	}
}
