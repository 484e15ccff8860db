using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Master table of daily and weekly ranking rewards and the king messages, read through static
/// lookups.
/// </summary>
public class RankingDB : MasterDB
{
	private static RankingDB instance;
	public static RankingDB Instance
	{
		get
		{
			if(instance == null) instance = (RankingDB)FindObjectOfType(typeof(RankingDB));
			return instance;
		}
	}

	//
	// [JCT] 通常テーブル
	//
	[System.Serializable] public class DailyRankingBaseReward : Data
	{
		//[JCT] ID
		[SerializeField] int m_id;
		public int id {get{return m_id;}}

		//[JCT] カテゴリID
		[SerializeField] string m_category_id;
		public string category_id {get{return m_category_id;}}

		//[JCT] 報酬ID
		[SerializeField] int m_reward_id;
		public int reward_id {get{return m_reward_id;}}

		//[JCT] 報酬パラメータ
		[SerializeField] int m_reward_param;
		public int reward_param {get{return m_reward_param;}}

		//[JCT] メッセージ
		[SerializeField] string m_message;
		public string message {get{return m_message;}}

		//[C] Constructor
		public DailyRankingBaseReward() {}
	}
	[SerializeField] List<DailyRankingBaseReward> listDailyRankingReward;

	//
	// [JCT] リスト取得
	//
	public static DailyRankingBaseReward GetReward(string _category_id)
	{
		// Each category must match exactly one reward row; none or several log and return null.
		var query = Instance.listDailyRankingReward.Where(_d => _d.category_id == _category_id);
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError(_category_id);
		}
		return null;
	}


	//
	// [JCT] 週間テーブル
	//
	[System.Serializable] public class WeeklyRankingReward : Data
	{
		//[JCT] ID
		[SerializeField] int m_id;
		public int id {get{return m_id;}}

		//[JCT] 報酬ID
		[SerializeField] int m_reward_id;
		public int reward_id {get{return m_reward_id;}}

		//[JCT] 報酬パラメータ
		[SerializeField] int m_reward_param;
		public int reward_param {get{return m_reward_param;}}

		//[C] Constructor
		public WeeklyRankingReward() {}
	}
	[SerializeField] List<WeeklyRankingReward> listWeeklyRankingReward;

	//
	// [JCT] リスト取得
	//
	public static WeeklyRankingReward GetWeeklyReward() {
		// The whole weekly list is the query, so it must hold exactly one row; an empty or longer
		// list logs and returns null.
		var query = Instance.listWeeklyRankingReward;

		try {
			return query.Single();
		} catch {
			QueryError();
		}
		return null;
	}

	//
	// [JCT] メッセージテーブル
	//
	[System.Serializable] public class KingText : Data
	{
		//[JCT] ID
		[SerializeField] int m_id;
		public int id {get{return m_id;}}

		//[JCT] カテゴリ
		[SerializeField] int m_category;
		public int category {get{return m_category;}}

		//[JCT] パラメータ１
		[SerializeField] int m_param1;
		public int param1 {get{return m_param1;}}

		//[JCT] パラメータ２
		[SerializeField] float m_param2;
		public float param2 {get{return m_param2;}}

		//[JCT] メッセージ
		[SerializeField] string m_message;
		public string message {get{return m_message;}}
		
		//[C] Constructor
		public KingText() {}

		//[JCT] カテゴリ値 (GetKingTextDataArrayByCategory は int を取る)
		public static class Category
		{
			// The code reads categories 1 (RankingViewDaily), 3 and 4 (UIResultMainRanking) as
			// literals; nothing else fixes this one, so it takes the unused 2.
			public const int DAILY_CHALLENGE = 2;
		}
	}
	[SerializeField] List<KingText> listKingText;

	//
	// [JCT] リスト取得
	//
	public static string GetKingMessage(int _category) {
		// Single() requires exactly one message per category; use the array lookup for categories
		// with several rows.
		var query = Instance.listKingText.Where(_k => _k.category == _category);

		try {
			return query.Single().message;
		} catch {
			QueryError(_category);
		}
		return null;
	}	
	
	/// <summary>
	/// Returns every row of the category; an unknown category gives an empty array, not null.
	/// </summary>
	public static KingText[] GetKingTextDataArrayByCategory(int _category) {
		var query = Instance.listKingText.Where(_k => _k.category == _category);

		try {
			return query.ToArray();
		} catch {
			QueryError(_category);
		}
		return null;
	}	
}
