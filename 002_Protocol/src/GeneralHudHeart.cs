/*
 * HUD counter for the player's heart and max_heart. UpdatePoint copies both values and tints the
 * current-value digits when heart exceeds the maximum. The plus mark follows interactable, and a
 * click pushes the "NekocanList" popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralHudHeart : MonoBehaviour {
	public GeneralHud hud;

	[Header("Widgets")]
	public Button button;
	public ImageValue point;
	public ImageValue maxPoint;
	public GameObject plus;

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
			plus.SetActive(value);
		}
	}

	public void UpdatePoint() {
		point.value = PlayerData.player.heart;
		maxPoint.value = PlayerData.player.max_heart;

		// ネコカンが多すぎるわよの表示
		Color targetColor = new Color(1f, 1f, 1f, 1f);
		if (PlayerData.player.heart > PlayerData.player.max_heart) {
			targetColor = new Color(
				0xff / (float)0xff,
				0xa6 / (float)0xff,
				0xd9 / (float)0xff,
				1f);
		}
		foreach(Image image in point.images) {
			image.color = targetColor;
		}
	}

	public void OnClick() {
		GeneralRoot.popup.PushOpen("NekocanList");
	}
}
