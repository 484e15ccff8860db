// Stands in for the Unity Android player's Java classes com.unity3d.player.UnityPlayer (currentActivity, UnitySendMessage) and its activity.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		// The running activity, read as UnityPlayer.currentActivity by the plug-in calls.
		public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

		// As on a device, a message sent from the Java side reaches the object at a later frame, on
		// the main thread: GameObject.Find(name).SendMessage(method, message).
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			if (s_Pump == null)
			{
				var go = new GameObject("UnityPlayer");
				go.hideFlags = HideFlags.HideAndDontSave;
				Object.DontDestroyOnLoad(go);
				s_Pump = go.AddComponent<UnitySendMessagePump>();
			}
			s_Pump.pending.Add(new UnitySendMessagePump.Message { objectName = gameObjectName, methodName = methodName, message = message, frame = Time.frameCount });
		}
		static UnitySendMessagePump s_Pump;
	}

	public class UnityPlayerActivity
	{
		public void runOnUiThread(AndroidJavaRunnable runnable) { runnable(); }
	}

	// Delivers the queued messages from a frame after the one they were sent in.
	public class UnitySendMessagePump : MonoBehaviour
	{
		internal class Message { public string objectName, methodName, message; public int frame; }
		internal readonly List<Message> pending = new List<Message>();

		void Update()
		{
			int frame = Time.frameCount;
			foreach (var m in pending.ToArray())
			{
				if (m.frame >= frame) continue;
				pending.Remove(m);
				GameObject target = GameObject.Find(m.objectName);
				if (target == null) { Debug.LogWarning("UnitySendMessage: object " + m.objectName + " not found (" + m.methodName + ")"); continue; }
				target.SendMessage(m.methodName, m.message);
			}
		}
	}
}
