/*
 * Holds the per-stage score bonus table and answers static queries over it, by stage or by
 * character, through the lazily found Instance. Matches are gathered with Where and ToArray, so no
 * match gives an empty array rather than an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageCommonDB : MasterDB
{
	[SerializeField] private List<ScoreBonus> listScoreBonus;
	
	#region static member
	
	private static StageCommonDB instance = null;
	public static StageCommonDB Instance
	{
		get {
			if( instance == null )
			{
				instance = (StageCommonDB)FindObjectOfType(typeof(StageCommonDB));
			}
			return instance;
		}
	}
	public static ScoreBonus[] f_GetScoreBonusDataByStageID( int _stageID )
	{
		IEnumerable<ScoreBonus> searchResult = Instance.listScoreBonus.Where( _s => _s.stage_id == _stageID );
		try
		{
			return searchResult.ToArray();
		}
		catch
		{
			QueryError( _stageID );
		}
		return null;
	}
	/// <summary>
	/// Sorts the stage's rows by character_id in ascending order, then keeps, for each
	/// character_base_id, the first and so the smallest character_id. For example, ids 1000102 and
	/// 1000101 both have base 10001, so only 1000101 is returned for that base.
	/// </summary>
	public static int[] f_GetScoreBonusCharacterIDsByStageID( int _stageID )
	{
		IEnumerable<ScoreBonus> searchResult = Instance.listScoreBonus.Where( _s => _s.stage_id == _stageID );
		try
		{
			ScoreBonus[] array = searchResult.ToArray();
			Array.Sort(array, (ScoreBonus _a, ScoreBonus _b) => _a.character_id - _b.character_id);
			Dictionary<int,int> dicGroup = new Dictionary<int,int>();
			foreach( ScoreBonus _e in array ){ if( !dicGroup.ContainsKey( _e.character_base_id ) ) { dicGroup[_e.character_base_id] = _e.character_id; } }
			return dicGroup.Values.ToArray();
		}
		catch
		{
			QueryError( _stageID );
		}
		return null;
	}
	public static ScoreBonus[] f_GetScoreBonusDataByCharacterID( int _characterID )
	{
		IEnumerable<ScoreBonus> searchResult = Instance.listScoreBonus.Where( _s => _s.character_id == _characterID );
		try
		{
			return searchResult.ToArray();
		}
		catch
		{
			QueryError( _characterID );
		}
		return null;
	}
	#endregion


	#region data class

	[Serializable]
	public class ScoreBonus : Data
	{
		[SerializeField] private int m_id;
		[SerializeField] private int m_stage_id;
		[SerializeField] private int m_character_id;
		[SerializeField] private float m_add_bonus_rate;

		public int id { get { return m_id; } }
		public int stage_id { get { return m_stage_id; } }
		public int character_id { get { return m_character_id; } }
		/// <summary>
		/// Drops the last two digits and keeps the low five of what remains: 123456789 / 100 =
		/// 1234567, and 1234567 % 100000 = 34567.
		/// </summary>
		public int character_base_id { get { return (m_character_id / 100) % 100000; } }
		public float add_bonus_rate { get { return m_add_bonus_rate; } }
	}

	#endregion
}
