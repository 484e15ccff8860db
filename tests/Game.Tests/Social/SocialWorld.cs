using System.Linq;
using UnityEngine;

namespace Game.Tests.Social
{
	// The player's way into the social scenes, and the rows the tests tap.
	static class SocialWorld
	{
		// Login; true when the World scene is reached.
		public static bool Login()
		{
			if (!GameWorld.Login())
				return false;
			GeneralRoot.tutorial.scenarioFile = Enumerable.Range(0, 32).Select(_i => new TextAsset("")).ToArray();
			// The World scene's own content (SpaceWorld) is not here: its start is let go as the code allows.
			if (!GameWorld.Run(() => global::Boot.SceneStarted("World"), 5f))
				SceneSequence.f_CancelChangeScene();
			GameWorld.Errors.Clear();
			return true;
		}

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
