using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header shortcut to the present scene; the badge is set through SetBadge.
/// </summary>
public class GeneralHudPresent : MonoBehaviour {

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
	
	public void SetBadge(bool _display) {
		badgeIcon.gameObject.SetActive(_display);
	}

	public void OnClick() {
		SceneSequence.f_ChangeScene("Present");
	}
}
