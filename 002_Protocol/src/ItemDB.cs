/*
 * Holds the item master tables (general items, oyatsu items, consumables and localized texts) on
 * one scene component. It serves them through static read-only tables and lookups. Each ID lookup
 * matches item_id, not the row id, and expects exactly one row; otherwise it calls QueryError and
 * returns null. Consumables can also be listed by type. The Start override has an empty body, so
 * no import begins from this component's Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class ItemDB : MasterDB
{
	#region SerializeField
	[SerializeField]
	private List<Item> listItem = null; // ItemTableリスト

	[SerializeField]
	private List<Oyatsu> listOyatsu = null; // お手伝いアイテム

	[SerializeField]
	private List<Consume> listConsume = null;   // 消費アイテムリスト

	[SerializeField]
	private List<Localize> listLocalize = null; // ローカライズデータリスト
	#endregion

	#region Fields
	private static ItemDB instance;
	#endregion

	#region Enumeration
	/// <summary>
	/// Numbered from 1, so Consume is 2 and Other is 3; nothing in this class compares Item.type
	/// against it.
	/// </summary>
	public enum ItemType : int
	{
		Oyatsu = 1,
		Consume,
		Other,
	}

	/// <summary>
	/// Numbered from 1: Exp is 1, Shooting 2 and Ticket 3. f_GetExpConsumeItemsByType casts the
	/// value to int and compares it with Consume.type, so these numbers must match the type column
	/// of the consumable rows.
	/// </summary>
	public enum ConsumeType : int
	{
		Exp = 1,
		Shooting,
		Ticket,
	}
	#endregion

	#region Property
	// Singleton
	public static ItemDB Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (ItemDB)FindObjectOfType(typeof(ItemDB));
			}
			return instance;
		}
	}


	// マスターデーター
	public static ReadOnlyCollection<Item> itemTable
	{
		get
		{
			// Each table property wraps its list without copying it, so callers can read the rows
			// but cannot add or remove them.
			return Instance.listItem.AsReadOnly();
		}
	}
	public static ReadOnlyCollection<Oyatsu> oyatsuTable
	{
		get
		{
			return Instance.listOyatsu.AsReadOnly();
		}
	}
	public static ReadOnlyCollection<Consume> consumeTable
	{
		get
		{
			return Instance.listConsume.AsReadOnly();
		}
	}
	public static ReadOnlyCollection<Localize> localizeTable
	{
		get
		{
			return Instance.listLocalize.AsReadOnly();
		}
	}
	#endregion

	#region MonoBehaviour functions
	/// <summary>
	/// 開始時の初期化フェーズ
	/// </summary>
	protected override void Start ()
	{
		// Singletonを作成しているので、
		// ここではまだimportを行わない
	}
	#endregion

	#region Database Value Indexer
	// Idを取得
	public static Item f_GetItemById (int _id)
	{
		// This query syntax is the same Where filter as elsewhere, and it matches item_id rather
		// than the database id.
		IEnumerable<Item> query = from i in Instance.listItem
													  where i.item_id == _id
													  select i;		
		try
		{
			// Single throws on a missing or duplicated item_id; both cases become QueryError and
			// null.
			return query.Single();
		}
		catch
		{
			QueryError(_id);
			return null;
		}
	}

	// お手伝いアイテムのIdを取得
	public static Oyatsu f_GetOyatsuById (int _id)
	{
		IEnumerable<Oyatsu> query = from _o in Instance.listOyatsu
													  where _o.item_id == _id
													  select _o;		
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError(_id);
			return null;
		}
	}

	// 消費アイテムIdを取得
	public static Consume f_GetConsumeItemById (int _id)
	{
		IEnumerable<Consume> query = from i in Instance.listConsume
													   where i.item_id == _id
													   select i;
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError(_id);
			return null;
		}
	}
	// 経験値系の消費アイテムを取得
	public static Consume[] f_GetExpConsumeItemsByType (ConsumeType _type)
	{
		// Filters by whatever type is passed, not only Exp. Example: ConsumeType.Ticket returns
		// the rows whose type is 3. No match gives an empty array.
		IEnumerable<Consume> query = Instance.listConsume.Where (_c => _c.type == (int)_type);
		try
		{
			return query.ToArray();
		}
		catch
		{
			QueryError(_type);
			return null;
		}
	}
	// ローカライズユーザーデーターを取得
	public static Localize f_GetLocalizeById (int _id)
	{
		IEnumerable<Localize> query = from _l in Instance.listLocalize
													   where _l.item_id == _id
													   select _l;		
		try
		{
			return query.Single();
		}
		catch
		{
			QueryError(_id);
			return null;
		}
	}
	#endregion

	#region InnerClass
	/// <summary>
	/// Row shared by all items. The icon, type and rare values are plain integers.
	/// </summary>
	[System.Serializable]
	public class Item : Data
	{
		#region SerializeField
		[SerializeField]
		private int m_id;       // データベースのId
		[SerializeField]
		private int m_item_id;  // 内部で使用している管理番号
		[SerializeField]
		private int m_icon;
		[SerializeField]
		private int m_type;     // アイテムの種別
		[SerializeField]
		private int m_rare;     // レア度
		#endregion

		#region Property
		public int id
		{
			get {
				return m_id;
			}
		}
		public int item_id
		{
			get {
				return m_item_id;
			}
		}
		public int icon
		{
			get {
				return m_icon;
			}
		}
		public int type
		{
			get {
				return m_type;
			}
		}
		public int rare
		{
			get {
				return m_rare;
			}
		}
		#endregion
	} // end class Item
	
	
	/// <summary>
	/// Found by item_id through f_GetOyatsuById, so each oyatsu item_id should appear once.
	/// </summary>
	[System.Serializable]
	public class Oyatsu : Data
	{
		#region SerializeField
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_item_id;  // 内部で使用している管理番号
		[SerializeField]
		private int m_equip_level;
		#endregion

		#region Property
		public int id
		{
			get {
				return m_id;
			}
		}
		public int item_id
		{
			get {
				return m_item_id;
			}
		}
		public int equip_level
		{
			get {
				return m_equip_level;
			}
		}
		#endregion
	} // お手伝いアイテム
	
	/// <summary>
	/// type selects rows in f_GetExpConsumeItemsByType; param1 to param6 are not read anywhere in
	/// this class.
	/// </summary>
	[System.Serializable]
	public class Consume : Data
	{
		#region SerializeField
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_item_id;  // 内部で使用している管理番号
		[SerializeField]
		private int m_type;     // 消費アイテムの種別
		[SerializeField]
		private int m_param1;
		[SerializeField]
		private int m_param2;
		[SerializeField]
		private int m_param3;
		[SerializeField]
		private int m_param4;
		[SerializeField]
		private int m_param5;
		[SerializeField]
		private int m_param6;
		#endregion

		#region Property
		public int id
		{
			get {
				return m_id;
			}
		}
		public int item_id
		{
			get {
				return m_item_id;
			}
		}
		public int type
		{
			get {
				return m_type;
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
		public int param5
		{
			get {
				return m_param5;
			}
		}
		public int param6
		{
			get {
				return m_param6;
			}
		}
		#endregion
	} // 消費アイテム
	
	
	/// <summary>
	/// Name and text for one item_id, returned whole by f_GetLocalizeById.
	/// </summary>
	[System.Serializable]
	public class Localize : Data
	{
		#region SerializeField
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_item_id;  // 内部で使用している管理番号
		[SerializeField]
		private string m_name;
		[SerializeField]
		private string m_text;
		#endregion

		#region Property
		public int id
		{
			get {
				return m_id;
			}
		}
		public int item_id
		{
			get {
				return m_item_id;
			}
		}
		public string name
		{
			get {
				return m_name;
			}
		}
		public string text
		{
			get {
				return m_text;
			}
		}
		#endregion
	} // ローカライズファイル
	#endregion
} // アイテムDB
