/*
 * Loads one stage's shooting tables from CSV sheets chosen by stage ID and serves static lookups
 * over them. Connect imports every sheet and ConnectOnlyDrop only the drop sheet. Each records the
 * stage it loaded in stageID or stageIDDrop and skips the import when asked for that stage again.
 * Each also sets the other's marker back to -1, so a drop-only load does not count as a full one
 * for Connect. The caller's callback is kept in callback_endLoad and run by EndLoading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ShootingDB : MasterDB
{
	//[C] Instance
	private static ShootingDB instance;
	public static ShootingDB Instance
	{
		get
		{
			if(instance == null) instance = (ShootingDB)FindObjectOfType(typeof(ShootingDB));
			return instance;
		}
	}

	public static void Connect(int _stageID, System.Action _callback = null)
	{
		//[CS] ステージＩＤで更新の確認
		Instance.callback_endLoad = _callback;
		// The callback is stored before this test so that both branches end with it: a repeat
		// request for the loaded stage goes straight to EndLoading, which calls it at once.
		if(Instance.stageID != _stageID)
		{
			Instance.stageID = _stageID;
			Instance.stageIDDrop = -1;
			// The folder uses the first six characters of the stage ID's decimal text, and the
			// postfix uses all of it. Stage 123456789 reads from CSV/ShootingDB/123456/ShootingDB
			// with postfix 123456789. An ID shorter than six characters makes Substring throw
			// ArgumentOutOfRangeException.
			Instance.sheetFolder = "CSV/ShootingDB/" + _stageID.ToString().Substring(0, 6) + "/ShootingDB";
			Instance.sheetPostfix = _stageID.ToString();
			Instance.Import();
		}
		else
		{
			Instance.EndLoading();
		}
	}

	//[HS]ドロップ情報のみ取得
	public static void ConnectOnlyDrop( int _stageID, System.Action _callback = null )
	{
		//[CS] ステージＩＤで更新の確認
		Instance.callback_endLoad = _callback;
		if ( Instance.stageIDDrop != _stageID )
		{
			Instance.stageIDDrop = _stageID;
			// Setting stageID to -1 makes the next Connect take the import branch, so the full
			// tables are read even for this same stage.
			Instance.stageID = -1;
			Instance.sheetFolder = "CSV/ShootingDB/" + _stageID.ToString().Substring( 0, 6 ) + "/ShootingDB";
			Instance.sheetPostfix = _stageID.ToString();
			// Requests only the sheet named ShootingDB-Drop, using the folder and postfix set just
			// above.
			Instance.ImportSingle( "ShootingDB-Drop") ;
		}
		else
		{
			Instance.EndLoading();
		}
	}

	//[CS] シーケンステーブル
	[System.Serializable] public class Sequence : Data
	{
		/// <summary>
		/// One timed step of a numbered sequence: sequence_no groups rows, time and id order them,
		/// and command carries up to five string arguments.
		/// </summary>
		[SerializeField] int m_id;
		[SerializeField] int m_sequence_no;
		[SerializeField] float m_time;
		[SerializeField] int m_command;
		[SerializeField] string m_arg1;
		[SerializeField] string m_arg2;
		[SerializeField] string m_arg3;
		[SerializeField] string m_arg4;
		[SerializeField] string m_arg5;

		public int id {get{return m_id;}}
		public int sequence_no {get{return m_sequence_no;}}
		public float time {get{return m_time;}}
		public int command {get{return m_command;}}
		public string arg1 {get{return m_arg1;}}
		public string arg2 {get{return m_arg2;}}
		public string arg3 {get{return m_arg3;}}
		public string arg4 {get{return m_arg4;}}
		public string arg5 {get{return m_arg5;}}
	}
	[SerializeField] List<Sequence> sequences;
	public static Sequence[] f_GetSequenceArrayByNo(int _no)
	{
		var query = Instance.sequences.Where(_s => _s.sequence_no == _no);
		try
		{
			var data = query.ToArray();
			// Sorts by time ascending and breaks ties by id. Rows (time 2, id 5), (time 1, id 7)
			// and (time 2, id 3) come out as ids 7, 3, 5. A sequence number with no rows gives an
			// empty array.
			System.Array.Sort(data, new SequenceComparer());
			return data;
		}
		catch
		{
			QueryError();
		}
		return null;
	}

	//[CS] グループテーブル
	[System.Serializable] public class Group : Data
	{
		[SerializeField] int m_group_id;
		[SerializeField] int m_instance_id;
		[SerializeField] int m_target_id;
		[SerializeField] float m_probability;
		[SerializeField] string m_locate;
		[SerializeField] float m_offset_x;
		[SerializeField] float m_offset_y;
		[SerializeField] float m_offset_z;
		[SerializeField] float m_bar_angle;
		[SerializeField] float m_lane_ratio;
		[SerializeField] int m_direction;
		[SerializeField] int m_leader_index;
		[SerializeField] int m_count;
		[SerializeField] float m_space;
		[SerializeField] int m_destroy_state_no;


		public int group_id {get{return m_group_id;}}
		public int instance_id {get{return m_instance_id;}}
		public int target_id {get{return m_target_id;}}
		public float probability {get{return m_probability;}}
		public string locate {get{return m_locate;}}
		public float offset_x {get{return m_offset_x;}}
		public float offset_y {get{return m_offset_y;}}
		public float offset_z {get{return m_offset_z;}}
		public float bar_angle {get{return m_bar_angle;}}
		public float lane_ratio {get{return m_lane_ratio;}}
		public int direction {get{return m_direction;}}
		public int leader_index {get{return m_leader_index;}}
		public int count {get{return m_count;}}
		public float space {get{return m_space;}}
		public int destroy_state_no {get{return m_destroy_state_no;}}
	}
	[SerializeField] List<Group> groups;
	public static Group[] f_GetGroupArrayByID(int _id)
	{
		var query = Instance.groups.Where(_g => _g.group_id == _id);
		try
		{
			// Every row of the group is returned in list order. An unknown group ID gives an empty
			// array, not null.
			return query.ToArray();
		}
		catch
		{
			QueryError(_id);
		}
		return null;
	}

	//[CS] ターゲット (グループ依存ではない) テーブル
	public enum TargetType
	{
		/// <summary>
		/// Each value is a single bit and 32 is not used, so a target_type can be tested for one of
		/// them with a bitwise AND.
		/// </summary>
		Null1  = 1,
		Boss   = 2,
		Normal = 4,
		Loop   = 8,
		Gimic = 16,
		Props = 64,
		ScoreNonlinear = 128
	}
	[System.Serializable] public class Target : Data
	{
		/// <summary>
		/// target_type is stored as a plain int, so TargetType or Type values must be cast to int
		/// to compare with it.
		/// </summary>
		[SerializeField] int m_target_id;
		[SerializeField] int m_model_id;
		[SerializeField] int m_hp;
		[SerializeField] int m_defense;
		[SerializeField] int m_target_type;
		[SerializeField] int m_color;
		[SerializeField] int m_attribute_id;
		[SerializeField] int m_drop_id;
		[SerializeField] int m_initial;
		[SerializeField] int m_collision;
		[SerializeField] int m_side;
		[SerializeField] int m_destroy_state_no;
		[SerializeField] int m_hit_state_no;
		[SerializeField] int m_default_state_no;

		public int target_id {get{return m_target_id;}}
		public int model_id {get{return m_model_id;}}
		public int hp {get{return m_hp;}}
		public int defense {get{return m_defense;}}
		public int target_type {get{return m_target_type;}}
		public int color {get{return m_color;}}
		public int attribute_id {get{return m_attribute_id;}}
		public int drop_id {get{return m_drop_id;}}
		public int initial {get{return m_initial;}}
		public int collision {get{return m_collision;}}
		public int side {get{return m_side;}}
		public int destroy_state_no {get{return m_destroy_state_no;}}
		public int hit_state_no {get{return m_hit_state_no;}}
		public int default_state_no {get{return m_default_state_no;}}

		//[CS] target_type の値 (TargetType と同じビット)
		// Normal keeps its TargetType bit. BonusModel is what the log counts as gimmick kills, so
		// it takes Gimic. Koban3Mai is compared with a part's TargetType, so it must be one of its
		// bits: ScoreNonlinear is chosen. Neko takes the unnamed bit Null1. The last two are
		// chosen; nothing in the code fixes them.
		public enum Type
		{
			Neko		= 1,
			Normal		= 4,
			BonusModel	= 16,
			Koban3Mai	= 128,
		}
	}
	[SerializeField] List<Target> targets;
	public static Target[] f_GetTargetArrayByID(int _id)
	{
		var query = Instance.targets.Where(_t => _t.target_id == _id);
		try
		{
			// target_id need not be unique here: all rows with the ID come back, and an unknown ID
			// gives an empty array.
			return query.ToArray();
		}
		catch
		{
			QueryError(_id);
		}
		return null;
	}

	//[CS] ステートテーブル
	[System.Serializable] public class State : Data
	{
		[SerializeField] int m_state_no;
		[SerializeField] float m_time;
		[SerializeField] int m_command;
		[SerializeField] string m_arg1;
		[SerializeField] string m_arg2;
		[SerializeField] string m_arg3;
		[SerializeField] string m_arg4;
		[SerializeField] string m_arg5;

		public int state_no {get{return m_state_no;}}
		public float time {get{return m_time;}}
		public int command {get{return m_command;}}
		public string arg1 {get{return m_arg1;}}
		public string arg2 {get{return m_arg2;}}
		public string arg3 {get{return m_arg3;}}
		public string arg4 {get{return m_arg4;}}
		public string arg5 {get{return m_arg5;}}
	}
	[SerializeField] List<State> status;
	public static State[] f_GetStateArrayByNo(int _no)
	{
		// Unlike f_GetSequenceArrayByNo, these rows are not sorted by time and come back in list
		// order.
		var query = Instance.status.Where(_s => _s.state_no == _no);
		try
		{
			return query.ToArray();
		}
		catch
		{
			QueryError(_no);
		}
		return null;
	}

	//[CS] 比較タイプ
	public enum CheckType
	{
		/// <summary>
		/// The values after Equal count up from 1, so NotEqual is 2, Greater 3, Less 4, GEqual 5
		/// and LEqual 6.
		/// </summary>
		Equal   = 1,
		NotEqual,
		Greater,
		Less,
		GEqual,
		LEqual,
	}

	//[CS] ロケーションテーブル
	[System.Serializable] public class Locate : Data
	{
		[SerializeField] string m_locate;
		[SerializeField] int m_parent_instance_id;
		[SerializeField] string m_parts;
		[SerializeField] float m_x;
		[SerializeField] float m_y;
		[SerializeField] float m_z;
		[SerializeField] float m_rotate_x;
		[SerializeField] float m_rotate_y;
		[SerializeField] float m_rotate_z;
		[SerializeField] float m_scale;

		public string locate {get{return m_locate;}}
		public int parent_instance_id {get{return m_parent_instance_id;}}
		public string parts {get{return m_parts;}}
		public float x {get{return m_x;}}
		public float y {get{return m_y;}}
		public float z {get{return m_z;}}
		public float rotate_x {get{return m_rotate_x;}}
		public float rotate_y {get{return m_rotate_y;}}
		public float rotate_z {get{return m_rotate_z;}}
		public float scale {get{return m_scale;}}
	}
	[SerializeField] List<Locate> locates;
	public static Locate[] f_GetLocateArrayAll()
	{
		// ToArray copies the list into a new array, so changing the result leaves the table's
		// order intact. The rows themselves are shared.
		return Instance.locates.ToArray();
	}

	//[CS] ドロップテーブル
	public enum DropType { None, Score, Item, Count, Pile };
	/// <summary>
	/// drop_type is an int. DropType counts from 0, so None is 0, Score 1, Item 2, Count 3 and Pile
	/// 4.
	/// </summary>
	[System.Serializable] public class Drop : Data
	{
		[SerializeField] int m_drop_id;
		[SerializeField] int m_drop_type;
		[SerializeField] int m_drop_value;
		[SerializeField] int m_mission;
		
		public int drop_id {get{return m_drop_id;}}
		public int drop_type {get{return m_drop_type;}}
		public int drop_value {get{return m_drop_value;}}
		public int mission {get{return m_mission;}}
	}
	[SerializeField] List<Drop> drops;
	public static Drop[] f_GetDropArrayAll()
	{
		return Instance.drops.ToArray();
	}
	public static Drop[] f_GetDropArrayByID(int _id)
	{
		var query = Instance.drops.Where(_s => _s.drop_id == _id);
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


	//[CS] 汎用比較クラス
	public class SequenceComparer : System.Collections.IComparer
	{
		/// <summary>
		/// Casts both arguments to Sequence, so any other type throws InvalidCastException. Earlier
		/// time sorts first, and at equal time the lower id does.
		/// </summary>
		public int Compare(object _ox, object _oy)
		{
			Sequence x = (Sequence)_ox;
			Sequence y = (Sequence)_oy;

			if(x.time < y.time) return -1;
			if(x.time > y.time) return 1;
			if(x.id < y.id) return -1;
			return 1;
		}
	}

	//[CS] 移動タイプ (無くても動く)
	public enum MoveType { Speed = 1, Time, Random }


	//[HS]読み込み終了
	private System.Action  callback_endLoad;
	protected override void EndLoading()
	{
		// The callback is not cleared after it runs, so each later EndLoading repeats it until the
		// next Connect or ConnectOnlyDrop replaces it.
		if ( Instance.callback_endLoad != null )
		{
			Instance.callback_endLoad();
		}
	}


	//[C] Member
	int stageID = -1;
	/// <summary>
	/// A value of -1 means no drop-only load is current, just as stageID uses -1 for full loads.
	/// </summary>
	int stageIDDrop = -1;
}
