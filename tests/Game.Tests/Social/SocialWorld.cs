using UnityEngine;

namespace Game.Tests.Social
{
	// The player's way into the social scenes.
	static class SocialWorld
	{
		// Login, then the menu's button for the scene; the scene once started (null if it is not reached).
		public static T Enter<T>(string _scene, System.Action<PopupMenu> _tap) where T : SceneMain
		{
			if (!GameWorld.LoginToMap())
				return null;
			_tap(Object.FindObjectOfType<PopupMenu>());
			return GameWorld.Run(() => global::Boot.SceneStarted(_scene)) ? Object.FindObjectOfType<T>() : null;
		}
	}
}
