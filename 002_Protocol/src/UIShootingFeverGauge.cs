using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// Fever gauge whose value is clamped to 0 to 1 and eased toward its target; the UV animation runs
/// only during fever.
/// </summary>
public class UIShootingFeverGauge : MonoBehaviour {
	public Slider			gauge;
	public AnimationAsUV1	uvAnim;
	public GameObject		fever;
	SmoothFloat				value = new SmoothFloat(0.0f, 0.1f, 0.01f);

	/// <summary>
	/// The target, not the smoothed value, so f_AddGauge adds to the last target even while the
	/// gauge is still moving, and SceneShooting sees it reach 1 on the adding kill.
	/// </summary>
	public float gaugeValue { get { return value.target; } }
	public bool isFever { get; private set; }

	void Awake() {
		f_SetGauge(0.0f, true);
		f_SetFever(false);
	}

	void Start () {
	}

	void Update () {
		// The fill is hidden at zero, judged on last frame's value before the new one is applied.
		gauge.fillRect.gameObject.SetActive(gauge.value > 0.0f);
		gauge.value = value.Smoothing();
	}

    public void f_AddGauge(float _value, bool _immediate = false) {
		f_SetGauge(gaugeValue + _value, _immediate);
	}

    public void f_SetGauge(float _value, bool _immediate = false) {
		_value = Mathf.Clamp01(_value);
		if (_immediate) {
			value.Immediate(_value);
		}
		
		else {
			value.Begin(_value);
		}
	}

    public void f_SetFever(bool _flag) {
		isFever = _flag;
		fever.SetActive(_flag);
		uvAnim.pause = !_flag;
	}
}
