/*
 * HUD counter for the player's coins: UpdatePoint copies PlayerData.player.coin into the digits,
 * and interactable also shows or hides the plus mark. A click pushes the "CoinList" popup, and
 * upside moves the counter above or below the backdrop.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralHudCoin : MonoBehaviour {
	public GeneralHud hud;

	[Header("Widgets")]
	public Button button;
	public ImageValue point;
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
		point.value = PlayerData.player.coin;
	}

	void Start () {}

	public void OnClick() {
		GeneralRoot.popup.PushOpen("CoinList");
	}
}
