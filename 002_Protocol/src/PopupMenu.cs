/*
 * Main menu popup. Opening it shows the HUD's upper buttons, opens its window and recomputes the
 * badges from current player and game data. Click handlers either change scene by name or push a
 * popup by name onto the shared popup manager. Profile and character list use their own static
 * openers, and the left button pops the top popup.
 */
using UnityEngine;
using System.Linq;
using Extra.UI;

public class PopupMenu : PopupBase
{
	[Header("Widgets")]
	public PopupWindow window;
	[Header("MenuButtons")]
	public UIMenuButton charListButton;
	public UIMenuButton itemListButton;
	public UIMenuButton shopButton;
	public UIMenuButton achieveButton;
	public UIMenuButton rankingButton;
	public UIMenuButton friendButton;
	[Header("SubMenuButtons")]
	public UIMenuButton libraryButton;
	public UIMenuButton eventButton;
	public UIMenuButton presentButton;
	public UIMenuButton gachaButton;
	[Header("SubButtons")]
	public ButtonEx newsButton;
	public ButtonEx profileButton;
	public ButtonEx helpButton;
	public ButtonEx optionButton;
	public ButtonEx agreementButton;
	public ButtonEx policyButton;
	public ButtonEx tradingRawButton;
	public ButtonEx paymentRawButton;

	public override void Open()
	{
		base.Open();
		GeneralRoot.hud.UpsideButtons(true);
		window.Open();
		// Badges are recomputed on every Open, not cached from an earlier one.
		this.UpdateButtonBadges ();
	}

	public override void Close(bool _quick=false)
	{
		base.Close(_quick);
		window.Close(_quick);
	}

	void UpdateButtonBadges()
	{
		achieveButton.badgeBan.SetActive (PlayerData.achievementBadgeIsEnable);
		charListButton.badgeBan.SetActive (PlayerData.IsEnableEquipCharacter);
		// The sale badge shows if either the time-sale flag or the limited-item flag is nonzero.
		shopButton.badgeSale.SetActive (GameData.GetShopBoostFlg.time_sale_flg != 0 || GameData.GetShopBoostFlg.limited_item_flg != 0);
		presentButton.badgeBan.SetActive (PlayerData.dicPresent.Count > 0);
		// Lit when any friend has unread messages or any friend request has isSend false. With
		// both collections empty it stays off.
		friendButton.badgeBan.SetActive(
			PlayerData.dicFriend.Values.Where (_f => _f.unread_message_count > 0).Any () ||
			PlayerData.dicFriendRequest.Values.Where (_r => !_r.isSend).Any ()
		);
		// Only interactability changes; the button stays visible when no event is open.
		eventButton.GetComponent<ButtonEx>().interactable = GameData.IsOpenEvent ();
	}

	#region OnClick to World

	public void OnClick_World()
	{
		SceneSequence.f_ChangeScene("World");
	}

	public void OnClick_Present()
	{
		SceneSequence.f_ChangeScene("Present");
	}

	public void OnClick_Achieve()
	{
		SceneSequence.f_ChangeScene("Achieve");
	}

	public void OnClick_Ranking()
	{
		SceneSequence.f_ChangeScene("Ranking");
	}

	public void OnClick_CharaList()
	{
		PopupCharaList.OpenCharaList (true);
	}

	public void OnClick_Gacha()
	{
		// Unlike the other destinations, this uses the forced scene change.
		SceneSequence.f_ChangeSceneForce("Gacha");
	}
	#endregion

	#region OnClick to Shop

	public void OnClick_Shop()
	{
		// Shop and item list open as popups over the menu instead of replacing the scene.
		GeneralRoot.popup.PushOpenDispose ("Shop");
	}

	public void OnClick_ItemList()
	{
		GeneralRoot.popup.PushOpenDispose ("Item");
	}		

	#endregion

	#region OnClick SubMenu

	public void OnClick_Library()
	{
		SceneSequence.f_ChangeScene("Library");
	}

	public void OnClick_Event()
	{
		GeneralRoot.popup.PushOpenDispose ("Event");
	}

	public void OnClick_Friend()
	{
		SceneSequence.f_ChangeScene("Friend");
	}

	#endregion

	#region OnClick Sub

	public void OnClick_News()
	{
		GeneralRoot.popup.PushOpenDispose ("OptionNews");
	}

	public void OnClick_Profile()
	{
		PopupProfile.OpenMyProfile (true);
	}

	public void OnClick_Help()
	{
		GeneralRoot.popup.PushOpenDispose ("OptionHelp");
	}

	public void OnClick_Option(){
		GeneralRoot.popup.PushOpenDispose ("Option");
	}

	#endregion

	public override void LeftButtonListener ()
	{
		// Pops whichever popup is on top of the shared manager.
		GeneralRoot.popup.ClosePop ();
	}

	/// <summary>
	/// Center and right buttons do nothing in this popup.
	/// </summary>
	public override void CenterButtonListener ()
	{
	}

	public override void RightButtonListener ()
	{
	}
}
