using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Shop
{
	// What these tests share: the login, taps, replies.
	static class ShopWorld
	{
		// Logs in, closes the login popups as the player would, and runs until the map waits for a tap.
		public static void Login()
		{
			Assert.True(GameWorld.LoginToMap());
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


	}
}
