/*
 * Summary popup for the player's monthly jewel entries. InitUI sums jewel and bonus counts, shows
 * the smallest remaining day count, and flags renewal when any entry is within its purchasable
 * window. The jewel animation is hidden during setup and shown in Opened. The close path taken
 * decides whether Closed fires onPurchase or onClosed.
 */
using UnityEngine;
using System;
using Extra.UI;

public class PopupMonthlyJewel : PopupBase
{
	private string TextJewelCountFormat{ get{ return LocalizeDB.f_GetLocalize("login", "Monthly_JewelFormat"); } }
	private string TextBonusCountFormat{ get{ return LocalizeDB.f_GetLocalize("login", "Monthly_BonusFormat"); } }
	private string TextRemainDateFormat{ get{ return LocalizeDB.f_GetLocalize("login", "Monthly_RemainFormat"); } }
	public AnimatorPlayer jewelAnimator;

	[Header("Widgets")]
	public PopupWindow window;
	public WidgetAccessor widgets;
	[Header("Callback")]
	public UnityEngine.Events.UnityEvent onClosed = new UnityEngine.Events.UnityEvent();
	public UnityEngine.Events.UnityEvent onPurchase = new UnityEngine.Events.UnityEvent();

	/// <summary>
	/// Set by the button that closes the popup and read in Closed, so it must be assigned before
	/// ClosePop.
	/// </summary>
	private bool purchase;

	public override void Open()
	{
		base.Open();
		GeneralRoot.hud.UpsidePoints(false);
		InitUI();
		window.Open();
	}

	public override void Opened()
	{
		jewelAnimator.gameObject.SetActive(true);
	}

	public override void Close(bool _quick=false)
	{
		base.Close(_quick);
		window.Close(_quick);
	}

	public override void Closed()
	{
		if (purchase)
			onPurchase.Invoke();
		else
			onClosed.Invoke();
	}

	public override void LeftButtonListener ()
	{
		purchase = false;
		GeneralRoot.popup.ClosePop();
	}

	public void OnClickMovePayment()
	{
		purchase = true;
		GeneralRoot.popup.ClosePop();
	}

	#region プライベート関数

	void InitUI()
	{
		var jewelTotal = 0;
		var bonusTotal = 0;
		// Starts at Int32.MaxValue so the first entry always lowers it. With no entries, that
		// value is what gets displayed.
		var remainDayMin = Int32.MaxValue;
		var remainDayMin_isUnderTwoDays = false;
		for (var i = 0; i < PlayerData.listMonthlyJewel.Count; i++)
		{
			var jewelInfo = PlayerData.listMonthlyJewel[i];

			jewelTotal += jewelInfo.free_jewel_count;
			bonusTotal += jewelInfo.bonus_count;
			// Example: entries with remain_days 10 and 3 and jewels 100 and 50 give remainDayMin 3
			// and jewelTotal 150.
			remainDayMin = Mathf.Min(remainDayMin, jewelInfo.remain_days);

			// Set when any single entry's remaining days are at or below that entry's own
			// purchasable threshold.
			if (jewelInfo.remain_days <= jewelInfo.purchasable_remain_days)
				remainDayMin_isUnderTwoDays = true;
		}

		widgets.SetItemThumb("Jewel/UIItemThumb", 294000001);
		widgets.SetText("Jewel/Count", string.Format(TextJewelCountFormat, jewelTotal));
		// The bonus line is blank when the summed bonus is zero.
		widgets.SetText("Jewel/Bonus", bonusTotal > 0 ? string.Format(TextBonusCountFormat, bonusTotal) : string.Empty);
		widgets.SetText("Remain/Date/Text", string.Format(TextRemainDateFormat, remainDayMin));
		widgets.SetActive("RemainUpdate", remainDayMin_isUnderTwoDays);

		jewelAnimator.gameObject.SetActive(false);

	}

	#endregion プライベート関数
}
