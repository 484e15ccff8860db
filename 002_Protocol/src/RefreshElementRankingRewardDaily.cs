/*
 * Fills one row of the daily ranking list from the owning popup's dailyRecv by element index. It
 * sets the panel style for the player's own row, a medal icon for ranks 1 to 3, then rank,
 * thumbnail, name, level, score and up to three character thumbnails.
 */
using UnityEngine;
using Extra.UI;
using UnityEngine.UI;

public class RefreshElementRankingRewardDaily : MonoBehaviour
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
	public Text userScore;
	public UITamaNekoThumb[] charaThumbs;
	public ImageList panelList;

	void Start(){

	}

	public void OnRefresh(LayoutElementEco _item)
	{
		PlayerData.DailyRankingUserInfo userInfo = view.dailyRecv.rankingData [_item.index];

		panelList.Change (userInfo.my_user_flg == 1 ? "MyRank" : "List");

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
		// The score is followed by a fixed colored suffix.
		userScore.text = userInfo.score + "<color=#4E2402FF>点</color>";

		// Exactly three slots are walked, so charaThumbs needs at least three entries; slots past
		// character_data are hidden.
		for (int loop = 0; loop < 3; loop++) {
			if (userInfo.character_data.Length > loop) {
				charaThumbs [loop].gameObject.SetActive (true);
				charaThumbs [loop].SetById (userInfo.character_data [loop].character_id);
			} else {
				charaThumbs [loop].gameObject.SetActive (false);
			}
		}

	}
}
