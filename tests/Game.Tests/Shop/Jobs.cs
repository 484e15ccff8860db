using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Shop
{
	// What these tests share: the login, taps, replies.
	static class Jobs
	{
		// Logs in, hands the login popups on as the player would, and runs until the map waits for a tap.
		public static void Login()
		{
			Assert.True(GameWorld.Login());
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("World")));
			var _state = typeof(SceneWorld).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			Func<string> _now = () => (string)_state.GetValue(UnityEngine.Object.FindObjectOfType<SceneWorld>());
			// The player closes what is shown; the carrier, open again, hands on to the next.
			for (int i = 0; i < 20 && _now() == "LoginBonus"; i++)
				if (GameWorld.Run(() => _now() != "LoginBonus" || GeneralRoot.popup.currentPopup != GeneralRoot.login.popupEmpty, 5f) && _now() == "LoginBonus")
					GeneralRoot.popup.currentPopup.LeftButtonListener();
			Assert.True(GameWorld.Run(() => _now() == "Play", 60f));
			Assert.Equal(1, GeneralRoot.popup.popupCount);
		}

		// Changes to the scene and runs until it has started.
		public static T Scene<T>(string _name) where T : SceneMain
		{
			Assert.True(SceneSequence.f_ChangeScene(_name, 0));
			Assert.True(GameWorld.Run(() => Boot.SceneStarted(_name)), _name + " not started");
			return (T)GameWorld.Sequence.sceneMain;
		}

		// Runs the action, then frames until the reply of that message type has gone to its listeners; returns it.
		public static T Reply<T>(string _msgType, Action _send) where T : Protocol.NetworkRecvData
		{
			T _recv = null;
			NetworkManager.RecvCallback _spy = _r => _recv = (T)_r;
			NetworkManager.f_RegisterCallback(_msgType, _spy);
			_send();
			bool _replied = GameWorld.Run(() => _recv != null, 10f);
			NetworkManager.f_ReleaseCallback(_msgType, _spy);
			Assert.True(_replied, "no reply to " + _msgType);
			return _recv;
		}


		public static string Text(WidgetAccessor _widgets, string _path) { return _widgets.GetComponent<Text>(_path).text; }

		// A list row as a scroll view makes it from its prefab, and the layout element that tells it its index.
		static int rows;
		public static T Row<T>() where T : Component { return EngineHost.CreateObject("Row" + ++rows, typeof(T)).GetComponent<T>(); }
		public static global::Extra.UI.LayoutElementEco Element(int _index)
		{
			var _element = Row<global::Extra.UI.LayoutElementEco>();
			_element.index = _index;
			return _element;
		}
	}
}
