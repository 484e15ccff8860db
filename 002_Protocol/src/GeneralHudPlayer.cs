/*
 * HUD marker for one player in a rank row. SetPlayer picks its background, frame and thumbnail and
 * places it at its rank slot. WarpRank jumps to a slot, MoveRank tweens to one, and a click passes
 * playerId to GeneralRoot.hud.UpsidePlayers.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralHudPlayer : MonoBehaviour {
	public GeneralHud hud;

	public int playerId;
	public int rank;

	[Header("Widgets")]
	public PositionTween tween;
	public Button button;
	public ImageList background;
	public Text count;
	public ImageAtlas thumb;
	public ImageList frame;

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

	/// <summary>
	/// Slot positions indexed by rank, so rank must be 0 to 4; index 0 is the center and 1 to 4 run
	/// left to right.
	/// </summary>
	public static readonly Vector3[] rankPosition = new Vector3[] {
		new Vector3(   0, 605, 0),
		new Vector3(-265, 605, 0),
		new Vector3( -90, 605, 0),
		new Vector3(  90, 605, 0),
		new Vector3( 265, 605, 0),
	};

	void Awake () {}

	void Start () {}
	
	void Update () {}

	public void SetPlayer(int _playerId, int _tamanekoId, int _rank, int _count) {
		playerId = _playerId;
		// _playerId is also used as the image index for background and frame.
		background.Change(_playerId);
		frame.Change(_playerId);
		thumb.Change( UITamaNekoThumb.ToString(_tamanekoId) );
		WarpRank( _rank );
		SetCount(_count);
	}
	public void SetCount(int _count) {
		count.text = string.Empty+_count+"個";
	}

	public void WarpRank(int _rank) {
		// Stops any running tween first so it cannot carry the marker away from the new slot.
		tween.Stop();
		rank = _rank;
		transform.localPosition = rankPosition[rank];
	}
	public void MoveRank(int _newRank) {
		// Reads the old rank before overwriting it so the tween starts from the current slot; rank
		// 1 to 3 tweens from x -265 to 90.
		tween.from = rankPosition[rank];
		tween.to   = rankPosition[_newRank];
		tween.Play();

		rank = _newRank;
	}

	public void OnClick() {
		Debug.Log(name+": OnClick()");
		GeneralRoot.hud.UpsidePlayers(playerId);
	}
}
