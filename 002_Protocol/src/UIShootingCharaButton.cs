/*
 * Shows one character's button in the shooting HUD: its icon, colored effect, circular skill
 * gauge, skill balloon and max-gauge effect. The slot number indexes three static tables. Slot 0
 * is centered at full size, and slots 1 and 2 sit at -240 and +240 at 0.7 scale. The gauge is a
 * SmoothFloat whose target f_SetSkillGauge and f_AddSkillGauge change, and which Update eases into
 * the TorusImage fill. f_Initialize must run before skillType or the balloon methods are used,
 * because they read shootingChara.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Extra.UI;

public class UIShootingCharaButton : MonoBehaviour
{
    public enum Position
    {
        Center,
        Left,
        Right,
    }

    /// <summary>
    /// Current slot; it must stay between 0 and 2 because it indexes the three-entry tables below.
    /// </summary>
    public int position;
    //---------------------------------------------------------------------
    [Header("Widgets")]
    public ScaleTween scaleTween;
    public ImageAtlas charaIcon;
    public TorusImage skillGauge;
    public ImageList backColor;
    public GameObjectList effect;
    //---------------------------------------------------------------------
    public GameObject skillBalloonRoot;
    public UIShootingSkillBalloon[] skillBalloon;
    //---------------------------------------------------------------------
    [Header("Skill Max Effect")]
    public GameObject skillMaxBack;
    public GameObject skillMaxFront;
    //---------------------------------------------------------------------
    private static Vector3[] buttonPosition = new Vector3[]
    {
        new Vector3(0f, -531f, 0f),
        new Vector3(-240f, -531f, 0f),
        new Vector3(240f, -531f, 0f),
    };
    private static Vector3[] buttonScale = new Vector3[]
    {
        new Vector3(1f, 1f, 1f),
        new Vector3(0.7f, 0.7f, 0.7f),
        new Vector3(0.7f, 0.7f, 0.7f),
    };
    /// <summary>
    /// On the side slots the balloon leans 20 units toward the center: +20 on the left slot and -20
    /// on the right slot.
    /// </summary>
    private static Vector3[] skillBalloonPosition = new Vector3[]
    {
        new Vector3(0f, 35f, 0f),
        new Vector3(20f, 35f, 0f),
        new Vector3(-20f, 35f, 0f),
    };
    //---------------------------------------------------------------------
    public ShootingChara shootingChara { get; private set; }
    /// <summary>
    /// Holds the smoothed value from the last Update.
    /// </summary>
    public float skillGaugeV;
    SmoothFloat skillValue = new SmoothFloat(0.0f, 0.1f, 0.01f);
    public float skillGaugeValue
    {
        // The target, so ShootingChara.UpdateSkillGauge sees the gauge fill on the adding kill.
        get { return skillValue.target; }
    }
    public bool isFever { get; private set; }
    public int skillType
    {
        get { return shootingChara.skillDB.skill_type; }
    }
    //---------------------------------------------------------------------

    void Awake()
    {
        f_SetSkillGauge(0, true);
        f_SetFever(false);
        foreach (var v in skillBalloon)
        {
            if (v != null) { v.f_Initialize(); }
        }
    }
    void Start()
    {

    }
    /// <summary>
    /// Eases the gauge fill toward its target each frame.
    /// </summary>
    void Update()
    {
        skillGaugeV = skillValue.Smoothing();
        skillGauge.fillAmount = skillValue.Smoothing();
    }
    /// <summary>
    /// Pops the button in from zero scale to its slot's scale, with the center slot starting 0.1 s
    /// before the side slots. The loop starts at 1, so balloon 0 is never toggled; only the balloon
    /// at skillType is shown and filled, so skillType must be a valid index into skillBalloon.
    /// </summary>
    public void f_Initialize(ShootingChara _chara, int _position)
    {
        shootingChara = _chara;

        f_SetPosition(_position);

        //---
        scaleTween.transform.localScale = Vector3.zero;
        //---
        scaleTween.easingType = Easing.Type.EaseOutBack;
        scaleTween.from = Vector3.zero;
        scaleTween.to = buttonScale[_position];
        scaleTween.delay = (_position == 0) ? 0.1f : 0.2f;
        scaleTween.duration = 0.4f;
        scaleTween.Play();
        //---

        skillBalloonRoot.transform.localPosition = skillBalloonPosition[_position];
        for (int i = 1; i < skillBalloon.Length; i++) { skillBalloon[i].gameObject.SetActive(i == skillType); }
        SkillDB.Localize _skillData = SkillDB.f_GetLocalizeById(shootingChara.skillDB.skill_id);
        // Spaces in the skill name become line breaks in the balloon.
        skillBalloon[skillType].skillName.text = _skillData.name.Replace(" ", "\n");
        // The last two digits of character_id set the star count; for example, 1203 gives 3.
        skillBalloon[skillType].gradeStar.SetCount(shootingChara.info.character_id % 100);
    }
    public void f_SetCharaIcon(int _charaId)
    {
        charaIcon.Change("TamaNeko_" + _charaId);
    }
    public void f_SetEffectColor(int _colorId)
    {
        backColor.Change(_colorId);
        effect.Change(_colorId);
    }
    public void f_AddSkillGauge(float _value, bool _immediate = false)
    {
        // Added to the target, not the smoothed display value, so kills within the smoothing time
        // all count.
        f_SetSkillGauge(skillValue.target + _value, _immediate);
    }
    /// <summary>
    /// Clamps to the range 0 to 1. For example, adding 0.3 to 0.8 gives 1, which also turns on the
    /// max effect. _immediate jumps the display to the value; otherwise it eases there.
    /// </summary>
    public void f_SetSkillGauge(float _value, bool _immediate = false)
    {
        _value = Mathf.Clamp01(_value);
        if (_immediate)
        {
            skillValue.Immediate(_value);
        }
        else
        {
            skillValue.Begin(_value);
        }
        f_SetSkillMaxEffect(_value == 1);
    }
    public void f_SetFever(bool _flag)
    {
        isFever = _flag;
    }
    /// <summary>
    /// Places the button and sets its scale at once, with no tween.
    /// </summary>
    public void f_SetPosition(int _position)
    {
        position = _position;
        transform.localPosition = buttonPosition[_position];
        scaleTween.transform.localScale = buttonScale[_position];
    }
    /// <summary>
    /// Only animates the scale, from the old slot's value to the new slot's; unlike f_SetPosition,
    /// it leaves localPosition unchanged.
    /// </summary>
    public void f_MovePosition(int _position)
    {
        scaleTween.easingType = Easing.Type.EaseOutBack;
        scaleTween.from = buttonScale[position];
        scaleTween.to = buttonScale[_position];
        scaleTween.duration = 0.3f;
        scaleTween.delay = 0f;
        position = _position;
        scaleTween.Play();
    }
    public void f_SetSkillMaxEffect(bool _flag)
    {
        skillMaxBack.gameObject.SetActive(_flag);
        skillMaxFront.gameObject.SetActive(_flag);
    }
    /// <summary>
    /// Opens or closes only the balloon for the current skill type.
    /// </summary>
    public void f_SetSkillBalloon(bool _flag)
    {
        if (_flag)
        {
            skillBalloon[skillType].f_Open();
        }
        else
        {
            skillBalloon[skillType].f_Close();
        }
    }
}
