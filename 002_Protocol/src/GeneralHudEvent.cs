/*
 * HUD entry whose click pushes the "Event" popup through PushOpenDispose. display toggles the
 * whole object, interactable forwards to the button and SetBadge to the badge icon, which Awake
 * leaves as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralHudEvent : MonoBehaviour {

	public GeneralHud hud;

	[Header("Widgets")]
	public Button button;
	public Image badgeIcon;

	public bool display {
		get {
			return gameObject.activeSelf;
		}
		set {
			gameObject.SetActive(value);
		}
	}
	public bool interactable {
		get {
			return button.interactable;
		}
		set {
			button.interactable = value;
		}
	}

	void Awake () {}

	void Start () {}
	
	void Update () {}

	public void UpdatePoint() {}
	
	public void SetBadge(bool _value) {
		badgeIcon.gameObject.SetActive(_value);
	}

	public void OnClick() {
		GeneralRoot.popup.PushOpenDispose("Event");
	}
}
