using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Misc
{
	// The player's way to the title and the world, and the login chain's popups.
	static class MiscWorld
	{
		// Boot, the title shown (the start button not yet tapped).
		public static void Title(string _runFolder = null)
		{
			Assert.True(GameWorld.Boot(_runFolder));
			Assert.True(GameWorld.ShowTitle());
		}

		// The popups the login chain shows, one after another over its carrier as the World's start opened it, each closed by the
		// player's back button (a bonus by its title, the web view by its page once its window has opened); until the carrier closes.
		public static List<string> Shown()
		{
			var _shown = new List<string>();
			while (GameWorld.Run(() => GeneralRoot.popup.popupCount == 1 || GeneralRoot.popup.currentPopup.popupName != "LoginEmpty"))
			{
				if (GeneralRoot.popup.popupCount == 1)
					return _shown;
				PopupBase _popup = GeneralRoot.popup.currentPopup;
				_shown.Add(_popup is PopupLoginBonus _bonus ? _bonus.widgets.GetComponent<UnityEngine.UI.Text>("Header/Title").text
					: _popup is PopupWebView ? Page().Split('?')[0] : _popup.popupName);
				GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			}
			return null;
		}

		// The page a web popup shows once its window has opened.
		public static string Page()
		{
			Assert.True(GameWorld.Run(() => WebBrowser.f_IsExist()));
			return Object.FindObjectOfType<WebViewObject>().url;
		}

		// Title, then the start button until the World scene has started (its start opens the login chain's carrier).
		public static void World(string _runFolder = null)
		{
			Title(_runFolder);
			GameWorld.Title.f_OnClick_StartButton();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World"), 120f));
		}
	}
}
