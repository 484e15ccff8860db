/*
 * Secondary menu popup whose buttons change scene by name. Opening it opens its window and shows
 * the achievement badge from the player's flag. The left button pops the top popup; center and
 * right do nothing.
 */
using UnityEngine;
using Extra.UI;

public class PopupSubMenu : PopupBase
{
	[Header("Widgets")]
	public PopupWindow window;
	[Header("MenuButtons")]
	public ButtonEx friendButton;
	public ButtonEx rankingButton;
	public ButtonEx achieveButton;
	public ButtonEx battleButton;
	public ButtonEx guildButton;
	public GameObject achieveButtonBadgeBan;

	public override void Open()
	{
		base.Open();
		window.Open();
		this.UpdateButtonBadges ();
	}

	public override void Close(bool _quick=false)
	{
		base.Close(_quick);
		window.Close(_quick);
	}

	void UpdateButtonBadges()
	{
		achieveButtonBadgeBan.SetActive (PlayerData.achievementBadgeIsEnable);
	}

	#region OnClick SubMenu

	public void OnClick_Friend()
	{
		SceneSequence.f_ChangeScene("Friend");
	}

	public void OnClick_Ranking()
	{
		SceneSequence.f_ChangeScene("Ranking");
	}

	public void OnClick_Achieve()
	{
		SceneSequence.f_ChangeScene("Achieve");
	}

	public void OnClick_Battle()
	{
		// Battle room is the only destination here that passes extra arguments to the scene
		// change.
		SceneSequence.f_ChangeScene("BattleRoom", 0, null, false);
	}

	public void OnClick_Guild()
	{
		// Only logs a warning; no action is taken.
		Debug.LogWarning ("GuildButton is clicked, but no work.");
	}

	#endregion

	public override void LeftButtonListener ()
	{
		GeneralRoot.popup.ClosePop ();
	}

	public override void CenterButtonListener ()
	{
	}

	public override void RightButtonListener ()
	{
	}
}
