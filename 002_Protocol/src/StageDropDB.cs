/*
 * Holds the stage drop table, where each row lists up to ten item ids, each with a required count,
 * and answers lookups by item or by stage. f_GetOyatsuByStageId compares those counts with the
 * player's mission_clear_count from PlayerData. It works over a sequence of calls with indexes 0
 * to 9 for one stage: index 0 clears the shared static _oyatsuList, and later indexes use that
 * list to skip item ids already seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageDropDB : MasterDB
{
	[SerializeField] private List<Drop> listStageDrop;

    /// <summary>
    /// Item ids already visited in the current run of f_GetOyatsuByStageId calls. It is static and
    /// public, so every caller shares it, and only a call with index 0 resets it.
    /// </summary>
    public static List<int> _oyatsuList = new List<int>();

	#region static member
	
	private static StageDropDB instance = null;
	public static StageDropDB Instance
	{
		get {
			if( instance == null )
			{
				instance = (StageDropDB)FindObjectOfType(typeof(StageDropDB));
			}
			return instance;
		}
	}
	/// <summary>
	/// Returns every Drop row that has _item_id in any of its ten item slots, so one item can yield
	/// several rows; the caller reads stage_id from each. No match gives an empty array.
	/// </summary>
	public static Drop[] f_GetStageIdByItemId(int _item_id)
	{
		IEnumerable<Drop> searchResult = Instance.listStageDrop.Where(
			_r => _r.item_id1 == _item_id
			|| _r.item_id2 == _item_id
			|| _r.item_id3 == _item_id
			|| _r.item_id4 == _item_id
			|| _r.item_id5 == _item_id
			|| _r.item_id6 == _item_id
			|| _r.item_id7 == _item_id
			|| _r.item_id8 == _item_id
			|| _r.item_id9 == _item_id
			|| _r.item_id10 == _item_id);
		try
		{
			return searchResult.ToArray();
		}
		catch
		{
			QueryError(_item_id);
		}
		return null;
	}
	/// <summary>
	/// Expects exactly one row per stage; none or several give QueryError and null.
	/// </summary>
	public static Drop f_GetDropByStageId(int _stage_id)
	{
		IEnumerable<Drop> searchResult = Instance.listStageDrop.Where(_r => _r.stage_id == _stage_id);
		try
		{
			return searchResult.Single();
		}
		catch
		{
			QueryError(_stage_id);
		}
		return null;
	}
	/// <summary>
	/// Returns the item id in slot _index for the stage if the player's mission_clear_count reaches
	/// that slot's count, and 0 otherwise. A stage with no drop row returns 0, after the list has
	/// been reset if _index is 0.
	/// </summary>
	public static int f_GetOyatsuByStageId(int _stage_id, int _index)
	{
		if (_index == 0)
		{
			StageDropDB._oyatsuList.Clear();
		}

		PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(_stage_id);

		IEnumerable<Drop> searchResult = Instance.listStageDrop.Where(_r => _r.stage_id == _stage_id);
		if (searchResult == null || !searchResult.Any()) { return 0; }

		switch (_index)
		{
			case 0:
				// An item id already recorded by an earlier index returns 0, and the id is
				// recorded even when its count is not met. Example: slot 1 holds item 5 with count
				// 3, slot 2 holds item 5 with count 1, and the clear count is 2; index 0 records 5
				// and returns 0 because 2 < 3, and index 1 returns 0 because 5 is already listed.
				// Single throws here if the stage has more than one row, since this method has no
				// try.
				if (_oyatsuList.Contains(searchResult.Single().item_id1)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id1);
				return _stageInfo.mission_clear_count >= searchResult.Single().count1 ? searchResult.Single().item_id1 : 0;
			case 1:
				if (_oyatsuList.Contains(searchResult.Single().item_id2)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id2);
				return _stageInfo.mission_clear_count >= searchResult.Single().count2 ? searchResult.Single().item_id2 : 0;
			case 2:
				if (_oyatsuList.Contains(searchResult.Single().item_id3)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id3);
				return _stageInfo.mission_clear_count >= searchResult.Single().count3 ? searchResult.Single().item_id3 : 0;
			case 3:
				if (_oyatsuList.Contains(searchResult.Single().item_id4)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id4);
				return _stageInfo.mission_clear_count >= searchResult.Single().count4 ? searchResult.Single().item_id4 : 0;
			case 4:
				if (_oyatsuList.Contains(searchResult.Single().item_id5)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id5);
				return _stageInfo.mission_clear_count >= searchResult.Single().count5 ? searchResult.Single().item_id5 : 0;
			case 5:
				if (_oyatsuList.Contains(searchResult.Single().item_id6)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id6);
				return _stageInfo.mission_clear_count >= searchResult.Single().count6 ? searchResult.Single().item_id6 : 0;
			case 6:
				if (_oyatsuList.Contains(searchResult.Single().item_id7)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id7);
				return _stageInfo.mission_clear_count >= searchResult.Single().count7 ? searchResult.Single().item_id7 : 0;
			case 7:
				if (_oyatsuList.Contains(searchResult.Single().item_id8)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id8);
				return _stageInfo.mission_clear_count >= searchResult.Single().count8 ? searchResult.Single().item_id8 : 0;
			case 8:
				if (_oyatsuList.Contains(searchResult.Single().item_id9)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id9);
				return _stageInfo.mission_clear_count >= searchResult.Single().count9 ? searchResult.Single().item_id9 : 0;
			case 9:
				if (_oyatsuList.Contains(searchResult.Single().item_id10)) { return 0; }
				_oyatsuList.Add(searchResult.Single().item_id10);
				return _stageInfo.mission_clear_count >= searchResult.Single().count10 ? searchResult.Single().item_id10 : 0;
			// Indexes outside 0 to 9 return 0 and leave the list unchanged.
			default:
				return 0;
		}
	}
	#endregion


	#region data class

	/// <summary>
	/// One stage's drop row, in which item_idN and countN with the same N belong together.
	/// </summary>
	[Serializable]
	public class Drop : Data
	{
		[SerializeField]
		private int m_stage_id;

		[SerializeField]
		private int m_item_id1;
		[SerializeField]
		private int m_item_id2;
		[SerializeField]
		private int m_item_id3;
		[SerializeField]
		private int m_item_id4;
		[SerializeField]
		private int m_item_id5;
		[SerializeField]
		private int m_item_id6;
		[SerializeField]
		private int m_item_id7;
		[SerializeField]
		private int m_item_id8;
		[SerializeField]
		private int m_item_id9;
		[SerializeField]
		private int m_item_id10;

		[SerializeField]
		private int m_count1;
		[SerializeField]
		private int m_count2;
		[SerializeField]
		private int m_count3;
		[SerializeField]
		private int m_count4;
		[SerializeField]
		private int m_count5;
		[SerializeField]
		private int m_count6;
		[SerializeField]
		private int m_count7;
		[SerializeField]
		private int m_count8;
		[SerializeField]
		private int m_count9;
		[SerializeField]
		private int m_count10;

		public int stage_id { get { return m_stage_id; } }
		public int item_id1 { get { return m_item_id1; } }
		public int item_id2 { get { return m_item_id2; } }
		public int item_id3 { get { return m_item_id3; } }
		public int item_id4 { get { return m_item_id4; } }
		public int item_id5 { get { return m_item_id5; } }
		public int item_id6 { get { return m_item_id6; } }
		public int item_id7 { get { return m_item_id7; } }
		public int item_id8 { get { return m_item_id8; } }
		public int item_id9 { get { return m_item_id9; } }
		public int item_id10 { get { return m_item_id10; } }

		public int count1 { get { return m_count1; } }
		public int count2 { get { return m_count2; } }
		public int count3 { get { return m_count3; } }
		public int count4 { get { return m_count4; } }
		public int count5 { get { return m_count5; } }
		public int count6 { get { return m_count6; } }
		public int count7 { get { return m_count7; } }
		public int count8 { get { return m_count8; } }
		public int count9 { get { return m_count9; } }
		public int count10 { get { return m_count10; } }

		/// <summary>
		/// Both build new arrays on every read, so slot N sits at index N-1, and changing a
		/// returned array does not change the row.
		/// </summary>
		public int[] items { get { return new int[]{ m_item_id1, m_item_id2, m_item_id3, m_item_id4, m_item_id5, m_item_id6, m_item_id7, m_item_id8, m_item_id9, m_item_id10 }; } }
		public int[] counts { get { return new int[]{ m_count1, m_count2, m_count3, m_count4, m_count5, m_count6, m_count7, m_count8, m_count9, m_count10 }; } }
	}
	#endregion
}
