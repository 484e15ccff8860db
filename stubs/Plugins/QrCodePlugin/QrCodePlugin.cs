// Stands in for the Android QR code plug-in jp.teldeno.mori.QrCodePlugin (camera scan and code display over the game view).
using com.unity3d.player;

namespace jp.teldeno.mori
{
	// No camera or screen: it keeps what is open. A scan answers once a code is put before the
	// camera (ShowToCamera, the test's part), with f_ScanResult to the object named at the scan.
	public class QrCodePlugin
	{
		public static string scanReceiver;
		public static string shownCode;
		public static float size, x, y;

		public static void f_ScanNyaCode(string objectName, float _size, float _x, float _y)
		{
			scanReceiver = objectName;
			size = _size; x = _x; y = _y;
		}

		public static void f_GenerateNyaCode(string text, float _size, float _x, float _y)
		{
			shownCode = text;
			size = _size; x = _x; y = _y;
		}

		public static void f_CloseGenerateNyaCode() { shownCode = null; }

		public static void f_CloseScanNyaCode() { scanReceiver = null; }

		public static void f_AllClose() { shownCode = null; scanReceiver = null; }

		// The camera sees a code: an open scan reads it and reports it once.
		public static bool ShowToCamera(string code)
		{
			if (scanReceiver == null) return false;
			string receiver = scanReceiver;
			scanReceiver = null;
			UnityPlayer.UnitySendMessage(receiver, "f_ScanResult", code);
			return true;
		}
	}
}
