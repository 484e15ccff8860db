/*
 * Bridges to an Android plugin class to start and close a code scanner and a code display, and
 * hands the scan result back to a caller. Each call gets Unity's current activity through
 * UnityPlayer and invokes a static method on the plugin class by name. ScanNyaCode stores the
 * callback, and f_ScanResult consumes it, so a scan must be started before its result arrives.
 */
using UnityEngine;
using Extra;
using Extra.UI;
using UnityEngine.UI;

public class GeneralNyaCode : MonoBehaviour
{
	public Image image;
	private DialogBase nowDialog;
	private DialogBase nextDialog;

	/// <summary>
	/// Pending scan callback. Each ScanNyaCode call replaces it, and it is cleared after it fires
	/// once.
	/// </summary>
	private NyaCode callbackNyaCode;

	void Start ()
	{
	}

	public void ScanNyaCode(float _size, float _x, float _y, NyaCode _callback){
		callbackNyaCode = _callback;

		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
				AndroidJavaClass obj_Class = new AndroidJavaClass("jp.teldeno.mori.QrCodePlugin");
				// Passes a fixed object path string together with the requested size and position.
				obj_Class.CallStatic("f_ScanNyaCode", "General/GeneralNyaCode", _size, _x, _y);
			}
		}
	}

	public void GenerateNyaCode(string _openUserId, float _size, float _x, float _y)
	{
		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
				AndroidJavaClass obj_Class = new AndroidJavaClass("jp.teldeno.mori.QrCodePlugin");
				// Forwards the open user id with the size and position unchanged.
				obj_Class.CallStatic("f_GenerateNyaCode", _openUserId, _size, _x, _y);
			}
		}
	}

	public void CloseGenerateNyaCode()
	{
		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
				AndroidJavaClass obj_Class = new AndroidJavaClass("jp.teldeno.mori.QrCodePlugin");
				obj_Class.CallStatic("f_CloseGenerateNyaCode");
			}
		}
	}

	public void CloseScanNyaCode()
	{
		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
				AndroidJavaClass obj_Class = new AndroidJavaClass("jp.teldeno.mori.QrCodePlugin");
				obj_Class.CallStatic("f_CloseScanNyaCode");
			}
		}
	}

	public void AllClose()
	{
		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){
				AndroidJavaClass obj_Class = new AndroidJavaClass("jp.teldeno.mori.QrCodePlugin");
				// A single request that asks the plugin to close everything it has open.
				obj_Class.CallStatic("f_AllClose");
			}
		}
	}

	#region AndroidNativeCLass Method

	public void f_ScanResult(string codeString)
	{
		// The close request is sent before the callback runs.
		AllClose();
		if(callbackNyaCode != null) {
			callbackNyaCode(codeString);
			// Clearing the callback after the call means a second result with no new scan does
			// nothing.
			callbackNyaCode = null;
		}
	}

	#endregion

	/// <summary>
	/// Callback shape for a scan result. It receives the string exactly as passed to f_ScanResult.
	/// </summary>
	public delegate void NyaCode(string _str);
}
