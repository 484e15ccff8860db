/*
 * Fills one row of the weekly reward dialog like the daily row does, but uses the weekly reward
 * and sets the count text through widget paths.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class RankingDialogElementWeekly : MonoBehaviour
{
	[Header("Control")]
	public RankingDialogRewardWeekly dialogReward;

	[Header("Widgets")]
	public Image panel;
	public ImageList rankIcon;
	public Text rank;
	public UIItemThumb itemThumb;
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

		// The medal is chosen by position in the list (index+1), not by a rank field.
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
		itemThumb.SetById(RankingDB.GetWeeklyReward().reward_id);
		widgets.SetActive("UIItemThumb/Count", true);
		// With 10 rows, index 0 gives 10 × reward_param and index 9 gives 1 ×.
		int _reward = RankingDB.GetWeeklyReward().reward_param * (dialogReward.recv.rankingData.Length - (index+1) + 1);
		widgets.SetText("Count", string.Format(LocalizeDB.f_GetLocalize("ranking", "Reward_Format"), _reward));
	}

}
