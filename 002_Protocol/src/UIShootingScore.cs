/*
 * Displays the score as an image number that counts toward the target score by a fixed step per
 * frame, and spawns a popup for each addition. f_SetScore stores the target and computes the step;
 * Update moves nowScore by it and clamps any overshoot to score; f_AddScore adds to the target and
 * creates the popup only when a non-zero position is given.
 */
using UnityEngine;
using Extra.UI;

public class UIShootingScore : MonoBehaviour {
	public ImageValue	imageScore;
	public ShootingEffect scoreEffect;
	int			nowScore = 0;
	int			delta    = 0;
	public int	score { get; private set; }

	public bool isDisplayScore { get { return imageScore.gameObject.activeInHierarchy; } }

	void Awake() {
		f_SetScore(0, true);
		f_DisplayScore(true);
		f_DisplayFever(false);
	}

	void Start() {
	}

	void Update() {
		if (nowScore < score) {
			nowScore += delta;
			if (nowScore > score) {
				nowScore = score;
			}
			imageScore.value = nowScore;
		}
		
		else if (nowScore > score) {
			nowScore += delta;
			if (nowScore < score) {
				nowScore = score;
			}
			imageScore.value = nowScore;
		}
	}

    public void f_AddScore(int _score, int _combo, Vector3 _position, Vector3 _offset, bool _immediate = false) {
		f_SetScore(score + _score, _immediate);

		if (_position != Vector3.zero) {
			f_CreateScoreAnime(_position, _score, _combo, _offset);
		}
	}

    public void f_SetScore(int _score, bool _immediate = false) {
		score = _score;
		if (_immediate) {
			nowScore = score;
		}
		
		//	加算をディレイする場合は以下を使用
		delta = (score - nowScore) / 13;
		if (delta == 0) {
			delta = score < nowScore ? -1 : 1;
		}

		imageScore.value = nowScore;
	}

    public void f_DisplayScore(bool _flag) {
		imageScore.gameObject.SetActive(_flag);
	}

    public void f_DisplayFever(bool _flag) {

	}

	//	エフェクト生成
	void f_CreateScoreAnime(Vector3 _position, int _score, int _combo, Vector3 _offset ) {
		GameObject obj = (GameObject)Instantiate(scoreEffect.gameObject);
        obj.transform.SetParent(SceneShooting.uiInstance);
		obj.transform.position = _position + _offset;
		obj.transform.localEulerAngles = Vector3.zero;
		// Popups grow with combo, e.g. combo 10 gives scale 1.5.
		obj.transform.localScale = Vector3.one * (1.0f + _combo * 0.05f);
		obj.SetActive(true);

		ImageValue image = obj.GetComponentInChildren<ImageValue>();
		image.SetValue(_score);
	}
}
