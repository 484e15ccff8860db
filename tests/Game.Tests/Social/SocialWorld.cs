using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Game.Tests.Social
{
	// The player's way into the social scenes, and the rows the tests tap.
	static class SocialWorld
	{
		// Login, then the map's start (the player closes each popup the login chain shows); true when the map waits for a tap.
		public static bool Login()
		{
			if (!GameWorld.Login())
				return false;
			if (!GameWorld.Run(() => global::Boot.SceneStarted("World")))
				return false;
			for (int i = 0; i < 20 && State() == "LoginBonus"; i++)
			{
				if (GeneralRoot.popup.currentPopup != GeneralRoot.login.popupEmpty)
					GeneralRoot.popup.currentPopup.LeftButtonListener();
				GameWorld.Run(() => false, 0.5f);
			}
			return GameWorld.Run(() => State() == "Play", 60f);
		}

		static string State() { return (string)typeof(SceneWorld).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<SceneWorld>()); }

		// Login, then the menu's button for the scene; the scene once started (null if it is not reached).
		public static T Enter<T>(string _scene, System.Action<PopupMenu> _tap) where T : SceneMain
		{
			if (!Login())
				return null;
			_tap(Object.FindObjectOfType<PopupMenu>());
			return GameWorld.Run(() => global::Boot.SceneStarted(_scene)) ? Object.FindObjectOfType<T>() : null;
		}

		// A list row's layout element (list content) at the index.
		public static global::Extra.UI.LayoutElementEco Item(int _index = 0)
		{
			var _item = EngineHost.CreateObject("Item", typeof(global::Extra.UI.LayoutElementEco)).GetComponent<global::Extra.UI.LayoutElementEco>();
			_item.index = _index;
			return _item;
		}

		public static string Text(WidgetAccessor _widgets, string _path) { return _widgets.GetComponent<UnityEngine.UI.Text>(_path).text; }
	}
}
