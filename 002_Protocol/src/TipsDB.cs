/*
 * Holds serialized tip rows and their localized title and text, both keyed by tips_id, and exposes
 * static lookups that reach the scene's TipsDB through Instance. A single-row lookup returns the
 * one matching row. When no row or more than one row matches, it calls MasterDB.QueryError with
 * the key and returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

public class TipsDB : MasterDB
{
	private static TipsDB	instance;

	[Serializable]
	public class Tips : Data
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }

		[SerializeField] private	int		m_tips_id;
		public			int		tips_id { get { return m_tips_id; } }

		[SerializeField] private	int		m_image_id;
		public			int		image_id { get { return m_image_id; } }

		[SerializeField] private	int		m_weight;
		public			int		weight { get { return m_weight; } }

		[SerializeField] private	int		m_min_level;
		public			int		min_level { get { return m_min_level; } }
		
		[SerializeField] private	int		m_max_level;
		public			int		max_level { get { return m_max_level; } }
		
		[SerializeField] private	int		m_item_id;
		public			int		item_id { get { return m_item_id; } }
	}
		
		[SerializeField] private	List<Tips>	listTips;
	
	[Serializable]
	public class Localize : Data
	{
		[SerializeField] private	int		m_id;
		public			int		id { get { return m_id; } }
		
		[SerializeField] private	int		m_tips_id;
		public			int		tips_id { get { return m_tips_id; } }
		
		[SerializeField] private	string		m_title;
		public			string		title { get { return m_title; } }

		[SerializeField] private	string		m_text;
		public			string		text { get { return m_text; } }

	}

		[SerializeField] private	List<Localize>	listLocalize;


	/// <summary>
	/// Found lazily with FindObjectOfType and cached in the static field. While no TipsDB exists in
	/// the scene it stays null and every call searches again. The lists are read before each try
	/// block, so the lookups need that object present.
	/// </summary>
	public static TipsDB	Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (TipsDB)FindObjectOfType(typeof(TipsDB));
			}

			return instance;
		}
	}

	/// <summary>
	/// Wraps the live list, so callers see later changes to it but cannot add or remove rows
	/// through the wrapper.
	/// </summary>
	public static ReadOnlyCollection<Tips>	tipsTable { get { return Instance.listTips.AsReadOnly(); } }

	public static Tips GetTipsByTipsID(int _tips_id)
	{
		var _query = Instance.listTips.Where(_v => _v.tips_id == _tips_id);

		try
		{
			return _query.Single();
		}
		catch
		{
			MasterDB.QueryError(_tips_id);
			return null;
		}
	}




	/// <summary>
	/// Matches on tips_id rather than the row's id.
	/// </summary>
	public static Localize		f_GetLocalizeById(int _tips_id)
	{
		var _query	= Instance.listLocalize.Where(_l => _l.tips_id == _tips_id);
		try{ return _query.Single(); }
		catch{ MasterDB.QueryError(_tips_id); return null; }

	}
}
