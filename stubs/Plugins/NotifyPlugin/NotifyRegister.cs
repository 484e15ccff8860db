// Stands in for the Android push plug-in jp.battleship.notifyplugin.NotifyRegister (local notifications, push registration).
using System.Collections.Generic;

namespace jp.battleship.notifyplugin
{
	// No device: local notifications are kept in a list (the alarms the plug-in would set) and removed
	// when cleared or cancelled; nothing is ever shown.
	public class NotifyRegister
	{
		public class Notification
		{
			public string title;
			public string message;
			public long timeMillis;
			public int requestCode;
		}

		static NotifyRegister s_Instance;
		public static NotifyRegister f_GetInstance()
		{
			if (s_Instance == null) s_Instance = new NotifyRegister();
			return s_Instance;
		}

		public string senderId;
		public readonly List<Notification> scheduled = new List<Notification>();

		// Registration with the push server; there is none here, so no token comes back.
		public void f_InitGcmInfo(string sender) { senderId = sender; }

		public void f_ClearLocalNotification() { scheduled.Clear(); }

		public void f_CancelLocalNotification(int requestCode) { scheduled.RemoveAll(n => n.requestCode == requestCode); }

		// A notification with the request code of a pending one replaces it, as an alarm's PendingIntent does.
		public void f_SendLocalNotification(string title, string message, long timeMillis, int requestCode)
		{
			f_CancelLocalNotification(requestCode);
			scheduled.Add(new Notification { title = title, message = message, timeMillis = timeMillis, requestCode = requestCode });
		}
	}
}
