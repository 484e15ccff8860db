// Stands in for the Android app-info plug-in jp.battleship.moriappinfo.AppInfo (app version, build time, locale language, country).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace jp.battleship.moriappinfo
{
	// No device: the app is the running program. Every answer is a string and none throws; what cannot
	// be read answers an empty string.
	public class AppInfo
	{
		// The version name of the app: the engine's Application.version.
		public static string f_GetAppVersion(object activity)
		{
			return Application.version ?? string.Empty;
		}

		// When the app was built: the write time of the game's assembly (Assembly-CSharp), else of this one.
		public static string f_GetApplicationTime(object activity)
		{
			try
			{
				Assembly app = typeof(AppInfo).Assembly;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (a.GetName().Name == "Assembly-CSharp") { app = a; break; }
				if (string.IsNullOrEmpty(app.Location)) return string.Empty;
				return File.GetLastWriteTime(app.Location).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		// The language of the machine's locale, as a two-letter code ("ja").
		public static string f_GetLocaleLanguage()
		{
			try { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }
			catch (Exception) { return string.Empty; }
		}

		// The country of the machine's locale, as a lower-case two-letter code ("jp").
		public static string f_GetCountryIso(object activity)
		{
			try { return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLowerInvariant(); }
			catch (Exception) { return string.Empty; }
		}
	}
}
