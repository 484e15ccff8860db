/*
 * Fills one row of the weekly ranking list from the owning popup's weeklyRecv by element index. It
 * sets the own-row panel, a medal for ranks 1 to 3, the user details, the stage name and up to
 * three character thumbnails.
 */
using UnityEngine;
using Extra.UI;
using UnityEngine.UI;

public class RefreshElementRankingRewardWeekly : MonoBehaviour
{
	[Header("Control")]
	public PopupRankingReward view;
	[Header("Script")]
	public WidgetAccessor widgets;
	[Header("Widgets")]
	public ImageList rankIcon;
	public Text rank;
	public UITamaNekoThumb userThumb;
	public ImageValue userLevel;
	public Text userName;
	public Text stageName;
	public Text userScore;
	public UITamaNekoThumb[] charaThumbs;
	public ImageList panelList;

	void Start(){

	}

	public void OnRefresh(LayoutElementEco _item)
	{
		PlayerData.WeeklyRankingUserInfo userInfo = view.weeklyRecv.rankingData [_item.index];

		panelList.Change (userInfo.my_user_flg == 1 ? "MyRank" : "List");

		// Ranks other than 1, 2 and 3, including 0, get the None icon.
		switch (userInfo.rank) {
		case 1:
			rankIcon.Change ("Gold");
			break;
		case 2:
			rankIcon.Change ("Silver");
			break;
		case 3:
			rankIcon.Change ("Bronze");
			break;
		default:
			rankIcon.Change ("None");
			break;
		}

		rank.text = userInfo.rank.ToString ();

		userThumb.SetById(userInfo.profile_character_id);

		userName.text = userInfo.user_name;
		userLevel.value = userInfo.user_level;
		stageName.text = GetStageName(userInfo.stage_id);
		userScore.text = userInfo.score + "<color=#4E2402FF>点</color>";

		// Three slots are walked regardless of the data, so charaThumbs needs three entries; slots
		// beyond character_data are hidden.
		for (int loop = 0; loop < 3; loop++) {
			if (userInfo.character_data.Length > loop) {
				charaThumbs [loop].gameObject.SetActive (true);
				charaThumbs [loop].SetById (userInfo.character_data [loop].character_id);
			} else {
				charaThumbs [loop].gameObject.SetActive (false);
			}
		}

	}

	/// <summary>
	/// Resolves the stage's localized name through TourDB's stage lookup.
	/// </summary>
	string GetStageName(int _stage_id)
	{
		var stageLocalize = TourDB.f_GetStageLocalizeDataByStageID(_stage_id) ;
		return stageLocalize.GetLocalizeName();
	}
}
