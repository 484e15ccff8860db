/*
 * A HUD entry for the "Achieve" scene: display shows or hides the whole object, interactable
 * forwards to the button, SetBadge toggles the badge icon, and OnClick requests the scene change.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralHudAchieve : MonoBehaviour {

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
		SceneSequence.f_ChangeScene("Achieve");
	}
}
