using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Misc
{
	// The content these tests supply: the popups' inspector names (as the code opens them) and the scene data components.
	static class MiscWorld
	{
		static readonly string[] Names = {
			"SceneTutorial.popupRoot=TutorialRoot", "SceneTutorial.popupMenu=TutorialMenu", "GeneralProfile.popupInputName=InputName",
			"GeneralOption.popupOption=Option", "GeneralOption.popupTransfer=OptionTransfer", "GeneralOption.popupNews=OptionNews",
			"GeneralOption.popupHelp=OptionHelp", "GeneralOption.popupInquiry=OptionInquiry", "GeneralWeb.popupWeb=WebView",
			"GeneralLogin.popupEmpty=LoginEmpty", "GeneralLogin.popupLoginBonus=LoginBonus", "GeneralLogin.popupMonthly=MonthlyJewel",
			"GeneralLogin.popupWeeklyRanking=WeeklyRanking", "GeneralLogin.popupRankingReward=RankingReward",
			"SceneBattleRoom.popupRoot=BattleRoomRoot", "SceneBattleRoom.popupResultRoot=BattleRoomResultRoot",
			"SceneBattleRoom.popupRoom=BattleRoomRoom", "SceneBattleRoom.popupSearch=BattleRoomSearch", "SceneBattleMap.popupRoot=BattleMapRoot",
			"SceneWorld.popupRoot=WorldRoot" };

		static void NamePopups(MonoBehaviour _owner)
		{
			foreach (string _entry in Names.Where(_n => _n.StartsWith(_owner.GetType().Name + ".")))
			{
				string[] _parts = _entry.Substring(_owner.GetType().Name.Length + 1).Split('=');
				var _popup = (PopupBase)_owner.GetType().GetField(_parts[0]).GetValue(_owner);
				_popup.popupName = _parts[1];
				// A general scene registered its popups in Awake, before they had names.
				if (!GeneralRoot.popup.IsResister(_popup.popupName))
					GeneralRoot.popup.Register(_popup);
			}
		}

		// A loaded scene's root: its popups named and joined, and the data component the scene holds beside it.
		static void OnLoaded(Scene _scene, LoadSceneMode _mode)
		{
			GameObject _root = GameObject.Find("/Scene" + _scene.name);
			if (_root == null)
				return;
			// (Asked by type, a component the root lacks would be made blank: the root's own SceneMain is asked.)
			SceneMain _main = _root.GetComponent<SceneMain>();
			if (_main is SceneBattleRoom _lobby)
			{
				_root.AddComponent<BattleRoomData>();
				// The popups the room view opens are the ones the scene registers.
				_lobby.popupRoom = _lobby.room.popupBattleRoom;
				_lobby.popupSearch = _lobby.room.popupBattleSearch;
			}
			if (_main is SceneBattleMap)
				_root.AddComponent<BattleMapData>();
			NamePopups(_main);
		}

		// The server clock the game reads (PlayerData.f_ServerUnixTime) moved on, as if the seconds had passed.
		public static void Later(long _seconds)
		{
			FieldInfo _diff = typeof(PlayerData).GetField("serverTimeDiff", BindingFlags.NonPublic | BindingFlags.Instance);
			_diff.SetValue(Singleton<PlayerData>.Instance, (long)_diff.GetValue(Singleton<PlayerData>.Instance) + _seconds);
		}

		// Boot with the content above, the title shown (the start button not yet tapped).
		public static void Title(string _runFolder = null)
		{
			SceneManager.sceneLoaded -= OnLoaded;
			SceneManager.sceneLoaded += OnLoaded;
			Assert.True(GameWorld.Boot(_runFolder));
			foreach (GeneralScene _general in GeneralRoot.scenes.Values)
				NamePopups(_general);
			// The login carrier's opened event hands on to the login chain; the bonus list's rows are its elements.
			GeneralRoot.login.popupEmpty.onOpend.AddListener(GeneralRoot.login.OnOpenPopupEmpty);
			GeneralRoot.login.popupLoginBonus.scrollView.layoutGroupItem.elementContainer.gameObject.AddComponent<RefreshElementLoginBonus>();
			Assert.True(GameWorld.ShowTitle());
		}

		// The popups the login chain shows, one after another over its carrier as the World's start opened it, each closed by the
		// player (a bonus by its title, the web view by its page once its window has opened); until the carrier closes.
		public static List<string> Shown()
		{
			var _shown = new List<string>();
			while (GameWorld.Run(() => GeneralRoot.popup.popupCount == 1 || GeneralRoot.popup.currentPopup.popupName != "LoginEmpty"))
			{
				if (GeneralRoot.popup.popupCount == 1)
					return _shown;
				PopupBase _popup = GeneralRoot.popup.currentPopup;
				_shown.Add(_popup is PopupLoginBonus _bonus ? _bonus.widgets.GetComponent<UnityEngine.UI.Text>("Header/Title").text
					: _popup is PopupWebView ? Page(_popup).Split('?')[0] : _popup.popupName);
				GeneralRoot.popup.ClosePop();
			}
			return null;
		}

		// The page a web popup shows once its window has opened (its opened event).
		public static string Page(PopupBase _popup)
		{
			_popup.Opened();
			EngineHost.RunFrames(1);
			return Object.FindObjectOfType<WebViewObject>().url;
		}

		// Title, then the start button until the World scene has started (its start opens the login chain's carrier).
		public static void World(string _runFolder = null)
		{
			Title(_runFolder);
			GameWorld.Title.f_OnClick_StartButton();
			Assert.True(GameWorld.Run(() => global::Boot.SceneStarted("World"), 120f));
			GameWorld.Errors.Clear();
		}
	}
}
