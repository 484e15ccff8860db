/*
 * Fades groups of scene lights each frame toward dark or full brightness depending on two flags,
 * and plays named states on the Animator on the same object. Initialize must run first, because it
 * looks up five child lights by fixed names that f_UpdateLight later writes to. Two intensities
 * are tracked separately: one for the props and UI lights, one for the main and sub lights.
 */
using UnityEngine;

public class ShootingLightManager : MonoBehaviour {
	private Animator lightAnimator;
	private Light lightMain;
	private Light lightSub;
	private Light lightProps;
	private Light lightSetProps;
	private Light lightUI3D;

	private float lightIntensity = 1.0f;
	private float lightIntensity2 = 1.0f;

	//==============================================================================
	/**
	 * 初期化
	 */
	//==============================================================================
	public void Initialize() {
		this.lightAnimator = GetComponent<Animator>();
		this.lightMain = this.lightAnimator.transform.Find("LightMain").GetComponent<Light>();
		this.lightSub = this.lightAnimator.transform.Find("LightSub").GetComponent<Light>();
		this.lightProps = this.lightAnimator.transform.Find("LightProps").GetComponent<Light>();
		this.lightSetProps = this.lightAnimator.transform.Find("LightSetProps").GetComponent<Light>();
		this.lightUI3D = this.lightAnimator.transform.Find("LightUI3D").GetComponent<Light>();
	}

	public void Play(string _state) {
		lightAnimator.Play(_state);
	}

	public void f_UpdateLight(bool _flag1, bool _flag2) {
		if(_flag1 || _flag2) {
			// Dimming runs at 4 per second and brightening at 2 per second, clamped to the range 0
			// to 1. At 60 fps a full fade-out takes 15 frames and a restore takes 30. Lights are
			// written only while a value is still changing.
			if(lightIntensity > 0.0f) {
				lightIntensity = Mathf.Max(lightIntensity - Time.deltaTime * 4.0f, 0.0f);
				lightProps.intensity = lightIntensity;
				lightSetProps.intensity = lightIntensity;
				// The UI3D light follows 0.2 above the props lights, so it stays at 0.2 when they
				// reach 0.
				lightUI3D.intensity = Mathf.Max(lightIntensity + 0.2f, 0.0f);
			}
		} else {
			if(lightIntensity < 1.0f) {
				lightIntensity = Mathf.Min(lightIntensity + Time.deltaTime * 2.0f, 1.0f);
				lightProps.intensity = lightIntensity;
				lightSetProps.intensity = lightIntensity;
				lightUI3D.intensity = Mathf.Min(lightIntensity + 0.2f, 1.0f);
			}
		}

		// The main and sub lights dim only for _flag2, while the props lights dim for either flag.
		if(_flag2) {
			if(lightIntensity2 > 0.0f) {
				lightIntensity2 = Mathf.Max(lightIntensity2 - Time.deltaTime * 4.0f, 0.0f);
				lightMain.intensity = lightIntensity2;
				lightSub.intensity = lightIntensity2;
			}
		} else {
			if(lightIntensity2 < 1.0f) {
				lightIntensity2 = Mathf.Min(lightIntensity2 + Time.deltaTime * 2.0f, 1.0f);
				lightMain.intensity = lightIntensity2;
				lightSub.intensity = lightIntensity2;
			}
		}
	}
}
