/*
 * Runs the full-screen overlay: the touch-blocking panels, a colour flash, a colour fade, a scaled
 * silhouette wipe, the loading indicator and the tips panel. Fades and wipes share one phase
 * value. f_FadeOut and f_WipeOut move from Clear or FadeIn into FadeOut, and f_FadeIn and f_WipeIn
 * move from Mask or FadeOut into FadeIn. When a tween ends, f_OnFadeFinished settles FadeOut into
 * Mask and FadeIn into Clear, while f_FadeClear and f_FadeMask jump straight to a resting phase.
 * maskPanel blocks raycasts in every phase except Clear, and the Inspector test flags read in
 * Update fire each effect by hand.
 */
using Extra.UI;
using UnityEngine;

/// <summary>
/// 一般パネルマスター
/// </summary>
public class GeneralForeground : MonoBehaviour {

	/// <summary>
	/// フェード処理のフェーズ
	/// </summary>
	public enum FadeStatus {
		/// <summary>
		/// Resting phase with the overlay hidden; maskPanel lets input through again.
		/// </summary>
		Clear,   // フェード完了 / 何もしない
		FadeOut, // フェードアウト中
		/// <summary>
		/// Resting phase reached when a fade-out or wipe-out finishes: the screen is covered with
		/// fadeColor and input is blocked.
		/// </summary>
		Mask,    // 画面を塗りつぶし
		FadeIn,  // フェードイン中
	}

	/// <summary>
	/// ワイプ用シルエット
	/// </summary>
	public enum Silhouette {
		Nyarocco,
	}

	/// <summary>
	/// フェード処理の時間
	/// </summary>
	public const float FadeDuration = 0.5f;

	/// <summary>
	/// ワイプ処理の時間
	/// </summary>
	public const float WipeDuration = 0.5f;

	/// <summary>
	/// 操作遮断用ボタン
	/// </summary>
	public NullImage touchPanel;

	/// <summary>
	/// 操作遮断用ボタン（子用）
	/// </summary>
	public NullImage touchPanelSub;

	/// <summary>
	/// UIの最前面に配置し、前のCanvasで処理してるときは常に上に来る様にする
	/// </summary>
	public CanvasGroup maskPanel;

	/// <summary>
	/// フラッシュ演出用スプライトのTweener
	/// </summary>
	public ColorTween flashTween;

	/// <summary>
	/// フェード演出用スプライト
	/// </summary>
	public GameObject fade;

	/// <summary>
	/// フェード演出用スプライトのTweener
	/// </summary>
	public ColorTween fadeTween;

	/// <summary>
	/// ワイプ演出用のルート
	/// </summary>
	public GameObject wipe;

	/// <summary>
	/// ワイプ演出用スプライトのTweener
	/// </summary>
	public ScaleTween wipeTween;

	/// <summary>
	/// 読込中...表示
	/// </summary>
	public GameObjectList nowWaiting;

	/// <summary>
	/// Tips
	/// </summary>
	public GeneralTips tips;

	/// <summary>
	/// 現在のフェードフェーズ
	/// </summary>
	private FadeStatus fadeStatus = FadeStatus.Clear;
	public bool isFadeClear { get { return fadeStatus == FadeStatus.Clear; } }
	public bool isFadeOut { get { return fadeStatus == FadeStatus.FadeOut; } }
	public bool isFadeMask { get { return fadeStatus == FadeStatus.Mask; } }
	public bool isFadeIn { get { return fadeStatus == FadeStatus.FadeIn; } }
	
	/// <summary>
	/// True only while a fade or wipe tween is running; it turns false once f_OnFadeFinished
	/// settles the phase.
	/// </summary>
	public bool isFadeNow { get { return isFadeOut || isFadeIn; } }
	
	/// <summary>
	/// True in either resting phase, Clear or Mask, so callers can wait on this before starting the
	/// next transition.
	/// </summary>
	public bool isFadeDone { get { return isFadeClear || isFadeMask; } }

	/// <summary>
	/// 演出確認用フラグ
	/// </summary>
	public bool flashTest;
	public bool fadeinTest;
	public bool fadeoutTest;
	public bool wipeinTest;
	public bool wipeoutTest;
	public bool nowLoadingTest;
	public bool tipsOpenTest;
	public bool tipsCloseTest;
	
	public bool blocksRaycasts {
		get {
			return touchPanel.enabled;
		}
		set {
			touchPanel.enabled = value;
		}
	}

	public bool blocksRaycastsSub {
		get {
			return touchPanelSub.enabled;
		}
		set {
			touchPanelSub.enabled = value;
		}
	}
	
	/// <summary>
	/// フェード時の画面色
	/// </summary>
	private Color fadeColor = Color.clear;
	
	/// <summary>
	/// リクエスト待ち中かどうか
	/// </summary>
	public bool isNowWaiting {
		get {
			// Entry 0 of nowWaiting is the hidden state, and f_NowLoading shows one of entries 1
			// to 6, so any non-zero index means the indicator is up.
			return nowWaiting.currentIndex != 0;
		}
	}

	void Awake() {
		// The fade and wipe tweens report their end to f_OnFadeFinished, which settles the phase
		// (isFadeNow waits on it); a repeated report in a resting phase does nothing.
		fadeTween.onFinished.AddListener(f_OnFadeFinished);
		wipeTween.onFinished.AddListener(f_OnFadeFinished);
	}

	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {

		// Each test flag is reset before its effect runs, so ticking it once in the Inspector
		// fires the effect exactly once.
		if (flashTest) {
			flashTest = false;
			f_Flash(new Color(1f, 0f, 0f, 0.5f), 0.2f);
		}

		if (fadeinTest) {
			fadeinTest = false;
			f_FadeBlackIn();
		}

		if (fadeoutTest) {
			fadeoutTest = false;
			f_FadeBlackOut(10f);
		}
		
		if (wipeinTest) {
			wipeinTest = false;
			f_WipeIn();
		}

		if (wipeoutTest) {
			wipeoutTest = false;
			f_WipeOut();
		}

		if (nowLoadingTest) {
			nowLoadingTest = false;
			f_NowLoading(!isNowWaiting);
		}

		if (tipsOpenTest) {
			tipsOpenTest = false;
			f_Tips(true);
		}

		if (tipsCloseTest) {
			tipsCloseTest = false;
			f_Tips(false);
		}
	}

	/// <summary>
	/// 読込中...表示
	/// </summary>
	public void f_NowLoading(bool _display, float _x=250f, float _y=-550f) {
		// The loading indicator also drives touchPanel, so hiding it re-enables touch even if
		// f_DisableTouch was called earlier.
		blocksRaycasts = _display;
		if (_display) {
			// The integer overload of Random.Range excludes its upper bound, so this picks one of
			// entries 1 to 6.
			nowWaiting.Change(Random.Range(1, 7));
			nowWaiting.transform.localPosition = new Vector3(_x, _y, 0);
			// Only the starting scale is reset to zero here; the ScaleTween's own from and to
			// values come from its component settings.
			nowWaiting.transform.localScale = Vector3.zero;
			nowWaiting.GetComponent<ScaleTween>().Play();
		} else {
			nowWaiting.Change(0);
		}
	}

	/// <summary>
	/// Tipsの表示・非表示
	/// </summary>
	public void f_Tips(bool _display) {
		if (_display) {
			tips.Open();
		} else {
			tips.Close();
		}
	}
	
	/// <summary>
	/// 入力イベント受付設定
	/// </summary>
	public void f_EnableTouch(bool _flag) {
		// The flag is inverted: allowing touch means disabling the blocking panel, and refusing
		// touch means enabling it.
		blocksRaycasts = !_flag;
	}
	public void f_EnableTouch() {
		f_EnableTouch(true);
	}
	public void f_DisableTouch() {
		f_EnableTouch(false);
	}

	/// <summary>
	/// 入力イベント受付設定
	/// </summary>
	public void f_EnableTouchSub(bool _flag) {
		// The same inversion applies to the child panel, written directly rather than through
		// blocksRaycastsSub.
		touchPanelSub.enabled = !_flag;
	}
	public void f_EnableTouchSub() {
		f_EnableTouchSub(true);
	}
	public void f_DisableTouchSub() {
		f_EnableTouchSub(false);
	}

	/// <summary>
	/// フェードを即完了
	/// 画面全体が見える状態
	/// </summary>
	public void f_FadeClear() {
		fadeStatus = FadeStatus.Clear;
		wipe.SetActive(false);
		fade.SetActive(false);
		fadeTween.graphic.color = Color.clear;
		maskPanel.blocksRaycasts = false;
	}

	/// <summary>
	/// フェードを即完了
	/// 画面が完全にフェード色で塗りつぶされる
	/// </summary>
	public void f_FadeMask(Color _color) {
		fadeStatus = FadeStatus.Mask;
		// fadeColor is stored so that f_OnFadeFinished can rebuild the mask in the same colour
		// after a fade-out.
		fadeColor = _color;
		wipe.SetActive(false);
		fade.SetActive(true);
		fadeTween.graphic.color = _color;
		maskPanel.blocksRaycasts = true;
	}
	public void f_FadeBlackMask() {
		f_FadeMask(Color.black);
	}
	public void f_FadeWhiteMask() {
		f_FadeMask(Color.white);
	}

	/// <summary>
	/// フラッシュ演出
	/// </summary>
	public void f_Flash(Color _color, float _duration=0.1f) {
		// The flash ignores fadeStatus and runs alongside any fade. For example, the test in
		// Update goes from red at half alpha to transparent over 0.2 s.
		flashTween.gameObject.SetActive(true);
		flashTween.from = _color;
		flashTween.to = Color.clear;
		flashTween.duration = _duration;
		flashTween.Play();
	}

	/// <summary>
	/// 画面フェードアウト演出
	/// </summary>
	public void f_FadeOut(Color _color, float _duration=FadeDuration, bool _force=false) {
		// A fade-out starts only from Clear or in the middle of a FadeIn, unless _force is set;
		// calls made in FadeOut or Mask are ignored. When interrupting a FadeIn, the tween
		// restarts from transparent rather than from the current colour.
		if (_force || isFadeClear || isFadeIn) {
			
			fadeStatus = FadeStatus.FadeOut;
			fadeColor = _color;
			maskPanel.blocksRaycasts = true;
			wipe.SetActive(false);
			fade.SetActive(true);
			fadeTween.from = Color.clear;
			fadeTween.to = _color;
			fadeTween.duration = _duration;
			fadeTween.Play();
		}
	}
	public void f_FadeBlackOut(float _duration=FadeDuration, bool _force=false) {
		f_FadeOut(Color.black, _duration, _force);
	}
	public void f_FadeWhiteOut(float _duration=FadeDuration, bool _force=false) {
		f_FadeOut(Color.white, _duration, _force);
	}

	/// <summary>
	/// 画面フェードイン演出
	/// </summary>
	public void f_FadeIn(Color _color, float _duration=FadeDuration, bool _force=false) {
		// A fade-in starts only from Mask or in the middle of a FadeOut, unless forced. The tween
		// starts from the given _color, not from the stored mask colour.
		if (_force || isFadeMask || isFadeOut) {
			
			fadeStatus = FadeStatus.FadeIn;
			fadeColor = _color;
			maskPanel.blocksRaycasts = true;
			wipe.SetActive(false);
			fade.SetActive(true);
			fadeTween.from = _color;
			fadeTween.to = Color.clear;
			fadeTween.duration = _duration;
			fadeTween.Play();
		}
	}
	public void f_FadeBlackIn(float _duration=FadeDuration, bool _force=false) {
		f_FadeIn(Color.black, _duration, _force);
	}
	public void f_FadeWhiteIn(float _duration=FadeDuration, bool _force=false) {
		f_FadeIn(Color.white, _duration, _force);
	}

	/// <summary>
	/// ワイプアウト演出
	/// </summary>
	public void f_WipeOut(Silhouette _shilhouette=Silhouette.Nyarocco, float _duration = WipeDuration, bool _force=false) {
		if (_force || isFadeClear || isFadeIn) {
			
			// The wipe reuses the FadeOut phase, so when its tween ends f_OnFadeFinished calls
			// f_FadeMask with black, which hides the wipe and shows the black fade sprite.
			fadeStatus = FadeStatus.FadeOut;
			fadeColor = Color.black;
			maskPanel.blocksRaycasts = true;
			fade.SetActive(false);
			wipe.SetActive(true);
			fadeTween.graphic.color = Color.black;
			
			// The silhouette shrinks from eight times its size to zero, and the EaseOutBack curve
			// overshoots near the end.
			wipeTween.from = Vector3.one * 8;
			wipeTween.to = Vector3.zero;
			wipeTween.easingType = Extra.UI.Easing.Type.EaseOutBack;
			wipeTween.duration = _duration;
			wipeTween.delay = 0;
			wipeTween.Play();
		}
	}
	public void f_WipeOutQuick() {
		// Zero duration with _force set skips the phase guard and gets to the black mask as fast
		// as the tween allows.
		f_WipeOut(Silhouette.Nyarocco, 0f, true);
	}

	/// <summary>
	/// ワイプインイベント
	/// </summary>
	public void f_WipeIn(Silhouette _shilhouette=Silhouette.Nyarocco, float _duration = WipeDuration, bool _force=false) {
		if (_force || isFadeMask || isFadeOut) {
			
			fadeStatus = FadeStatus.FadeIn;
			fadeColor = Color.black;
			maskPanel.blocksRaycasts = true;
			fade.SetActive(false);
			wipe.SetActive(true);
			
			// This is the reverse of the wipe-out: the silhouette grows from zero to eight times
			// its size with EaseInBack, after a 0.01 s delay.
			wipeTween.from = Vector3.zero;
			wipeTween.to = Vector3.one * 8;
			wipeTween.easingType = Extra.UI.Easing.Type.EaseInBack;
			wipeTween.duration = _duration;
			wipeTween.delay = 0.01f;
			wipeTween.Play();
		}
	}

	/// <summary>
	/// FadeTween完了時のコールバック
	/// </summary>
	public void f_OnFadeFinished() {
		// Only the two moving phases are settled; a repeated finish report in Clear or Mask
		// changes nothing.
		if (fadeStatus == FadeStatus.FadeIn) {
			f_FadeClear();
		} else if (fadeStatus == FadeStatus.FadeOut) {
			f_FadeMask(fadeColor);
		}
	}
}
