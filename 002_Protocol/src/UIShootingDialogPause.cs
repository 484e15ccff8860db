/*
 * Pause menu for the shooting scene: it shows the clear condition, mission progress and the volume
 * and finger-offset sliders, and offers resume or retire. Open loads the slider values from
 * SaveData, opens backdrop and window, then refreshes the widgets from ShootingCtx and
 * AudioManager; Close and OnClick_PauseBack write the values back. Slider callbacks apply changes
 * live, and retiring goes through a confirm popup whose Yes closes the menu and exits through
 * SceneShooting.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIShootingDialogPause : MonoBehaviour {
	public DialogBackdrop   backdrop;
	public PopupWindow      window;
	public PopupWindow      confirm;

	[Header("Widgets")]
	public GameObject       condition;
	public GameObject       rankingAttack;
	public Text             clearCond;
	public Image            clearIcon;
	public GameObject       mission;
	public ImageList[]      missionIcons;
	public GameObject       missionComplete;
	public GameObject       missionNotChallenge;
	public Text             missionBriefing;
	public Slider           bgmVolume;
	public Slider           seVolume;
	public Slider           fingerOffset;
	
	[Header("Params")]
	public int score = 0;

	public void Open() {
		GetSaveData();

		backdrop.Open(false);
		window.OpenQuick();

		UpdateWidgets();
	}
	
	public void Close(bool _quick = true) {
		SetSaveData();

		backdrop.Close(_quick);
		window.Close(_quick);
	}

	void GetSaveData() {
		bgmVolume.value     = SaveData.f_GetFloat("Option.BgmVolume", 1f);
		seVolume.value      = SaveData.f_GetFloat("Option.SeVolume", 1f);
		fingerOffset.value  = SaveData.f_GetFloat("Option.FingerOffset", ShootingCtx.fingerOffsetDefalut);
	}

	void SetSaveData() {
		SaveData.f_SetFloat("Option.BgmVolume", bgmVolume.value);
		SaveData.f_SetFloat("Option.SeVolume", seVolume.value);
		// Saves ShootingCtx.fingerOffset rather than the slider; the two agree once
		// OnValueChanged_FingerOffset has handled the slider's change.
		SaveData.f_SetFloat("Option.FingerOffset", ShootingCtx.fingerOffset);
	}

	void UpdateWidgets() {
		UpdateClearCond();
		UpdateMission();
		UpdateSound();
	}

	void UpdateClearCond() {
		if (ShootingCtx.isTutorial) {
			condition.SetActive(false);
			rankingAttack.SetActive(true);
			rankingAttack.transform.Find("Message").GetComponent<Text>().text = LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuTutorialMessage");
		}

		else if (ShootingCtx.isExistClearTarget) {
			condition.SetActive(true);
			rankingAttack.SetActive(false);
			
			if (ShootingCtx.isBossStage) {
				clearCond.text = LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuTargetBossMessage");
				clearIcon.gameObject.SetActive(false);
			}

			else {
				// The localized message is appended after the counts, e.g. score 1200 and
				// targetScore 1500 give "1200/1500" plus the message, with the clear icon hidden
				// until score reaches 1500.
				clearCond.text = string.Format("{0}/{1}" + LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuTargetScoreMessage"), score, ShootingCtx.targetScore);
				clearIcon.gameObject.SetActive(score >= ShootingCtx.targetScore);
			}
		}

		else {
			condition.SetActive(false);
			rankingAttack.SetActive(true);
			rankingAttack.transform.Find("Message").GetComponent<Text>().text = LocalizeDB.f_GetLocalize("world", "ShootingPauseMenuChallengeMessage");
		}
	}
	
	void UpdateMission() {
		if (ShootingCtx.isExistMission) {
			mission.SetActive(true);

			if (ShootingCtx.isChallengeMission) {
				// A count of 0 to 2 lights that many icons, e.g. 2 turns icons 0 and 1 on and icon
				// 2 off; 3 or more takes the complete branch.
				if (ShootingCtx.missionClearCount < 3) {
					missionIcons[0].Change(ShootingCtx.missionClearCount > 0 ? "on": "off");
					missionIcons[1].Change(ShootingCtx.missionClearCount > 1 ? "on": "off");
					missionIcons[2].Change(ShootingCtx.missionClearCount > 2 ? "on": "off");
					missionComplete.SetActive(false);
					missionNotChallenge.SetActive(false);
					missionBriefing.gameObject.SetActive(true);
					missionBriefing.text = ShootingCtx.missionText;
				}
				
				else {
					missionIcons[0].Change("on");
					missionIcons[1].Change("on");
					missionIcons[2].Change("on");
					missionComplete.SetActive(true);
					missionNotChallenge.SetActive(false);
					missionBriefing.gameObject.SetActive(false);
				}
			}
			
			else {
				missionIcons[0].Change("off");
				missionIcons[1].Change("off");
				missionIcons[2].Change("off");
				missionComplete.SetActive(false);
				missionNotChallenge.SetActive(true);
				missionBriefing.gameObject.SetActive(false);
			}
		}

		else {
			mission.SetActive(false);
		}
	}
	
	void UpdateSound() {
		// Runs after GetSaveData in Open, so the sliders end up showing AudioManager's current
		// volumes rather than the saved ones.
		bgmVolume.value = AudioManager.bgmVolume;
		seVolume.value  = AudioManager.seVolume;
	}

	// callback
    public void OnValueChanged_BgmVolume(float _value) {
		AudioManager.bgmVolume = _value;
		AudioManager.f_UpdateVolume();
	}

    public void OnValueChanged_SeVolume(float _value) {
		AudioManager.seVolume = _value;
		// SE volume goes to both AudioManager and UISystem; unlike BGM, no f_UpdateVolume call
		// follows.
		UISystem.seVolume = _value;
	}

    public void OnValueChanged_FingerOffset(float _value) {
		ShootingCtx.fingerOffset = _value;
	}

    public void OnClick_PauseBack() {
		SetSaveData();
		backdrop.Close(false);
		window.Close();
	}

	public void OnClick_PauseRetire() {
		// Only one of window and confirm is shown at a time; OnClick_ConfirmNo swaps them back.
		window.Close(true);
		confirm.Open();
	}
	
    public void OnClick_ConfirmYes() {
		Close(true);
		SceneShooting.Instance.f_OnExit(false);
	}

    public void OnClick_ConfirmNo() {
		confirm.Close(true);
		window.Open();
	}
}
