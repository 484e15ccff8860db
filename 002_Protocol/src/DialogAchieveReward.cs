/*
 * Reward list dialog. Each Open method fills listReward from one of three achievement tables,
 * sizes the scroll view to that count and opens the dialog. Each row then looks up its entry by
 * index through GetAchieveReward. The list is rebuilt on every open, so rows read the rewards of
 * the latest call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Extra.UI;

public class DialogAchieveReward : MonoBehaviour
{
    /// <summary>
    /// 実績一覧表示用.
    /// </summary>
    public class AchieveReward
    {
        public int rewardType;
        public int rewardID;
        public int rewardAmount;

        /// <summary>
        /// Casts the stored raw number straight to AchievementDB.RewardType, so every reward switch
        /// works on this value.
        /// </summary>
        public AchievementDB.RewardType enumRewardType {
            get { return (AchievementDB.RewardType)rewardType; }
        }
    }
	#region // UnityStandard
	public DialogBase dialog;
	public ItemScrollView scrollViewReward;
	public WidgetAccessor widgets;
	private List<AchieveReward> listReward;
    #endregion

    #region //ifunction
    /// <summary>
    /// Returns null, not an exception, when the index is at or past the end of the list.
    /// </summary>
    public AchieveReward GetAchieveReward(int _index)
	{
		return _index < listReward.Count ? listReward[_index] : null;
	}

	public void OpenAchievement(int[] _achievementIDs)
	{
		InitInfo(true, _achievementIDs);
		dialog.Open();
	}

	public void OpenDailyAchievement(int[] _achievementIDs)
	{
		InitInfo(false, _achievementIDs);
		dialog.Open();
	}

	public void OpenFriendAchievement(int[] _achievementIDs)
	{
        InitInfoFriend(_achievementIDs);
		dialog.Open();
	}

	public void Close()
	{
		dialog.Close();
	}
	public void OnClickClose()
	{
        Close();
    }


	public void OnClickPresent()
	{
		//閉じて、プレゼントボックスに飛ばす
		Close() ;
		SceneSequence.f_ChangeScene("Present");
	}
	#endregion
	
	#region // 表示更新（Refresh）

	/// <summary>
	/// 獲得できる報酬の更新
	/// </summary>
	private void InitInfo(bool _achievement, int[] achievementIDs)
	{
		// Content is hidden while the list is replaced and the rows are recreated. It is shown
		// again once CreateElements has built one row per reward.
		scrollViewReward.displayContent = false;
		listReward = new List<AchieveReward>();
		foreach (int id in achievementIDs)
		{
			var info = new AchieveReward();
			// True reads the regular achievement table and false reads the daily table. The three
			// reward fields are copied the same way from either.
			if (_achievement)
			{
				var achievementDB = AchievementDB.GetAchievementById(id);
				info.rewardType = achievementDB.reward_type;
				info.rewardID = achievementDB.reward_id;
				info.rewardAmount = achievementDB.reward_param;
			}
			else
			{
				var dailyDB = AchievementDB.GetDailyById(id);
				info.rewardType = dailyDB.reward_type;
				info.rewardID = dailyDB.reward_id;
				info.rewardAmount = dailyDB.reward_param;
			}
			listReward.Add(info);
		}
		scrollViewReward.CreateElements(listReward.Count);
		scrollViewReward.displayContent = true;
	}


	private void InitInfoFriend(int[] achievementIDs)
	{
		scrollViewReward.displayContent = false;
		listReward = new List<AchieveReward>();
		foreach (int id in achievementIDs)
		{
			var info = new AchieveReward();
			var friendDB = AchievementDB.GetFriendById(id);
			info.rewardType = friendDB.reward_type;
			info.rewardID = friendDB.reward_id;
			info.rewardAmount = friendDB.reward_param;
			listReward.Add(info);
		}
		scrollViewReward.CreateElements(listReward.Count);
		scrollViewReward.displayContent = true;
	}
	#endregion
}
