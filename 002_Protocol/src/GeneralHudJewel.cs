/*
 * HUD counter for the player's jewels: UpdatePoint copies PlayerData.player.jewel into the digits,
 * interactable also toggles the plus mark, and upside reorders it against the backdrop. A click
 * calls GeneralRoot.payment.OpenPayment(true).
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralHudJewel : MonoBehaviour {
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
		point.value = PlayerData.player.jewel;
	}

	public void OnClick() {
		GeneralRoot.payment.OpenPayment(true);
	}
}
