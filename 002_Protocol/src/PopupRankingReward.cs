/*
 * Reward popup showing the player's daily and weekly ranking results and both ranking lists. Open
 * hides the HUD points and buttons and blocks input while the window animates. Init fills the
 * player header, each period's date, rank and score, picks the starting tab, and sizes both scroll
 * views. Row components read dailyRecv and weeklyRecv by index, so Init must assign them before
 * the views create elements.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Extra;
using Extra.UI;

public class PopupRankingReward : PopupBase
{
	[Header("Widgets")]
	public PopupWindow window;
	public WidgetAccessor widgets;
	public ImageList categoryIcon;
	public UITamaNekoThumb uITamaNekoThumb;
	[Header("Tab")]
	public Toggle dailyTab;
	public Toggle weeklyTab;
	[Header("ListView")]
	public ItemScrollView dailyScrollView;
	public ItemScrollView weeklyScrollView;
	[Header("Params")]
	[HideInInspector]
	public ProtocolRanking.RecvDailyRankingReward dailyRecv;
	public ProtocolRanking.RecvWeeklyRankingReward weeklyRecv;
	[Header("Callback")]
	public UnityEngine.Events.UnityEvent onClosed = new UnityEngine.Events.UnityEvent();

	public static void OpenRankingReward(){
		GeneralRoot.popup.PushOpen ("RankingReward");
	}

	public override void Open ()
	{
		base.Open ();
		GeneralRoot.hud.UpsidePoints (false);
		GeneralRoot.hud.UpsideButtons (false);
		// Input stays off until Opened, which runs when the window has finished opening.
		blocksRaycasts = false;

		Init ();

		window.Open ();
	}

	public override void Opened ()
	{
		blocksRaycasts = true;
		GeneralRoot.hud.UpsideButtons (true);
	}

	public override void Close (bool _quick = false)
	{
		base.Close (_quick);
		window.Close (_quick);
	}

	public override void Closed ()
	{
		onClosed.Invoke();
	}

	public override void LeftButtonListener ()
	{
		GeneralRoot.popup.ClosePop ();
	}

	void Init()
	{
		// The sub heading shows if either period has isRecieveReward equal to 1.
		bool isAnyData = PlayerData.GetDailyRankingRewardData.isRecieveReward == 1 || PlayerData.GetWeeklyRankingRewardData.isRecieveReward == 1;

		widgets.SetActive ("SubHead", isAnyData);

		uITamaNekoThumb.SetById (PlayerData.player.profile_id);
		widgets.SetText ("UITextArea/User/UserName", PlayerData.player.name);

		dailyRecv = PlayerData.GetDailyRankingRewardData;

		string day = string.Empty;
		string rank = string.Empty;
		string score = string.Empty;

		// A myRank of 0 counts as no result: the values switch to their disabled state and dashes
		// are shown.
		if (dailyRecv.myRank != 0) {
			widgets.ChangeObjectList ("UITextArea/Daily/Score/Values", "enable");
			DateTime date = PlayerData.f_ConvertDateTime (dailyRecv.challengeDate);
			// The year is padded to four digits and the month and day to two, separated by
			// slashes.
			day = string.Format ("{0:D4}/{1:D2}/{2:D2}", date.Year, date.Month, date.Day);
			rank = dailyRecv.myRank.ToString ();
			score = dailyRecv.myScore.ToString ();
		} else {
			widgets.ChangeObjectList ("UITextArea/Daily/Score/Values", "disable");
			day = "----/--/--";
			rank = "-";
			score = "-";
		}

		widgets.SetText("UITextArea/Daily/ChallengeDay", string.Format(LocalizeDB.f_GetLocalize ("ranking", "Login_RankingResultChallengeDays"), day));
		categoryIcon.Change (dailyRecv.categoryID);
		// The rank number is followed by a fixed colored suffix in rich text.
		widgets.SetText ("UITextArea/Daily/Rank", rank + "<color=#4E2402>位</color>");
		widgets.SetText ("UITextArea/Daily/Score/Values/Value", score);

		weeklyRecv = PlayerData.GetWeeklyRankingRewardData;

		string weeklyDay = string.Empty;
		string weeklyRank = string.Empty;
		string weeklyScore = string.Empty;

		if (weeklyRecv.myRank != 0) {
			widgets.ChangeObjectList ("UITextArea/Weekly/Score/Values", "enable");
			DateTime weeklyDate = PlayerData.f_ConvertDateTime (weeklyRecv.challengeDate);
			weeklyDay = string.Format ("{0:D4}/{1:D2}/{2:D2}", weeklyDate.Year, weeklyDate.Month, weeklyDate.Day);
			weeklyRank = weeklyRecv.myRank.ToString ();
			weeklyScore = weeklyRecv.myScore.ToString ();
		} else {
			widgets.ChangeObjectList ("UITextArea/Weekly/Score/Values", "disable");
			weeklyDay = "----/--/--";
			weeklyRank = "-";
			weeklyScore = "-";
		}

		widgets.SetText("UITextArea/Weekly/ChallengeDay", string.Format(LocalizeDB.f_GetLocalize ("ranking", "Login_RankingResultChallengeDays"), weeklyDay));
		widgets.SetText ("UITextArea/Weekly/Rank", weeklyRank + "<color=#4E2402>位</color>");
		widgets.SetText ("UITextArea/Weekly/Score/Values/Value", weeklyScore);

		// Tab choice: weekly when a weekly reward was received and the player ranked; otherwise
		// weekly when the daily list is empty; otherwise daily. Example: a received weekly reward
		// with rank 5 opens the weekly tab even if the daily list has rows.
		if (weeklyRecv.isRecieveReward == 1 && weeklyRecv.myRank != 0) {
			dailyTab.isOn = false;
			weeklyTab.isOn = true;
		} else if (dailyRecv.rankingData.Length == 0) {
			dailyTab.isOn = false;
			weeklyTab.isOn = true;
		} else {
			dailyTab.isOn = true;
			weeklyTab.isOn = false;
		}

		InitDaily ();
		InitWeekly ();
	}

	void InitDaily()
	{
		// Creates one element per daily row; refreshed rows read dailyRecv.rankingData by index.
		dailyScrollView.CreateElements (dailyRecv.rankingData.Length);
	}

	void InitWeekly()
	{
		weeklyScrollView.CreateElements (weeklyRecv.rankingData.Length);
	}
}
