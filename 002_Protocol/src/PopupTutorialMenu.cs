/*
 * Tutorial menu popup that opens and closes its window together with the popup base. It plays one
 * of three tutorial movies, starts a tutorial shooting run, or ends the menu. A movie plays after
 * the backdrop opens and a black fade finishes. When the movie ends, the backdrop closes and the
 * screen fades back in.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class PopupTutorialMenu : PopupBase
{
	//============================================================
	// [SerializeField]
	//============================================================

	[SerializeField, Header("Widgets")]
	public PopupWindow window = null;

	[SerializeField, Header("Dialog")]
	public DialogBackdrop backdrop = null;

	bool			endMenu = false;

	[SerializeField, Header("Callback")]
	public UnityEvent	onClosed = new UnityEvent();

	//============================================================
	// [Public Functions].
	//============================================================

	public override void Open()
	{
		base.Open();
		this.window.Open();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		this.window.Close(_quick);
	}

	public override void Closed()
	{
		// Only a close started by OnClick_TutorialEnd sets endMenu, so other closes finish without
		// raising onClosed.
		if(this.endMenu)
		{
			this.onClosed.Invoke();
		}
	}

	public void OnClick_Tutorial1()
	{
		PlayMovie("tutorial1.mp4");
	}

	public void OnClick_Tutorial2()
	{
		PlayMovie("tutorial2.mp4");
	}

	public void OnClick_Tutorial3()
	{
		PlayMovie("tutorial3.mp4");
	}

	public void OnClick_Tutorial4()
	{
		ShootingCtx.StartTutorialShooting(101000002);
	}

	public void OnClick_TutorialEnd()
	{
		this.endMenu = true;
		GeneralRoot.popup.ClosePop();
	}

	public void PlayMovie(string _name)
	{
		this.backdrop.Open(false);

		StartCoroutine(WaitFadeOut(0.5f, () =>
		{
			PlayMetaMovie.Play_StreamingAssets(_name, CallbackEndMovie);
		}));

		// Sends the name without its extension, e.g. "tutorial2.mp4" becomes "tutorial2". This
		// runs at once, before the fade and the movie.
		TapJoyManager.SendTutorialMovie(_name.Replace(".mp4",string.Empty));
	}

	// フェードアウト
	IEnumerator WaitFadeOut(float _duration, System.Action _callback)
	{
		GeneralRoot.foreground.f_FadeBlackOut(_duration, false);

		while(GeneralRoot.foreground.isFadeNow)
		{
			yield return new WaitForEndOfFrame();
		}

		_callback();
	}

	void CallbackEndMovie()
	{
		this.backdrop.Close(false);
		GeneralRoot.foreground.f_FadeBlackIn(0.5f, false);
	}
}
