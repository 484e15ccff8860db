/*
 * Animates a header bar and a footer bar by tweening the size of their RectTransforms at 720 wide
 * between 700 and 170 high. Awake snaps both bars to the tall 700 size. Open shrinks them to 170
 * over 0.6 seconds, Close grows them back, and Vibration bounces them between 170 and 220. Each
 * animating method rewrites every tween setting before Play, so the calls can come in any order.
 */
using UnityEngine;
using Extra.UI;

public class UIShootingBackground : MonoBehaviour
{
    public SizeDeltaTween header;
    public SizeDeltaTween footer;

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Only toggles visibility and leaves the sizes as they are.
    /// </summary>
    public void Display(bool _flag)
    {
        header.gameObject.SetActive(_flag);
        footer.gameObject.SetActive(_flag);
    }
    /// <summary>
    /// Sets the size directly with no tween, so the bars start fully extended.
    /// </summary>
    public void Initialize()
    {
        ((RectTransform)header.transform).sizeDelta = new Vector2(720, 700);
        ((RectTransform)footer.transform).sizeDelta = new Vector2(720, 700);
    }
    public void Open()
    {
        //--- header
        {
            header.from = new Vector2(720, 700);
            header.to = new Vector2(720, 170);
            header.easingType = Easing.Type.EaseInOutQuint;
            header.playStyle = Tweener.PlayStyle.Once;
            header.delay = 0.01f;
            header.duration = 0.6f;
            header.Play();
        }
        //--- footer
        {
            footer.from = new Vector2(720, 700);
            footer.to = new Vector2(720, 170);
            footer.easingType = Easing.Type.EaseInOutQuint;
            footer.playStyle = Tweener.PlayStyle.Once;
            footer.delay = 0.01f;
            footer.duration = 0.6f;
            footer.Play();
        }
    }
    /// <summary>
    /// Starts from 170, the size Open leaves, and plays 0.2-second YoYo tweens with no delay.
    /// </summary>
    public void Vibration()
    {
        //--- header
        {
            header.from = new Vector2(720, 170);
            header.to = new Vector2(720, 220);
            header.easingType = Easing.Type.Linear;
            header.playStyle = Tweener.PlayStyle.YoYo;
            header.delay = 0.0f;
            header.duration = 0.2f;
            header.Play();
        }
        //--- footer
        {
            footer.from = new Vector2(720, 170);
            footer.to = new Vector2(720, 220);
            footer.easingType = Easing.Type.Linear;
            footer.playStyle = Tweener.PlayStyle.YoYo;
            footer.delay = 0.0f;
            footer.duration = 0.2f;
            footer.Play();
        }
    }
    /// <summary>
    /// The header sets to before from, but both bars end up with the same values, tweening from 170
    /// to 700.
    /// </summary>
    public void Close()
    {
        //--- header
        {
            header.to = new Vector2(720, 700);
            header.from = new Vector2(720, 170);
            header.easingType = Easing.Type.EaseInOutQuint;
            header.playStyle = Tweener.PlayStyle.Once;
            header.delay = 0.01f;
            header.duration = 0.6f;
            header.Play();
        }
        //--- footer
        {
            footer.from = new Vector2(720, 170);
            footer.to = new Vector2(720, 700);
            footer.easingType = Easing.Type.EaseInOutQuint;
            footer.playStyle = Tweener.PlayStyle.Once;
            footer.delay = 0.01f;
            footer.duration = 0.6f;
            footer.Play();
        }
    }
}
