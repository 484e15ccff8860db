using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Misc
{
	// The options (OptionPopupOption, OptionPopupTransfer, the news, help and inquiry pages).
	public class OptionTests
	{
		static int[] Reminders() { return jp.battleship.notifyplugin.NotifyRegister.f_GetInstance().scheduled.Select(_n => _n.requestCode).OrderBy(_c => _c).ToArray(); }

		[Fact]
		public void OptionsKeepVolumesOffsetAndPushSwitchesAndRebuildTheReminders()
		{
			MiscWorld.World();
			MiscWorld.Shown();
			var _hud = Object.FindObjectOfType<GeneralHudOption>();
			GameWorld.Tap(_hud.button);
			var _option = (OptionPopupOption)GeneralRoot.popup.currentPopup;
			// Opened with the values saved at boot, and the ad banner shown.
			Assert.Equal(new[] { 1f, 1f, ShootingCtx.fingerOffsetDefalut }, new[] { _option.soundBGM.value, _option.soundSE.value, _option.fingerOffset.value });
			Assert.True(_option.pushingEvent.isOn && _option.pushingGenerate.isOn && _option.pushingTimeSale.isOn);
			Assert.Single(Object.FindObjectsOfType<CytedorBannerViewObject>());

			// The player's changes, as the sliders and the toggle raise them: the volumes and the offset apply at once.
			_option.soundBGM.value = 0.3f;
			_option.OnValueChanged_SoundBGM(0.3f);
			_option.soundSE.value = 0.4f;
			_option.OnValueChanged_SoundSE(0.4f);
			_option.OnValueChanged_FingerOffset(0.2f);
			_option.pushingTimeSale.IsOn(false);
			_option.OnValueChanged_PusingTimeSale(false);
			Assert.Equal(new[] { 0.3f, 0.4f, 0.4f, 0.2f }, new[] { AudioManager.bgmVolume, AudioManager.seVolume, global::Extra.UI.UISystem.seVolume, ShootingCtx.fingerOffset });
			Assert.Contains(3007, Reminders());

			// Closing saves them, removes the banner and sets the reminders again, without the time-sale ones.
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.Equal(new[] { 0.3f, 0.4f, 0.2f }, new[] { SaveData.f_GetFloat("Option.BgmVolume"), SaveData.f_GetFloat("Option.SeVolume"), SaveData.f_GetFloat("Option.FingerOffset") });
			Assert.Equal(new[] { 1, 1, 0 }, new[] { "Event", "Generate", "TimeSale" }.Select(_k => SaveData.f_GetInt("Option.Pushing" + _k)));
			Assert.True(GameWorld.Run(() => Object.FindObjectsOfType<CytedorBannerViewObject>().Length == 0));
			Assert.Contains(3000, Reminders());
			Assert.DoesNotContain(Reminders(), _c => _c == 3002 || _c == 3003 || _c == 3007 || _c == 3008);

			// Opened again: the saved values.
			GameWorld.Tap(_hud.button);
			Assert.Equal(0.3f, _option.soundBGM.value);
			Assert.False(_option.pushingTimeSale.isOn);
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void TransferCodeIsIssuedThenReusedUntilItExpires()
		{
			MiscWorld.World();
			MiscWorld.Shown();
			int _issued = 0;
			NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_GetTransferCode, _r => _issued++);
			GameWorld.Tap(Object.FindObjectOfType<GeneralHudOption>().button);
			((OptionPopupOption)GeneralRoot.popup.currentPopup).OnClick_Transfer();
			var _transfer = (OptionPopupTransfer)GeneralRoot.popup.currentPopup;
			WidgetAccessor _widgets = _transfer.widgets;
			Assert.Equal("Transfer_Title1", _widgets.GetComponent<UnityEngine.UI.Text>("Title").text);

			// Issued: the code and its limit are kept and shown.
			_transfer.OnClick_IssueCode();
			Assert.True(GameWorld.Run(() => _issued == 1 && _transfer.interactable));
			Assert.Equal("ABCDEFGHIJKLMN", SaveData.f_GetString("Login.TransferCode"));
			Assert.Equal(new[] { "Transfer_Title2", "ABCDEFGHIJKLMN" }, new[] { "Title", "View/Code/Code" }.Select(_p => _widgets.GetComponent<UnityEngine.UI.Text>(_p).text));
			Assert.True(SaveData.f_GetInt("Login.TransferLimit") > PlayerData.f_ServerUnixTime());

			// Asked again before the limit: the kept code, no request; once it has passed: a new request.
			_transfer.OnClick_IssueCode();
			GameWorld.Run(() => false, 1f);
			Assert.Equal(1, _issued);
			SaveData.f_SetInt("Login.TransferLimit", (int)PlayerData.f_ServerUnixTime() - 1);
			_transfer.OnClick_IssueCode();
			Assert.True(GameWorld.Run(() => _issued == 2));
			Assert.Empty(GameWorld.Errors);
		}

		[Fact]
		public void NewsHelpAndInquiryShowTheirPagesAndTheHelpTutorialReturns()
		{
			MiscWorld.World();
			MiscWorld.Shown();
			var _menu = Object.FindObjectOfType<PopupMenu>();
			_menu.OnClick_News();
			Assert.Equal(NetworkManager.webConnectURL + "web/news.html", Object.FindObjectOfType<WebViewObject>().url);

			// Help: its how-to page, then the inquiry page with the player's and the device's details.
			_menu.OnClick_Help();
			var _help = (OptionPopupHelp)GeneralRoot.popup.currentPopup;
			_help.OnClick_HowTo();
			Assert.StartsWith(NetworkManager.webConnectURL + "web/howto.html?tamanekoTime=", MiscWorld.Page());
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			_help.OnClick_Inquiry();
			string _url = MiscWorld.Page();
			Assert.StartsWith(NetworkManager.webConnectURL + "web/inquiryoption.html?information_id=" + PlayerData.player.information_id + "&device=", _url);
			Assert.Contains("&app_version=" + UserData.localAppVersion + "&tamanekoTime=", _url);
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);

			// Help's tutorial: the tutorial scene's menu, whose end returns to the scene it came from.
			_help.OnClick_Tutorial();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("Tutorial")));
			Assert.Equal("TutorialMenu", GeneralRoot.popup.currentPopup.popupName);
			var _scene = Object.FindObjectOfType<SceneTutorial>();
			_scene.popupMenu.OnClick_TutorialEnd();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World")));
			Assert.Empty(GameWorld.Errors);
		}
	}
}
