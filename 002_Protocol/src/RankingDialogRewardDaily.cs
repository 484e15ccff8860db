/*
 * Daily ranking result dialog. OpenDailyReward stores the received ranking, and SetUI shows the
 * player's rank and score, the category reward, up to three item rewards and a scroll list of
 * rows. The rows read this.recv, so it is assigned before SetUI creates the scroll elements. OK
 * and Cancel run their stored callback once if set, and otherwise close the dialog.
 */
using UnityEngine;
using Extra.UI;

public class RankingDialogRewardDaily : MonoBehaviour
{

	[Header("Dialog")]
	public DialogBase dialog;

	[Header("Widgets")]
	public GameObject shape;
	public UIItemThumb itemThumb;
	public UnityEngine.UI.Text count;
	public UIItemThumb[] itemThumbs;
	public ImageList categoryIcon;

	public UnityEngine.UI.Text myRank;
	public UnityEngine.UI.Text myScore;
	public ItemScrollView scrollView;
	public WidgetAccessor widgets;

	[Header("Params")]
	[HideInInspector]
	public ProtocolRanking.RecvDailyRanking	recv;

	private System.Action callback;
	private System.Action callbackCancel;



	public void OpenDailyReward(ProtocolRanking.RecvDailyRanking _recv, System.Action _callback = null)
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
		// Stays a default instance when no row carries my_user_flg 1. Its score is shown only when
		// myRank is non-zero.
		PlayerData.DailyRankingUserInfo myInfo = new PlayerData.DailyRankingUserInfo();
		foreach(PlayerData.DailyRankingUserInfo _info in recv.rankingData)
		{
			if (_info.my_user_flg == 1)
			{
				myInfo = _info;
				break;
			}
		}

		// myRank 0 means the player is unranked, and it is shown as "-".
		this.myRank.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Rank_Format"), recv.myRank == 0 ? "-" : recv.myRank.ToString());
		this.myScore.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Score_Format"), recv.myRank == 0 ? "-" : myInfo.score.ToString());

		this.itemThumb.gameObject.SetActive(true);
		this.itemThumb.SetById(RankingDB.GetReward(recv.categoryID).reward_id);
		this.count.gameObject.SetActive(true);
		if (recv.myRank != 0)
		{
			// With 10 rows, myRank 1 gives 10 × reward_param and myRank 10 gives 1 ×.
			int _reward = RankingDB.GetReward(recv.categoryID).reward_param * (recv.rankingData.Length - recv.myRank + 1);
			count.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Reward_Format"), _reward);
		}
		else
		{
			count.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Reward_Format"), "-");
		}

		categoryIcon.Change(recv.categoryID);

		int _count = recv.itemRewardData != null ? recv.itemRewardData.Length : 0;
		// There are three slots, so itemThumbs needs at least three entries. Each slot starts as
		// an empty shape and is swapped for a thumbnail when an item exists, so 2 rewards fill
		// slots 0 and 1.
		for (int _i = 0; _i < 3; ++_i)
		{
			this.widgets.SetActive(string.Format("Header/PlayReward/Panel/Shapes/Shape{0}", _i), true);
			itemThumbs[_i].gameObject.SetActive(false);
			if (_i + 1 <= _count)
			{
				// アイテム枠の表示.
				this.widgets.SetActive(string.Format("Header/PlayReward/Panel/Shapes/Shape{0}", _i), false);
				itemThumbs[_i].gameObject.SetActive(true);
				// アイテムのアイコン.
				itemThumbs[_i].SetById(recv.itemRewardData[_i].item_id);
				// アイテムの個数.
				this.widgets.SetText(string.Format("Header/PlayReward/Panel/ItemThumbs/UIItemThumb{0}/Count", _i), recv.itemRewardData[_i].item_count.ToString());
			}
		}

		// スクロールビューの要素の数を作成しておく
		// リスト内に自分がいなかった場合は0
		int _scrollCount = recv.myRank == 0 ? 0 : recv.rankingData.Length;
		// An unranked player gets zero elements, which leaves the list empty.
		this.scrollView.CreateElements(_scrollCount);
	}
}
