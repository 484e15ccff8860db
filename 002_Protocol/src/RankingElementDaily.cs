/*
 * Fills one row of the daily ranking view from view.recv.rankingData at the row's index. It shows
 * a highlight for the player's own row, a medal by the row's rank value, the profile thumbnail,
 * name, level, score and up to three character thumbnails. Clicking the user icon opens either the
 * player's own profile or the other user's profile.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class RankingElementDaily : MonoBehaviour
{
	[Header("Control")]
	public RankingViewDaily	view;

	[Header("Script")]
	public WidgetAccessor widgets;

	[Header("Widgets")]
	public Image panel;
	public Extra.UI.ImageList rankIcon;
	public Text rank;
	public UITamaNekoThumb userThumb;
	public ImageValue userLevel;
	public Text userName;
	public Text userScore;
	public UITamaNekoThumb[] charaThumbs;
	public ImageList panelList;
	private int index;

	void Start()
	{
	}

	public void OnRefresh(LayoutElementEco _item)
	{
		PlayerData.DailyRankingUserInfo info = view.recv.rankingData[_item.index];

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

		// The medal follows info.rank, not list position: rank 1 gets Gold, 2 Silver, 3 Bronze and
		// anything else None.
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
		this.userScore.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Score_Format"), info.score);

		// charaThumbs needs three entries. Slots beyond character_data.Length are hidden, so two
		// characters hide slot 2.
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
		if (view.recv.rankingData[_item.index].my_user_flg == 1)
		{
			PopupProfile.OpenMyProfile(true);
		}
		else
		{
			// The row comes from the index stored by the last OnRefresh on this element.
			PlayerData.DailyRankingUserInfo info = view.recv.rankingData[index];
			GeneralRoot.profile.OpenProfile(info.open_user_id);
		}
	}
}
