/*
 * Wraps a Toggle whose handle slides between offPosition and onPosition through a PositionTween.
 * Set snaps the handle to the end for the new value, while Play animates it from its current
 * position, so a half-finished slide carries on from where it is.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class UIToggleButton : MonoBehaviour
{
    // Public

    public bool         interactable        { get { return toggle.interactable; } set { toggle.interactable = value; } }
    public bool         isOn            { get { return toggle.isOn; }       set { Set( value ); } }

    [Header("Widgets")]
    public Toggle           toggle;
    public PositionTween    handleTween;
    public bool     setOnStart;
    public Vector3  offPosition;
    public Vector3  onPosition;


    void Start()
    {
        if (setOnStart == true)
        {
            Set(isOn);
        }

    }

    public void Set(bool _isOn)
    {   
        toggle.isOn = _isOn;
        // The tween's from becomes the opposite end and its to becomes the chosen end, and the
        // handle is then placed at to without animating.
        handleTween.from = (isOn == false) ? onPosition : offPosition;
        handleTween.to = (isOn == false) ? offPosition : onPosition;

        handleTween.transform.localPosition = handleTween.to;
    }

    public void Play()
    {
        handleTween.from = handleTween.transform.localPosition;
        handleTween.to = (isOn == false) ? offPosition : onPosition;
        handleTween.Play();        
    }
}
