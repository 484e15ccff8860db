/*
 * Message popup built on GeneralCommon that shows a title, body text, and either an OK button or
 * Yes and No buttons. The Init variants store the content and callbacks and return popWindow for
 * the caller to open, while the Open variants store them and open at once through f_OpenWindow.
 * f_UpdateUI writes the text and picks the button layout from whether a No callback was given. A
 * footer click runs its callback and then f_BackChain closes the window, chaining back to
 * backGeneral when one was set.
 */
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

public class GeneralPopupMessage : GeneralCommon {

	/// <summary>
	/// Child paths under the popup where f_SetText writes the title and the message.
	/// </summary>
	const string KeyTitle = "Panel/Window/Widgets/Title";
	const string KeyMessage = "Panel/Window/Widgets/Message";

	public GameObject o_buttonYes;
	public GameObject o_buttonNo;
	public Image labelImage;
	public Sprite[] labelSprites = new Sprite[0];

	/// <summary>
	/// 警告
	/// </summary>
	private string title;
	private string message;
	private System.Action callbackYes;
	private System.Action callbackNo;
	
	/// <summary>
	/// 設定保護用
	/// </summary>
	private bool backDrop;
	private bool headerDisplay;
	private bool headerName;
	private bool footerDisplay;
	private bool footerLeft;
	private bool footerCenter;
	private bool footerRight;

	// Use this for initialization
	void Start() {
	}
	
	/// <summary>
	/// OKのみのポップアップの初期化処理
	/// </summary>
	public PopupWindow f_InitMessageOK(string _title, string _message, System.Action _callbackOK, GeneralCommon _backGeneral=null) {
		f_SetMember(_title, _message, _callbackOK, null, _backGeneral);
		return popWindow;
	}
	/// <summary>
	/// OKのみのポップアップを開く
	/// </summary>
	public void f_OpenMessageOK(string _title, string _message, System.Action _callbackOK, GeneralCommon _backGeneral=null) {
		f_SetMember(_title, _message, _callbackOK, null, _backGeneral);
		f_OpenWindow();
	}
	
	/// <summary>
	/// YESNOのポップアップの初期化処理
	/// </summary>
	public PopupWindow f_InitMessageYesNo(string _title, string _message, System.Action _callbackYes, System.Action _callbackNo, GeneralCommon _backGeneral=null) {
		f_SetMember(_title, _message, _callbackYes, _callbackNo, _backGeneral);
		return popWindow;
	}
	/// <summary>
	/// YESNOのポップアップを開く
	/// </summary>
	public void f_OpenMessageYesNo(string _title, string _message, System.Action _callbackYes, System.Action _callbackNo, GeneralCommon _backGeneral=null) {
		f_SetMember(_title, _message, _callbackYes, _callbackNo, _backGeneral);
		f_OpenWindow();
	}

	/// <summary>
	/// 画面UIの設定
	/// </summary>
	override public void f_SetUIGeneral() {
		f_SaveHeaderFooter();
	}

	/// <summary>
	/// 画面にUIのデータを反映
	/// </summary>
	override public void f_UpdateUI() {
		base.f_UpdateUI();

		f_SetText(KeyTitle, title);
		f_SetText(KeyMessage, message);
		o_buttonYes.SetActive(true);
		// The layout is chosen only by whether callbackNo is set. labelSprites must hold at least
		// two entries: index 0 for Yes/No and index 1 for OK only.
		o_buttonNo.SetActive(callbackNo != null);
		labelImage.sprite = labelSprites[callbackNo != null ? 0 : 1];
	}
	
	/// <summary>
	/// 前画面の状態に遷移する
	/// </summary>
	override public void f_BackChain() {
		if (backGeneral != null) {
			// The chain back happens once, and backGeneral is then cleared so a later close does
			// not reopen the previous window.
			popWindow.CloseChain(backGeneral.popWindow);
			backGeneral = null;
		} else {
			popWindow.Close();
		}
	}

	/// <summary>
	/// 左フッター押したコールバック（Noの方ね）
	/// </summary>
	override public void f_OnClick_FooterLeft() {
		f_LoadHeaderFooter();
		// The No callback runs after the header and footer are restored and before the window
		// closes.
		callbackNo();
		f_BackChain();
	}

	/// <summary>
	/// 中央フッター押したコールバック（Yesの方ね）
	/// </summary>
	override public void f_OnClick_FooterCenter() {
		f_LoadHeaderFooter();
		// callbackYes may be null for OK-only popups; the window still closes.
		if (callbackYes != null) {
			callbackYes();
		}
		f_BackChain();
	}

	/// <summary>
	/// HeaderFooterの設定を一時的に退避
	/// </summary>
	private void f_SaveHeaderFooter() {
	}

	/// <summary>
	/// HeaderFooterの設定を復帰
	/// </summary>
	private void f_LoadHeaderFooter() {
	}

	/// <summary>
	/// 各種メンバーに値を設定
	/// </summary>
	private void f_SetMember(string _title, string _message, System.Action _callbackYes, System.Action _callbackNo, GeneralCommon _backGeneral) {
		title = _title;
		message = _message;
		callbackYes = _callbackYes;
		callbackNo = _callbackNo;
		// The back target is stored through the base class, and f_BackChain reads it back as
		// backGeneral.
		f_SetBackGeneral(_backGeneral);
	}
	
}
