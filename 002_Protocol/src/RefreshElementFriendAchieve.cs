/*
 * Fills and drives one row of the friend achievement list. OnRefresh resets the row and fetches
 * the entry for the row's friend sequence number. SetFriendInfo then draws the friend's profile
 * and last login, and SetMissionInfo draws challenge marks, progress and reward and stores the
 * expiry. CheckTimeLimit shows the time left, and Update calls it every frame so the countdown
 * stays current. OnClick either claims the reward or opens DialogConfirm, which sends the
 * challenge or break request.
 */
using UnityEngine;
using System;
using Extra.UI;
using UnityEngine.UI;
public class RefreshElementFriendAchieve : MonoBehaviour 
{
	#region // UnityStandard

	public SceneAchieve sceneAchieve;
	public WidgetAccessor widgets;
	public DialogConfirm dialog;
	public ButtonEx getButton;
	public UITamaNekoThumb tamaNekoThumb;
    public Image challenge;
    public Image challengeFriend;
	public ImageList categoryIconList;
	public ImageList panelList;
	public Text timeLimit;
	private int openUserID;

    private bool isChallenge = false;
	private DateTime limitDate;
	/// <summary>
	/// Replaced on each OnRefresh with the entry for this row, and also read every frame through
	/// CheckTimeLimit.
	/// </summary>
	private PlayerData.FriendAchievementInfo _achievementInfo = new PlayerData.FriendAchievementInfo();
	private int friend_seq_num;

	void Awake()
	{
	}
	void Update()
	{
		CheckTimeLimit();

	}
	#endregion

	#region // ifunction
	public void OnRefresh(LayoutElementEco _element)
	{
		//とりあえずここで画像オンオフ
		challenge.gameObject.SetActive(false);
		challengeFriend.gameObject.SetActive(false);
		//最初は非表示
		widgets.SetActive("Mask",false);
		widgets.SetActive("TimeLimit",true);


		// 友達のシーケンス番号でデータをゲットする
		friend_seq_num = sceneAchieve.GetFriendSeqNum(_element.index);
		_achievementInfo = PlayerData.f_GetFriendAchievementInfo(friend_seq_num);
		SetFriendInfo();
		SetMissionInfo();
		// Must run after SetMissionInfo, which sets limitDate and decides whether TimeLimit is
		// visible.
		CheckTimeLimit();
	}

	private void SetFriendInfo()
	{
		//アイコン
		tamaNekoThumb.SetById(_achievementInfo.user_info.profile_character_id);
		//名前
		widgets.SetText("UserName",_achievementInfo.user_info.user_name);
		//ユーザーレベル
		widgets.SetImageValue("UserIcon/UserLevel",_achievementInfo.user_info.user_level);
		//猫の階級
		categoryIconList.Change(PlayerDB.f_GetRankByLevel(_achievementInfo.user_info.user_level));

		//最終ログイン
		DateTime LastLogin = PlayerData.f_ConvertDateTime(_achievementInfo.user_info.last_login_time);
		DateTime nowTime = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());

		// Elapsed time picks the wording: over 365 days gives a fixed long-ago text, over one day
		// gives whole days, over one hour gives whole hours, and anything else gives minutes. For
		// example, exactly 24 hours is not over one day, so it shows 24 hours. Thirty seconds
		// shows 1 minute because of the floor at 1.
		TimeSpan time = nowTime - LastLogin ;
		string _lastLogin = string.Empty;
		if(time.TotalDays > 365)
		{
			_lastLogin = "最終ログイン : " + LocalizeDB.f_GetLocalize("achievement", "Friend_LastLoginLongAgo");
		}
		else if(time.TotalDays > 1)
		{
			_lastLogin = string.Format(LocalizeDB.f_GetLocalize("achievement", "Friend_LastLoginFormatDays"),(int)time.TotalDays);
		}
		else if(time.TotalHours > 1)
		{
			_lastLogin = string.Format(LocalizeDB.f_GetLocalize("achievement", "Friend_LastLoginFormatHours"),(int)time.TotalHours);
		}
		else
		{
			int minutes = Mathf.Max((int)time.TotalMinutes, 1);
			_lastLogin = string.Format(LocalizeDB.f_GetLocalize("achievement", "Friend_LastLoginFormatMinutes"), minutes);
		}
		widgets.SetText("LastLoginData",_lastLogin);
	}

	private void SetMissionInfo()
	{
		// TimeLimit is hidden and the button enabled up front; the branches below turn them back
		// on or off for this entry.
		string _state = "Normal";//デフォルトでNormalにしておく
		isChallenge = false;
		widgets.SetActive("TimeLimit",false);
		widgets.SetButton("UIButton-Get",true);

		//挑戦しているかどうか
		//挑戦していない
		if (_achievementInfo.challenge_status == 0)
		{
			// challenge_status picks which marks appear: challengeFriend for 1 and 3, challenge
			// for 2 and 3. Statuses 2 and 3 also switch the panel to Play.
			_state = "Normal";
			challenge.gameObject.SetActive(false);
			challengeFriend.gameObject.SetActive(false);
		}
		//自分が挑戦した
		else if(_achievementInfo.challenge_status == 1)
		{
			_state = "Normal";
			challenge.gameObject.SetActive(false);
			challengeFriend.gameObject.SetActive(true);
		}
		//友達が挑戦した
		else if(_achievementInfo.challenge_status == 2)
		{
			_state = "Play";
			challenge.gameObject.SetActive(true);
			challengeFriend.gameObject.SetActive(false);
		}
		//自分と友達が挑戦した
		else if(_achievementInfo.challenge_status == 3)
		{
			_state =  "Play";
			challenge.gameObject.SetActive(true);
			challengeFriend.gameObject.SetActive(true);
		}

		//ミッションの状態
		//挑戦していない (0:達成不可)
		if(_achievementInfo.status == 0)
		{
			widgets.SetActive("Mask",true);//挑戦していない場合はここでマスク
		}
		//挑戦中  (1:クリア可 2:未クリア)
		else if(_achievementInfo.status == 1 || _achievementInfo.status == 2)
		{
			// Statuses 1 and 2 show the countdown. Status 3 overrides the panel state with
			// Complete, whatever challenge_status chose.
			widgets.SetActive("TimeLimit",true);
		}
		//達成済み
		else if(_achievementInfo.status == 3)
		{
			_state = "Complete";
		}

		panelList.Change(_state);

		var _Title = _achievementInfo.localizeDB.title;
		string _progress;
		float _gauge;
		if(_achievementInfo.status == 3)
		{
			// A completed mission shows target/target, a full gauge and the get-button label.
			_progress = string.Format("{0}/{0}",_achievementInfo.friendDB.achievement_count);
			widgets.SetText("UIButton-Get/Image/Text",LocalizeDB.f_GetLocalize("achievement", "GetButton"));
			_gauge = 1f;
		}
		else
        {
			_gauge = (float)_achievementInfo.progress / (float)_achievementInfo.friendDB.achievement_count;
			_progress = string.Format("{0}/{1}",_achievementInfo.progress,_achievementInfo.friendDB.achievement_count);
			// When challenge_status is 2 or 3, the button offers to break, and isChallenge makes
			// OnClick open the break confirmation.
			if(_achievementInfo.challenge_status == 2 || _achievementInfo.challenge_status == 3)
			{
				widgets.SetText("UIButton-Get/Image/Text",LocalizeDB.f_GetLocalize("achievement", "Friend_Break"));
				isChallenge = true;
			}
			else
			{
				widgets.SetText("UIButton-Get/Image/Text",LocalizeDB.f_GetLocalize("achievement", "Friend_Challenge"));
				isChallenge = false;
                // 友達ボタンの表示は5件の制限を見る必要がある
                if (sceneAchieve.GetNowChallengeCount() == 5)
                {
                    widgets.SetButton("UIButton-Get", false);
                }
                else
                {
                    widgets.SetButton("UIButton-Get", true);
                }
            }
		}
		var _rewardType = _achievementInfo.friendDB.enumRewardType;
		var _rewardId = _achievementInfo.friendDB.reward_id;
		var _rewardCount = _achievementInfo.friendDB.reward_param;
		widgets.SetActive("UIGauge/Values/Clear", _achievementInfo.status == 3);

		widgets.SetText("Title" , _Title);
		widgets.SetText("Progress" , _progress);
		widgets.SetSlider("UIGauge" , _gauge); 

		widgets.SetActive("Reward/UIItemThumb" , _rewardType != AchievementDB.RewardType.Tamaneko);
		widgets.SetActive("Reward/UITamaNekoThumb" , _rewardType == AchievementDB.RewardType.Tamaneko);
		var item = widgets.GetComponent<UIItemThumb>("Reward/UIItemThumb");
		var tama = widgets.GetComponent<UITamaNekoThumb>("Reward/UITamaNekoThumb");
		// Same reward mapping as the other achievement rows: fixed IDs for currency types, the
		// reward ID for Item and Oyatsu, and a count of 1 for Tamaneko.
		switch (_rewardType)
		{
			case AchievementDB.RewardType.Coin:	item.id = 291000001; break;
			case AchievementDB.RewardType.NekoCan:	item.id = 292000001; break;
			case AchievementDB.RewardType.Jewel:	item.id = 294000001; break;
			case AchievementDB.RewardType.Item:
			case AchievementDB.RewardType.Oyatsu:  item.id = _rewardId; break;
			case AchievementDB.RewardType.Tamaneko:  tama.id = _rewardId; _rewardCount = 1;break;
			case AchievementDB.RewardType.Medal: item.id = 293000001; break;
		}
		widgets.SetText("Reward/Count" , string.Format("×{0}",_rewardCount));
		//タイムリミット
		limitDate = PlayerData.f_ConvertDateTime(_achievementInfo.expire_time);
	}

	private void CheckTimeLimit()
	{
		if(_achievementInfo == null){ return; }
		if(_achievementInfo.status == 0 || _achievementInfo.status == 3){ return; }

		DateTime now = PlayerData.f_ConvertDateTime(PlayerData.f_ServerUnixTime());
		//残り時間あった場合
		if(limitDate > now)
		{
			TimeSpan time = limitDate - now;
			// Adding Days * 24 to Hours gives the total whole hours; for example, 1 day 3 hours 20
			// minutes shows 27 and 20. The seconds are dropped.
			int hours = time.Days >= 1 ? time.Hours + (time.Days * 24) : time.Hours;
			widgets.SetText("TimeLimit", string.Format(LocalizeDB.f_GetLocalize("achievement", "Friend_Timelimit"),hours,time.Minutes));
		}
		//もう時間が過ぎてた場合
		else
		{
			// Once expired, the row is masked, shows zero time, recalculates the entry and asks
			// the scene to update its friend text. Update reaches this branch again every frame
			// while the status stays 1 or 2.
			widgets.SetActive("Mask",true);	
			widgets.SetText("TimeLimit", string.Format(LocalizeDB.f_GetLocalize("achievement", "Friend_Timelimit"),0,0));
			_achievementInfo.f_CalculateParam();

			// リストコンボーネントに反映
			sceneAchieve.UpdateFriendText();
		}
	}


	public void OnClick()
	{
		// Status 3 claims the reward. Otherwise type 2 opens the break confirmation and type 1 the
		// challenge confirmation, which DialogConfirm maps to its two requests.
		if(_achievementInfo.status == 3)
		{
			NetworkManager.f_Request(new ProtocolAchievement.SendReportFriendAchievement(new int[] { _achievementInfo.friend_seq_num }));
		}
		else if(isChallenge)
		{
			dialog.OpenComfirm(_achievementInfo , LocalizeDB.f_GetLocalize("achievement", "Friend_DialogTitle") , LocalizeDB.f_GetLocalize("achievement", "Friend_DialogBreak") , 2);
		}
		else
		{
			dialog.OpenComfirm(_achievementInfo, LocalizeDB.f_GetLocalize("achievement", "Friend_DialogTitle") , LocalizeDB.f_GetLocalize("achievement", "Friend_DialogChallenge") , 1);
		}
	}

	//プロフ画面へ
	public void OnClick_UserIcon()
	{
		GeneralRoot.profile.OpenProfile(_achievementInfo.user_info.open_user_id);
	}
	#endregion

	/// <summary>
	/// Sends the start request for this entry's sequence number directly, with no confirmation
	/// dialog.
	/// </summary>
	public void OnClick_StartMission()
	{
		//挑戦更新したので、再度サーバー上でのフレンド実績を更新にいく
		NetworkManager.f_Request(new ProtocolAchievement.SendStartFriendAchievement(_achievementInfo.friend_seq_num));
	}


}
