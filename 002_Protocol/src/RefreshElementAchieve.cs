/*
 * Fills one row of the achievement list in daily or regular mode, chosen by the daily flag.
 * OnRefresh reads the achievement ID for the row index from the scene and pulls the player's
 * progress and table data. It then writes the title, progress text, gauge, state image and reward
 * thumbnail. It keeps the ID so OnClick can later send a report for that achievement once it is
 * clearable.
 */
using UnityEngine;
using System;
using Extra.UI;
using UnityEngine.UI;
public class RefreshElementAchieve : MonoBehaviour 
{
	#region // UnityStandard
	public bool daily=false;
	public SceneAchieve sceneAchieve;
	public WidgetAccessor widgets;
	public ButtonEx getButton;
	
	/// <summary>
	/// Set by OnRefresh and read by OnClick, so a click acts on the achievement last shown in this
	/// row.
	/// </summary>
	private int achievementID;

	void Awake()
	{
	}
	#endregion

	#region // ifunction
	public void OnRefresh(LayoutElementEco _element)
	{
		if (daily)
		{
			achievementID = sceneAchieve.GetDailyAchievementID(_element.index);
			var info = PlayerData.f_GetDailyAchievementInfo(achievementID);
			// The state key Complete or Play picks the row background through the ImageList on the
			// widgets object.
			string _state = info.enableClear ? "Complete" : "Play";
			string _Title = info.localizeDB.title;
			string _progress;
			if (info.enableClear)
			{
				// A cleared achievement shows the target twice, for example 10/10, whatever the
				// stored progress is.
				_progress = string.Format("{0}/{0}",info.dailyDB.achievement_count);
				getButton.interactable = true;
				widgets.SetButton("UIButton-Get",true);
			}
			else
            {
				_progress = string.Format("{0}/{1}", info.totalProgress, info.dailyDB.achievement_count); 
				widgets.SetButton("UIButton-Get", false);
			}
			// The gauge is progress divided by target as floats; for example, 3 of 10 gives 0.3.
			float _gauge = ((float)info.totalProgress / (float)info.dailyDB.achievement_count);
			var _rewardType = info.dailyDB.enumRewardType;
			var _rewardId = info.dailyDB.reward_id;
			var _rewardCount = info.dailyDB.reward_param;
			widgets.SetActive("UIGauge/Values/Clear", info.enableClear);

			widgets.SetText("Title" , _Title);
			widgets.SetText("Progress" , _progress);
			widgets.SetSlider("UIGauge" , _gauge);
			((Component)widgets).GetComponent<ImageList>().Change(_state);

			// Only one of the two reward thumbnails is active: the cat thumbnail for Tamaneko, the
			// item thumbnail for the other types.
			widgets.SetActive("Reward/UIItemThumb" , _rewardType != AchievementDB.RewardType.Tamaneko);
			widgets.SetActive("Reward/UITamaNekoThumb" , _rewardType == AchievementDB.RewardType.Tamaneko);
			var item = widgets.GetComponent<UIItemThumb>("Reward/UIItemThumb");
			var tama = widgets.GetComponent<UITamaNekoThumb>("Reward/UITamaNekoThumb");
			// Coin, NekoCan, Jewel and Medal show a fixed item ID, and Item and Oyatsu show the
			// reward's own ID. A Tamaneko reward shows a count of 1 regardless of reward_param.
			switch (_rewardType)
			{
				case AchievementDB.RewardType.Coin:	item.id = 291000001; break;
				case AchievementDB.RewardType.NekoCan:	item.id = 292000001; break;
				case AchievementDB.RewardType.Jewel:	item.id = 294000001; break;
				case AchievementDB.RewardType.Item:
				case AchievementDB.RewardType.Oyatsu:  item.id = _rewardId; break;
				case AchievementDB.RewardType.Tamaneko:  tama.id = _rewardId; _rewardCount = 1;	break;
				case AchievementDB.RewardType.Medal: item.id = 293000001; break;
			}
			widgets.SetText("Reward/Count" , string.Format("×{0}",_rewardCount));

		}
		else
		{
			// Mirrors the daily branch, but uses the scene's regular achievement list,
			// achievementDB and localProgress in place of totalProgress.
			achievementID = sceneAchieve.GetAchievementID(_element.index);
			var info = PlayerData.f_GetAchievementInfo(achievementID);
			string _state = info.enableClear ? "Complete" : "Play";
			string _Title = info.localizeDB.title;
			string _progress;
			if (info.enableClear)
			{
				_progress = string.Format("{0}/{0}",info.achievementDB.achievement_count);
				widgets.SetButton("UIButton-Get",true);
			}
			else
            {
				_progress = string.Format("{0}/{1}",info.localProgress,info.achievementDB.achievement_count);
				widgets.SetButton("UIButton-Get",false);
			}
			float _gauge = ((float)info.localProgress / (float)info.achievementDB.achievement_count);
			var _rewardType = info.achievementDB.enumRewardType;
			var _rewardId = info.achievementDB.reward_id;
			var _rewardCount = info.achievementDB.reward_param;
			widgets.SetActive("UIGauge/Values/Clear" , info.enableClear); 

			widgets.SetText("Title" , _Title);
			widgets.SetText("Progress" , _progress);
			widgets.SetSlider("UIGauge" , _gauge);
			((Component)widgets).GetComponent<ImageList>().Change(_state);

			widgets.SetActive("Reward/UIItemThumb" , _rewardType != AchievementDB.RewardType.Tamaneko);
			widgets.SetActive("Reward/UITamaNekoThumb" , _rewardType == AchievementDB.RewardType.Tamaneko);
			var item = widgets.GetComponent<UIItemThumb>("Reward/UIItemThumb");
			var tama = widgets.GetComponent<UITamaNekoThumb>("Reward/UITamaNekoThumb");
			switch (_rewardType)
			{
				case AchievementDB.RewardType.Coin:	item.id = 291000001; break;
				case AchievementDB.RewardType.NekoCan:	item.id = 292000001; break;
				case AchievementDB.RewardType.Jewel:	item.id = 294000001; break;
				case AchievementDB.RewardType.Item:
				case AchievementDB.RewardType.Oyatsu:  item.id = _rewardId; break;
				case AchievementDB.RewardType.Tamaneko:  tama.id = _rewardId; _rewardCount = 1;	break;
				case AchievementDB.RewardType.Medal: item.id = 293000001; break;
			}
			widgets.SetText("Reward/Count" , string.Format("×{0}",_rewardCount));
		}

	}

	//ボタン押したらプレゼントに送る
	public void OnClick()
	{
		// A report is sent only when the achievement can be cleared, and the single ID is wrapped
		// in an array for the request.
		if (daily)
		{
			var _achivementInfo = PlayerData.f_GetDailyAchievementInfo(achievementID);
			if(_achivementInfo.enableClear){ NetworkManager.f_Request(new ProtocolAchievement.SendReportDaily(new int[] { achievementID })); }
			else { return; }

		}
		else
		{
			var _achivementInfo = PlayerData.f_GetAchievementInfo(achievementID);
			if(_achivementInfo.enableClear){ NetworkManager.f_Request(new ProtocolAchievement.SendReportAchievement(new int[] { achievementID })); }
			else { return; }
		}
	}
	#endregion


}
