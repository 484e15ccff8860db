/*
 * Fills one reward row of DialogAchieveReward from the entry at the row's index. It shows either
 * an item thumbnail with the reward amount or a cat thumbnail with a fixed count of 1.
 */
using UnityEngine;
using Extra.UI;
public class RefreshElementAchieveReward : MonoBehaviour 
{
	#region // UnityStandard
	public DialogAchieveReward dialogReward;
	public WidgetAccessor widgets;

	void Awake()
	{
	}
	#endregion

	#region // ifunction
	public void OnRefresh(LayoutElementEco _element)
	{
		var info = dialogReward.GetAchieveReward(_element.index);

		widgets.SetActive("UIItemThumb" , info.enumRewardType != AchievementDB.RewardType.Tamaneko);
		// The rarity badge is hidden first and shown again only for Item and Oyatsu, so a badge
		// set by an earlier refresh of this row does not remain.
		widgets.SetActive("UIItemThumb/Rare" , false);
		widgets.SetActive("UITamaNekoThumb" , info.enumRewardType == AchievementDB.RewardType.Tamaneko);
		if (info.enumRewardType != AchievementDB.RewardType.Tamaneko)
		{
			var item = widgets.GetComponent<UIItemThumb>("UIItemThumb");
			switch(info.enumRewardType)
			{
				case AchievementDB.RewardType.Coin:	item.id = 291000001; break;
				case AchievementDB.RewardType.NekoCan:	item.id = 292000001; break;
				case AchievementDB.RewardType.Jewel:	item.id = 294000001; break;
				case AchievementDB.RewardType.Item:
				case AchievementDB.RewardType.Oyatsu: item.id = info.rewardID;
					widgets.SetActive("UIItemThumb/Rare" , true);
					var Rare = widgets.GetComponent<ImageCount>("UIItemThumb/Rare");
					// The rarity count comes from the item table entry for the reward ID.
					Rare.SetCount(ItemDB.f_GetItemById(info.rewardID).rare);

					break;
				case AchievementDB.RewardType.Medal: item.id = 293000001; break;
			}
			widgets.SetText("Frame/Count", string.Format("×{0}",info.rewardAmount));
		}
		else
		{
			var tama = widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
			tama.id = info.rewardID;
			widgets.SetText("Frame/Count", "×1");
		}
	}

	#endregion


}
