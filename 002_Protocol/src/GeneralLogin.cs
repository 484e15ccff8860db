/*
 * Runs the chain of popups shown after login and calls back once the chain ends. OpenLoginInfo
 * stores the callback. InitLoginBonus then works out whether this is the day's first login,
 * collects the bonuses to show and resets the step flags. If anything needs showing, it opens the
 * empty LoginEmpty popup; otherwise it calls back at once. Each call to OnOpenPopupEmpty moves the
 * chain forward one step through ShowLoginBonus, and the proc_ fields record which steps are done.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GeneralLogin : GeneralScene
{
	private const string LocalLastLogin = "Local_LastLogin";

    [Header("Popups")]
	public PopupLoginEmpty popupEmpty;
	public PopupLoginBonus popupLoginBonus;
    public PopupMonthlyJewel popupMonthly;

	public PopupWeeklyRanking popupWeeklyRanking;
	public PopupRankingReward popupRankingReward;

	[Header("Dialogs")]
	public DialogMessage dialogMessageOK;
	public DialogMessage dialogMessageYesNo;

	private bool appQuit;

	private System.Action callbackLoginBonus;

    private bool firstLogin;
	private int proc_index;
	private List<int> listSortLoginBonusID;
	private bool proc_announce;
    private bool proc_monthly;
    private bool proc_paymentList;
	private bool proc_weeklyRanking;
	private bool proc_rankingResult;

	public void OpenLoginInfo(System.Action _callback)
	{
		callbackLoginBonus = _callback;
		InitLoginBonus();
	}

	protected override void Awake()
	{
		base.Awake();

		GeneralRoot.popup.Register(popupEmpty);
		GeneralRoot.popup.Register(popupLoginBonus);
        GeneralRoot.popup.Register(popupMonthly);
		GeneralRoot.popup.Register(popupWeeklyRanking);
		GeneralRoot.popup.Register(popupRankingReward);
	}

	void Start()
	{
	}

	protected override void OnDestroy()
	{
		GeneralRoot.popup.Unregister(popupEmpty);
		GeneralRoot.popup.Unregister(popupLoginBonus);
        GeneralRoot.popup.Unregister(popupMonthly);
		GeneralRoot.popup.Unregister(popupWeeklyRanking);
		GeneralRoot.popup.Unregister(popupRankingReward);
	}

	private void OnApplicationQuit()
	{
		appQuit = true;
	}

	public void OnOpenPopupEmpty()
	{
		ShowLoginBonus();
	}

	public void OnClosePopupLoginBonus()
	{
	}

    public void OnClosePopupMonthly()
    {
        proc_paymentList = false;
    }

    public void OnClosePopupMonthlyMovePurchase()
    {
        // The next ShowLoginBonus call opens the payment list and clears this flag again.
        proc_paymentList = true;
    }

	private void InitLoginBonus()
	{
		int unixTime = (int)PlayerData.f_LocalUnixTime();		// ローカルの現在時刻を秒で
		System.DateTime now = PlayerData.f_ConvertDateTime(unixTime);		// 秒を日時オブジェクトに変換

		int lastLogin = SaveData.f_GetInt(LocalLastLogin, -1);		// プレイヤーデータから保存していた前回のログイン時間を取得
		if (lastLogin > 0)
		{
			System.DateTime last = PlayerData.f_ConvertDateTime(lastLogin);		// 秒を日時オブジェクトに変換
			// Compares calendar dates, not elapsed time. A login at 23:59 and the next at 00:01
			// counts as a new day, but 00:01 and 23:59 on the same date does not.
			if (now.Date != last.Date)	// 日付が変わっていたらフラグ立て
			{
				firstLogin = true;
			}
		}
		else
		{
			firstLogin = true;		// 初回はフラグ立て
		}
		SaveData.f_SetInt(LocalLastLogin, unixTime);		// 現在時刻で更新しておく


		// ログインボーナス取得
		listSortLoginBonusID = PlayerData.dicLoginBonus.Values
			.Where(_b => _b.todayReward != null && _b.reward_data.Length > 1)
			.OrderBy(_b => _b.sort_no)
			.Select(_b => _b.bonus_id)
			.ToList();

		// The query above keeps only bonuses that have a reward for today and more than one reward
		// entry, in sort_no order.
		proc_index = 0;
		proc_announce = false;
        proc_monthly = false;
        proc_paymentList = false;
		proc_weeklyRanking = false;

		// When this is true, the ranking reward step is skipped. That happens when there is no
		// daily rank and either no weekly rank or a weekly isRecieveReward of 0.
		if (PlayerData.GetDailyRankingRewardData.myRank == 0 &&
			PlayerData.GetWeeklyRankingRewardData.myRank == 0)
		{
			proc_rankingResult = true;
		}
		else if (PlayerData.GetDailyRankingRewardData.myRank == 0 &&
				 PlayerData.GetWeeklyRankingRewardData.isRecieveReward == 0)
		{
			proc_rankingResult = true;
		}
		else
		{
			proc_rankingResult = false;
		}

		// 表示判断。毎日初回ログイン、ログインボーナス宣伝バナー、月毎ジュエルが対象
		if (firstLogin)
		{
			GeneralRoot.popup.PushOpen("LoginEmpty");
		}
		else if (listSortLoginBonusID.Any())
		{
			GeneralRoot.popup.PushOpen("LoginEmpty");
		}
        else if (PlayerData.listMonthlyJewel.Any())
        {
            GeneralRoot.popup.PushOpen("LoginEmpty");
        }
		else
		{
			EndLoginBonus();
		}
	}

	private void ShowLoginBonus()
	{
		// Steps run in this order, one per call. News shows once on the day's first login, then
		// each collected bonus in proc_index order, then monthly jewels once. The payment list
		// follows if requested, then weekly ranking once when the player has a friend and a weekly
		// rank, then the ranking reward once. When nothing is left, the popup is closed and the
		// callback runs.
		if (proc_announce == false && firstLogin == true)
		{
			proc_announce = true;
			PopupWebView.OpenWebByKey("News", false, false);
		}
		else if (proc_index < listSortLoginBonusID.Count)
		{
			PopupLoginBonus.OpenLoginBonus(listSortLoginBonusID[proc_index]);
			proc_index++;
		}
		else if (proc_monthly == false && PlayerData.listMonthlyJewel.Any() == true)
		{
			proc_monthly = true;
			GeneralRoot.popup.PushOpen("MonthlyJewel");
		}
        else if (proc_paymentList == true)
        {
            proc_paymentList = false;
            PopupPaymentList.OpenPaymentList(false);
        }
		else if (proc_weeklyRanking == false &&
				 PlayerData.dicFriend.Count >= 1 &&
				 PlayerData.GetWeeklyRankingData.myRank != 0)
		{
			proc_weeklyRanking = true;
			PopupWeeklyRanking.OpenWeeklyRanking();
		}
		else if (proc_rankingResult == false)
		{
			proc_rankingResult = true;
			PopupRankingReward.OpenRankingReward();
		}
		else
		{
			GeneralRoot.popup.ClosePop();
			EndLoginBonus();
		}
	}

	private void EndLoginBonus()
	{
		// Cleared after use, so the callback runs at most once for each OpenLoginInfo.
		if (callbackLoginBonus != null)
		{
			callbackLoginBonus();
			callbackLoginBonus = null;
		}
	}
}
