/*
 * Base for the HUD's side and center buttons: it keeps at most one click action added by this
 * class, ties the button's interactable flag to its panel, label and new badge, and can move
 * itself above or below the backdrop in sibling order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class GeneralHudButton : MonoBehaviour {
	public GeneralHud hud;

	[Header("Widgets")]
	public Button button;
	public GameObject panel;
	public ImageList labelImage;
	public Image newBadge;

	UnityAction onClickAction;

	// Sibling
	public bool upside {
		// True when this object comes after the backdrop among its siblings. The setter moves to
		// the backdrop's index only on a change, which swaps their order: at index 2 with the
		// backdrop at 5, SetSiblingIndex(5) leaves this at 5 and the backdrop at 4.
		get {
			return transform.GetSiblingIndex() >
					hud.backdrop.transform.GetSiblingIndex();
		}
		set {
			if (value != upside)
				transform.SetSiblingIndex(hud.backdrop.transform.GetSiblingIndex());
		}
	}
	// Button
	public bool interactable {
		get {
			return button.interactable;
		}
		set {
			button.interactable = value;
			panel.SetActive(value);
		}
	}
	// Display
	public bool display {
		get {
			return button.gameObject.activeSelf;
		}
		set {
			button.gameObject.SetActive(value);
		}
	}

	void Awake() {
		SetNewBadge(false);
	}

	void Start () {}
	
	void Update () {}

	public void SetListener(UnityAction _action) {
		// Drops the previous action first, so repeated calls never stack listeners; a null action
		// leaves none from this class.
		RemoveListener();
		if (_action != null) {
			onClickAction = _action;
			button.onClick.AddListener(_action);
		}
	}

	public void RemoveListener() {
		if (onClickAction != null) {
			button.onClick.RemoveListener(onClickAction);
		}
		onClickAction = null;
	}

	public void SetInteractable(bool _interactable) {
		interactable = _interactable;
		labelImage.gameObject.SetActive(_interactable);
		// Turning on also shows the new badge, so callers set the badge after this call.
		newBadge.gameObject.SetActive(_interactable);
	}

	public void SetNewBadge(bool _display) {
		newBadge.gameObject.SetActive(_display);
	}
}
