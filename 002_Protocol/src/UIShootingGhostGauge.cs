/*
 * Shows two sliders and thumbnails side by side, one for the ghost and one for the player; the
 * setters write slider values directly and pick each thumbnail by UITamaNekoThumb's string for the
 * given id.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIShootingGhostGauge : MonoBehaviour {
	public Slider ghostGauge;
	public Slider playerGauge;
	public ImageAtlas ghostThumb;
	public ImageAtlas playerThumb;
	public Tweener ghostTween;
	public Tweener playerTween;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetGhostThumb(int _tamaNekoId) {
		ghostThumb.Change(UITamaNekoThumb.ToString(_tamaNekoId));
	}

    public void SetPlayerThumb(int _tamaNekoId) {
		playerThumb.Change(UITamaNekoThumb.ToString(_tamaNekoId));
	}

    public void SetGhostGauge(float _value) {
		ghostGauge.value = _value;
	}

    public void SetPlayerGauge(float _value) {
		playerGauge.value = _value;
	}
}
