/*
 * Keeps shared shooting tables (config entries by key, hit-rate bonus bands, count rows and
 * attribute rows) as serialized lists on one scene object reached through Instance. Static lookups
 * filter these lists with LINQ. Single-row lookups report a missing or duplicated match through
 * QueryError and return null, while the count lookup returns every matching row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ShootingCommonDB : シューティング共通データベース
/// </summary>
public class ShootingCommonDB : MasterDB
{
	//[JCT] 自シングルトン
	private static ShootingCommonDB instance;
	public static ShootingCommonDB Instance
	{
		get
		{
			// Found once with FindObjectOfType and cached. While no such object is loaded, each
			// access searches again.
			if(instance == null) instance = (ShootingCommonDB)FindObjectOfType(typeof(ShootingCommonDB));
			return instance;
		}
	}


	//
	// [JCT] コンフィグテーブル
	//
	[System.Serializable] public class Config : Data
	{
		//[JCT] ID
		[SerializeField] int m_id;
		public int id {get{return m_id;}}

		//[JCT] key
		[SerializeField] string m_key;
		public string key {get{return m_key;}}

		//[JCT] param1
		[SerializeField] float m_param1;
		public float param1 {get{return m_param1;}}

		//[JCT] param2
		[SerializeField] float m_param2;
		public float param2 {get{return m_param2;}}

		//[JCT] param3
		[SerializeField] float m_param3;
		public float param3 {get{return m_param3;}}

		//[JCT] param4
		[SerializeField] float m_param4;
		public float param4 {get{return m_param4;}}

		// [CS] Constructor
		public Config() {}
	}
	[SerializeField] List<Config> configs;
	public static Config f_GetConfigByKey(string _key)
	{
		var query = Instance.configs.Where(_c => _c.key == _key);
		try
		{
			// Keys must be unique: a missing key or two rows sharing one both make Single throw,
			// and the caller gets null.
			return query.Single();
		}
		catch
		{
			QueryError(_key);
		}
		return null;
	}


	//
	// [HS] ヒット率テーブル
	//
	[System.Serializable] public class HitRateBonus : Data
	{
		//[HS] ID
		[SerializeField] int m_id;
		public int id {get{return m_id;}}

		//[HS] ヒット率最小
		[SerializeField] int m_hit_rate_min;
		public int hit_rate_min {get{return m_hit_rate_min;}}
		
		//[HS] ヒット率最大
		[SerializeField] int m_hit_rate_max;
		public int hit_rate_max {get{return m_hit_rate_max;}}
		
		//[HS] ヒット率ボーナス
		[SerializeField] float m_hit_rate_bonus;
		public float hit_rate_bonus {get{return m_hit_rate_bonus;}}

		//[HS] Constructor
		public HitRateBonus()
		{
		}
	}
	[SerializeField] List<HitRateBonus> hitRates;
	public static HitRateBonus f_GetHitRateBonusByHitRate(int _hitRate)
	{
		// Both bounds are inclusive: with bands 0 to 49 and 50 to 100, a rate of 50 falls in the
		// second band. A rate covered by overlapping bands matches twice, and one outside all
		// bands matches none. Either way Single throws and null is returned.
		var query = Instance.hitRates.Where(_h => (_h.hit_rate_min <= _hitRate && _hitRate <= _h.hit_rate_max));
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError(_hitRate);
		}
		return null;
	}


	//
	// [CS] 回数テーブル
	//
	[System.Serializable] public class Count : Data
	{
		[SerializeField] int m_count_id;
		[SerializeField] int m_count;
		[SerializeField] int m_score;

		public int count_id { get { return m_count_id; } }
		public int count    { get { return m_count; } }
		public int score    { get { return m_score; } }

		public Count() { }
	}

	[SerializeField] List<Count> counts;
	public static Count[] f_GetCountArrayByID(int _id)
	{
		// Several rows may share a count_id, and all of them come back in list order. An unknown
		// ID gives an empty array rather than null.
		var query = Instance.counts.Where(_s => _s.count_id == _id);
		try
		{
			return query.ToArray();
		}
		catch
		{
			QueryError(_id);
		}
		return null;
	}

	//
	// [CS] 属性テーブル
	//
	[System.Serializable]
	public class Attribute : Data
	{
		[SerializeField] int m_attribute_id;
		[SerializeField] int m_attribute;
		[SerializeField] int m_type;
		[SerializeField] float m_param;
		[SerializeField] float m_score;

		public int   attribute_id  { get { return m_attribute_id; } }
		public int   attribute { get { return m_attribute; } }
		public int   type   { get { return m_type; } }
		public float param { get { return m_param; } }
		public float score { get { return m_score; } }

		public Attribute() { }
	}

	[SerializeField] List<Attribute> attributes;
	public static Attribute f_GetAttributeByID( int _id )
	{
		// attribute_id must be unique in the table, since Single fails on zero or several matches.
		var query = Instance.attributes.Where( _s => _s.attribute_id == _id );
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError( _id );
		}
		return null;
	}
}
