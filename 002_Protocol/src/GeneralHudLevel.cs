/*
 * HUD level display: UpdateLevel runs at Start and writes the player's level into the digits. It
 * sets the gauge to the fraction of experience toward the next level, and fills it at the level
 * cap or when the values give no usable fraction. A click opens the player's own profile.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralHudLevel : MonoBehaviour {
	public GeneralHud hud;

	[Header("Widgets")]
	public Button button;
	public ImageValue level;
	public Slider gauge;

	// Sibling
	public bool upside {
		get {
			return transform.GetSiblingIndex() >
					hud.backdrop.transform.GetSiblingIndex();
		}
		set {
			if (value != upside)
				transform.SetSiblingIndex(hud.backdrop.transform.GetSiblingIndex());
		}
	}
	// Display
	public bool display {
		get {
			return gameObject.activeSelf;
		}
		set {
			gameObject.SetActive(value);
		}
	}
	// Button
	public bool interactable {
		get {
			return button.interactable;
		}
		set {
			button.interactable = value;
		}
	}

	public void UpdateLevel() {
		// Without player data fixed values are shown and nothing else is read.
		if (PlayerData.player == null) {
			level.value = 123;
			gauge.value = 0.5f;
			return;
		}
		
		level.value = PlayerData.player.level;

		// 最大レベルかどうか判定
		bool isMaxLevel = false;
		if (PlayerData.player.level ==
			GameDB.GetPlayerLevelCap()) {
			// 次のレベルの情報を取得
			PlayerDB.LevelTable nextLevelInfo =
				PlayerDB.f_GetLevelTableByLevel(
					PlayerData.player.level+1);
			// At the cap the next level's table is still read; experience no more than one below
			// its total_exp counts as maxed.
			isMaxLevel = (PlayerData.player.experience >= nextLevelInfo.total_exp-1);
		}
		
		// ゲージ計算に使用する値がおかしくないかの判定もかねて
		// 最大レベルの判定をしている
		if ((PlayerData.player.now_exp != PlayerData.player.next_exp)
			&& !isMaxLevel) {
			// For example, now_exp 30 and next_exp 120 give 0.25; equal values, including 0 and 0,
			// skip the division and fill the gauge.
			gauge.value = (float)PlayerData.player.now_exp /
				(float)PlayerData.player.next_exp;
		} else {
			// ゲージを満タンにする
			gauge.value = 1.0f;
		}
	}

	void Start () {
		UpdateLevel();
	}

	public void OnClick() {
		PopupProfile.OpenMyProfile(true);
	}
}
