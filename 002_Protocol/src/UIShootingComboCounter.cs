/*
 * Displays the combo count. The panel scales in when a combo starts from zero and reverses out
 * when the count falls back to zero; any other change pulses the number with scale and color
 * tweens. comboCount remembers the last value shown, so a call with the same count does nothing.
 */
using UnityEngine;
using Extra.UI;

public class UIShootingComboCounter : MonoBehaviour {

    public ScaleTween panel;
    public ImageValue count;
    public ScaleTween scaleTween;
    public ColorTween colorTween;
    public Animator comboFlash;
    //---------------------------------------------------------------------
    [Header("Parameter")]
    public int comboCount;
    //---------------------------------------------------------------------

    void Start ()
    {
        panel.transform.localScale = Vector3.zero;
        scaleTween.transform.localScale = Vector3.one;
        count.value = 0;
    }
	void Update ()
    {

	}
    public void InstantiateEffect()
    {
        if(comboFlash != null)
        {
            // Each start or change to a nonzero count spawns a new copy of comboFlash under this
            // object.
            GameObject _va = (GameObject)Instantiate(comboFlash.gameObject);
            _va.transform.parent = transform;
            _va.transform.localScale = Vector3.one;
            _va.transform.localPosition = Vector3.zero;
        }
    }
    public void SetCount(int _comboCount)
    {
        if (comboCount == _comboCount) { return; }

        // Coming from zero, the number is set before the panel opens, so it appears already
        // correct.
        if (comboCount == 0)
        {
            count.value = _comboCount;
            panel.Play();
            InstantiateEffect();
        }
        else if (_comboCount == 0)
        {
            // The number is left as it was while the panel closes.
            panel.Reverse();
        }
        else
        {
            count.value = _comboCount;
            scaleTween.Play();
            colorTween.Play();
            InstantiateEffect();
        }

        comboCount = _comboCount;
    }
}
