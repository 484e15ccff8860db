/*
 * Toggles the fever header and footer and the buff effect objects; fever starts hidden on Awake,
 * and GetBuffEffectFlag reports the buff object's own active flag.
 */
using UnityEngine;

public class UIShootingEffect : MonoBehaviour {
	public GameObject feverHeader;
	public GameObject feverFooter;
	public GameObject buffEffect;

	void Awake() {
		SetFever(false);
	}

    public void SetFever(bool _flag) {
		feverHeader.gameObject.SetActive(_flag);
		feverFooter.gameObject.SetActive(_flag);
	}

    public void SetBuffEffect(bool _flag) {
		buffEffect.gameObject.SetActive(_flag);
	}

    public bool GetBuffEffectFlag() {
		return buffEffect.gameObject.activeSelf;
	}
}
