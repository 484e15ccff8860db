// Stands in for the Tapjoy Unity SDK (TapjoyUnity.Tapjoy, TJPlacement and the TapjoyUnity object receiving the native answers).
using System;
using System.Collections.Generic;
using UnityEngine;
using com.unity3d.player;

namespace TapjoyUnity
{
	public delegate void ConnectHandler();
	public delegate void PlacementHandler(TJPlacement placement);
	public delegate void PlacementFailureHandler(TJPlacement placement, string error);

	// No ad network: connecting succeeds, what the calls send is kept (user values, tracked events),
	// and a placement's request succeeds with no content to show.
	public static class Tapjoy
	{
		public static event ConnectHandler OnConnectSuccess;
		/// <summary>
		/// Nothing in this stub raises this event, so connecting never fails, where the SDK raises
		/// it when the connection does not succeed.
		/// </summary>
		public static event ConnectHandler OnConnectFailure;
		public static bool IsConnected { get; internal set; }

		public static string sdkKey;
		public static string userID;
		public static int userLevel;
		public static int userFriendCount;
		public static string appDataVersion;
		public static readonly Dictionary<int, string> cohorts = new Dictionary<int, string>();
		public static readonly List<string> tracked = new List<string>();

		// The native side answers at a later frame through UnitySendMessage.
		public static void Connect(string key)
		{
			sdkKey = key;
			TapjoyComponent.Send("OnNativeConnectSuccess", string.Empty);
		}
		internal static void RaiseConnect(bool ok)
		{
			IsConnected = ok;
			var e = ok ? OnConnectSuccess : OnConnectFailure;
			if (e != null) e();
		}

		public static void SetUserID(string id) { userID = id; }
		public static void SetUserLevel(int level) { userLevel = level; }
		public static void SetUserFriendCount(int count) { userFriendCount = count; }
		public static void SetAppDataVersion(string version) { appDataVersion = version; }
		public static void SetUserCohortVariable(int index, string value) { cohorts[index] = value; }

		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
		{
			tracked.Add("purchase:" + productId + ":" + currencyCode + ":" + price);
		}
		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			tracked.Add(category + ":" + name + ":" + parameter1 + ":" + parameter2 + ":" + value);
		}
	}

	public class TJPlacement
	{
		public static event PlacementHandler OnRequestSuccess;
		/// <summary>
		/// OnRequestFailure is never raised in this stub, since RequestContent always reports
		/// success.
		/// </summary>
		public static event PlacementFailureHandler OnRequestFailure;
		/// <summary>
		/// Nothing here raises this event: a request always leaves contentAvailable false, so
		/// ShowContent returns at once, where the SDK raises OnContentReady once requested content
		/// can be shown.
		/// </summary>
		public static event PlacementHandler OnContentReady;
		public static event PlacementHandler OnContentShow;
		public static event PlacementHandler OnContentDismiss;

		static int s_NextId;
		internal static readonly Dictionary<int, TJPlacement> s_Live = new Dictionary<int, TJPlacement>();

		readonly string name;
		readonly int id;
		bool contentAvailable;

		TJPlacement(string name) { this.name = name; id = ++s_NextId; }

		public static TJPlacement CreatePlacement(string name)
		{
			var p = new TJPlacement(name);
			s_Live[p.id] = p;
			return p;
		}

		public string GetName() { return name; }
		public bool IsContentAvailable() { return contentAvailable; }
		public void RequestContent() { TapjoyComponent.Send("OnNativeRequestSuccess", id.ToString()); }
		public void ShowContent()
		{
			if (!contentAvailable) return;
			TapjoyComponent.Send("OnNativeContentShow", id.ToString());
			TapjoyComponent.Send("OnNativeContentDismiss", id.ToString());
		}

		internal static void Raise(string message, string idText)
		{
			TJPlacement p;
			if (!s_Live.TryGetValue(int.Parse(idText), out p)) return;
			switch (message)
			{
				case "request":
					p.contentAvailable = false;
					if (OnRequestSuccess != null) OnRequestSuccess(p);
					break;
				case "show": if (OnContentShow != null) OnContentShow(p); break;
				case "dismiss": if (OnContentDismiss != null) OnContentDismiss(p); break;
			}
		}
	}

	// The SDK's object that the native side sends its answers to.
	public class TapjoyComponent : MonoBehaviour
	{
		const string ObjectName = "TapjoyUnity";
		static TapjoyComponent s_Receiver;

		internal static void Send(string method, string message)
		{
			if (s_Receiver == null)
			{
				var go = new GameObject(ObjectName);
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Receiver = go.AddComponent<TapjoyComponent>();
			}
			UnityPlayer.UnitySendMessage(ObjectName, method, message);
		}

		void OnNativeConnectSuccess(string message) { Tapjoy.RaiseConnect(true); }
		void OnNativeRequestSuccess(string id) { TJPlacement.Raise("request", id); }
		void OnNativeContentShow(string id) { TJPlacement.Raise("show", id); }
		void OnNativeContentDismiss(string id) { TJPlacement.Raise("dismiss", id); }
	}
}
