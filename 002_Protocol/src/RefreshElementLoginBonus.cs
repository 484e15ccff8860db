/*
 * Fills one login bonus row from the popup's reward list by element index: day label, reward icon
 * and count, VIP extra, and past or today state markers. It records the day for OnClick and
 * whether the row is today and earns the VIP extra. The today and VIP animations are hidden on
 * each refresh and played in order by TodayPerform.
 */
using UnityEngine;
using System.Collections;
using Extra.UI;

public class RefreshElementLoginBonus : MonoBehaviour
{
	private string TextDateFormat{ get{ return LocalizeDB.f_GetLocalize ("login", "Bonus_ElementDateFormat"); } }
	private string TextVipFormat{ get{ return LocalizeDB.f_GetLocalize ("login", "Bonus_ElementVipFormat"); } }
	public PopupLoginBonus popupLoginBonus;
	public WidgetAccessor widgets;
	public AnimatorPlayer todayAnimator;
	public AnimatorPlayer vipAnimator;

	private int rewardDays;
	private bool startTodayPerform;
	private bool todayVIP;

	void Awake()
	{
		if (widgets == null)
			widgets = transform.GetComponent<WidgetAccessor> ();
	}

	public void OnRefreshItem(LayoutElementEco _element)
	{
		PlayerData.LoginBonusReward data = popupLoginBonus.GetLoginBonusReward (_element.index);
		rewardDays = data.reward_days;

		widgets.SetText ("Date/Text", string.Format (TextDateFormat, data.reward_days));

		// Reward type 6 uses the character thumbnail and hides the count; every other type uses
		// the item thumbnail.
		widgets.ChangeObjectList ("Icons", data.reward_type == 6 ? "Tamaneko" : "Item");

		// Types 1 to 3 show fixed item ids and types 4 and 5 show reward_id. Any other type leaves
		// the thumbnail as it was.
		switch (data.reward_type) {
		case 1:
			widgets.SetItemThumb ("Icons/UIItemThumb", 291000001);
			break;
		case 2:
			widgets.SetItemThumb ("Icons/UIItemThumb", 292000001);
			break;
		case 3:
			widgets.SetItemThumb ("Icons/UIItemThumb", 294000001);
			break;
		case 4:
			widgets.SetItemThumb ("Icons/UIItemThumb", data.reward_id);
			break;
		case 5:
			widgets.SetItemThumb ("Icons/UIItemThumb", data.reward_id);
			break;
		case 6:
			widgets.SetTamanekoThumb ("Icons/UITamaNekoThumb", data.reward_id);
			break;
		}

		widgets.SetActive ("Icons/Count", data.reward_type != 6);

		widgets.SetImageValue ("Icons/Count", data.reward_count);

		widgets.SetActive ("VIP", data.vip_reward_level > 0 && data.vip_reward_amount > 0);
		widgets.SetText ("VIP/Level", string.Format (TextVipFormat, data.vip_reward_level));
		widgets.SetText ("VIP/Plus", string.Format ("+{0}", data.vip_reward_amount));
		startTodayPerform = data.status == 3;
		// The VIP extra applies today only if the row has a positive level and amount and the
		// player's vip is at least that level.
		todayVIP = data.status == 3 && data.vip_reward_level > 0 && data.vip_reward_amount > 0 && data.vip_reward_level <= PlayerData.player.vip;
		widgets.SetActive ("State/Past", data.status == 2);
		// Today markers appear only while the popup's blocksRaycasts is true.
		widgets.SetActive ("State/Today", data.status == 3 && popupLoginBonus.blocksRaycasts);
		widgets.SetActive ("State/TodayEffectLine", data.status == 3 && popupLoginBonus.blocksRaycasts);
		widgets.SetActive ("State/VIP", todayVIP && popupLoginBonus.blocksRaycasts);
		todayAnimator.gameObject.SetActive (false);
		vipAnimator.gameObject.SetActive (false);
	}

	public void OnClick()
	{
		popupLoginBonus.SetClickRewardComment (rewardDays);
	}

	public void OnFinished_TodayTween()
	{
		if (todayVIP) {
			widgets.SetActive ("State/VIP", true);
			var tween = widgets.GetComponent<ScaleTween> ("State/VIP");
			tween.Play ();
		}
	}

	#region プライベート関数

	void StartTodayPerform()
	{
		if (startTodayPerform)
			StartCoroutine (TodayPerform ());
	}

	IEnumerator TodayPerform()
	{
		// Cleared first, so one refresh starts the performance at most once.
		startTodayPerform = false;
		yield return new WaitForSeconds(0.1f);
		todayAnimator.gameObject.SetActive (true);

		yield return new WaitForSeconds(0.1f);
		// Waits until the today animation stops before the VIP animation starts.
		while (todayAnimator.isPlaying)
			yield return new WaitForEndOfFrame ();

		if (todayVIP) {
			vipAnimator.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
			while (vipAnimator.isPlaying)
				yield return new WaitForEndOfFrame ();
		}
	}

	#endregion プライベート関数
}
