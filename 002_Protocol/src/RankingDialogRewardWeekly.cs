/*
 * Weekly ranking result dialog, built like the daily one. OpenWeeklyReward stores the received
 * ranking and a row count, then SetUI shows the player's rank and score, the weekly reward and the
 * row list. The scroll list is sized by the count passed in, not by rankingData.Length.
 */
using UnityEngine;
using Extra.UI;

public class RankingDialogRewardWeekly : MonoBehaviour
{

	[Header("Dialog")]
	public DialogBase dialog;

	[Header("Widgets")]
	public UIItemThumb itemThumb;
	public UnityEngine.UI.Text myRank;
	public UnityEngine.UI.Text myScore;
	public ItemScrollView scrollView;
	public WidgetAccessor widgets;

	[Header("Params")]
	[HideInInspector]
	public ProtocolRanking.RecvWeeklyRanking	recv;

	private System.Action callback;
	private System.Action callbackCancel;
	private int rankingPlayerCount;



	public void OpenWeeklyReward(ProtocolRanking.RecvWeeklyRanking _recv, int _rankingPlayerCount, System.Action _callback = null)
	{
		callback = _callback;

		if(dialog != null)
		{
			dialog.Open();
		}
		else
		{
			this.gameObject.SetActive(true);
		}

		this.recv = _recv;
		// Kept for SetUI, which passes it to CreateElements.
		this.rankingPlayerCount = _rankingPlayerCount;
		this.SetUI();
	}

	public void Close(bool _quick = false)
	{
		if(dialog != null)
		{
			dialog.Close(_quick);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

	public void Closed()
	{
	}

	void Awake()
	{
		if(this.dialog == null)
		{
			this.dialog = this.GetComponent<DialogBase>();
		}
	}

	public void OnClickOk()
	{
		if(callback != null)
		{
			System.Action _callback = callback;
			callback = null;
			_callback();
		}
		else
		{
			this.Close();
		}
	}

	public void OnClickCancel()
	{
		if(callbackCancel != null)
		{
			System.Action _callback = callbackCancel;
			callbackCancel = null;
			_callback();
		}
		else
		{
			this.Close();
		}
	}

	private void SetUI()
	{
		PlayerData.WeeklyRankingUserInfo myInfo = new PlayerData.WeeklyRankingUserInfo();
		foreach(PlayerData.WeeklyRankingUserInfo _info in recv.rankingData)
		{
			if (_info.my_user_flg == 1)
			{
				myInfo = _info;
				break;
			}
		}

		this.myRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Rank_Format"), recv.myRank == 0 ? "-" : recv.myRank.ToString());
		// For an unranked player (myRank 0), rank and score show "-". myInfo stays default when no
		// row is flagged.
		this.myScore.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Score_Format"), recv.myRank == 0 ? "-" : myInfo.score.ToString());

		// 報酬部分のオフオン.
		this.widgets.SetActive("Header/Reward/Panel/UIItemThumb", recv.myRank > 0 ? true : false);
		this.widgets.SetActive("Header/Reward/Panel/Weekly", recv.myRank > 0 ? true : false);

		// The amount is computed whatever the rank. With 10 rows, myRank 1 gives 10 × reward_param
		// and myRank 10 gives 1 ×.
		int _reward = RankingDB.GetWeeklyReward().reward_param * (recv.rankingData.Length - recv.myRank + 1);
		this.itemThumb.SetById(RankingDB.GetWeeklyReward().reward_id);
		this.widgets.SetText("Header/Reward/Panel/Count", string.Format(LocalizeDB.f_GetLocalize("ranking", "Reward_Format"), _reward));

		// スクロールビューの要素の数を作成しておく
		this.scrollView.CreateElements(rankingPlayerCount);
	}
}
