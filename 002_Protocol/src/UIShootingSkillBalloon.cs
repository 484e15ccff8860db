/*
 * Animates a skill balloon with scale tweens: f_Open plays the balloon, star and panel tweens, and
 * f_Close reverses only the panel. Setting open or close to true triggers the same call on the
 * next Update, which then clears the flag.
 */
using UnityEngine;
using Extra.UI;

public class UIShootingSkillBalloon : MonoBehaviour {
	public ScaleTween	panelTween;
	public ScaleTween	balloonTween;
	public UnityEngine.UI.Text		skillName;
	public ImageCount	gradeStar;
	public ScaleTween[]	starTween;
	public bool			open	= false;
	public bool			close	= false;

	void Awake () {
	
	}

	void Start () {
	
	}

	void Update() {
		if (open) {
			open = false;
			f_Open();
		}

		if (close) {
			close = false;
			f_Close();
		}
	}

    public void f_Initialize() {
		transform.localScale = Vector3.zero;
	}

    public void f_Open() {
		balloonTween.Play();
		foreach(var star in starTween) {
			star.Play();
		}
		panelTween.Play();
	}

    public void f_Close() {
		panelTween.Reverse();
	}
}
