/*
 * Popup that shows one login bonus as a grid of daily rewards, four per row, with a comment
 * bubble. OpenLoginBonus finds the registered popup, stores the bonus ID and pushes it open. Open
 * then turns off input and the HUD buttons, and InitUI loads the bonus, builds one element per
 * reward and picks a scroll target near today's row. The GetLoginTween coroutine scrolls there,
 * tells the elements to play today's effect, writes the comment and turns input back on. Reward
 * names and descriptions are built per reward type from localized formats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Extra.UI;

public class PopupLoginBonus : PopupBase
{
	// === vars === 

	[Header("Widgets")]
	public PopupWindow window;
	public WidgetAccessor widgets;

	[Header("ListView")]
	public ItemScrollView scrollView;

	private int loginBonusID;
	private PlayerData.LoginBonusInfo loginBonusInfo;
	private PlayerData.LoginBonusReward todayReward;
	private float verticalNormalizedPosition;

	[Header("Callback")]
	public UnityEvent onClosed = new UnityEvent();

	private string TextSelectRewardFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_PrincessMessageFormat"); }
	}

	private string TextLimitTimeFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_LimitTimeFormat"); }
	}

	private string TextRewardCoinFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_RewardCoinFormat"); }
	}

	private string TextRewardNekocanFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_RewardNekocanFormat"); }
	}

	private string TextRewardJewelFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_RewardJewelFormat"); }
	}

	private string TextRewardItemFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_RewardItemFormat"); }
	}

	private string TextRewardOyatsuFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_RewardOyatsuFormat"); }
	}

	private string TextRewardTamanekoFormat
	{
		get { return LocalizeDB.f_GetLocalize("login", "Bonus_RewardTamanekoFormat"); }
	}

	public static void OpenLoginBonus(int _loginBonusID)
	{
		PopupLoginBonus popup = (PopupLoginBonus)GeneralRoot.popup.Find("LoginBonus");
		// If no LoginBonus popup is registered, nothing happens.
		if (popup != null)
		{
			popup.loginBonusID = _loginBonusID;
			GeneralRoot.popup.PushOpen("LoginBonus");
		}
	}

	public PlayerData.LoginBonusReward GetLoginBonusReward(int _index)
	{
		// Indexes reward_data directly, so the index must be from 0 to Length - 1.
		return loginBonusInfo.reward_data[_index];
	}

	/// <summary>
	/// Writes the message for the reward whose reward_days equals the argument.
	/// </summary>
	public void SetClickRewardComment(int _rewardDays)
	{
		SetRewardMessage(_rewardDays);
	}

	// === methods === 
	
	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints(false, false, false, false);
		GeneralRoot.hud.UpsideButtons(false);

		// Input stays off until GetLoginTween finishes.
		blocksRaycasts = false;

		InitUI();

		window.Open();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		window.Close(_quick);
	}

	public override void Closed()
	{
		onClosed.Invoke();
	}

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	private void InitUI()
	{
		loginBonusInfo = PlayerData.f_GetLoginBonusInfo(loginBonusID);
		todayReward = loginBonusInfo.todayReward;

		scrollView.CreateElements(loginBonusInfo.reward_data.Length);

		// Rounds up when dividing by four: 14 rewards give 4 rows, and reward_days 6 falls in row
		// 2.
		int totalRow = (loginBonusInfo.reward_data.Length / 4) + ((loginBonusInfo.reward_data.Length % 4) > 0 ? 1 : 0);
		int todayRow = (todayReward.reward_days / 4) + ((todayReward.reward_days % 4) > 0 ? 1 : 0);

		// Starting at the top means the tween always scrolls down from the same place.
		scrollView.layoutGroupItem.scrollRect.verticalNormalizedPosition = 1.0f;
		// A normalized position of 1 is the top and 0 is the bottom. The first row, or a grid of
		// two rows or fewer, stays at the top, and the last two rows go to the bottom.
		if (todayRow == 1 || totalRow <= 2)
		{
			verticalNormalizedPosition = 1.0f;
		}
		else if (todayRow == totalRow || todayRow == totalRow - 1)
		{
			verticalNormalizedPosition = 0.0f;
		}
		else
		{
			// With 4 rows and today in row 2, each step is 1 / (4 - 2) = 0.5, so the target is 1 -
			// 0.5 × 1 = 0.5.
			float height = 1.0f / (totalRow - 2);
			verticalNormalizedPosition = 1.0f - (height * (todayRow - 1));
		}

		widgets.SetText("Header/Title", loginBonusInfo.title);
		// One second is taken off the expiry time before it is formatted with the localized limit
		// format.
		widgets.SetText("Header/Time", PlayerData.f_ConvertDateTime(loginBonusInfo.expire_time - 1).ToString(TextLimitTimeFormat));

		TextTypeWriter writer = widgets.GetComponent<TextTypeWriter>("Fukidashi/Comment");
		writer.Initialize();

		StartCoroutine(GetLoginTween());
	}

	private IEnumerator GetLoginTween()
	{
		yield return new WaitForSeconds(0.1f);

		float current = scrollView.layoutGroupItem.scrollRect.verticalNormalizedPosition;
		float velocity = 0.0f;
		// SmoothDamp, with 0.5 seconds of smoothing, eases the scroll until it is within 0.01 of
		// the target. The exact target is then set after the loop.
		while (Mathf.Abs(verticalNormalizedPosition - current) > 0.01f)
		{
			current = Mathf.SmoothDamp(current, verticalNormalizedPosition, ref velocity, 0.5f);
			scrollView.layoutGroupItem.scrollRect.verticalNormalizedPosition = current;
			yield return new WaitForEndOfFrame();
		}
		scrollView.layoutGroupItem.scrollRect.verticalNormalizedPosition = verticalNormalizedPosition;

		yield return new WaitForSeconds(0.1f);

		// Calls StartTodayPerform on every component under the scroll view that defines it.
		scrollView.gameObject.BroadcastMessage("StartTodayPerform");

		// The longer wait applies only when today's reward has a VIP bonus level and amount above
		// zero, and the player's VIP level reaches that level.
		if (todayReward.vip_reward_level > 0 &&
			todayReward.vip_reward_amount > 0 &&
			todayReward.vip_reward_level <= PlayerData.player.vip)
		{
			yield return new WaitForSeconds(1.2f);		// 追加報酬のポップまで待つのでちょっと長め
		}
		else
		{
			yield return new WaitForSeconds(0.8f);
		}

		string comment = GetPrincessComment(loginBonusInfo);
		TextTypeWriter writer = widgets.GetComponent<TextTypeWriter>("Fukidashi/Comment");
		writer.Write(comment);
		blocksRaycasts = true;
		GeneralRoot.hud.UpsideButtons(true);
	}

	private string GetPrincessComment(PlayerData.LoginBonusInfo _info)
	{
		string value = _info.comment;
		// Each placeholder is replaced by the reward's name, wrapped in red rich-text color tags.
		if (value.Contains("<TodayReward>"))
		{
			value = value.Replace("<TodayReward>", string.Format("<Color=Red>{0}</Color>", GetRewardName(_info.todayReward)));
		}
		if (value.Contains("<NextReward>"))
		{
			PlayerData.LoginBonusReward reward = _info.GetReward(_info.login_days + 1);		// 今日の報酬を受け取った後での計算
			value = value.Replace("<NextReward>", string.Format("<Color=Red>{0}</Color>", GetRewardName(reward)));
		}
		return value;
	}

	private void SetRewardMessage(int _days = -1)
	{
		PlayerData.LoginBonusReward reward = null;

		// A negative day, which is the default, selects today's reward. Otherwise the first entry
		// with a matching reward_days is used, and nothing is written if none matches.
		if (_days < 0)
		{
			reward = todayReward;
		}
		else
		{
			for (int i = 0; i < loginBonusInfo.reward_data.Length; i++)
			{
				if (loginBonusInfo.reward_data[i].reward_days == _days)
				{
					reward = loginBonusInfo.reward_data[i];
					break;
				}
			}
		}

		if (reward != null)
		{
			string name = GetRewardName(reward);
			string description = GetRewardDescription(reward);

			TextTypeWriter writer = widgets.GetComponent<TextTypeWriter>("Fukidashi/Comment");
			// The format receives the day number, name and description as arguments 0, 1 and 2.
			writer.Write(string.Format(TextSelectRewardFormat, reward.reward_days, name, description));
		}
	}

	private string GetRewardName(PlayerData.LoginBonusReward _reward)
	{
		// The VIP amount is added when the player's VIP level is at least vip_reward_level. For
		// example, count 100, amount 50 and level 3 give 150 at player VIP 3 but 100 at VIP 2.
		int count = _reward.vip_reward_level <= PlayerData.player.vip ? _reward.reward_count + _reward.vip_reward_amount : _reward.reward_count;

		// Types 4 and 5 add the item name, type 6 shows only the character name with no count, and
		// unknown types give an empty string.
		switch (_reward.reward_type)
		{
			case 1:	// money
				return string.Format(TextRewardCoinFormat, count);

			case 2:	// tickets
				return string.Format(TextRewardNekocanFormat, count);

			case 3:	// jewels
				return string.Format(TextRewardJewelFormat, count);

			case 4:	// items
				return string.Format(TextRewardItemFormat, ItemDB.f_GetLocalizeById(_reward.reward_id).name, count);

			case 5:	// oyatsu
				return string.Format(TextRewardOyatsuFormat, ItemDB.f_GetLocalizeById(_reward.reward_id).name, count);

			case 6:	// tamaneko
				return string.Format(TextRewardTamanekoFormat, CharacterDB.f_GetLocalizeById(_reward.reward_id).name);

			default:
				return string.Empty;
		}
	}

	private string GetRewardDescription(PlayerData.LoginBonusReward _reward)
	{
		// A description set on the reward takes precedence. Otherwise it comes from the item or
		// character data, with fixed ItemDB entries for types 1 to 3.
		if (!string.IsNullOrEmpty(_reward.description))
		{
			return _reward.description;
		}

		switch (_reward.reward_type)
		{
			case 1:	// money
				return ItemDB.f_GetLocalizeById(291000001).text;

			case 2:	// tickets
				return ItemDB.f_GetLocalizeById(292000001).text;

			case 3:	// jewels
				return ItemDB.f_GetLocalizeById(294000001).text;

			case 4:	// items
				return ItemDB.f_GetLocalizeById(_reward.reward_id).text;

			case 5:	// oyatsu
				return ItemDB.f_GetLocalizeById(_reward.reward_id).text;

			case 6:	// tamaneko
				return CharacterDB.f_GetLocalizeById(_reward.reward_id).text;

			default:
				return string.Empty;
		}
	}
}
