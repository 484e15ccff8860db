/*
 * Fills one row of the daily reward dialog from dialogReward.recv.rankingData at the row's index.
 * It highlights the player's own row, gives the top three positions a medal and shows the category
 * reward scaled by position.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class RankingDialogElementDaily : MonoBehaviour
{
	[Header("Control")]
	public RankingDialogRewardDaily dialogReward;

	[Header("Widgets")]
	public Image panel;
	public ImageList rankIcon;
	public Text rank;
	public UIItemThumb itemThumb;
	public Text count;
	public WidgetAccessor widgets;
	public ImageList panelList;
	private int index;

	void Start()
	{
	}

	public void OnRefresh(LayoutElementEco _item)
	{
		index = _item.index;

		// 行がプレイヤーのものか.
		if (dialogReward.recv.rankingData[index].my_user_flg == 1)
		{
			panelList.Change ("MyRank");
		}
		else
		{
			panelList.Change ("List");
		}
		
		switch (index+1)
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

		this.rank.text = "" + (index+1);

		// 報酬.
		itemThumb.gameObject.SetActive(true);
		itemThumb.SetById(RankingDB.GetReward(dialogReward.recv.categoryID).reward_id);
		count.gameObject.SetActive(true);
		// The multiplier is rankingData.Length minus index. With 10 rows, the first row gets 10 ×
		// reward_param and the last row 1 ×.
		int _reward = RankingDB.GetReward(dialogReward.recv.categoryID).reward_param * (dialogReward.recv.rankingData.Length - (index+1) + 1);
		count.text = string.Format(LocalizeDB.f_GetLocalize("ranking", "Reward_Format"), _reward);

	}

}
