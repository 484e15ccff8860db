/*
 * Holds the character master tables as serialized lists on one scene object and answers lookups
 * over them through static methods. Static access goes through Instance, which finds the object in
 * the scene on first use and caches it. Most lookups filter one list with LINQ. When the match
 * count is wrong or the scan throws, they pass the key to MasterDB.QueryError and return null. A
 * character_id packs a base id and a grade, and Character, Parameter and f_GetParameterBaseById
 * all decode it with the same division and modulo. Start and EndLoading copy the ParameterRange
 * rows into static min/max properties that every caller shares.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;  // ReadOnlyCollectionを使う
using System.Linq;  // LINQを使う
using UnityEngine;

/// <summary>
/// Derives from MasterDB and overrides its Start and EndLoading to refresh the static ranges. The
/// lists are set through Unity serialization, and every static lookup reads them through Instance.
/// </summary>
public class CharacterDB : MasterDB
{
	// コントローラータイプ
	public enum BattleType
	{
		/// <summary>
		/// Values start at 1, so a stored 0 matches no member and GetBattleTypeText returns its
		/// placeholder for it.
		/// </summary>
		Balance = 1,
		Power = 2,
		Speed = 3,
		Support = 4,
	}

	// 属性
	public enum ElementType
	{
		/// <summary>
		/// Values run from 1 to 7; any other int cast to this enum falls through to the placeholder
		/// in GetElementTypeText.
		/// </summary>
		Red = 1,
		Blue = 2,
		Yellow = 3,
		Green = 4,
		Purple = 5,
		Orange = 6,
		LightBlue = 7,
	}

	// 成長タイプ
	public enum GrowType
	{
		/// <summary>
		/// Values start at 1, as in the other enums, so 0 is not a valid grow type.
		/// </summary>
		SuperEarly = 1,
		Early = 2,
		Normal = 3,
		Late = 4,
	}

	/// <summary>
	/// One row per character grade; rows that share a base_id are the grades of one character.
	/// </summary>
	[System.Serializable]
	public class Character : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		/// <summary>
		/// Packs two numbers: the last two decimal digits are the grade, and the five digits above
		/// them are the base id. base_id and grade below decode them.
		/// </summary>
		[UnityEngine.SerializeField]
		private int m_character_id;

		[UnityEngine.SerializeField]
		private int m_model_id;

		/// <summary>
		/// Stored as int. Casting it to BattleType for GetBattleTypeText sends values outside 1 to
		/// 4 to the placeholder; grow_type and element behave the same way with their enums.
		/// </summary>
		[UnityEngine.SerializeField]
		private int m_battle_type;

		[UnityEngine.SerializeField]
		private int m_grow_type;

		[UnityEngine.SerializeField]
		private int m_element;

		[UnityEngine.SerializeField]
		private int m_ball_model_id;

		[UnityEngine.SerializeField]
		private int m_exp_type;

		[UnityEngine.SerializeField]
		private int m_sale_coin;

		[UnityEngine.SerializeField]
		private int m_sale_medal;

		[UnityEngine.SerializeField]
		private int m_skill_id;

		[UnityEngine.SerializeField]
		private int m_target_attribute;

		[UnityEngine.SerializeField]
		private float m_target_attribute_param;

		[UnityEngine.SerializeField]
		private float m_target_attribute_score;

		[UnityEngine.SerializeField]
		private int m_gacha_yoffset;

		[UnityEngine.SerializeField]
		private int m_gacha_scale;

		public int id { get { return m_id; } }

		public int character_id { get { return m_character_id; } }

		public int model_id { get { return m_model_id; } }

		public int battle_type { get { return m_battle_type; } }

		public int grow_type { get { return m_grow_type; } }

		public int element { get { return m_element; } }

		public int ball_model_id { get { return m_ball_model_id; } }

		public int exp_type { get { return m_exp_type; } }

		public int sale_coin { get { return m_sale_coin; } }

		public int sale_medal { get { return m_sale_medal; } }

		public int skill_id { get { return m_skill_id; } }

		public int target_attribute { get { return m_target_attribute; } }

		public float target_attribute_param { get { return m_target_attribute_param; } }

		public float target_attribute_score { get { return m_target_attribute_score; } }

		public int gacha_yoffset { get { return m_gacha_yoffset; } }

		public int gacha_scale { get { return m_gacha_scale; } }

		public int base_id
		{
			// Drops the two grade digits, then keeps five digits. For example, 10010203 / 100 =
			// 100102, and 100102 % 100000 = 102.
			get { return m_character_id / 100 % 100000; }
		}

		public int grade 
		{ 
			// Keeps the last two digits, so 10010203 gives grade 3 and the result can range from 0
			// to 99.
			get { return m_character_id % 100; } 
		}
		
		public int soul_item_id 
		{
			// The same fixed value for every row; it is not read from serialized data.
			get { return 210001001; }
		}

		public int grade_min 
		{
			// grade_min and grade_max are constants and are not applied to grade, which can decode
			// to values outside 1 to 5.
			get
			{
				return 1;
			}
		}

		public int grade_max 
		{
			get { return 5; }
		}
	}

	/// <summary>
	/// Display name and text for a character. f_GetLocalizeById finds a row by character_id, not by
	/// id.
	/// </summary>
	[System.Serializable]
	public class Localize : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_character_id;

		[UnityEngine.SerializeField]
		private string m_name;

		[UnityEngine.SerializeField]
		private string m_text;

		public int id { get { return m_id; } }

		public int character_id { get { return m_character_id; } }

		public string name { get { return m_name; } }

		public string text { get { return m_text; } }
	}

	/// <summary>
	/// Stat set shared by every grade of a base character, keyed by character_base_id. Parameter
	/// carries the same stats per full character_id.
	/// </summary>
	[System.Serializable]
	public class ParameterBase : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_character_base_id;

		// 連射
		[UnityEngine.SerializeField]
		private float m_rapid_fire;

		// 移動
		[UnityEngine.SerializeField]
		private float m_speed;

		// 攻撃
		[UnityEngine.SerializeField]
		private float m_attack;

		// スキル
		[UnityEngine.SerializeField]
		private float m_skill;

		// フィーバー
		[UnityEngine.SerializeField]
		private float m_fever;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_size;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_weight;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_resistance;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_penetration;

		[UnityEngine.SerializeField]
		private int m_bullets;

		[UnityEngine.SerializeField]
		private float m_reload;

		public int id { get { return m_id; } }

		public int character_base_id { get { return m_character_base_id; } }

		public float rapid_fire { get { return m_rapid_fire; } }

		public float speed { get { return m_speed; } }

		public float attack { get { return m_attack; } }

		public float skill { get { return m_skill; } }

		public float fever { get { return m_fever; } }

		public float weapon_size { get { return m_weapon_size; } }

		public float weapon_weight { get { return m_weapon_weight; } }

		public float weapon_resistance { get { return m_weapon_resistance; } }

		public float weapon_penetration { get { return m_weapon_penetration; } }

		public int bullets { get { return m_bullets; } }

		public float reload { get { return m_reload; } }
	}

	/// <summary>
	/// Per-grade stats keyed by the full character_id, which f_GetParameterByIdGrade looks up.
	/// </summary>
	[System.Serializable]
	public class Parameter : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_character_id;

		// 連射
		[UnityEngine.SerializeField]
		private float m_rapid_fire;

		// 移動
		[UnityEngine.SerializeField]
		private float m_speed;

		// 攻撃
		[UnityEngine.SerializeField]
		private float m_attack;

		// スキル
		[UnityEngine.SerializeField]
		private float m_skill;

		// フィーバー
		[UnityEngine.SerializeField]
		private float m_fever;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_size;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_weight;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_resistance;

		// 玉
		[UnityEngine.SerializeField]
		private float m_weapon_penetration;

		[UnityEngine.SerializeField]
		private int m_bullets;

		[UnityEngine.SerializeField]
		private float m_reload;

		public int id { get { return m_id; } }

		public int character_id { get { return m_character_id; } }

		public float rapid_fire { get { return m_rapid_fire; } }

		public float speed { get { return m_speed; } }

		public float attack { get { return m_attack; } }

		public float skill { get { return m_skill; } }

		public float fever { get { return m_fever; } }

		public float weapon_size { get { return m_weapon_size; } }

		public float weapon_weight { get { return m_weapon_weight; } }

		public float weapon_resistance { get { return m_weapon_resistance; } }

		public float weapon_penetration { get { return m_weapon_penetration; } }

		public int bullets { get { return m_bullets; } }

		public float reload { get { return m_reload; } }

		public int grade 
		{ 
			// Decoded the same way as Character.grade: the last two decimal digits of
			// character_id.
			get { return m_character_id % 100; } 
		}

		public float accuracy
		{
			// accuracy and luck have no serialized field and are 1.0 for every row.
			get { return 1.0f; }
		}

		public float luck
		{
			get { return 1.0f; }
		}
	}

	/// <summary>
	/// A named min/max pair. f_InitializeParameterRange copies rows whose key is one of its ten
	/// strings into the static properties.
	/// </summary>
	[System.Serializable]
	public class ParameterRange : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private string m_key;

		[UnityEngine.SerializeField]
		private float m_min_value;

		[UnityEngine.SerializeField]
		private float m_max_value;

		public int id { get { return m_id; } }

		public string key { get { return m_key; } }

		public float min_value { get { return m_min_value; } }

		public float max_value { get { return m_max_value; } }
	}

	/// <summary>
	/// Grade-up data for one character: a target character id, a coin cost, and six slots that each
	/// pair an item id with a count and a bonus exp.
	/// </summary>
	[System.Serializable]
	public class Grade : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_character_id;

		[UnityEngine.SerializeField]
		private int m_gradeup_character_id;

		[UnityEngine.SerializeField]
		private int m_coin;

		[UnityEngine.SerializeField]
		private int m_item_id1;

		[UnityEngine.SerializeField]
		private int m_item_count1;

		[UnityEngine.SerializeField]
		private int m_bonus_exp1;

		[UnityEngine.SerializeField]
		private int m_item_id2;

		[UnityEngine.SerializeField]
		private int m_item_count2;

		[UnityEngine.SerializeField]
		private int m_bonus_exp2;

		[UnityEngine.SerializeField]
		private int m_item_id3;

		[UnityEngine.SerializeField]
		private int m_item_count3;

		[UnityEngine.SerializeField]
		private int m_bonus_exp3;

		[UnityEngine.SerializeField]
		private int m_item_id4;

		[UnityEngine.SerializeField]
		private int m_item_count4;

		[UnityEngine.SerializeField]
		private int m_bonus_exp4;

		[UnityEngine.SerializeField]
		private int m_item_id5;

		[UnityEngine.SerializeField]
		private int m_item_count5;

		[UnityEngine.SerializeField]
		private int m_bonus_exp5;

		[UnityEngine.SerializeField]
		private int m_item_id6;

		[UnityEngine.SerializeField]
		private int m_item_count6;

		[UnityEngine.SerializeField]
		private int m_bonus_exp6;

		public int id { get { return m_id; } }

		public int character_id { get { return m_character_id; } }

		public int gradeup_character_id { get { return m_gradeup_character_id; } }

		public int coin { get { return m_coin; } }

		public int item_id1 { get { return m_item_id1; } }

		public int item_count1 { get { return m_item_count1; } }

		public int bonus_exp1 { get { return m_bonus_exp1; } }

		public int item_id2 { get { return m_item_id2; } }

		public int item_count2 { get { return m_item_count2; } }

		public int bonus_exp2 { get { return m_bonus_exp2; } }

		public int item_id3 { get { return m_item_id3; } }

		public int item_count3 { get { return m_item_count3; } }

		public int bonus_exp3 { get { return m_bonus_exp3; } }

		public int item_id4 { get { return m_item_id4; } }

		public int item_count4 { get { return m_item_count4; } }

		public int bonus_exp4 { get { return m_bonus_exp4; } }

		public int item_id5 { get { return m_item_id5; } }

		public int item_count5 { get { return m_item_count5; } }

		public int bonus_exp5 { get { return m_bonus_exp5; } }

		public int item_id6 { get { return m_item_id6; } }

		public int item_count6 { get { return m_item_count6; } }

		public int bonus_exp6 { get { return m_bonus_exp6; } }

		public int[] ItemID
		{
			// Builds a new array on each call, with slot n at index n-1. ItemCount and BonusExp
			// use the same order, so one index addresses one slot across all three arrays.
			get { return new int[] { m_item_id1, m_item_id2, m_item_id3, m_item_id4, m_item_id5, m_item_id6 }; }
		}

		public int[] ItemCount
		{
			get { return new int[] { m_item_count1,m_item_count2,m_item_count3,m_item_count4,m_item_count5,m_item_count6 }; }
		}

		public int[] BonusExp
		{
			get { return new int[] { m_bonus_exp1, m_bonus_exp2, m_bonus_exp3, m_bonus_exp4, m_bonus_exp5, m_bonus_exp6 }; }
		}
	}

	/// <summary>
	/// One level row per exp_type. f_GetExpTableByTypeTotalExp treats total_exp as the least
	/// experience that reaches this level.
	/// </summary>
	[System.Serializable]
	public class ExpTable : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_exp_type;

		[UnityEngine.SerializeField]
		private int m_level;

		[UnityEngine.SerializeField]
		private int m_total_exp;

		public int id { get { return m_id; } }

		public int exp_type { get { return m_exp_type; } }

		public int level { get { return m_level; } }

		public int total_exp { get { return m_total_exp; } }
	}

	/// <summary>
	/// A coefficient for each pair of grow_type and level; f_GetGrowTableByTypeLevel looks it up by
	/// both.
	/// </summary>
	[System.Serializable]
	public class GrowTable : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_grow_type;

		[UnityEngine.SerializeField]
		private int m_level;

		[UnityEngine.SerializeField]
		private float m_grow_coefficient;

		public int id { get { return m_id; } }

		public int grow_type { get { return m_grow_type; } }

		public int level { get { return m_level; } }

		public float grow_coefficient { get { return m_grow_coefficient; } }
	}

	/// <summary>
	/// Six item ids for one character and class_id. f_GetOyatsuIdByIdClassIndex picks one of them
	/// by zero-based index.
	/// </summary>
	[System.Serializable]
	public class SkillClass : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_character_id;

		[UnityEngine.SerializeField]
		private int m_class_id;

		[UnityEngine.SerializeField]
		private int m_item_id1;

		[UnityEngine.SerializeField]
		private int m_item_id2;

		[UnityEngine.SerializeField]
		private int m_item_id3;

		[UnityEngine.SerializeField]
		private int m_item_id4;

		[UnityEngine.SerializeField]
		private int m_item_id5;

		[UnityEngine.SerializeField]
		private int m_item_id6;

		public int id { get { return m_id; } }

		public int character_id { get { return m_character_id; } }

		public int class_id { get { return m_class_id; } }

		public int item_id1 { get { return m_item_id1; } }

		public int item_id2 { get { return m_item_id2; } }

		public int item_id3 { get { return m_item_id3; } }

		public int item_id4 { get { return m_item_id4; } }

		public int item_id5 { get { return m_item_id5; } }

		public int item_id6 { get { return m_item_id6; } }
	}

	/// <summary>
	/// Use count and price for one grade.
	/// </summary>
	[System.Serializable]
	public class GradeTable : MasterDB.Data
	{
		[UnityEngine.SerializeField]
		private int m_id;

		[UnityEngine.SerializeField]
		private int m_grade;

		[UnityEngine.SerializeField]
		private int m_use_num;

		[UnityEngine.SerializeField]
		private int m_price;

		public int id { get { return m_id; } }

		public int grade { get { return m_grade; } }

		public int use_num { get { return m_use_num; } }

		public int price { get { return m_price; } }
	}

	/// <summary>
	/// Maps each type to a Japanese display label. Any value without a case, such as a cast 0, gets
	/// the placeholder.
	/// </summary>
	public static string GetBattleTypeText(BattleType _type)
	{
		switch (_type)
		{
		case BattleType.Balance:
			return "バランス";

		case BattleType.Power:
			return "パワー";

		case BattleType.Speed:
			return "スピード";

		case BattleType.Support:
			return "サポート";

		default:
			return "？？？";
		}
	}

	/// <summary>
	/// Unmatched values leave the switch and reach the placeholder return below.
	/// </summary>
	public static string GetGrowTypeText(GrowType _type)
	{
		switch (_type)
		{
		case GrowType.SuperEarly:
			return "超早";

		case GrowType.Early:
			return "早熟";

		case GrowType.Normal:
			return "普通";

		case GrowType.Late:
			return "晩生";
		}

		return "？？";
	}

	/// <summary>
	/// Unmatched values leave the switch and reach the single-character placeholder below.
	/// </summary>
	public static string GetElementTypeText(ElementType _type)
	{
		switch (_type)
		{
		case ElementType.Red:
			return "赤";

		case ElementType.Blue:
			return "青";

		case ElementType.Yellow:
			return "黄";

		case ElementType.Green:
			return "緑";

		case ElementType.Purple:
			return "紫";

		case ElementType.Orange:
			return "オレンジ";

		case ElementType.LightBlue:
			return "水色";
		}

		return "？";
	}

	/// <summary>
	/// Only f_InitializeParameterRange sets these. Before it runs, or for a key with no row, each
	/// keeps its default of 0. They are static, so the last object to initialize sets them for
	/// every caller.
	/// </summary>
	public static int BulletsMin { get; private set; }
	public static int BulletsMax { get; private set; }

	public static int ReloadMin { get; private set; }
	public static int ReloadMax { get; private set; }

	public static float RapidFireMin { get; private set; }
	public static float RapidFireMax { get; private set; }

	public static int SpeedMin { get; private set; }
	public static int SpeedMax { get; private set; }

	public static int AttackMin { get; private set; }
	public static int AttackMax { get; private set; }

	public static float ScaleMin { get; private set; }
	public static float ScaleMax { get; private set; }

	public static float MassMin { get; private set; }
	public static float MassMax { get; private set; }

	public static float DragMin { get; private set; }
	public static float DragMax { get; private set; }

	public static float FeverMin { get; private set; }
	public static float FeverMax { get; private set; }

	public static float SkillMin { get; private set; }
	public static float SkillMax { get; private set; }

	private static CharacterDB instance;

	// キャラデータベース
	public static CharacterDB Instance
	{
		// Calls FindObjectOfType only while the cached field is null. If the scene has no
		// CharacterDB, the result stays null and the search repeats on every access.
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(CharacterDB)) as CharacterDB;
			}
			return instance;
		}
	}

	[UnityEngine.SerializeField]
	private List<CharacterDB.Character> listCharacter;

	/// <summary>
	/// Wraps the live list without copying it, so later changes to listCharacter show through, but
	/// callers cannot add or remove items through the wrapper.
	/// </summary>
	public static ReadOnlyCollection<Character> characterTable
	{
		get { return Instance.listCharacter.AsReadOnly(); }
	}

	/// <summary>
	/// This list and the ones below are set through serialization, and each lookup scans its list
	/// from the start on every call.
	/// </summary>
	[UnityEngine.SerializeField]
	private List<CharacterDB.Localize> listLocalize;

	[UnityEngine.SerializeField]
	private List<CharacterDB.ParameterBase> listParameterBase;

	[UnityEngine.SerializeField]
	private List<CharacterDB.Parameter> listParameter;

	[UnityEngine.SerializeField]
	private List<CharacterDB.ParameterRange> listParameterRange;

	[UnityEngine.SerializeField]
	private List<CharacterDB.Grade> listGrade;

	[UnityEngine.SerializeField]
	private List<CharacterDB.ExpTable> listExpTable;

	[UnityEngine.SerializeField]
	private List<CharacterDB.GrowTable> listGrowTable;

	/// <summary>
	/// Fills the static ranges from whatever listParameterRange holds at Start. EndLoading runs the
	/// same step again, so the ranges follow the list contents at that point.
	/// </summary>
	protected override void Start()
	{
		this.f_InitializeParameterRange();
	}

	/// <summary>
	/// キャラクターの情報を取得する
	/// </summary>
	/// <param name="_id">character_id</param>
	/// <returns></returns>
	public static CharacterDB.Character f_GetCharacterById(int _id)
	{
		// Where is deferred, so the filter runs inside the try when Single enumerates it. An
		// exception thrown during the scan is therefore reported the same way as a wrong match
		// count.
		var ret = Instance.listCharacter.Where(
			delegate(CharacterDB.Character _c) 
			{
			return _c.character_id == _id;
			});

		try
		{
			// Single throws when no row, or more than one row, has this character_id; both cases
			// end in QueryError and null.
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_id);
			return null;
		}
	}

	/// <summary>
	/// キャラクターの情報を取得する
	/// </summary>
	/// <param name="_baseID"></param>
	/// <returns></returns> 
	public static CharacterDB.Character[] f_GetCharacterListByBaseId(int _baseID)
	{
		var ret = Instance.listCharacter.Where(
			delegate(CharacterDB.Character _c)
			{
				return _c.base_id == _baseID;
			});

		try
		{
			// ToArray returns an empty array when nothing matches, so an unknown base id gives an
			// empty result, not null.
			return ret.ToArray();
		}
		catch
		{
			MasterDB.QueryError(_baseID);
			return null;
		}
	}

	public static CharacterDB.Character f_GetCharacterByBaseIdGrade(int _baseID, int _grade)
	{
		var ret = Instance.listCharacter.Where(
			delegate(CharacterDB.Character _c)
			{
				// In effect this compares base*100+grade with the low seven digits of
				// character_id. For example, base 102 with grade 3 matches both 10203 and
				// 10010203; if both rows exist, Single throws and the catch reports the key.
				return _c.base_id == _baseID && _c.grade == _grade;
			});

		try
		{
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_baseID, _grade);
			return null;
		}
	}

	/// <summary>
	/// character_base_idをキーにParameterBaseを検索する。
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static CharacterDB.ParameterBase f_GetParameterBaseById(int _id)
	{
		var ret = Instance.listParameterBase.Where(
			delegate(CharacterDB.ParameterBase _c)
			{
				// _id is a full character_id and is decoded to its base id here. For example,
				// 10010203 gives 102, while passing a base id such as 102 gives 1.
				return _c.character_base_id == _id / 100 % 100000;
			});

		try
		{
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_id);
			return null;
		}
	}

	/// <summary>
	/// キャラクターのパラメータを返す
	/// </summary>
	/// <param name="_id"></param>
	/// <param name="_grade"></param>
	/// <returns></returns>
	public static CharacterDB.Parameter f_GetParameterByIdGrade(int _id, int _grade = -1)
	{
		var ret = Instance.listParameter.Where(
			delegate(CharacterDB.Parameter _c)
			{
				// Compares the exact character_id, so each grade's stats are found through that
				// grade's own id.
				return _c.character_id == _id;
			});

		try
		{
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_id);
			return null;
		}
	}

	/// <summary>
	/// パラメータ範囲を返す
	/// </summary>
	/// <param name="_key">key</param>
	/// <returns></returns>
	public static CharacterDB.ParameterRange f_GetParameterRangeByKey(string _key)
	{
		var ret = Instance.listParameterRange.Where(
			delegate(CharacterDB.ParameterRange _p)
			{
				// String == is an ordinal, case-sensitive comparison, so the key must match
				// exactly.
				return _p.key == _key;
			});

		try
		{
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_key);
			return null;
		}
	}

	/// <summary>
	/// character_id の Grade を検索して返す
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static CharacterDB.Grade f_GetGradeById(int _id)
	{
		var ret = Instance.listGrade.Where(
			delegate(CharacterDB.Grade _g)
			{
				return _g.character_id == _id;
			});

		try
		{
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_id);
			return null;
		}
	}

	/// <summary>
	/// ItemIDに対応するキャラクターIDを返す
	/// </summary>
	/// <param name="_oyatsuID"></param>
	/// <returns></returns>
	public static int[] f_GetCharacterIDByOyatsuID(int _oyatsuID)
	{
		var ret = Instance.listGrade.Where(
			delegate(CharacterDB.Grade _g)
			{
				// A grade row matches when any of its six item slots holds the id. ItemID builds a
				// new array for each row checked.
				return _g.ItemID.Contains(_oyatsuID);
			}).Select(
			delegate(CharacterDB.Grade _g)
			{
				// A character_id appears once for each matching Grade row, and no match gives an
				// empty array.
				return _g.character_id;
			});
		
		try
		{
			return ret.ToArray();
		}
		catch
		{
			MasterDB.QueryError(_oyatsuID);
			return null;
		}
	}

	/// <summary>
	/// CharacterIDとClassIDを指定して、SkillClassを返す
	/// </summary>
	/// <param name="_character_id"></param>
	/// <param name="_class_id"></param>
	/// <returns></returns>
	public static CharacterDB.SkillClass f_GetSkillClassByIdClass(int _character_id, int _class_id)
	{
		return null;
	}

	/// <summary>
	/// ItemIDを指定して、SkillClassを返す
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static CharacterDB.SkillClass[] f_GetCharacterByItemId(int _id)
	{
		return null;
	}

	/// <summary>
	/// CharacterIDとClassIDを指定して、SkillClassのアイテムIDを返す
	/// </summary>
	/// <param name="_character_id"></param>
	/// <param name="_class_id"></param>
	/// <param name="_index"></param>
	/// <returns></returns>
	public static int f_GetOyatsuIdByIdClassIndex(int _character_id,int _class_id, int _index)
	{
		var data = CharacterDB.f_GetSkillClassByIdClass(_character_id, _class_id);
		// A null row gives 0, and so does an _index outside 0 to 5 below.
		if (data == null)
		{
			return 0;
		}
		switch (_index)
		{
			case 0: return data.item_id1;
			case 1: return data.item_id2;
			case 2: return data.item_id3;
			case 3: return data.item_id4;
			case 4: return data.item_id5;
			case 5: return data.item_id6;
		}
		return 0;
	}

	/// <summary>
	/// Gradeが一致するGradeTableを返す
	/// </summary>
	/// <param name="_grade"></param>
	/// <returns></returns>
	public static CharacterDB.GradeTable f_GetGradeTableByGrade(int _grade)
	{
		return null;
	}

	/// <summary>
	/// GrowTypeとLevelが一致するGrowTableを返す
	/// </summary>
	/// <param name="_type"></param>
	/// <param name="_level"></param>
	/// <returns></returns>
	public static CharacterDB.GrowTable f_GetGrowTableByTypeLevel(int _type, int _level)
	{
		var ret = Instance.listGrowTable.Where(
			delegate(CharacterDB.GrowTable _g)
			{
				// Both keys must match on the same row. Single then fails, with QueryError, on
				// zero matches or on more than one.
				return _g.grow_type == _type && _g.level == _level;
			});

		try
		{
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_type, _level);
			return null;
		}
	}

	/// <summary>
	/// ExpTypeとLevelが一致するExpTableを返す
	/// </summary>
	/// <param name="_type"></param>
	/// <param name="_level"></param>
	/// <returns></returns>
	public static CharacterDB.ExpTable f_GetExpTableByTypeLevel(int _type, int _level)
	{
		var ret = Instance.listExpTable.Where(
			delegate(CharacterDB.ExpTable _e)
			{
				return _e.exp_type == _type && _e.level == _level;
			});

		try
		{
			// SingleOrDefault returns null without calling QueryError when no row matches; only
			// duplicate rows for one type and level reach the catch.
			return ret.SingleOrDefault();
		}
		catch
		{
			MasterDB.QueryError(_type, _level);
			return null;
		}
	}

	/// <summary>
	/// ExpTypeとExpが一致するExpTableを返す
	/// </summary>
	/// <param name="_type"></param>
	/// <param name="_exp"></param>
	/// <returns></returns>
	public static CharacterDB.ExpTable f_GetExpTableByTypeTotalExp(int _type, int _exp)
	{
		var ret = Instance.listExpTable.Where(
			delegate(CharacterDB.ExpTable _e)
			{
				// Keeps every level already reached, and the descending sort puts the highest
				// first. Example: totals of 0, 100 and 250 for levels 1 to 3 with _exp 180 keep
				// levels 1 and 2 and return level 2.
				return _e.exp_type == _type && _e.total_exp <= _exp;
			}).OrderByDescending(
			delegate(CharacterDB.ExpTable _e)
			{
				return _e.level;
			});

		try
		{
			// If no row is reached, for example an _exp below the lowest total, First throws and
			// the catch reports the type and exp.
			return ret.First();
		}
		catch
		{
			MasterDB.QueryError(_type, _exp);
			return null;
		}
	}

	/// <summary>
	/// ローカライズデータを返す
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static CharacterDB.Localize f_GetLocalizeById(int _id)
	{
		var ret = Instance.listLocalize.Where(
			delegate(CharacterDB.Localize _l)
			{
				// Matches character_id, not the row's own id.
				return _l.character_id == _id;
			});

		try
		{
			return ret.Single();
		}
		catch
		{
			MasterDB.QueryError(_id);
			return null;
		}
	}
	
	/// <summary>
	/// 指定したbaseIDのキャラクターの最大のグレードを取る
	/// </summary>
	/// <param name="_baseID"></param>
	/// <returns></returns>
	public static int f_GetMaxGradeByBaseID(int _baseID)
	{
		CharacterDB.Character[] characterGrades = f_GetCharacterListByBaseId(_baseID);
		
		// For an unknown base id the array is empty, and First throws InvalidOperationException to
		// the caller because this method has no catch. Example: grades 1, 2 and 4 give 4.
		return characterGrades.OrderByDescending(
			delegate(CharacterDB.Character _c)
			{
				return _c.grade;
			}).Select(
			delegate(CharacterDB.Character _c)
			{
				return _c.grade;
			}).First();
	}
	
	/// <summary>
	/// Re-reads the ranges so the static properties follow listParameterRange whenever MasterDB
	/// calls this override.
	/// </summary>
	protected override void EndLoading()
	{
		this.f_InitializeParameterRange();
	}

	private void f_InitializeParameterRange()
	{
		// Walks every row. A key outside the ten cases is ignored, and a repeated key overwrites
		// the earlier values, so the last row wins.
		for (int i = 0; i < this.listParameterRange.Count; i++)
		{
			CharacterDB.ParameterRange data = this.listParameterRange[i];
			switch (data.key)
			{
				case "bullets":
					// bullets, reload, speed and attack are cast to int, which truncates toward
					// zero, so 2.9 becomes 2 and -1.5 becomes -1.
					CharacterDB.BulletsMin = (int)data.min_value;
					CharacterDB.BulletsMax = (int)data.max_value;
					break;
				case "reload":
					CharacterDB.ReloadMin = (int)data.min_value;
					CharacterDB.ReloadMax = (int)data.max_value;
					break;
				case "rapid_fire":
					CharacterDB.RapidFireMin = data.min_value;
					CharacterDB.RapidFireMax = data.max_value;
					break;
				case "speed":
					CharacterDB.SpeedMin = (int)data.min_value;
					CharacterDB.SpeedMax = (int)data.max_value;
					break;
				case "attack":
					CharacterDB.AttackMin = (int)data.min_value;
					CharacterDB.AttackMax = (int)data.max_value;
					break;
				case "scale":
					// The scale, mass and drag keys fill the Scale, Mass and Drag properties.
					// These key strings differ from the field names in Parameter.
					CharacterDB.ScaleMin = data.min_value;
					CharacterDB.ScaleMax = data.max_value;
					break;
				case "mass":
					CharacterDB.MassMin = data.min_value;
					CharacterDB.MassMax = data.max_value;
					break;
				case "drag":
					CharacterDB.DragMin = data.min_value;
					CharacterDB.DragMax = data.max_value;
					break;
				case "fever":
					CharacterDB.FeverMin = data.min_value;
					CharacterDB.FeverMax = data.max_value;
					break;
				case "skill":
					CharacterDB.SkillMin = data.min_value;
					CharacterDB.SkillMax = data.max_value;
					break;
			}
		}
	}
}
