/*
 * Shows maintenance text in a dialog and runs a caller's callback when it closes.
 * OpenMaintenanceInfo stores the text and callback before opening, Close also shuts the web view,
 * and Closed invokes the callback then clears it so a repeated Closed does nothing.
 */
using UnityEngine;
using Extra.UI;
using System;
using UnityEngine.UI;

public class DialogMaintenanceInfo : MonoBehaviour {
    const string    agreementURL = "https://terms.line.me/line_terms/?lang=ja";
	
	public DialogBase   dialog;
	public Text			maintenanceText;
	System.Action		callbackClose;

    public void OpenMaintenanceInfo(string _text, System.Action _callback) {
		maintenanceText.text = _text;
		callbackClose = _callback;
        dialog.Open();
    }

    public void Close(bool _quick = false) {
        GeneralRoot.web.f_CloseWeb();
        dialog.Close(_quick);
    }

    public void Opened() {
    }

    public void Closed() {
		if (callbackClose != null) {
			callbackClose();
			callbackClose = null;
		}
    }

    void Awake() {
		if (dialog == null) {
            dialog = GetComponent<DialogBase>();
        }
    }

    public void OnClickClose() {
        Close();
    }
}
