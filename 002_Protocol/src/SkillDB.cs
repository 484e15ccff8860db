/*
 * Holds the skill master tables that Unity serializes into a scene object, and answers static
 * lookups against them. Each static f_Get method reaches a table through Instance and filters it
 * with LINQ. A missing or duplicated key is passed to QueryError and gives a null result, or "???"
 * for the name lookup, so callers must check what comes back. The nested record classes expose
 * only getters over their serialized fields, so the tables are not changed through this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillDB : MasterDB
{
	/// <summary>
	/// Skill categories numbered from 1, so an int skill_type read from a record can be cast to
	/// this enum; f_GetSkillTypeLocalizeByType takes the same value as a plain int.
	/// </summary>
	public enum SkillType
	{
		Attack      = 1,
		BallChange  = 2,
		Support     = 3,
	}
	
	/// <summary>
	/// These rows are filled by Unity serialization, not by code here; every lookup below scans its
	/// list linearly, so each call costs time in proportion to the table size.
	/// </summary>
	[SerializeField] private List<Skill> listSkill;
	[SerializeField] private List<Affect> listAffect;
	[SerializeField] private List<BallType> listBallType;
	[SerializeField] private List<Localize> listLocalize;
	[SerializeField] private List<SkillTypeLocalize> listSkillTypeLocalize;

	
	#region static member
	
	private static SkillDB instance = null;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; if no SkillDB exists in the loaded
	/// scenes it stays null, and every later access searches again.
	/// </summary>
	public static SkillDB Instance
	{
		get {
			if( instance == null )
			{
				instance = (SkillDB)FindObjectOfType(typeof(SkillDB));
			}
			return instance;
		}
	}
	/// <summary>
	/// Matches on skill_id, not on the row id. Where is lazy, so the scan runs inside Single within
	/// the try; Single throws on zero matches and on two or more, and either case is reported
	/// through QueryError and yields null.
	/// </summary>
	public static SkillDB.Skill f_GetSkillById( int _id )
	{
		IEnumerable<Skill> searchResult = Instance.listSkill.Where( _s => _s.skill_id == _id );
		try
		{
			return searchResult.Single();
		}
		catch
		{
			QueryError( _id );
		}
		return null;
	}
	public static SkillDB.Affect f_GetAffectById( int _affect_id )
	{
		// Ids of zero or below return null at once without calling QueryError, so 0 can be passed
		// to mean none without being reported.
		if( _affect_id <= 0 ) { return null; }
		IEnumerable<Affect> searchResult = Instance.listAffect.Where( _a => _a.affect_id == _affect_id );
		try
		{
			return searchResult.Single();
		}
		catch
		{
			QueryError( _affect_id );
		}
		return null;
	}
	/// <summary>
	/// Returns a list whose first entry is always the origin, followed by one (offset_x, offset_y,
	/// 0) per matching row in table order. For example, rows (0.5, 0) and (-0.5, 0) under id 2 give
	/// [(0,0,0), (0.5,0,0), (-0.5,0,0)]. An id with no rows is not an error here and returns just
	/// [(0,0,0)].
	/// </summary>
	public static List<Vector3> f_GetBallStyleById( int _ball_type_id )
	{
		// Non-positive ids return null, unlike an unmatched positive id, which still gets the
		// one-entry list.
		if( _ball_type_id <= 0 ) { return null; }
		IEnumerable<BallType> searchResult = Instance.listBallType.Where( _b => _b.ball_type_id == _ball_type_id );
		try
		{
			List<Vector3> styles = new List<Vector3>();
			styles.Add( Vector3.zero );
			foreach( BallType _b in searchResult ) { styles.Add( new Vector3( _b.offset_x, _b.offset_y, 0f ) ); }
			return styles;
		}
		catch
		{
			QueryError( _ball_type_id );
		}
		return null;
	}
	/// <summary>
	/// Matches on skill_id, the same key f_GetSkillById uses, not on the Localize row's own id;
	/// zero or several rows give QueryError and null.
	/// </summary>
	public static SkillDB.Localize f_GetLocalizeById( int _id )
	{
		IEnumerable<Localize> searchResult = Instance.listLocalize.Where( _l => _l.skill_id == _id );
		try
		{
			return searchResult.Single();
		}
		catch
		{
			QueryError( _id );
		}
		return null;
	}
	/// <summary>
	/// Looks up the display record for a skill category by its int value; Single treats duplicates,
	/// as well as misses, as an error.
	/// </summary>
	public static SkillDB.SkillTypeLocalize f_GetSkillTypeLocalizeByType( int _type )
	{
		IEnumerable<SkillTypeLocalize> searchResult = Instance.listSkillTypeLocalize.Where( _l => _l.skill_type == _type );
		try
		{
			return searchResult.Single();
		}
		catch
		{
			QueryError( _type );
		}
		return null;
	}

    /// <summary>
    /// Runs the same search as f_GetSkillTypeLocalizeByType but returns only the name; a failed
    /// match returns the literal "???" rather than null.
    /// </summary>
    public static string f_GetSkillTypeNameByType(int _type)
    {
        IEnumerable<SkillTypeLocalize> searchResult = Instance.listSkillTypeLocalize.Where(_l => _l.skill_type == _type);
        try
        {
            return searchResult.Single().name;
        }
        catch
        {
            QueryError(_type);
        }
        return "???";
    }
    #endregion


	#region data class

	/// <summary>
	/// One skill row. id is the row's own number, while skill_id is the key the lookups match. Most
	/// tuning values come as a pair of a float and an int *_calc_type; this class only stores the
	/// pairs, and how they are applied is decided where the getters are read.
	/// </summary>
	[Serializable]
	public class Skill : Data
	{
		[SerializeField] private int m_id;
		[SerializeField] private int m_skill_id;
		[SerializeField] private int m_icon;
		[SerializeField] private int m_energy;
		[SerializeField] private int m_skill_type;
		[SerializeField] private int m_termination_type;
		[SerializeField] private float m_termination_value;
		[SerializeField] private int m_start_effect_id;
		[SerializeField] private int m_ball_model_id;
		[SerializeField] private int m_ball_type_id;
		[SerializeField] private int m_affect_id;
		[SerializeField] private int m_param_target_type;
		[SerializeField] private float m_attack;
		[SerializeField] private int m_attack_calc_type;
		[SerializeField] private float m_speed;
		[SerializeField] private int m_speed_calc_type;
		[SerializeField] private float m_rapid_fire;
		[SerializeField] private int m_rapid_fire_calc_type;
		[SerializeField] private float m_scale;
		[SerializeField] private int m_scale_calc_type;
		[SerializeField] private float m_drag;
		[SerializeField] private int m_drag_calc_type;
		[SerializeField] private float m_mass;
		[SerializeField] private int m_mass_calc_type;
		[SerializeField] private float m_score;
		[SerializeField] private int m_score_calc_type;
		[SerializeField] private float m_fever;
		[SerializeField] private int m_fever_calc_type;
		[SerializeField] private int m_target_attribute;
		[SerializeField] private float m_target_attribute_param;
		[SerializeField] private float m_target_attribute_score;

        public int id { get { return m_id; } }
		public int   skill_id    { get { return m_skill_id; } }
		public int   icon    { get { return m_icon; } }
		public int   energy    { get { return m_energy; } }
		public int   skill_type    { get { return m_skill_type; } }
		public int   termination_type    { get { return m_termination_type; } }
		public float termination_value    { get { return m_termination_value; } }
		public int   start_effect_id    { get { return m_start_effect_id; } }
		public int   ball_model_id    { get { return m_ball_model_id; } }
		public int   ball_type_id    { get { return m_ball_type_id; } }
		public int   affect_id    { get { return m_affect_id; } }
		public int   param_target_type    { get { return m_param_target_type; } }
		public float attack    { get { return m_attack; } }
		public int   attack_calc_type    { get { return m_attack_calc_type; } }
		public float speed    { get { return m_speed; } }
		public int   speed_calc_type    { get { return m_speed_calc_type; } }
		public float rapid_fire    { get { return m_rapid_fire; } }
		public int   rapid_fire_calc_type    { get { return m_rapid_fire_calc_type; } }
		public float scale    { get { return m_scale; } }
		public int   scale_calc_type    { get { return m_scale_calc_type; } }
		public float drag    { get { return m_drag; } }
		public int   drag_calc_type    { get { return m_drag_calc_type; } }
		public float mass    { get { return m_mass; } }
		public int   mass_calc_type    { get { return m_mass_calc_type; } }
		public float score    { get { return m_score; } }
		public int   score_calc_type    { get { return m_score_calc_type; } }
		public float fever    { get { return m_fever; } }
		public int   fever_calc_type    { get { return m_fever_calc_type; } }
		public int   target_attribute    { get { return m_target_attribute; } }
		public float target_attribute_param    { get { return m_target_attribute_param; } }
		public float target_attribute_score    { get { return m_target_attribute_score; } }
    }

	/// <summary>
	/// One affect row, found by affect_id through f_GetAffectById. Like Skill, it pairs values with
	/// *_calc_type ints and offers read-only getters.
	/// </summary>
	[Serializable]
	public class Affect : Data
	{
		[SerializeField] private int m_id;
		[SerializeField] private int m_affect_id;
		[SerializeField] private int m_effect_id;
		[SerializeField] private float m_time;
		[SerializeField] private float m_range;
		[SerializeField] private int m_target_kind;
		[SerializeField] private int m_target_color;
		[SerializeField] private int m_affect_timing;
		[SerializeField] private float m_affect_interval;
		[SerializeField] private int m_attack_base_type;
		[SerializeField] private float m_attack_base_point;
		[SerializeField] private int m_attack_base_calc_type;
		[SerializeField] private int m_attack_type;
		[SerializeField] private float m_attack_interval;
		[SerializeField] private float m_defense;
		[SerializeField] private int m_defense_calc_type;
		[SerializeField] private float m_target_scale;
		[SerializeField] private int m_target_scale_calc_type;

        public int id { get { return m_id; } }
		public int   affect_id    { get { return m_affect_id; } }
		public int   effect_id    { get { return m_effect_id; } }
		public float time    { get { return m_time; } }
		public float range    { get { return m_range; } }
		public int   target_kind    { get { return m_target_kind; } }
		public int   target_color    { get { return m_target_color; } }
		public int   affect_timing    { get { return m_affect_timing; } }
		public float affect_interval    { get { return m_affect_interval; } }
    	public int   attack_base_type    { get { return m_attack_base_type; } }
    	public float attack_base_point    { get { return m_attack_base_point; } }
    	public int   attack_base_calc_type    { get { return m_attack_base_calc_type; } }
    	public int   attack_type    { get { return m_attack_type; } }
    	public float attack_interval    { get { return m_attack_interval; } }
    	public float defense    { get { return m_defense; } }
    	public int   defense_calc_type    { get { return m_defense_calc_type; } }
    	public float target_scale    { get { return m_target_scale; } }
    	public int   target_scale_calc_type    { get { return m_target_scale_calc_type; } }
	}

	/// <summary>
	/// One offset point of a ball layout. Several rows can share a ball_type_id, and
	/// f_GetBallStyleById returns them in table order after an origin entry.
	/// </summary>
	[Serializable]
	public class BallType : Data
	{
		[SerializeField] private int m_id;
		[SerializeField] private int m_ball_type_id;
		[SerializeField] private float m_offset_x;
		[SerializeField] private float m_offset_y;

		public int id { get { return m_id; } }
		public int   ball_type_id    { get { return m_ball_type_id; } }
		public float offset_x    { get { return m_offset_x; } }
		public float offset_y    { get { return m_offset_y; } }
	}

	/// <summary>
	/// Localized name and text for one skill, keyed by skill_id rather than by its own id.
	/// </summary>
	[Serializable]
	public class Localize : Data
	{
		[SerializeField] private int m_id;
		[SerializeField] private int m_skill_id;
		[SerializeField] private string m_name;
		[SerializeField] private string m_text;

		public int id { get { return m_id; } }
		public int skill_id { get { return m_skill_id; } }
		public string name { get { return m_name; } }
		public string text { get { return m_text; } }
	}

	/// <summary>
	/// Localized name of a skill category, keyed by skill_type, which takes the SkillType enum
	/// values.
	/// </summary>
	[Serializable]
	public class SkillTypeLocalize : Data
	{
		[SerializeField] private int m_id;
		[SerializeField] private int m_skill_type;
		[SerializeField] private string m_name;

		public int id { get { return m_id; } }
		public int skill_type { get { return m_skill_type; } }
		public string name { get { return m_name; } }
	}
	#endregion
}
