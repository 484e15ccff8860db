/*
 * Fills one row of a weekly ranking list, reading data from view when it is set and from popup
 * otherwise. The row shows the rank, medal, profile, stage name, score and up to three characters.
 * A challenge button, when present, is enabled only for rows ranked at or below the player. The
 * user icon opens a profile only when view is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class RankingElementWeekly : MonoBehaviour
{
	[Header("Control")]
	public RankingViewWeekly view;
	public PopupWeeklyRanking popup;

	[Header("Script")]
	public WidgetAccessor widgets;

	[Header("Widgets")]
	public Image panel;
	public Extra.UI.ImageList rankIcon;
	public Text rank;
	public UITamaNekoThumb userThumb;
	public ImageValue userLevel;
	public Text userName;
	public Text stageName;
	public Text userScore;
	public UITamaNekoThumb[] charaThumbs;
	public ButtonEx challengeButton;
	public ImageList panelList;
	private int index;

	void Start()
	{
	}

	public void OnRefresh(LayoutElementEco _item)
	{
		PlayerData.WeeklyRankingUserInfo info;
		if (view != null)
		{
			info = view.recv.rankingData[_item.index];
		}
		else
		{
			info = popup.recv.rankingData[_item.index];
		}

		index = _item.index;

		// 行がプレイヤーのものか.
		if (info.my_user_flg == 1)
		{
			panelList.Change ("MyRank");
		}
		else
		{
			panelList.Change ("List");
		}
		
		switch (info.rank)
		{
			case 1:
				rankIcon.Change("Gold");
				break;
			case 2:
				rankIcon.Change("Silver");
				break;
			case 3:
				rankIcon.Change("Bronze");
				break;
			default:
				rankIcon.Change("None");
				break;
		}


		
		this.rank.text = "" + info.rank;
		this.userThumb.SetById(info.profile_character_id);
		this.userName.text = info.user_name;
		this.userLevel.value = info.user_level;
		// The stage name comes from TourDB's localized stage data for the row's stage_id.
		this.stageName.text = GetStageName(info.stage_id);
		this.userScore.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Score_Format"), info.score);

		if (challengeButton != null)
		{
			// 自分より上の順位のユーザーには挑戦出来ないようにする.
			this.challengeButton.interactable = view.recv.myRank <= info.rank ? true : false;
		}

		for (int _i = 0; _i < 3; ++_i)
		{
			if (info.character_data.Length > _i)
			{
				charaThumbs[_i].gameObject.SetActive(true);
				charaThumbs[_i].SetById(info.character_data[_i].character_id);
			}
			else
			{
				charaThumbs[_i].gameObject.SetActive(false);
			}
		}
	}

	private string GetStageName(int _stage_id)
	{
		TourDB.StageLocalize stage = TourDB.f_GetStageLocalizeDataByStageID(_stage_id);

		return stage.GetLocalizeName();
	}

	public void OnClick_UserIcon(LayoutElementEco _item)
	{
		// Without a view, when rows come from popup, the click does nothing.
		if (view != null)
		{
			if (view.recv.rankingData[_item.index].my_user_flg == 1)
			{
				PopupProfile.OpenMyProfile(true);
			}
			else
			{
				PlayerData.WeeklyRankingUserInfo info = view.recv.rankingData[index];
				GeneralRoot.profile.OpenProfile(info.open_user_id);
			}
		}
		else
		{
		}
	}
}
