using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests.Social
{
	// Scene content these tests supply: the popups' inspector names (popupRoot is "Root", popupX is <scene>X, as the code opens
	// them), blank tutorial scenario files and the per-event DBs' sheet names (the tables of their event folders).
	static class SocialWorld
	{
		public static void NamePopups(MonoBehaviour _owner, string _prefix)
		{
			foreach (FieldInfo _field in _owner.GetType().GetFields().Where(_f => typeof(PopupBase).IsAssignableFrom(_f.FieldType)))
			{
				var _popup = (PopupBase)_field.GetValue(_owner);
				string _rest = _field.Name.Substring("popup".Length);
				_popup.popupName = _rest == "Root" ? "Root" : _rest == "EventList" ? "Event" : _prefix + _rest;
				// A general scene registered its popups in Awake, before they had names.
				if (!GeneralRoot.popup.IsResister(_popup.popupName))
					GeneralRoot.popup.Register(_popup);
			}
		}

		static void OnLoaded(Scene _scene, LoadSceneMode _mode)
		{
			var _root = GameObject.Find("/Scene" + _scene.name);
			if (_root != null)
				NamePopups(_root.GetComponent<SceneMain>(), _scene.name);
		}

		public static void Leave() { SceneManager.sceneLoaded -= OnLoaded; }

		// Login with the general scenes' content; true when the World scene is reached.
		public static bool Login()
		{
			SceneManager.sceneLoaded -= OnLoaded;
			SceneManager.sceneLoaded += OnLoaded;
			if (!GameWorld.Login())
				return false;
			NamePopups(GeneralRoot.events, "");
			NamePopups(GeneralRoot.chara, "");
			foreach (MasterDB _db in new MasterDB[] { Object.FindObjectOfType<BingoDB>(), Object.FindObjectOfType<GrowthDB>() })
				_db.sheetNames = Directory.GetFiles(Path.Combine(global::Boot.AssetsFolder, "AssetBundles/_Meta/CSV/EventDB", _db.GetType().Name), "*.csv", SearchOption.AllDirectories)
					.Select(_f => _db.GetType().Name + "-" + Path.GetFileNameWithoutExtension(_f).Split('-')[1]).Distinct().ToList();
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

	// Each test takes its scene-load hook off again, for the tests of other folders.
	public abstract class SocialTest : System.IDisposable
	{
		public void Dispose() { SocialWorld.Leave(); }
	}
}
