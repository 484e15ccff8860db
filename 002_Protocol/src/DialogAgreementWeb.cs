/*
 * Shows the terms-agreement dialog with an embedded web page and reports the user's choice through
 * one of two UnityEvents. OpenWeb clears the agreement toggle, opens the dialog and turns Android
 * back-exit off. Opened loads the page while the OK button is briefly disabled. Close turns
 * back-exit on again, closes the web view and then the dialog, and Closed fires onClickYes or
 * onClickNo depending on the clickYes flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Extra.UI;

public class DialogAgreementWeb : MonoBehaviour {
    const string    agreementURL = "https://terms.line.me/line_terms/?lang=ja";
	
	public DialogBase   dialog;
	public WidgetAccessor widgets;
	[Header("Events")]
    public UnityEngine.Events.UnityEvent onClickYes;
	public UnityEngine.Events.UnityEvent onClickNo;
	bool clickYes;

    public void OpenWeb() {
		// toggle初期化
		var toggle = widgets.GetComponent<ToggleEx>("AgreementToggle");
		toggle.isOn = false;

        dialog.Open();
        GeneralRoot.enableAndroidBackExit = false;
    }

    public void Close(bool _quick = false) {
        GeneralRoot.enableAndroidBackExit = true;
        GeneralRoot.web.f_CloseWeb();
        dialog.Close(_quick);
    }

    public void Opened() {
        StartCoroutine(OpenCoroutineWeb());
    }

    public void Closed() {
		if (clickYes) {
        	onClickYes.Invoke();
		}

		else {
			onClickNo.Invoke();
		}
    }

    public void OnClickYes() {
		// Set before Close so the choice is already recorded whenever Closed runs and picks which
		// event to fire.
		clickYes = true;
        Close();
    }

    public void OnClickNo() {
        Close();
    }

    void Awake() {
		if (dialog == null) {
            dialog = GetComponent<DialogBase>();
        }
    }

    public void OnClickClose() {
        GeneralRoot.web.f_CloseWeb();
        Close();
    }

    IEnumerator OpenCoroutineWeb() {
		widgets.SetButton("OkButton", false);

		var _url = GameDB.GetURLByKey("Agreement");
        GeneralRoot.web.f_OpenDialogAgreementWeb(NetworkManager.webConnectURL + _url.url);
        // OkButton stays disabled for this short wait after the page is requested, then is enabled
        // again.
        yield return new WaitForSeconds(0.1f);  // error回避のディレイ

		widgets.SetButton("OkButton", true);
    }
}
