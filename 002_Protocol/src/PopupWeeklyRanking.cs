/*
 * Weekly ranking popup that lists ranked players, marks the player's position on the scrollbar,
 * and counts down to the ranking's end. Open blocks input, shows a wait panel and starts the
 * InitUI coroutine. InitUI reads the weekly data and sizes the list, then after a short delay
 * scrolls to the player's row and hides the panel. Update refreshes the countdown every frame
 * against server time.
 */
using UnityEngine;
using System.Collections;
using Extra;
using Extra.UI;
using System;
using UnityEngine.UI;

// Title：週間ランキング画面

public class PopupWeeklyRanking : PopupBase
{
	[Header ("Widgets")]
	public PopupWindow window;
	public WidgetAccessor widgets;
	public RectTransform contentTransform;
	public Scrollbar scrollbar;
	public RectTransform scrollbarIcon;
	public ImageAtlas scrollbarThumb;
	public GameObject waitPanel;
	[Header ("ListView")]
	public ItemScrollView scrollView;
	[HideInInspector]
	[Header ("Params")]
	public ProtocolRanking.RecvWeeklyRanking recv;
	[Header ("Callback")]
	public UnityEngine.Events.UnityEvent onClosed = new UnityEngine.Events.UnityEvent ();

	/// <summary>
	/// End of the weekly ranking, set by InitUI. Until then it is the default DateTime, so the
	/// countdown shows zero.
	/// </summary>
	private DateTime sunday;
	private DateTime today;

	public static void OpenWeeklyRanking(){
		GeneralRoot.popup.PushOpen ("WeeklyRanking");
	}

	protected override void Update ()
	{
		this.CountDown ();
	}

	private void CountDown(){
		today = PlayerData.f_ConvertDateTime (PlayerData.f_ServerUnixTime ());

		if (sunday > today) {
			TimeSpan dt = sunday - today;

			// Shows days, then hours and minutes padded to two digits. For example, 2 days 3 h 5
			// min remaining renders as 2, 03, 05.
			widgets.SetText("Header/EndTime/Text", string.Format ("終了まで  {0}日 {1:D2}:{2:D2}", dt.Days, dt.Hours, dt.Minutes));
		} else {
			widgets.SetText("Header/EndTime/Text", "終了まで  0日 00:00");
		}
	}

	public override void Open ()
	{
		base.Open ();
		GeneralRoot.hud.UpsidePoints (false);
		GeneralRoot.hud.UpsideButtons (false);
		blocksRaycasts = false;
		waitPanel.SetActive (true);

		window.Open ();

		StartCoroutine (InitUI ());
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

	IEnumerator InitUI()
	{
		recv = PlayerData.GetWeeklyRankingData;
		sunday = PlayerData.f_ConvertDateTime (recv.ranking_end_date);

		widgets.SetText ("Title", LocalizeDB.f_GetLocalize ("ranking", "Login_WeeklyRankingTitle"));
		// Shows used challenges over the limit for the player's VIP level.
		widgets.SetText ("Header/Challenge/ChallengeCount", PlayerData.GetRankingData.challenge_count.ToString() + "/" +  VipDB.GetVipByVipLevel (PlayerData.player.vip).ranking_challengeable_count.ToString());
		scrollView.CreateElements (recv.rankingData.Length);

		scrollbarIcon.gameObject.SetActive (true);
		// Places the marker by rank fraction, clamped to 0..1. Example: rank 5 of 10 gives
		// (5-1)/10 = 0.4.
		scrollbarIcon.pivot = new Vector2 (0.5f, Mathf.Clamp01((float)(recv.myRank - 1) / (float)recv.rankingData.Length));
		int myIndex = recv.myRank - 1;
		// Uses the character from the player's own row only when that index exists and is flagged
		// as the player; otherwise it uses the profile id.
		int profile_character_id = myIndex >= 0 && myIndex < recv.rankingData.Length && recv.rankingData [myIndex].my_user_flg == 1 ? recv.rankingData [myIndex].profile_character_id : PlayerData.player.profile_id;
		scrollbarThumb.Change (UITamaNekoThumb.ToString(profile_character_id));

		yield return new WaitForSeconds (0.03f);

		OnClick_ScrollbarIcon ();

		waitPanel.SetActive (false);

		StopCoroutine (InitUI ());
	}

	public void OnClick_ScrollbarIcon()
	{
		// Offsets step by 175 per row. With 10 rows, rank 1 or 2 gives 360, rank 5 gives 875, and
		// ranks 9 and 10 both give 1400. With 4 or fewer rows nothing moves.
		if (recv.rankingData.Length <= 4) {//ページ送りが必要ないとき
		} else if (recv.myRank <= 2) {//上位ニ位の場合
			contentTransform.localPosition = new Vector2 (0, 360);
		} else if (recv.rankingData.Length - recv.myRank == 1) {//下から二位の場合
			contentTransform.localPosition = new Vector2 (0, 175 * (recv.myRank - 1));
		} else if (recv.rankingData.Length == recv.myRank) {//下から一位の場合
			contentTransform.localPosition = new Vector2 (0, 175 * (recv.myRank - 2));
		} else {
			contentTransform.localPosition = new Vector2 (0, 175 * recv.myRank);
		}

		scrollView.RefreshElements ();
	}
}
