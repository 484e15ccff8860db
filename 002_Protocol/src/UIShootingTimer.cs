/*
 * Counts a stage timer down on each unpaused frame and shows it as a rounded-up number plus a
 * smoothly filling ring. f_SetMaxTime should come first: it sets timer and maxTime, fills the ring
 * and makes prevTime equal nowTime. Update calls f_SetNowTime only when the whole-second display
 * changes, so nowTime moves in one-second steps while timer runs continuously.
 */
using UnityEngine;
using Extra.UI;
using UnityEngine.UI;

public class UIShootingTimer : MonoBehaviour {
    public float prevTime { get; private set; }
    public float nowTime { get; private set; }
    public float maxTime { get; private set; }
    private SmoothFloat gaugeValue = new SmoothFloat(0.0f, 0.1f, 0.01f);

    public TorusImage gauge;
	public ImageValue value;
	public ColorTween valueTween;
	public Image backFlash;
    private const float MaxTime = 999.0f;
    private const float TweenTime = 3.0f;
    public float timer = 0.0f;

	public GameObject	panel;
	public bool			pause = false;


	void Awake() {
		gaugeValue.Immediate(1.0f);
		valueTween.enabled = false;
		backFlash.gameObject.SetActive(false);
	}

	void Start() {
	}

	// Update is called once per frame
	void Update() {
		if (!pause) {
			timer = Mathf.Max(timer - Time.deltaTime, 0.0f);
			if (value.value != Mathf.CeilToInt(timer)) {
				f_SetNowTime(timer);
			}
			// On the other frames prevTime catches up, so a crossing (SceneShooting's 3-second
			// vibration) is seen for one frame only.
			else { prevTime = nowTime; }
		}

		gauge.fillAmount = gaugeValue.Smoothing();
	}

    public void f_SetMaxTime(float _maxTime) {
		timer = maxTime = Mathf.Clamp(_maxTime, 0.0f, MaxTime);
		gaugeValue.Immediate(1.0f);
		f_SetNowTime(timer);
		prevTime = nowTime;

        value.maxValue = (int)maxTime;
	}

    public void f_SetNowTime(float _nowTime) {
		prevTime = nowTime;
		nowTime = Mathf.Clamp(_nowTime, 0.0f, maxTime);
		value.value = Mathf.CeilToInt(nowTime);
		gaugeValue.Begin(nowTime/maxTime);

        // The flash and tween run during the last three seconds, e.g. nowTime 2.4 shows 3; at 0
        // they stop and the first digit is reset to white.
        if (0.0f < nowTime && nowTime <= TweenTime) {
            backFlash.gameObject.SetActive(true);
            valueTween.enabled = true;
        }

        else {
            backFlash.gameObject.SetActive(false);
            valueTween.enabled = false;
            value.images[0].color = Color.white;
        }

        // Values of 100 or more are drawn at 0.75 scale, e.g. 120 shrinks while 99 stays full
        // size.
        value.transform.localScale = value.value < 100 ? Vector3.one : Vector3.one * 0.75f;
    }

	public bool display { set { panel.SetActive(value); } }
}
