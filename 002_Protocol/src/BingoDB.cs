/*
 * Holds the bingo tables of one event (sheets, squares, their localized names and lines) as
 * serialized lists on one scene object and answers static lookups on them. Connect stores a
 * completion callback and, when the requested event ID differs from the one recorded, sets the
 * inherited sheetFolder and sheetPostfix to that event and calls Import; otherwise it runs the
 * callback at once through EndLoading. Lookups use Single for one row, passing the key to
 * QueryError and returning null when zero or several rows match, and return filtered copies sorted
 * by a number column for arrays.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class BingoDB : MasterDB
{
	// -------------------------
	// [public static]	Instance
	// 
	// Get Instance.
	// -------------------------
	private static BingoDB instance;
	/// <summary>
	/// Finds the BingoDB in the scene on first access and caches it; with none present it returns
	/// null and searches again on the next access.
	/// </summary>
	public static BingoDB Instance
	{
		get
		{
			if( instance == null )
			{
				instance = (BingoDB)FindObjectOfType( typeof( BingoDB ) );
			}
			return instance;
		}
	}



	// --------------------------------------------
	// LocalData
	// --------------------------------------------
	private int bingoEventID = -1;	// 読み込んだイベントID.
	/// <summary>
	/// Replaced by every Connect call, so only the latest callback runs; EndLoading invokes it and
	/// does nothing when it is null.
	/// </summary>
	private Action	callback_endLoad;


	#region DBUse


	/// <summary>
	/// One row per sheet_number, which f_GetSheetDataBySheetNum requires to be unique.
	/// </summary>
	[Serializable]
	public class Sheet : Data
	{
		[SerializeField]private int		m_id;					// ID.
		[SerializeField]private int		m_sheet_number;			// シート番号.
		[SerializeField]private int		m_reward_type;			// 報酬種類.
		[SerializeField]private int		m_reward_id;			// 報酬ID.
		[SerializeField]private int		m_reward_param;			// 報酬ID引数.
		
		public int id				{ get{ return m_id; } }
		public int sheet_number		{ get{ return m_sheet_number; } }
		public int reward_type		{ get{ return m_reward_type; } }
		public int reward_id		{ get{ return m_reward_id; } }
		public int reward_param		{ get{ return m_reward_param; } }
	}
	/// <summary>
	/// mass_number orders the squares within one sheet, while mass_id is the key for the single-row
	/// lookups.
	/// </summary>
	[Serializable]
	public class Mass : Data
	{
		[SerializeField]private int		m_id;					// ID.
		[SerializeField]private int		m_mass_id;				// マスID.
		[SerializeField]private int		m_sheet_number;			// シート番号.
		[SerializeField]private int		m_mass_number;			// マス番号.
		[SerializeField]private int		m_target_area_id;		// エリアID.
		[SerializeField]private int		m_target_stage_id;		// ステージID.
		[SerializeField]private int		m_reward_type;			// 報酬種類.
		[SerializeField]private int		m_reward_id;			// 報酬ID.
		[SerializeField]private int		m_reward_param;			// 報酬ID引数.
		
		public int id				{ get{ return m_id; } }
		public int mass_id			{ get{ return m_mass_id; } }
		public int sheet_number		{ get{ return m_sheet_number; } }
		public int mass_number		{ get{ return m_mass_number; } }
		public int target_area_id	{ get{ return m_target_area_id; } }
		public int target_stage_id	{ get{ return m_target_stage_id; } }
		public int reward_type		{ get{ return m_reward_type; } }
		public int reward_id		{ get{ return m_reward_id; } }
		public int reward_param		{ get{ return m_reward_param; } }
	}
	[Serializable]
	public class MassLocalize : Data
	{
		[SerializeField]private int		m_id;					// ID.
		[SerializeField]private int		m_mass_id;				// マスID.
		[SerializeField]private string	m_japanese;				// 和名.
		
		public int id				{ get{ return m_id; } }
		public int mass_id			{ get{ return m_mass_id; } }
		public string japanese		{ get{ return m_japanese; } }
	}
	/// <summary>
	/// A line names five squares by mass ID in mass1 to mass5, which GetNeedMassID reads by
	/// position.
	/// </summary>
	[Serializable]
	public class Line : Data
	{
		[SerializeField]private int		m_id;				// ID.
		[SerializeField]private int		m_line_id;			// ラインID.
		[SerializeField]private int		m_sheet_number;		// シート番号.
		[SerializeField]private int		m_line_number;		// ライン番号.
		[SerializeField]private int		m_mass1;			// マスID1.
		[SerializeField]private int		m_mass2;			// マスID2.
		[SerializeField]private int		m_mass3;			// マスID3.
		[SerializeField]private int		m_mass4;			// マスID4.
		[SerializeField]private int		m_mass5;			// マスID5.
		[SerializeField]private int		m_reward_type;		// 報酬種類.
		[SerializeField]private int		m_reward_id;		// 報酬ID.
		[SerializeField]private int		m_reward_param;		// 報酬ID引数.
		
		public int id				{ get{ return m_id; } }
		public int line_id			{ get{ return m_line_id; } }
		public int sheet_number		{ get{ return m_sheet_number; } }
		public int line_number		{ get{ return m_line_number; } }
		public int mass1			{ get{ return m_mass1; } }
		public int mass2			{ get{ return m_mass2; } }
		public int mass3			{ get{ return m_mass3; } }
		public int mass4			{ get{ return m_mass4; } }
		public int mass5			{ get{ return m_mass5; } }
		public int reward_type		{ get{ return m_reward_type; } }
		public int reward_id		{ get{ return m_reward_id; } }
		public int reward_param		{ get{ return m_reward_param; } }
		
		/// <summary>
		/// Maps a zero-based position to a mass field: 0 gives mass1 and 4 gives mass5; any other
		/// index, such as 5 or -1, returns 0.
		/// </summary>
		public int GetNeedMassID( int _index ){
			switch( _index )
			{
			case 0:	return m_mass1;
			case 1:	return m_mass2;
			case 2:	return m_mass3;
			case 3:	return m_mass4;
			case 4:	return m_mass5;
			}
			return 0;
		}
	}


	#endregion



	// --------------------------------------------
	// listDB
	// --------------------------------------------
	[SerializeField]private List<Sheet>			listSheet = null;
	[SerializeField]private List<Mass>			listMass = null;
	[SerializeField]private List<MassLocalize>	listMassLocalize = null;
	[SerializeField]private List<Line>			listLine = null;


	// -------------------------
	// Connect
	// 
	// イベントIDに対応するDBを読み込む.
	// -------------------------
	public static void Connect( int _bingoEventID, Action _callback = null )
	{
		// Stored before the branch so that the callback runs on both paths, whether data is
		// imported now or was already loaded.
		Instance.callback_endLoad = _callback;	//LoadDB終了時の処理.

		// bingoEventID starts at -1, so the first Connect with any other ID imports, and repeating
		// the same ID skips the import; calling with -1 before any import takes the already-loaded
		// branch.
		if( Instance.bingoEventID != _bingoEventID )
		{	//読み込んでない場合、読み込み.

			// The ID is recorded before Import starts, so any later Connect with the same ID takes
			// the else branch.
			Instance.bingoEventID = _bingoEventID;

			Instance.sheetFolder = "CSV/EventDB/BingoDB/BingoDB";			//シート格納フォルダ名.
			// The event ID becomes the postfix as text, e.g. event 12 gives "12".
			Instance.sheetPostfix = _bingoEventID.ToString();				//シート識別用ポストフィックス.
			// sheetFolder and sheetPostfix are assigned first so that Import runs with this
			// event's values.
			Instance.Import();												//読み込み開始.
		}
		else
		{	//読み込み済みだったら.
			Instance.EndLoading();											//終了イベント発動.
		}
	}


	// --------------------------------------------
	// [public] BingoDB.Func
	// テーブル検索.
	// 
	// 該当データが無い場合、QueryError を出して null を返す.
	// --------------------------------------------


	// -------------------------
	// db_sheet.txt
	// -------------------------
	public static Sheet f_GetSheetDataBySheetNum( int _sheetNum )
	{
		var filtered = from _s in Instance.listSheet
					   where _s.sheet_number == _sheetNum
					   select _s;

		try
		{
			// A sheet_number that is missing or occurs in several rows returns null after
			// QueryError.
			return filtered.Single();
		}
		catch
		{
			QueryError( _sheetNum );
			return null;
		}
	}


	// -------------------------
	// db_mass.txt
	// -------------------------
	public static Mass[] f_GetMassDataArrayBySheetNum( int _sheetNum )
	{
		var filtered = from _m in Instance.listMass
					   where _m.sheet_number == _sheetNum
					   select _m;
		try
		{
			// ToArray does not throw when nothing matches, so an unknown sheet gives an empty
			// array rather than null.
			Mass[] datas = filtered.ToArray();
			// The comparer subtracts keys: mass_number 5 against 2 gives 3, which is positive, so
			// square 5 follows square 2; equal numbers can come back in any order because
			// Array.Sort is not stable.
			Array.Sort( datas, (_a,_b) => _a.mass_number - _b.mass_number );	//, _massNumber で昇順に並び替え.
			return datas;
		}
		catch
		{
			QueryError( _sheetNum );
			return null;
		}
	}
	public static Mass f_GetMassDataByMassID( int _massID )
	{
		var filtered = from _m in Instance.listMass
					   where _m.mass_id == _massID
					   select _m;
		try
		{
			// mass_id must occur in exactly one row; duplicates give null just like a missing ID.
			return filtered.Single();
		}
		catch
		{
			QueryError( _massID );
			return null;
		}
	}


	// -------------------------
	// db_mass_localize.txt
	// -------------------------
	public static MassLocalize f_GetMassLocalizeDataByMassID( int _massID )
	{
		var filtered = from _m in Instance.listMassLocalize
					   where _m.mass_id == _massID
					   select _m;
		try
		{
			// Matches on mass_id, the same key as f_GetMassDataByMassID, so a square and its
			// localized name share one ID.
			return filtered.Single();
		}
		catch
		{
			QueryError( _massID );
			return null;
		}
	}

	
	// -------------------------
	// db_line.txt
	// -------------------------
	public static Line[] f_GetLineDataArrayBySheetNum( int _sheetNum )
	{
		var filtered = from _l in Instance.listLine
					   where _l.sheet_number == _sheetNum
					   select _l;
		try
		{
			// An unknown sheet gives an empty array here too; the copy leaves listLine in its
			// serialized order.
			Line[] datas = filtered.ToArray();
			// Lines come back by line_number, e.g. 3, 1, 2 become 1, 2, 3.
			Array.Sort( datas, (_a,_b) => _a.line_number - _b.line_number );	//, _lineNumber で昇順に並び替え.
			return datas;
		}
		catch
		{
			QueryError( _sheetNum );
			return null;
		}
	}
	public static Line f_GetLineDataByLineID( int _lineID )
	{
		var filtered = from _l in Instance.listLine
					   where _l.line_id == _lineID
					   select _l;
		try
		{
			// Zero or several rows with this line_id both end in the catch and return null.
			return filtered.Single();
		}
		catch
		{
			QueryError( _lineID );
			return null;
		}
	}

	// -------------------------
	// EndLoading
	// 
	// MasterDB.Import終了時にこの関数が自動で呼び出される.
	// -------------------------
	protected override void EndLoading()
	{
		// When Connect got no callback, loading ends without any further action.
		if( Instance.callback_endLoad != null )
			Instance.callback_endLoad();	//終了関数発動.
	}
}
