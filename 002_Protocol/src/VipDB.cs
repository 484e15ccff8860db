/*
 * The VIP master table: serialized lists of per-level VIP rows and bonus text entries, reached
 * through a lazily found scene instance. Lookups run LINQ queries over the lists. When a query
 * throws, they report through QueryError and return null. GetVipBonusTextByVip combines one row
 * with the bonus texts into a bullet list of what that level grants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Protocol;

public class VipDB : MasterDB
{
	[Serializable]
	public class Vip : Data
	{
		[SerializeField]
		private int m_id;
		[SerializeField]
		private int m_vip;
		[SerializeField]
		private int m_point;
		[SerializeField]
		private int m_login_bonus;
		[SerializeField]
		private int m_max_vip_item_count;
		[SerializeField]
		private int m_shop_resetable_count;
		[SerializeField]
		private int m_max_temporary_shop_count;
		[SerializeField]
		private int m_vip_gacha;
		[SerializeField]
		private int m_ranking_challengeable_count;
		[SerializeField]
		private int m_ranking_resetable_count;
		
		public int id					{ get { return m_id; } }
		public int vip					{ get { return m_vip; } }
		public int point				{ get { return m_point; } }
		public int login_bonus			{ get { return m_login_bonus; } }
		public int max_vip_item_count	{ get { return m_max_vip_item_count; } }
		public int shop_resetable_count	{ get { return m_shop_resetable_count; } }
		public int max_temporary_shop_count	{ get { return m_max_temporary_shop_count; } }
		public int vip_gacha			{ get { return m_vip_gacha; } }
		public int ranking_challengeable_count	{ get { return m_ranking_challengeable_count; } }
		public int ranking_resetable_count	{ get { return m_ranking_resetable_count; } }
	}
	
	[Serializable]
	public class Localize : Data
	{
		[SerializeField]
		private int m_id;
		[SerializeField]
		private string m_key;
		[SerializeField]
		private string m_text;
		
		public int id				{ get { return m_id; } }
		public string key			{ get { return m_key; } }
		public string text			{ get { return m_text; } }
	}

	static private VipDB instance;

	[SerializeField]
	private List<Vip> listVip;

	[SerializeField]
	private List<Localize> listLocalize;
	
	static public VipDB Instance
	{
		get
		{
			// The instance is cached after the first FindObjectOfType. If no VipDB exists it stays
			// null, and the search repeats on the next access.
			if (instance == null)
				instance = (VipDB)GameObject.FindObjectOfType(typeof(VipDB));
			return instance;
		}
	}

	static public Vip GetVipByVipLevel(int _vip)
	{
		// Single throws on zero or several matches, so a missing or duplicated vip level both end
		// in QueryError and null.
		var enumerable = Instance.listVip
			.Where(_v => _v.vip == _vip);
		try {
			return enumerable.Single();
		}
		catch {
			QueryError(_vip);
			return null;
		}
	}

	static public Vip GetVipByPoint(int point)
	{
		// Picks the highest vip level whose point threshold is reached. For example, with
		// thresholds vip 0 at 0, vip 1 at 100 and vip 2 at 300, a point value of 250 gives vip 1.
		// First throws when no row qualifies.
		var enumerable = Instance.listVip
			.Where(_v => _v.point <= point)
				.OrderByDescending(_v => _v.vip);
		try {
			return enumerable.First();
		}
		catch {
			QueryError(point);
			return null;
		}
	}

	static public Vip[] GetAllVip()
	{
		// Level 0 is excluded, the highest level comes first, and an empty match yields an empty
		// array rather than null.
		var enumerable = Instance.listVip
			.Where (_v => _v.vip > 0)
				.OrderByDescending (_v => _v.vip);
		try {
			return enumerable.ToArray ();
		} catch {
			QueryError("vip all");
			return null;
		}
	}

	static public string GetVipBonusTextByKey(string _key)
	{
		var enumerable = Instance.listLocalize
			.Where(_l => _l.key == _key);
		// Each key must appear exactly once; a missing or repeated key gives QueryError and null.
		try {
			return enumerable.Single().text;
		}
		catch {
			QueryError(_key);
			return null;
		}
	}

	static public string GetVipBonusTextByVip(int _lv)
	{
		// The result is null for an unknown level, so the property reads below need a level that
		// exists in listVip.
		var vipdb = GetVipByVipLevel (_lv);

		List<string> _texts = new List<string> ();

		if (vipdb.login_bonus > 0) {
			_texts.Add ("・" + GetVipBonusTextByKey ("LoginBonus"));
		}
		if (vipdb.max_vip_item_count > 0) {
			_texts.Add ("・" + GetVipBonusTextByKey ("VipProduct"));
		}
		if (vipdb.shop_resetable_count > 0) {
			_texts.Add ("・" + string.Format(GetVipBonusTextByKey ("ShopReset"), vipdb.shop_resetable_count));
		}
		// The temporary shop bonus is listed only above 1, while the other counts are listed above
		// 0. The format texts receive the count.
		if (vipdb.max_temporary_shop_count > 1) {
			_texts.Add ("・" + string.Format(GetVipBonusTextByKey ("MaxTemporaryCount"),vipdb.max_temporary_shop_count));
		}
		if (vipdb.vip_gacha > 0) {
			_texts.Add ("・" + GetVipBonusTextByKey ("VipGacha"));
		}
		if (vipdb.ranking_challengeable_count > 0) {
			_texts.Add ("・" + string.Format(GetVipBonusTextByKey ("RankingChallenge"),vipdb.ranking_challengeable_count));
		}
		if (vipdb.ranking_resetable_count > 0) {
			_texts.Add ("・" + string.Format(GetVipBonusTextByKey ("RankingReset"),vipdb.ranking_resetable_count));
		}

		// For example, a level with only a login bonus and vip gacha gives two bullet lines, and a
		// level with no bonuses gives an empty string.
		return string.Join ("\n", _texts.ToArray ());
	}
}
