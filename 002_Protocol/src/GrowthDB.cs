/*
 * Holds the growth-event master tables for one event at a time and serves them through static
 * lookups. Connect points the inherited loader at the CSV sheet set for an event ID and imports
 * it, or skips the import when that event is already loaded. On the skip path it calls EndLoading
 * directly, which invokes the callback stored by Connect. The lookups filter the loaded lists by
 * character ID, stage ID, grade or category. Single-row lookups call QueryError and return null
 * when a match is missing or duplicated; array lookups return an empty array when nothing matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class GrowthDB : MasterDB
{
	#region SerializeField
	/// <summary>
	/// Exposed read-only through characterTable and searched by character_id.
	/// </summary>
	[SerializeField]
	private List<Character> listCharacter = null;   // キャラリスト

	/// <summary>
	/// Several rows can share a grade; f_GetPlayableStageArrayByGrade returns all of them.
	/// </summary>
	[SerializeField]
	private List<PlayableStage> listPlayableStage = null;   // 挑戦可能ステージリスト

	/// <summary>
	/// Keyed by stage_id; each ID is expected once, or f_GetStageDataByStageID returns null.
	/// </summary>
	[SerializeField]
	private List<Stage> listStage = null;   // ステージリスト

	/// <summary>
	/// Also keyed by stage_id, and read by both the localize lookup and the name lookup.
	/// </summary>
	[SerializeField]
	private List<StageLocalize> listStageLocalize = null;   // ステージ名リスト

	/// <summary>
	/// Grouped by category, with any number of rows per category.
	/// </summary>
	[SerializeField]
	private List<PrincessText> listPrincessText = null; // 姫目セリフリスト
	#endregion

	#region Property
	// Singleton
	public static GrowthDB Instance
	{
		// Same lazy FindObjectOfType cache as the other master tables; it stays null while no
		// GrowthDB is in the scene.
		get
		{
			if (instance == null)
			{
				instance = (GrowthDB)FindObjectOfType(typeof(GrowthDB));
			}
			return instance;
		}
	}

	// キャラクターマスターデーター
	public static ReadOnlyCollection<Character> characterTable
	{
		get
		{
			// AsReadOnly wraps the current list instead of copying it, so later changes to that
			// same list show through the returned table.
			return Instance.listCharacter.AsReadOnly();
		}
	}
	#endregion

	#region Fields
	private static GrowthDB instance;

	/// <summary>
	/// Event ID of the loaded sheets; -1 means none. The first Connect with any other ID therefore
	/// imports, while a first Connect(-1) would skip the import.
	/// </summary>
	private int growthEventID = -1;

	/// <summary>
	/// Replaced on every Connect and never cleared.
	/// </summary>
	private Action callback_endLoad = null;
	#endregion

	#region Database value indexer
	// シート接続をする
	public static void Connect (int _growthEventID, Action _callback = null)
	{
		// Stored before branching because EndLoading reads the callback from the instance.
		Instance.callback_endLoad = _callback;
		// 通常クエストと違う場合は読み込み開始
		if (Instance.growthEventID != _growthEventID)
		{
			// The ID, folder and postfix are all set before Import runs. Example: Connect(12) sets
			// sheetPostfix to "12" beside the GrowthDB folder path.
			Instance.growthEventID = _growthEventID;
			Instance.sheetFolder = "CSV/EventDB/GrowthDB/GrowthDB";
			Instance.sheetPostfix = _growthEventID.ToString();
			Instance.Import();
		}
		// 同じだったら読み込みしない
		else
		{
			// The same event's data is already in memory, so the callback runs at once, inside
			// this call.
			Instance.EndLoading();
		}
	}

	// キャラクターIDからキャラクターデーターを返す
	public static Character f_GetCharacterDataByCharacterID (int _characterID)
	{
		IEnumerable<Character> query = Instance.listCharacter.Where (_c => _c.character_id == _characterID);
		try
		{
			// Throws on a missing or duplicated character_id; QueryError then receives the ID, and
			// the caller gets null.
			return query.Single();
		}
		catch
		{
			QueryError(_characterID);
			return null;
		}
	}

	// グレードから挑戦可能ステージを返す
	public static PlayableStage[] f_GetPlayableStageArrayByGrade (int _grade)
	{
		IEnumerable<PlayableStage> query = Instance.listPlayableStage.Where (_p => _p.character_grade == _grade);
		try
		{
			// Queryをstage順に整列後に配列に変換する
			PlayableStage[] unitArray = query.ToArray();

			// The comparison's sign orders the rows by ascending stage_id. Example: stage IDs 30,
			// 10, 20 come back as 10, 20, 30. A grade with no rows gives an empty array, not null.
			Array.Sort (unitArray, (_a, _b) => _a.stage_id - _b.stage_id);

			return unitArray;
		}
		catch
		{
			QueryError(_grade);
			return null;
		}
	}

	// ステージIDからステージデーターを返す
	public static Stage f_GetStageDataByStageID (int _stageID)
	{
		// ステージIDをもとにステージ情報を作る
		IEnumerable<Stage> query = Instance.listStage.Where (_s => _s.stage_id == _stageID);
		
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError(_stageID);
			return null;
		}
	}

	// ステージIDからローカライズデーターを返す
	public static StageLocalize f_GetStageLocalizeDataByStageID (int _stageID)
	{
		// ステージIDをもとにステージ情報を作る
		IEnumerable<StageLocalize> query = Instance.listStageLocalize.Where (_s => _s.stage_id == _stageID);
		
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError(_stageID);
			return null;
		}
	}

	// ステージのStageIDからステージ名を返す
	public static string f_GetStageNameByStageID (int _stageID)
	{
		IEnumerable<StageLocalize> query = Instance.listStageLocalize.Where (_s => _s.stage_id == _stageID);
		try
		{
			// Returns only the japanese column; english is available through
			// f_GetStageLocalizeDataByStageID.
			return query.Single().japanese;
		}
		catch
		{
			QueryError(_stageID);
			return null;
		}
	}

	// カテゴリーからでも見のデータ一覧を返す
	public static PrincessText[] f_GetPrincessTextDataArrayByCategory (int _category)
	{
		IEnumerable<PrincessText> query = Instance.listPrincessText.Where (_p => _p.category == _category);
		try
		{
			// An unknown category gives an empty array; row order follows listPrincessText.
			return query.ToArray();
		}
		catch
		{
			QueryError(_category);
			return null;
		}
	}
	#endregion

	#region Import override
	protected override void EndLoading ()
	{
		// The callback is not cleared, so every later EndLoading call runs it again, including the
		// same-event path of Connect.
		if (Instance.callback_endLoad != null)
			Instance.callback_endLoad();
	}
	#endregion

	#region InnerClass
	/// <summary>
	/// Character row; each character_id should appear once for f_GetCharacterDataByCharacterID.
	/// </summary>
	[System.Serializable]
	public class Character : Data
	{
		#region SerializeField
		//-------------------------
		//  シリアライズ化項目
		//-------------------------
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_character_id;
		[SerializeField]
		private int m_limit_grade;			// 覚醒回数
		#endregion
		
		#region Property
		//-------------------------
		//  プロパティ項目
		//-------------------------
		public int id
		{
			get {
				return m_id;
			}
		}
		public int character_id
		{
			get {
				return m_character_id;
			}
		}
		public int limit_grade
		{
			get {
				return m_limit_grade;
			}
		}
		#endregion
	} // end class Character

	/// <summary>
	/// Links a character grade to a stage ID; the stage details live in the Stage row with the same
	/// stage_id.
	/// </summary>
	[System.Serializable]
	public class PlayableStage : Data
	{
		#region SerializeField
		//-------------------------
		//  シリアライズ化項目
		//-------------------------
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_character_grade;
		[SerializeField]
		private int m_stage_id;
		#endregion
		
		#region Property
		//-------------------------
		//  プロパティ項目
		//-------------------------
		public int id
		{
			get {
				return m_id;
			}
		}
		public int character_grade
		{
			get {
				return m_character_grade;
			}
		}
		public int stage_id
		{
			get {
				return m_stage_id;
			}
		}
		#endregion
	} // end class PlayableStage

	/// <summary>
	/// Per-stage values found by stage_id and readable only through getters; fever is the only
	/// fractional field.
	/// </summary>
	[System.Serializable]
	public class Stage : Data
	{
		#region SerializeField
		//-------------------------
		//  シリアライズ化項目
		//-------------------------
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_stage_id;
		[SerializeField]
		private int m_stage_num;
		[SerializeField]
		private int m_stage_icon;
		[SerializeField]
		private int m_use_heart_count;		// 消費ハート数
		[SerializeField]
		private int m_field_id;				// フィールドID
		[SerializeField]
		private int m_stage_time;			// ステージ時間
		[SerializeField]
		private float m_fever;				// フィーバー倍率
		[SerializeField]
		private int m_element;				// ステージギミック属性 
		[SerializeField]
		private int m_battle_type;			// スコアかタイプラベルか 
		[SerializeField]
		private int m_target_score;			// 攻撃力

		[SerializeField]
		private int m_get_user_exp;			// プレイヤーの取得経験値
		[SerializeField]
		private int m_get_character_exp;	// 取得できるキャラ経験値
		[SerializeField]
		private int m_get_coin_count;		// 取得できるコイン数

		[SerializeField]
		private int m_get_target_character_exp;	// 取得できるターゲット限定キャラ経験値
		#endregion
		
		#region Property
		//-------------------------
		//  プロパティ項目
		//-------------------------
		public int id
		{
			get {
				return m_id;
			}
		}
		public int stage_id
		{
			get {
				return m_stage_id;
			}
		}
		public int stage_num
		{
			get {
				return m_stage_num;
			}
		}
		public int stage_icon
		{
			get {
				return m_stage_icon;
			}
		}
		public int use_heart_count
		{
			get {
				return m_use_heart_count;
			}
		}
		public int field_id
		{
			get {
				return m_field_id;
			}
		}
		public int stage_time
		{
			get {
				return m_stage_time;
			}
		}
		public float fever
		{
			get {
				return m_fever;
			}
		}
		public int element
		{
			get {
				return m_element;
			}
		}
		public int battle_type
		{
			get {
				return m_battle_type;
			}
		}
		public int target_score
		{
			get {
				return m_target_score;
			}
		}
		public int get_user_exp
		{
			get {
				return m_get_user_exp;
			}
		}
		public int get_character_exp
		{
			get {
				return m_get_character_exp;
			}
		}
		public int get_coin_count
		{
			get {
				return m_get_coin_count;
			}
		}
		public int get_target_character_exp
		{
			get {
				return m_get_target_character_exp;
			}
		}
		#endregion
	} // end class Stage

	/// <summary>
	/// Stage names in two languages, keyed by stage_id.
	/// </summary>
	[System.Serializable]
	public class StageLocalize : Data
	{
		#region SerializeField
		//-------------------------
		//  シリアライズ化項目
		//-------------------------
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_stage_id;
		[SerializeField]
		private string m_japanese;
		[SerializeField]
		private string m_english;
		#endregion
		
		#region Property
		//-------------------------
		//  プロパティ項目
		//-------------------------
		public int id
		{
			get {
				return m_id;
			}
		}
		public int stage_id
		{
			get {
				return m_stage_id;
			}
		}
		public string japanese
		{
			get {
				return m_japanese;
			}
		}
		public string english
		{
			get {
				return m_english;
			}
		}
		#endregion
	} // end class StageLocalize
	
	/// <summary>
	/// One message line, grouped by category for f_GetPrincessTextDataArrayByCategory.
	/// </summary>
	[System.Serializable]
	public class PrincessText : Data
	{
		#region SerializeField
		//-------------------------
		//  シリアライズ化項目
		//-------------------------
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_category;
		[SerializeField]
		private string m_message;
		#endregion
		
		#region Property
		//-------------------------
		//  プロパティ項目
		//-------------------------
		public int id
		{
			get {
				return m_id;
			}
		}
		public int category
		{
			get {
				return m_category;
			}
		}
		public string message
		{
			get {
				return m_message;
			}
		}
		#endregion
	} // end class PrincessText
	#endregion
} // end class GrowthDB
