/*
 * Holds game-wide master tables on one scene component and serves them through static lookups.
 * Each getter reaches the component through the lazily cached Instance and filters one list by its
 * string key. Most getters expect exactly one matching row; the numeric ones return that row's
 * param1, and the others return the whole row or a token string. When a lookup throws, the getter
 * calls QueryError and returns 0, null or an empty value instead, so callers must treat those
 * results as "not found".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameDB : MasterDB
{
	#region SerializeField
	[SerializeField]
	private List<Game> listGame = null;     // リスト

	[SerializeField]
	private List<URL> listURL = null;       // URLリスト

	[SerializeField]
	private List<NotificationSetting> listNotificationSetting = null;

	[SerializeField]
	private List<AdjustToken> listAdjustToken = null;
	#endregion

	#region Fields
	/// <summary>
	/// Cache for Instance; it stays null until the first access finds the component.
	/// </summary>
	private static GameDB instance;
	#endregion

	#region Property
	// Singleton
	public static GameDB Instance
	{
		// FindObjectOfType runs only while the cache is null. Unity's null comparison also treats
		// a destroyed component as null, so a replacement is found again. If no component exists,
		// Instance is null and the list access in each getter throws to the caller, because that
		// access sits outside the try blocks.
		get
		{
			if (instance == null)
			{
				instance = (GameDB)FindObjectOfType(typeof(GameDB));
			}
			return instance;
		}
	}
	#endregion

	#region Database value indexer
	// プレイヤーのレベル上限値を返す
	public static int GetPlayerLevelCap ()
	{
		// Where is deferred, so the filter only runs inside Single. Single throws when no row or
		// more than one row has the key. Example: two rows keyed PlayerLevelCap make this return 0
		// rather than either value. Keys are compared with ordinary case-sensitive string
		// equality.
		IEnumerable<Game> query = Instance.listGame
															   .Where (_g => _g.key == LevelCap);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			// 0 is also the failure value, so a caller cannot tell a missing row from a row whose
			// param1 is 0.
			return 0;
		}
	}

	// 五兆員登録上限数を返す
	public static int GetMaxCharacterList ()
	{
		IEnumerable<Game> query = Instance.listGame
															   .Where (_g => _g.key == MaxChara);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}
	// ジュエルの所持上限数を返す
	public static int GetMaxJewelCount ()
	{
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == MaxJewel);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}
	// ハートの所持上限数を返す
	public static int GetMaxHeartCount ()
	{
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == MaxHeart);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}
	// コインの所持上限数を返す
	public static int GetMaxCoinCount ()
	{
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == MaxCoin);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}
	// お手伝いアイテムの所持上限数を返す
	public static int GetMaxItemCount ()
	{
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == MaxItem);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}
	// デイリーランキングの表示上限数を返す
	public static int GetDailyRankingAmount ()
	{
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == DailyRanking);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}
	// メダルの所持上限数を返す
	public static int GetMaxMedalCount ()
	{
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == MaxMedal);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}
	// 合コン箱の最大数を返す
	public static int GetMaxFriendBox ()
	{
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == MaxFriendBox);
		try
		{
			return query.Single().param1;
		}
		catch
		{
			QueryError();
			return 0;
		}
	}

	// 合コン箱増やすのに必要な魔女メダル数
	public static Game GetFriendExpandParam ()
	{
		// Returns the whole row rather than param1, so the caller can read param1 to param4. A
		// missing or duplicated FriendExpand row gives null.
		IEnumerable<Game> query = Instance.listGame.Where (_g => _g.key == FriendExpand);
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError();
			return null;
		}
	}

	// Keyを基にして、URLデータを返す
	public static URL GetURLByKey (string _key)
	{
		// The caller gets null on failure and must check it before reading title or url.
		IEnumerable<URL> query = Instance.listURL.Where (_u => _u.key == _key);
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError();
			return null;
		}
	}

	public static NotificationSetting GetNotificationSettingByKey (string _key)
	{
		IEnumerable<NotificationSetting> query = Instance.listNotificationSetting.Where (_u => _u.key == _key);
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError();
			return null;
		}
	}

	public static string GetAdustTokenByKey (string _key)
	{
		IEnumerable<AdjustToken> query = Instance.listAdjustToken.Where (_a => _a.key == _key);
		try
		{
			// Unlike the other getters, FirstOrDefault does not throw on zero or several matches.
			// No match gives an empty string, and duplicates give the first row's token in list
			// order.
			var result = query.FirstOrDefault();
			return result != null ? result.token : string.Empty;
		}
		catch
		{
			QueryError();
			// This path returns null rather than an empty string, for example when a null entry in
			// listAdjustToken makes the key comparison throw.
			return null;
		}
	}
	#endregion

	#region Constant
	// ゲーム定数
	private const string LevelCap			= "PlayerLevelCap";
	/// <summary>
	/// These strings must equal the key column of listGame exactly, including case.
	/// </summary>
	private const string MaxChara			= "MaxCharacterList";
	private const string MaxJewel			= "MaxJewelCount";
	private const string MaxHeart			= "MaxHeartCount";
	private const string MaxCoin			= "MaxCoinCount";
	private const string MaxItem			= "MaxItemCount";
	private const string DailyRanking		= "DailyRankingAmount";
	private const string MaxMedal			= "MaxMedalCount";
	/// <summary>
	/// MaxFriendBox and FriendExpand select two different rows: the keys "MaxFriendExpand" and
	/// "FriendExpand".
	/// </summary>
	private const string MaxFriendBox		= "MaxFriendExpand";
	private const string FriendExpand		= "FriendExpand";
	#endregion

	#region InnerClass
	/// <summary>
	/// One key and value row of the constants table. Outside code can only read the fields through
	/// getters. The getters above use only param1, except GetFriendExpandParam, which hands out the
	/// whole row.
	/// </summary>
	[System.Serializable]
	public class Game : Data
	{
		#region SerializeField
		/*----------------------------------
		 *  シリアライズ化項目
		 *---------------------------------*/
		[SerializeField]
		private int m_id;
		[SerializeField]
		private string m_key;
		[SerializeField]
		private int m_param1;
		[SerializeField]
		private int m_param2;
		[SerializeField]
		private int m_param3;
		[SerializeField]
		private int m_param4;
		#endregion
		
		#region Property
		/*----------------------------------
		 *  プロパティ項目
		 *---------------------------------*/
		public int id
		{
			get {
				return m_id;
			}
		}
		public string key
		{
			get {
				return m_key;
			}
		}
		public int param1
		{
			get {
				return m_param1;
			}
		}
		public int param2
		{
			get {
				return m_param2;
			}
		}
		public int param3
		{
			get {
				return m_param3;
			}
		}
		public int param4
		{
			get {
				return m_param4;
			}
		}
		#endregion
	} // end class Game
	
	[System.Serializable]
	public class URL : Data
	{
		#region SerializeField
		/*----------------------------------
		 *  文字列リテラル
		 *---------------------------------*/
		[SerializeField]
		private int m_id;
		[SerializeField]
		private string m_key;
		[SerializeField]
		private string m_title;
		[SerializeField]
		private string m_url;
		#endregion
		
		#region Property
		/*----------------------------------
		 *  プロパティ項目
		 *---------------------------------*/
		public int id
		{
			get {
				return m_id;
			}
		}
		public string key
		{
			get {
				return m_key;
			}
		}
		public string title
		{
			get {
				return m_title;
			}
		}
		public string url
		{
			get {
				return m_url;
			}
		}
		#endregion
	} // end class URL

	/// <summary>
	/// Row found by key in GetNotificationSettingByKey; message, time and two integers are exposed
	/// read-only.
	/// </summary>
	[System.Serializable]
	public class NotificationSetting : Data
	{
		#region SerializeField
		/*----------------------------------
		 *  文字列リテラル
		 *---------------------------------*/
		[SerializeField]
		private int m_id;
		[SerializeField]
		private string m_key;
		[SerializeField]
		private string m_message;
		[SerializeField]
		private int m_time;
		[SerializeField]
		private int m_param1;
		[SerializeField]
		private int m_param2;
		#endregion
		
		#region Property
		/*----------------------------------
		 *  プロパティ項目
		 *---------------------------------*/
		public int id
		{
			get {
				return m_id;
			}
		}
		public string key
		{
			get {
				return m_key;
			}
		}
		public string message
		{
			get {
				return m_message;
			}
		}
		public int time
		{
			get {
				return m_time;
			}
		}
		public int param1
		{
			get {
				return m_param1;
			}
		}
		public int param2
		{
			get {
				return m_param2;
			}
		}
		#endregion
	} // end class NotificationSetting

	/// <summary>
	/// Key and token row; GetAdustTokenByKey returns only its token string.
	/// </summary>
	[System.Serializable]
	public class AdjustToken : Data
	{
		#region SerializeField
		/*----------------------------------
		 *  文字列リテラル
		 *---------------------------------*/
		[SerializeField]
		private int m_id;
		[SerializeField]
		private string m_key;
		[SerializeField]
		private string m_token;
		#endregion
		
		#region Property
		/*----------------------------------
		 *  プロパティ項目
		 *---------------------------------*/
		public int id
		{
			get {
				return m_id;
			}
		}
		public string key
		{
			get {
				return m_key;
			}
		}
		public string token
		{
			get {
				return m_token;
			}
		}
		#endregion
	}
	#endregion
} // end class GameDB
