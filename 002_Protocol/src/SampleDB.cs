/*
 * A sample master-data table: serialized Summary and TestData lists on a MasterDB subclass. Static
 * lookups reach the scene instance lazily and filter testData by id with LINQ. When a query
 * throws, they call QueryError and return null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//-------------------------------------------------------------------
public class SampleDB : MasterDB
{
	[System.Serializable] public class Summary : MasterDB.Data // 個人用親データ群
	{
		[SerializeField] private	int		m_id;
		public	int		id			{ get { return m_id;		} }

		[SerializeField] private	string	m_name;
		public	string	name		{ get { return m_name;		} }
	}

	[System.Serializable] public class TestData : MasterDB.Data
	{
		[SerializeField] private	int		m_id;
		public	int		id			{ get { return m_id;		 } }

		[SerializeField] private	string	m_string_value;
		public	string	string_value		{ get { return m_string_value;		 } }

		[SerializeField] private	bool	m_bool_value;
		public	bool	bool_value			{ get { return m_bool_value;		 } }

		[SerializeField] private	int		m_int_value;
		public	int		int_value			{ get { return m_int_value;		 } }

		[SerializeField] private	long	m_long_value;
		public	long	long_value			{ get { return m_long_value;		 } }

		[SerializeField] private	float	m_float_value;
		public	float	float_value			{ get { return m_float_value;		 } }

		[SerializeField] private	double	m_double_value;
		public	double	double_value		{ get { return m_double_value;		 } }
    }

	//-------------------------------------------------------------------
	private static SampleDB instance;
	public	static SampleDB Instance {
		get {
			// The instance is cached after it is first found. If none is in the scene, the search
			// runs again on the next access.
			if( instance==null ){
				instance = FindObjectOfType( typeof(SampleDB) ) as SampleDB;
			}
			return instance;
		}
	}

	//-------------------------------------------------------------------
	// データ検索用ラッパー
	public static TestData f_GetTestDataById( int _id )
	{
		// Single throws on zero or on several matches, so a missing id and a duplicate id (say id
		// 2 listed twice) both return null.
		IEnumerable<TestData> q = from p in Instance.testData where p.id == _id select p;
		try{
			return q.Single();
		}
		catch{
            QueryError( _id );
			return null;
		}
	}
	public static TestData[] f_GetTestDataArrayById( int _topId , int _endId )
	{
		// The range is inclusive at both ends. No match gives an empty array, because ToArray does
		// not throw on an empty sequence.
		IEnumerable<TestData> q = from p in Instance.testData where _topId <= p.id && p.id <= _endId select p;
		try{
			return q.ToArray();
		}
		catch{
            QueryError( _topId , _endId );
			return null;
		}
	}


	//-------------------------------------------------------------------
	[SerializeField] private List<SampleDB.Summary> summary;
	/// <summary>
	/// Filled through Unity serialization and read by the static lookups through Instance.
	/// </summary>
	[SerializeField] private List<SampleDB.TestData> testData;
}
