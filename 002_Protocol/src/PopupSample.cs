/*
 * A sample popup that plays a timed loading sequence when it opens and drives two dialogs from the
 * HUD buttons: left opens the OK dialog and center opens the yes/no dialog. Each dialog result
 * runs a coroutine that waits for loading or for the dialog window, then either closes this popup
 * or pushes the Heart popup.
 */
using UnityEngine;
using System.Collections;

public class PopupSample : PopupBase
{
	#region inspector

	[Header("Widgets")]
	public PopupWindow window;

	[Header("Dialogs")]
	public DialogOk dialogOk;
	public DialogYesNo dialogYesNo;

	#endregion

	#region override

	public override void Open()
	{
		base.Open();

		// Coroutines are started by method name, so each string must match the name of Opening,
		// Accepting or Closing.
		base.StartCoroutine("Opening");
	}

	private IEnumerator Opening()
	{
		GeneralRoot.hud.UpsideButtons(false);

		this.window.Open();

		GeneralRoot.foreground.f_NowLoading(true);

		yield return new WaitForSeconds(2);

		GeneralRoot.foreground.f_NowLoading(false);

		GeneralRoot.hud.UpsideButtons(true);
	}

	public override void Close(bool _quick = false)
	{
		// PopupBase.Close is empty, so only the window receives the quick flag.
		base.Close(false);
		this.window.Close(_quick);
	}

	public override void LeftButtonListener()
	{
		this.dialogOk.Open();
	}
	
	public override void CenterButtonListener()
	{
		Debug.LogWarning("DialogYesNo is (" + dialogYesNo + ")");
		this.dialogYesNo.Open();
	}

	public override void RightButtonListener()
	{
	}

	#endregion

	#region Unity Events

	#region DialogYesNo

	public void OnClickDialogYes()
	{
		base.StartCoroutine("Accepting");
	}

	private IEnumerator Accepting()
	{
		GeneralRoot.hud.UpsideButtons(false);

		GeneralRoot.foreground.f_NowLoading(true);

		yield return new WaitForSeconds(2);

		GeneralRoot.foreground.f_NowLoading(false);

		this.dialogYesNo.Close();

		// Polls once per frame while the dialog window reports isClose, so the buttons return and
		// Heart is pushed only after that check turns false.
		while(this.dialogYesNo.window.isClose)
			yield return null;

		GeneralRoot.hud.UpsideButtons(true);

		GeneralRoot.popup.PushOpen("Heart");
	}

	public void OnClickDialogNo()
	{
		this.dialogYesNo.Close();
	}

	#endregion

	#region DialogOk

	public void OnClickDialogOk()
	{
		base.StartCoroutine("Closing");
	}

	private IEnumerator Closing()
	{
		this.dialogOk.Close();

		while(this.dialogOk.window.isClose)
			yield return null;

		GeneralRoot.popup.ClosePop();
	}

	#endregion

	#endregion
}
