/*
 * Runs the result-screen dialogs. Each Open method makes one serialized dialog currentDialog,
 * fills its widgets by child path, stores a close action in callback_dialogYes, and starts a
 * coroutine that opens it. The button handlers close currentDialog and then run the stored
 * callback. While a dialog opens, and for the experience dialogs while it animates, the coroutines
 * hold GeneralRoot.foreground.blocksRaycastsSub at true and set it false when done; every close
 * callback sets it back to true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extra.UI;

public class UIResultDialogManager : MonoBehaviour
{
	public DialogOk dialogOk;
	public Transform dialogOkWidgets;
	
	public UIResultDialogUserExpUp dialogUserExpUp;
	
	public UIResultDialogCharaExpUp dialogCharaExpUp;
	
	public DialogOk dialogHighScore;
	public Transform dialogHighScoreWidgets;
	
	public DialogOk dialogMissionClear;
	public Transform dialogMissionClearWidgets;
	
	public DialogOk dialogMissionFailed;
	public Transform dialogMissionFailedWidgets;
	
	public DialogOk dialogTerritoryUp;
	public Transform dialogTerritoryUpWidgets;
	
	public DialogOk dialogGetTerritory;
	public Transform dialogGetTerritoryWidgets;
	
	public DialogOk dialogGrowthReward;
	public Transform dialogGrowthRewardWidgets;

	/// <summary>
	/// Each Open method overwrites callback_dialogYes. Only OpenDialogYesNo assigns
	/// callback_dialogNo, so it keeps the last value it was given.
	/// </summary>
	private Action callback_dialogYes;
	private Action callback_dialogNo;
	private DialogBase currentDialog;

	/// <summary>
	/// Also true before any dialog has been opened, because currentDialog starts null.
	/// </summary>
	public bool isClosed
	{
		get
		{
			return (currentDialog == null || currentDialog.window.isClosed);
		}
	}

	void Awake()
	{
	
	}

	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public void OnClick_DialogYes()
	{
		// The dialog is closed before the callback runs, so a callback that opens another dialog
		// replaces currentDialog after this one is already closing.
		currentDialog.Close();
		if(callback_dialogYes != null)
		{
			callback_dialogYes();
		}
	}
	
	public void OnClick_DialogNo()
	{
		currentDialog.Close();
		if(callback_dialogNo != null)
		{
			callback_dialogNo();
		}
	}

	public void OpenDialogOk(string _title, string _contents, Action _callbackOk)
	{
		callback_dialogYes = _callbackOk;
		
		currentDialog = dialogOk;
		
		// Widgets are found by child name under dialogOkWidgets. Unlike the other Open methods,
		// this one opens directly, without the raycast-blocking coroutine.
		dialogOkWidgets.Find("Title").GetComponent<UnityEngine.UI.Text>().text = _title;
		dialogOkWidgets.Find("Contents").GetComponent<UnityEngine.UI.Text>().text = _contents;
		
		currentDialog.Open();
	}

	public void OpenDialogYesNo(string _title, string _contents, Action _callbackYes, Action _callbackNo)
	{
		callback_dialogYes = _callbackYes;
		callback_dialogNo = _callbackNo;
		
		currentDialog.Open();
	}

	public void OpenUserExpUp(int _toExp, int _addExp, int _characterID)
	{
		currentDialog = dialogUserExpUp;

		callback_dialogYes = () =>
		{
			dialogUserExpUp.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};

		// Parameters are set before the coroutine opens the dialog, so the animation starts from
		// the values given here.
		dialogUserExpUp.SetParam(_toExp, _addExp, _characterID);
		
		StartCoroutine("StartUserExpUp");
	}

	public void OpenCharaExpUp(ProtocolQuest.CharacterData[] _bonusCharaDatas, PlayerData.CharacterInfo[] _charaInfos, ProtocolQuest.CharacterData[] _growthBonusCharaDatas, bool _isGrowthExp)
	{
		currentDialog = dialogCharaExpUp;

		callback_dialogYes = () =>
		{
			dialogCharaExpUp.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};
		
		dialogCharaExpUp.SetParam(_bonusCharaDatas, _charaInfos, _growthBonusCharaDatas, _isGrowthExp);

		StartCoroutine("StartCharaExpUp");
	}

	public void OpenHighScore(int _oldScore, int _highScore, int _highScoreMode)
	{
		currentDialog = dialogHighScore;
		
		callback_dialogYes = () =>
		{
			dialogHighScore.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};

		string dialogTitle = string.Empty;
		// Mode 0 picks the daily title and mode 1 the weekly one. Any other mode logs a message
		// and leaves the title empty.
		switch(_highScoreMode)
		{
			case 0:
				dialogTitle = LocalizeDB.f_GetLocalize("result", "DailyHighScoreTitle");
				break;
			case 1:
				dialogTitle = LocalizeDB.f_GetLocalize("result", "WeeklyHighScoreTitle");
				break;
			default:
				Debug.Log("Illegal high score mode: " + _highScoreMode);
				break;
		}
		dialogHighScoreWidgets.Find("Title").GetComponent<UnityEngine.UI.Text>().text = dialogTitle;
		
		// A negative old score displays as dashes; for example, -1 shows "----", while 0 shows
		// "0".
		dialogHighScoreWidgets.Find("HighScore/OldScore/OldScoreText").GetComponent<UnityEngine.UI.Text>().text = (_oldScore >= 0) ? _oldScore.ToString() : "----";
		dialogHighScoreWidgets.Find("HighScore/NewScore/NewScoreValue").GetComponent<Extra.UI.ImageValue>().value = _highScore;
		
		// The effects start hidden and are shown by StartCurrentDialog only after the window has
		// finished opening.
		dialogHighScoreWidgets.Find("Effects").gameObject.SetActive(false);
		
		AudioManager.f_PlaySE("Hiscore", 1.0f);

		StartCoroutine(StartCurrentDialog(dialogHighScoreWidgets.Find("Effects").gameObject));
	}

	public void OpenGetTerritory(int _stageID)
	{
		currentDialog = dialogGetTerritory;
		
		callback_dialogYes = () =>
		{
			dialogGetTerritory.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};

		PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(_stageID);

		dialogGetTerritoryWidgets.Find("StageNameText").GetComponent<UnityEngine.UI.Text>().text = stageInfo.stageText.GetLocalizeName();
		dialogGetTerritoryWidgets.Find("StageNameText/UIStageThumb").GetComponent<UIStageThumb>().SetById(_stageID);

		StartCoroutine(StartCurrentDialog());
	}
	
	public void OpenTerritoryUp(int _stageID, int _addScore)
	{
		currentDialog = dialogTerritoryUp;
		
		callback_dialogYes = () =>
		{
			dialogTerritoryUp.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};

		PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(_stageID);
		PlayerData.StageFactoryInfo stageFactoryInfo = PlayerData.f_GetStageFactoryInfo(_stageID);
		// The grade is looked up twice, once at the stored total and once with the added score.
		// For example, a total of 900 plus 200 compares the grade at 900 with the grade at 1100.
		TourDB.StageTerritoryGrade old_territoryGrade = TourDB.f_GetStageTerritoryGradeByStageID(_stageID, stageInfo.total_score);
		TourDB.StageTerritoryGrade new_territoryGrade = TourDB.f_GetStageTerritoryGradeByStageID(_stageID, (stageInfo.total_score + _addScore));

		// Counts are multiplied by TourDB.coinFactoryUnit only for factory_type 2; every other
		// type uses 1. With a unit of 10, a max_create_count of 3 shows as 30.
		int oatsuValueUnit = 1;
		if(stageFactoryInfo.factory_type == 2)
		{
			oatsuValueUnit = TourDB.coinFactoryUnit;
		}
		
		// The factory panel appears only when production capacity rose. Otherwise the message
		// names the next grade with a factory bonus; if there is none, the message text is left as
		// it was.
		if(old_territoryGrade.max_create_count < new_territoryGrade.max_create_count)
		{
			dialogTerritoryUpWidgets.Find("FactoryOrMessage").GetComponent<Extra.UI.GameObjectList>().Change("Factory");
			
			// factory_type 1 shows the Heart icon, and any other type shows Coin.
			dialogTerritoryUpWidgets.Find("FactoryOrMessage/Factory/FactoryText/FactoryIcon").GetComponent<Extra.UI.ImageList>().Change((stageFactoryInfo.factory_type == 1) ? "Heart" : "Coin");
			
			dialogTerritoryUpWidgets.Find("FactoryOrMessage/Factory/OldBG/OldText").GetComponent<UnityEngine.UI.Text>().text = (old_territoryGrade.max_create_count * oatsuValueUnit).ToString();
			dialogTerritoryUpWidgets.Find("FactoryOrMessage/Factory/Current/CurrentBG/CurrentText").GetComponent<UnityEngine.UI.Text>().text = (new_territoryGrade.max_create_count * oatsuValueUnit).ToString();
		}
		else
		{
			dialogTerritoryUpWidgets.Find("FactoryOrMessage").GetComponent<Extra.UI.GameObjectList>().Change("Message");
			
			TourDB.StageTerritoryGrade nextFactoryBonus = TourDB.f_GetStageTerritoryGradeNextFactoryBonusByStageIDGrade(_stageID, new_territoryGrade.territory_grade);
			if(nextFactoryBonus != null)
			{
				dialogTerritoryUpWidgets.Find("FactoryOrMessage/Message").GetComponent<UnityEngine.UI.Text>().text = string.Format(LocalizeDB.f_GetLocalize("result", "TerritoryUpNextFactoryBonusMessage"), nextFactoryBonus.territory_grade);
			}
		}

		string contentsText = string.Empty;
		
		TourDB.StageTerritoryGradeBonus old_territoryBonus = TourDB.f_GetStageTerritoryBonusByGrade(old_territoryGrade.territory_grade);
		TourDB.StageTerritoryGradeBonus new_territoryBonus = TourDB.f_GetStageTerritoryBonusByGrade(new_territoryGrade.territory_grade);
		
		// Drop bonuses follow the same pattern. If the count did not grow and no later grade
		// raises it, the contents are set to empty.
		if(old_territoryBonus.drop_bonus_count < new_territoryBonus.drop_bonus_count)
		{
			contentsText = string.Format(LocalizeDB.f_GetLocalize("result", "TerritoryUpDropBonusMessage"), new_territoryBonus.drop_bonus_count);
		}
		else
		{
			TourDB.StageTerritoryGradeBonus nextDropBonus = TourDB.f_GetStageTerritoryBonusNextDropBonusByGrade(new_territoryBonus.territory_grade);
			if (nextDropBonus != null)
			{
				contentsText = string.Format(LocalizeDB.f_GetLocalize("result", "TerritoryUpNextDropBonusMessage"), nextDropBonus.territory_grade, nextDropBonus.drop_bonus_count);
			}
		}
		dialogTerritoryUpWidgets.Find("Contents").GetComponent<UnityEngine.UI.Text>().text = contentsText;

		StartCoroutine(StartCurrentDialog());
	}
	
	public void OpenMissionClear(int _stageID)
	{
		currentDialog = dialogMissionClear;
		
		callback_dialogYes = () =>
		{
			dialogMissionClear.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};

		PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(_stageID);
		// One is added to the stored clear count, and the result drives the icons, drop lookup and
		// stamp below. For example, a stored 1 gives 2: icon 0 is set to Clear, icons 1 and 2 to
		// NotClear, and MissionIcon1 is stamped by the effect.
		int clearedMissionCount = stageInfo.mission_clear_count + 1;

		dialogMissionClearWidgets.Find("Mission/Message").GetComponent<UnityEngine.UI.Text>().text = UtilMission.GetMissionTextAll(_stageID, clearedMissionCount, false);
		for(int i = 0; i < 3; ++i)
		{
			dialogMissionClearWidgets.Find("Mission/Mission/MissionIcon" + i).GetComponent<Extra.UI.ImageList>().Change((i < (clearedMissionCount - 1)) ? "Clear" : "NotClear");
		}
		
		ShootingDB.Drop[] dropItemArray = ShootingDB.f_GetDropArrayAll();
		// Type 2 drops are split into those tied to earlier missions and those tied to exactly
		// this mission. CreateMissionDrop then lists only the values that are new at this mission.
		ShootingDB.Drop[] beforeDropItems = dropItemArray.Where(item => (item.drop_type == 2 && item.mission < clearedMissionCount)).ToArray();
		ShootingDB.Drop[] addDropItems = dropItemArray.Where(item => (item.drop_type == 2 && item.mission == clearedMissionCount)).ToArray();
		bool isMissionMessage = CreateMissionDrop(beforeDropItems, addDropItems);
		
		// The area-boss message is created after any drop entries, so it appears below them in the
		// scroll content.
		if(IsEnableChallengeAreaBoss(stageInfo.stageDB.area_id))
		{
			CreateMissionMessage(string.Format(LocalizeDB.f_GetLocalize("result", "EnableChallengeAreaBoss"), TourDB.f_GetAreaLocalizeDataByAreaID(stageInfo.stageDB.area_id).GetLocalizeName()));
			isMissionMessage = true;
		}

		// The message area is shown only when a drop list or a boss message was added.
		dialogMissionClearWidgets.Find("Message").gameObject.SetActive(isMissionMessage);
		
		// A next-mission preview is shown only while fewer than 3 missions are cleared.
		if(clearedMissionCount < 3)
		{
			dialogMissionClearWidgets.Find("NextMission").gameObject.SetActive(true);
			dialogMissionClearWidgets.Find("NextMission/NextMissionText").GetComponent<UnityEngine.UI.Text>().text = UtilMission.GetMissionTextAll(_stageID, (clearedMissionCount + 1), false);
		}
		else
		{
			dialogMissionClearWidgets.Find("NextMission").gameObject.SetActive(false);
		}
		
		dialogMissionClearWidgets.Find("Effects/QuestClear").gameObject.SetActive(false);
		for(int i = 0; i < 3; ++i)
		{
			dialogMissionClearWidgets.Find("Effects/MissionStamp/MissionIcon" + i).gameObject.SetActive(false);
		}
		
		AudioManager.f_PlaySE("MissionClear", 1.0f);

		// The stamp index is clearedMissionCount - 1, the same icon that the loop above left
		// NotClear.
		StartCoroutine(StartCurrentDialog(dialogMissionClearWidgets.Find("Effects/QuestClear").gameObject, dialogMissionClearWidgets.Find("Effects/MissionStamp/MissionIcon" + (clearedMissionCount - 1)).gameObject));
	}

	public void OpenMissionFailed(int _stageID, int _totalScore)
	{
		currentDialog = dialogMissionFailed;
		
		callback_dialogYes = () =>
		{
			dialogMissionFailed.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};

		PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(_stageID);
		// Unlike mission clear, the stored count is not incremented here; the listed missions are
		// those for index count + 1.
		int clearedMissionCount = stageInfo.mission_clear_count;

		TourDB.StageMission[] stageMissions = TourDB.f_GetMissionDataByStageID(_stageID, (clearedMissionCount + 1));
		
		string messageText = string.Empty;
		for(int i = 0; i < stageMissions.Length; ++i)
		{
			if(i > 0) messageText += "\n\n";
			messageText += UtilMission.GetMissionText(stageMissions[i]);

			// A value of -1 means no progress line is written. Types 8 to 12 and unknown types
			// keep it.
			int current = -1;
			switch(stageMissions[i].mission_type)
			{
				case (int)ProtocolQuest.MissionType.ALL_SCORE:
					current = _totalScore;
					break;
				case (int)ProtocolQuest.MissionType.FEVER_NUM:
					current = ShootingCtx.feverCount;
					break;
				case (int)ProtocolQuest.MissionType.SKILL_NUM:
					current = ShootingCtx.skillCount;
					break;
				case (int)ProtocolQuest.MissionType.GROUP_DOWN:
					current = ShootingCtx.groupDoonCount;
					break;
				case (int)ProtocolQuest.MissionType.COMBO_NUM:
					current = ShootingCtx.comboCount;
					break;
				case (int)ProtocolQuest.MissionType.CHAIN_NUM:
					current = ShootingCtx.bombChainCount;
					break;
				case (int)ProtocolQuest.MissionType.BALL_RATIO:
					float ratio = 0;
					// The ratio becomes a truncated integer percent: 37 hits of 50 balls gives
					// 0.74, which shows as 74. With zero balls it stays 0 and avoids dividing by
					// zero.
					if(ShootingCtx.ballCount > 0) ratio = (float)ShootingCtx.ballHitCount / (float)ShootingCtx.ballCount;
					current = (int)( ratio * 100);
					break;
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
					break;
				case (int)ProtocolQuest.MissionType.ELEMENT_ATK:
					// Takes the first entry whose element matches mission_param; if none matches,
					// progress is 0.
					ProtocolQuest.ElementData elementData = System.Array.Find(ShootingCtx.elementDatas, e => (e.element_type == stageMissions[i].mission_param));
					if(elementData != null)
					{
						current = elementData.doon_count;
					}
					else
					{
						current = 0;
					}
					break;
				case (int)ProtocolQuest.MissionType.VOLAT_ATK:
					ProtocolQuest.TargetData targetData = System.Array.Find(ShootingCtx.targetDatas, t => (t.target_id == stageMissions[i].mission_param));
					if(targetData != null)
					{
						current = targetData.doon_count;
					}
					else
					{
						current = 0;
					}
					break;
				default:
					Debug.LogWarning("Illegal Mission Type: " + stageMissions[i].mission_type);
					break;
			}
			
			// Appends "current/count", wrapped in a colour tag when an UNDER mission has current
			// below the count or an UP mission has current above it. Any other range type is never
			// coloured.
			if(current >= 0)
			{
				bool isRedText = false;
				switch(stageMissions[i].range_type)
				{
					case (int)ProtocolQuest.MissionRangeType.UNDER:
						if(current < stageMissions[i].mission_count)
						{
							isRedText = true;
						}
						break;
					case (int)ProtocolQuest.MissionRangeType.UP:
						if(current > stageMissions[i].mission_count)
						{
							isRedText = true;
						}
						break;
					default:
						break;
				}
				
				if(isRedText)
				{
					messageText += string.Format("\n<color=#DA0F00FF>{0}/{1}</color>", current, stageMissions[i].mission_count);
				}
				else
				{
					messageText += string.Format("\n{0}/{1}", current, stageMissions[i].mission_count);
				}
			}
		}

		// The free text for the same mission index always follows the listed missions.
		messageText += "\n\n" + UtilMission.GetMissionFreeText(_stageID, clearedMissionCount + 1);
		
		dialogMissionFailedWidgets.Find("Mission/Message").GetComponent<UnityEngine.UI.Text>().text = messageText;
		for(int i = 0; i < 3; ++i)
		{
			// Icon i shows Clear when i is below the stored count; for example, 2 cleared sets
			// icons 0 and 1 to Clear.
			dialogMissionFailedWidgets.Find("Mission/Mission/MissionIcon" + i).GetComponent<Extra.UI.ImageList>().Change((i < clearedMissionCount) ? "Clear" : "NotClear");
		}

		StartCoroutine(StartCurrentDialog());
	}
	
	public void OpenGrowthReward(bool _isClear, string _message, int _rewardItemID, int _rewardItemCount)
	{
		currentDialog = dialogGrowthReward;
		
		callback_dialogYes = () =>
		{
			dialogGrowthReward.Close();
			
			GeneralRoot.foreground.blocksRaycastsSub = true;
		};

		dialogGrowthRewardWidgets.Find("Princess/Fukidashi/Message").GetComponent<UnityEngine.UI.Text>().text = _message;
		
		// The reward block is shown only on clear, and its thumbnail and count are filled only in
		// that case.
		dialogGrowthRewardWidgets.Find("Reward").gameObject.SetActive(_isClear);
		if(_isClear)
		{
			dialogGrowthRewardWidgets.Find("Reward/UIItemThumb").GetComponent<UIItemThumb>().SetById(_rewardItemID);
			dialogGrowthRewardWidgets.Find("Reward/ItemCount").GetComponent<UnityEngine.UI.Text>().text = string.Format("x{0}", _rewardItemCount);
		}

		StartCoroutine(StartCurrentDialog());
	}

	/// <summary>
	/// Opens the dialog, waits frame by frame for the window to finish opening, then runs the
	/// animation and waits for isFinished before unblocking.
	/// </summary>
	IEnumerator StartUserExpUp()
	{
		GeneralRoot.foreground.blocksRaycastsSub = true;
		
		dialogUserExpUp.Open();
		while(!dialogUserExpUp.window.isOpened)
		{
			yield return new WaitForEndOfFrame();
		}
		
		dialogUserExpUp.StartAnimation();
		while(!dialogUserExpUp.isFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		
		GeneralRoot.foreground.blocksRaycastsSub = false;
	}

	IEnumerator StartCharaExpUp()
	{
		GeneralRoot.foreground.blocksRaycastsSub = true;
		
		dialogCharaExpUp.Open();
		while(!dialogCharaExpUp.window.isOpened)
		{
			yield return new WaitForEndOfFrame();
		}
		
		dialogCharaExpUp.StartAnimation();
		while(!dialogCharaExpUp.isFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		
		GeneralRoot.foreground.blocksRaycastsSub = false;
	}
	
	/// <summary>
	/// The effect appears once the window is open. The stamp appears 0.6 seconds later, and only
	/// when an effect was also given.
	/// </summary>
	IEnumerator StartCurrentDialog(GameObject _effect = null, GameObject _stamp = null)
	{
		GeneralRoot.foreground.blocksRaycastsSub = true;
		
		currentDialog.Open();
		while(!currentDialog.window.isOpened)
		{
			yield return new WaitForEndOfFrame();
		}

		if(_effect != null)
		{
			_effect.SetActive(true);
			if(_stamp != null)
			{
				yield return new WaitForSeconds(0.6f);
				_stamp.SetActive(true);
			}
		}

		GeneralRoot.foreground.blocksRaycastsSub = false;
	}

	private void CreateMissionMessage(string _message)
	{
		Transform contentParent = dialogMissionClearWidgets.Find("Message/ScrollRect/Viewport/Content");
		
		GameObject objectMessageText = dialogMissionClearWidgets.Find("Message/ScrollRect/Viewport/Content/Container/MessageText").gameObject;
		GameObject messageText = (GameObject)Instantiate(objectMessageText);
		
		// SetParent keeps world position by default, so the local transform is reset to place the
		// clone inside the content.
		messageText.transform.SetParent(contentParent);
		messageText.transform.localPosition = Vector3.zero;
		messageText.transform.localRotation = Quaternion.identity;
		messageText.transform.localScale = Vector3.one;
		// Instantiate appends "(Clone)" to the name; removing it keeps the name equal to the
		// template's.
		messageText.name = messageText.name.Replace("(Clone)", string.Empty);
		
		messageText.GetComponent<UnityEngine.UI.Text>().text = _message;
	}
	
	private bool CreateMissionDrop(ShootingDB.Drop[] _beforeDropItems, ShootingDB.Drop[] _addDropItems)
	{
		// Returns false, and adds nothing, when this mission has no drops or every value it drops
		// was already dropped by an earlier mission.
		if(_addDropItems.Length < 1) return false;
		
		List<int> beforeDropItemIDs = GetGroupingItemID(_beforeDropItems);
		List<int> addDropItemIDs = GetGroupingItemID(_addDropItems);
		
		List<int> beforeDropThumbIDs = new List<int>();
		for(int i = 0; i < addDropItemIDs.Count; ++i)
		{
			// Keeps values that are not in the earlier list and not yet collected, so each new
			// value appears once.
			if(!beforeDropItemIDs.Contains(addDropItemIDs[i]) && !beforeDropThumbIDs.Contains(addDropItemIDs[i]))
			{
				beforeDropThumbIDs.Add(addDropItemIDs[i]);
			}
		}
		if(beforeDropThumbIDs.Count < 1) return false;
		
		CreateMissionMessage(LocalizeDB.f_GetLocalize("result", "ClearMissionAddOyatsu"));
		
		Transform contentParent = dialogMissionClearWidgets.Find("Message/ScrollRect/Viewport/Content");
		
		GameObject objectItemList = dialogMissionClearWidgets.Find("Message/ScrollRect/Viewport/Content/Container/ItemList").gameObject;
		
		// Ceiling division into rows of five: 7 IDs give (7+4)/5 = 2 rows, and the second row
		// shows 2 thumbs and 3 set to None.
		int listCount = (beforeDropThumbIDs.Count + 4) / 5;
		for(int j = 0; j < listCount; ++j)
		{
			GameObject itemList = (GameObject)Instantiate(objectItemList);
			itemList.transform.SetParent(contentParent);
			itemList.transform.localPosition = Vector3.zero;
			itemList.transform.localRotation = Quaternion.identity;
			itemList.transform.localScale = Vector3.one;
			itemList.name = itemList.name.Replace("(Clone)", string.Empty);
			
			for(int i = 0; i < 5; ++i)
			{
				Extra.UI.GameObjectList listItem = itemList.transform.Find("ThumbList" + i).GetComponent<Extra.UI.GameObjectList>();
				if(j * 5 + i < beforeDropThumbIDs.Count)
				{
					// Integer division by 10000000 compares the leading digits; for example,
					// 210000123 gives 21 and shows an item thumbnail, while any other result shows
					// a Maruneko thumbnail.
					if(beforeDropThumbIDs[j * 5 + i] / 10000000 == 21)
					{
						listItem.Change("Item");
						listItem.transform.Find("UIItemThumb").GetComponent<UIItemThumb>().SetById(beforeDropThumbIDs[j * 5 + i]);
					}
					else
					{
						listItem.Change("Maruneko");
						listItem.transform.Find("UIMaruNekoThumb").GetComponent<UIMaruNekoThumb>().SetById(beforeDropThumbIDs[j * 5 + i]);
					}
				}
				else
				{
					listItem.Change("None");
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Returns the distinct drop_value entries in first-seen order.
	/// </summary>
	private List<int> GetGroupingItemID(ShootingDB.Drop[] _dropItems)
	{
		List<int> beforeItemList = new List<int>();
		for(int i = 0; i < _dropItems.Length; ++i)
		{
			if(!beforeItemList.Contains(_dropItems[i].drop_value))
			{
				beforeItemList.Add(_dropItems[i].drop_value);
			}
		}
		return beforeItemList;
	}
	
	private bool IsEnableChallengeAreaBoss(int _areaID)
	{
		// 最初からクリア扱い
		int clearedMissionCount = 1;
		// Sums the clear counts of the stages returned for flag 0, skipping those with no player
		// stage info. For example, clears of 2 and 3 bring the starting 1 to 6.
		TourDB.Stage[] stages = TourDB.f_GetStageDataArrayByAreaID(_areaID, 0);
		for(int i = 0; i < stages.Length; ++i)
		{
			PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(stages[i].stage_id);
			if(stageInfo != null)
			{
				clearedMissionCount += stageInfo.mission_clear_count;
			}
		}

		TourDB.Stage[] stagesBoss = TourDB.f_GetStageDataArrayByAreaID(_areaID, 1);
		for(int i = 0; i < stagesBoss.Length; ++i)
		{
			PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(stagesBoss[i].stage_id);
			// Only bosses with no player stage info yet are tested. The method returns true on the
			// first one that meets both the mission-count and player-level requirements.
			if(stageInfo == null)
			{
				// アンロック判定
				if(clearedMissionCount >= stagesBoss[i].need_mission_clear_count)
				{
					if(PlayerData.player.level >= stagesBoss[i].need_user_level)
					{
						return true;
					}
				}
			}
		}

		return false;
	}
}
