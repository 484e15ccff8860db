using UnityEngine;
using Extra.UI;

/// <summary>
/// Letters swell one after another: each starts Delay seconds after the previous one and stays
/// enlarged for Wave seconds within a Cycle-second loop.
/// </summary>
public class UIShootingFeverAnim : MonoBehaviour {
	const float Cycle = 7.0f / 10.0f;	//	1 Cycleの時間
	const float Wave  = 5.0f / 10.0f;	//	1文字が強調される時間
	const float Delay = 1.0f / 20.0f;	//	各文字のディレイ
	public GameObject[]	letters;	//	文字の花片一覧
	public float timer = 0.0f;
	
	void OnEnable() {
		timer = 0.0f;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//	文字たちのスケールを変更
		for (int i = 0; i < letters.Length; i++) {
			float scale = 1.0f;
			if (Delay * i <= timer && timer < Delay * i + Wave) {
				// Scale peaks at 1.5 when a letter's wave starts and eases back to 1.0 by its end.
				scale = 1.0f + 0.5f * Easing.Sine((Delay * i + Wave - timer) / Wave);
			}

			letters[i].transform.localScale = Vector3.one * scale;
		}
		
		//	timerのカウント
		timer += Time.deltaTime;
		// With 0.7 s cycles and 0.05 s delays, letters past index 4 have waves cut off when the
		// timer wraps.
		timer %= Cycle;
	}
}
