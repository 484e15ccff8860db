/*
 * HUD entry for the "Gacha" scene, reached through f_ChangeSceneForce rather than the
 * f_ChangeScene used by the other scene entries. display, interactable and SetBadge forward to the
 * object, the button and the badge icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralHudGacha : MonoBehaviour {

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

	void Awake () {
		SetBadge(false);
	}

	void Start () {}
	
	void Update () {}

	public void UpdatePoint() {}
	
	public void SetBadge(bool _display) {
		badgeIcon.gameObject.SetActive(_display);
	}

	public void OnClick() {
		SceneSequence.f_ChangeSceneForce("Gacha");
	}
}
