/*
 * Manages the playable characters as a static roster: one component per entry of
 * ShootingCtx.characterInfos, found under the Chara child, with the one whose button sits at
 * position 0 being current and feeding its parameters and ball to the shared cannon. Setup runs in
 * two steps, f_Initialize to read each chara's info and f_InitializeAfterLoad once the ball,
 * effect and cut-in managers can serve assets. Matching-colour hits fill skill gauges; ExecSkill
 * then runs a coroutine that shows cut-in and effect, stores stat modifiers in the targets'
 * skillParam slots, applies affects to scene objects, waits out the skill duration and removes the
 * modifiers. CalcParam rebuilds every chara's shooting from its base info and all slots.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static PlayerData;

public class ShootingChara : MonoBehaviour
{
	// button
	public UIShootingCharaButton uiCharaButton;
	// skillEffect
	public string skillEffectName = "None";
	public string skillAffectEffectName = "None";
	public string skillCutinName = "None";

	private ShootingSequence sequence;
	private ShootingCannon cannon;
	private ShootingBall ball;
	// skill
	private ShootingEffect skillEffect;
	private ShootingCutin skillCutin;
	private ShootingBall skillBall;
	private List<Vector3> skillBallStyle;
	private float skillCutinTime;
	private float skillEffectTime;
	private float skillAffectEffectTime;
	private float skillTimeMax;
	private int skillCount;
	/// <summary>
	/// One modifier slot per caster, indexed by the caster's index, so a chara index must be below
	/// 3; CalcParam subtracts every slot from the base parameters.
	/// </summary>
	private ShootingParam[] skillParam = new ShootingParam[3];


	// static
	public static ShootingChara[] charas {get; private set;}
	public static ShootingChara currentChara {get; private set;}
	public static int charaCount { get{ return ShootingCtx.characterInfos.Length; } }
	// charaInfo
	public CharacterInfo info {get; private set;}
	public ShootingParam shooting {get; private set;}
	// param
	public int index {get; private set;}
	public SkillDB.Skill skillDB {get; private set;}
	public SkillDB.Affect skillAffect {get; private set;}
	public ShootingEffect skillAffectEffect {get; private set;}
	public int skillLevel {get; private set;}
	// flag
	public bool isSkill {get; private set;}
	public bool isSkillEffect {get; private set;}
	public bool isAffectEffect {get; private set;}
	public bool isSkillBuff { get{ return shooting.buff_flag; } }
	public bool isSkillCutin { get{ return skillCutin != null ? skillCutin.gameObject.activeSelf : false; } }
	/// <summary>
	/// Timing 3 and 4 decide whether CheckHitAffect or CheckCreateAffect hands objects to this
	/// chara, and only while isSkill is set.
	/// </summary>
	public bool isHitAffect { get{ return isSkill && skillAffect != null && skillAffect.affect_timing == 3; } }
	public bool isCreateAffect { get{ return isSkill && skillAffect != null && skillAffect.affect_timing == 4; } }
	public bool isCurrent { get{ return button.position == 0; } }
	public bool isValid { get{ return info != null; } }
	// helper
	public UIShootingCharaButton button { get{ return uiCharaButton; } }
	public float skillCoefficient { get{ return shooting.skill; } }
	public float feverCoefficient { get{ return shooting.fever; } }
	public float scoreCoefficient { get{ return shooting.score; } }


	// Static
	public static void f_Initialize(Transform _top, int[] _debugChara, int[] _debugCharaLevel)
	{
		charas = _top.Find("Chara").GetComponentsInChildren<ShootingChara>(true);
		// Assumes at least charaCount ShootingChara children, inactive ones included; charas[i] is
		// paired with characterInfos[i] by order.
		for(var i = 0; i < charaCount; i++)
		{
			var _chara = ShootingCtx.characterInfos[i];
			charas[i].f_SetupInfo(_chara);
		}
	}
	public static ShootingChara f_InitializeAfterLoad(ShootingSequence _sequence, ShootingCannon _cannon) // current:タイムラグが発生した為ロード後に実行
	{
		for(var i = 0; i < charaCount; i++)
		{
			charas[i].f_Initialize(i, _sequence, _cannon);
			if(ShootingCtx.shootingMode == ShootingCtx.ShootingMode.Tutorial1)	// current:チュートリアルの性格キャラは非表示
			{
				charas[i].button.gameObject.SetActive(false);
			}
		}
		currentChara = charas[0];
		currentChara.f_SetCurrent();
		return currentChara;
	}
	public static List<string> GetEffectList()
	{
		var l = new List<string>();
		for(var i = 0; i < charaCount; i++)
		{
			if(charas[i].skillEffectName != "None") l.Add(charas[i].skillEffectName);
			if(charas[i].skillAffectEffectName != "None") l.Add(charas[i].skillAffectEffectName);
		}
		return l;
	}
	public static List<int> GetCutinList()
	{
		var l = new List<int>();
		for(var i = 0; i < charaCount; i++)
		{
			l.Add(charas[i].info.character_id);
		}
		return l;
	}
	public static ShootingChara ChangeChara(UIShootingCharaButton _button)
	{
		// switch position
		currentChara.button.f_MovePosition(_button.position);
		_button.f_MovePosition(0); // set 0 position

		// set current
		currentChara = _button.shootingChara;
		currentChara.f_SetCurrent();
		return currentChara;
	}
	public static void CheckHitAffect(ShootingObject _so)
	{
		for(var i = 0; i < charaCount; i++)
		{
			if(charas[i].isHitAffect)
			{
				_so.CheckSkillAffect(charas[i]);
			}
		}
	}
	public static void CheckCreateAffect(ShootingObject _so)
	{
		for(var i = 0; i < charaCount; i++)
		{
			if(charas[i].isCreateAffect)
			{
				_so.CheckSkillAffect(charas[i]);
			}
		}
	}
	public static void UpdateSkillGauge(int _color)
	{
		var _sound = false;
		for(var i = 0; i < charaCount; i++)
		{
			var chara = charas[i];
			if(chara.isSkill == false && _color == chara.info.charaDB.element)
			{
				// gauge
				var _gauge = chara.button.skillGaugeValue;
				// Each matching hit adds 1 / energy scaled by the skill coefficient; with energy
				// 20 and coefficient 1 that is 0.05, so 20 hits bring the gauge to 1. Charas
				// already in a skill gain nothing.
				chara.button.f_AddSkillGauge(1.0f / chara.skillDB.energy * chara.skillCoefficient);
				// sound
				if(_gauge != chara.button.skillGaugeValue && chara.button.skillGaugeValue >= 1f) _sound = true;
			}
		}
		// The sound plays at most once per call, when any gauge changed on this hit and now stands
		// at 1 or more.
		if(_sound)
		{
			AudioManager.f_PlaySE("SkillUse", 1.0f);
		}
	}
	public static bool GetAllBuffFlag()
	{
		var l = 0;
		for(var i = 0; i < charaCount; i++)
		{
			l += charas[i].isSkillBuff ? 1 : 0;
		}
		return l > 0;	// 1つでもBuffが入ればOK
	}


	// Activate skill
	public float ExecSkill()
	{
		// While a skill runs, a second call starts nothing and returns 0.
		if(isSkill)
		{
			return 0f;
		}
		StartCoroutine("Skill");
		// The returned delay covers the cut-in, start effect and affect effect waits, not the
		// skill duration; the affect wait is counted even when no object ends up affected.
		return skillCutinTime + skillEffectTime + skillAffectEffectTime;
	}
	private IEnumerator Skill()
	{
		Debug.Log("start skill id:" + skillDB.skill_id + " :" + name);
		isSkill = true;

		// start
		button.f_SetSkillGauge(0);
		AudioManager.f_PlaySE("SkillUse", 1.0f);
		button.f_SetSkillBalloon(true);
		if(skillCutin != null) skillCutin.gameObject.SetActive(true);
		// The cut-in is hidden after its waitTime here, whatever its own lifeTime.
		yield return new WaitForSeconds(skillCutinTime);
		if(skillCutin != null) skillCutin.gameObject.SetActive(false);
		if(skillEffect != null)
		{
			isSkillEffect = true;
			ShootingEffect.New("Skill", skillEffect, SceneShooting.spaceInstance, new Vector3(0f, 0f, 0f), 0, 0, skillLevel);
			yield return new WaitForSeconds(skillEffectTime);
			isSkillEffect = false;
		}

		// effect
		if(skillDB.param_target_type == 1)	// target self
		{
			// Target type 1 modifies only the caster; type 2 writes the caster's slot on every
			// chara, itself included; other values change no stats.
			SetSkillParam(this);
		}
		else if(skillDB.param_target_type == 2)	// target all
		{
			for(var i = 0; i < charaCount; i++)
			{
				var _chara = charas[i];
				SetSkillParam(_chara);
			}
		}
		// Recomputes every chara's params and reloads the cannon for the current chara.
		currentChara.f_SetCurrent();

		// affect
		if(skillAffect != null && skillAffect.affect_timing > 0)
		{
			var _targets = new List<ShootingObject>();
			foreach(var _so in SceneShooting.objectManager.instances.Values)
			{
				// Objects for which CheckSkillAffect returns true are collected only to decide
				// whether to wait out the affect effect time.
				var _target = _so.CheckSkillAffect(this, true);
				if(_target)
				{
					_targets.Add(_so);
				}
			}
			isAffectEffect = true;
			if(_targets.Any())
			{
				yield return new WaitForSeconds(skillAffectEffectTime);
			}
			isAffectEffect = false;
		}

		// skill effect time
		var _affectTimer = 0f;
		var _timer = 0f;
		// The skill lasts termination_value seconds of game time: the timers advance only while
		// objectManager.updateFlag is set, so paused frames do not count.
		while(_timer < skillTimeMax)
		{
			// affect new loop time
			if(skillAffect != null && skillAffect.affect_timing == 2 && _affectTimer >= skillAffect.affect_interval)
			{
				_affectTimer = 0;
				foreach(var _so in SceneShooting.objectManager.instances.Values)
				{
					_so.CheckSkillAffect(this, true);
				}
			}
			if(SceneShooting.objectManager.updateFlag)
			{
				_timer += Time.deltaTime;
				_affectTimer += Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}

		// isSkill is cleared before the params are rebuilt so f_SetCurrent hands the cannon the
		// normal ball and default style again.
		isSkill = false;

		// end
		button.f_SetSkillBalloon(false);
		if(skillDB.param_target_type == 1)	// target self
		{
			ResetSkillParam(this);
		}
		else if(skillDB.param_target_type == 2)	// target all
		{
			for(var i = 0; i < charaCount; i++)
			{
				var _chara = charas[i];
				ResetSkillParam(_chara);
				if(_chara.isCurrent)
				{
					_chara.f_SetCurrent();
				}
			}
		}
		// The caster's own parameters are refreshed either way; a caster that is not current only
		// needs CalcParam since it does not feed the cannon.
		if(isCurrent)
		{
			f_SetCurrent();
		}
		else
		{
			CalcParam();
		}
		AudioManager.f_PlaySE("SkillEnd", 1.0f);
	}


	private void f_SetupInfo(CharacterInfo _info)
	{
		info = _info;
		skillDB = _info.skillDB;
		skillAffect = SkillDB.f_GetAffectById(skillDB.affect_id);
		skillEffectName = skillDB.start_effect_id > 0 ? skillDB.start_effect_id.ToString() : "None";
		skillAffectEffectName = (skillAffect != null && skillAffect.effect_id > 0) ? skillAffect.effect_id.ToString() : "None";
		skillCutinName = "Cutin" + _info.character_id;
	}
	private void f_Initialize(int _position, ShootingSequence _sequence, ShootingCannon _cannon)
	{
		index = _position;
		sequence = _sequence;
		cannon = _cannon;
		shooting = info.shooting;
		// ball
		ball = SceneShooting.ballManager.GetBall(info.charaDB.ball_model_id);
		skillBall = SceneShooting.ballManager.GetBall(skillDB.ball_model_id);
		// skill
		skillEffect = SceneShooting.effectManager.GetEffect(skillEffectName);
		skillAffectEffect = SceneShooting.effectManager.GetEffect(skillAffectEffectName);
		skillCutin = SceneShooting.cutinManager.GetCutin(skillCutinName);
		skillBallStyle = SkillDB.f_GetBallStyleById(skillDB.ball_type_id);
		skillTimeMax =  skillDB.termination_value;
		skillCount = (int)skillDB.termination_value;
		// Skill level is the last decimal digit of the skill id, e.g. 1023 gives 3; it picks the
		// level variant of effects.
		skillLevel = skillDB.skill_id % 10;
		// Wait times are read from the effect variant for colour 0, no combo and this level, the
		// same variant the Skill coroutine spawns.
		skillEffectTime = skillEffect != null ? skillEffect.GetWaitTime(0, 0, skillLevel) : 0;
		skillAffectEffectTime = skillAffectEffect != null ? skillAffectEffect.GetWaitTime(0, 0, skillLevel) : 0;
		skillCutinTime = skillCutin != null ? skillCutin.waitTime : 0;
		isSkill = false;
		isSkillEffect = false;
		isAffectEffect = false;
		// button
		button.f_Initialize(this, _position);
		button.f_SetCharaIcon(info.character_id);
		button.f_SetEffectColor(info.charaDB.element);
		button.f_SetSkillGauge(0);
	}
	private void f_SetCurrent()
	{
		CalcParam();
		if(isSkill)
		{
			// During a skill the cannon fires the skill ball in the skill's style pattern;
			// otherwise the normal ball with a single-shot pattern.
			cannon.f_Initialize(this, skillLevel, shooting, skillBall, skillBallStyle);
		}
		else
		{
			cannon.f_Initialize(this, skillLevel, shooting, ball);
		}
		ShootingCtx.chara = this;
		ShootingCtx.charaInfo = info;
	}
	private void SetSkillParam(ShootingChara _c)
	{
		var _skill = _c.shooting;
		// Each stat stores the amount CalcParam will subtract: calc type 1 stores -value so the
		// stat gains value, 2 stores stat·(1 - value) so it is multiplied by value, 3 stores stat
		// - value so it becomes value, and any other type stores 0. Here stat is _c's current
		// value; with speed 10, type 2 and value 1.5 and no other slot active, the slot holds -5
		// and CalcParam yields 15.
		_skill.total_attack -= skillDB.attack_calc_type == 1 ? _skill.total_attack + skillDB.attack :
								skillDB.attack_calc_type == 2 ? _skill.total_attack * skillDB.attack :
								skillDB.attack_calc_type == 3 ? skillDB.attack : _skill.total_attack;
		_skill.speed -= skillDB.speed_calc_type == 1 ? _skill.speed + skillDB.speed :
						skillDB.speed_calc_type == 2 ? _skill.speed * skillDB.speed :
						skillDB.speed_calc_type == 3 ? skillDB.speed : _skill.speed;
		_skill.rapid_fire -= skillDB.rapid_fire_calc_type == 1 ? _skill.rapid_fire + skillDB.rapid_fire :
							skillDB.rapid_fire_calc_type == 2 ? _skill.rapid_fire * skillDB.rapid_fire :
							skillDB.rapid_fire_calc_type == 3 ? skillDB.rapid_fire : _skill.rapid_fire;
		_skill.scale -= skillDB.scale_calc_type == 1 ? _skill.scale + skillDB.scale :
						skillDB.scale_calc_type == 2 ? _skill.scale * skillDB.scale :
						skillDB.scale_calc_type == 3 ? skillDB.scale : _skill.scale;
		_skill.drag -= skillDB.drag_calc_type == 1 ? _skill.drag + skillDB.drag :
						skillDB.drag_calc_type == 2 ? _skill.drag * skillDB.drag :
						skillDB.drag_calc_type == 3 ? skillDB.drag : _skill.drag;
		_skill.mass -= skillDB.mass_calc_type == 1 ? _skill.mass + skillDB.mass :
						skillDB.mass_calc_type == 2 ? _skill.mass * skillDB.mass :
						skillDB.mass_calc_type == 3 ? skillDB.mass : _skill.mass;
		_skill.score -= skillDB.score_calc_type == 1 ? _skill.score + skillDB.score :
						skillDB.score_calc_type == 2 ? _skill.score * skillDB.score :
						skillDB.score_calc_type == 3 ? skillDB.score : _skill.score;
		_skill.fever -= skillDB.fever_calc_type == 1 ? _skill.fever + skillDB.fever :
						skillDB.fever_calc_type == 2 ? _skill.fever * skillDB.fever :
						skillDB.fever_calc_type == 3 ? skillDB.fever : _skill.fever;
		_skill.attribute = skillDB.target_attribute;
		_skill.attribute_param = skillDB.target_attribute_param;
		_skill.attribute_score = skillDB.target_attribute_score;
		// buff_flag marks a slot that changes any stat or sets a target attribute; CalcParam ORs
		// it across slots for isSkillBuff.
		_skill.buff_flag = _skill.total_attack != 0 || _skill.speed != 0 || _skill.rapid_fire != 0 || _skill.scale != 0 ||
						   _skill.drag != 0 || _skill.mass != 0 || _skill.score != 0 || _skill.fever != 0 || skillDB.target_attribute != 0;
		_c.skillParam[index] = _skill;
	}
	private void ResetSkillParam(ShootingChara _c)
	{
		// Only the caster's slot on _c is replaced; the stats change at the next CalcParam.
		_c.skillParam[index] = new ShootingParam();
	}
	private static void CalcParam()
	{
		for(var i = 0; i < ShootingChara.charaCount; i++)
		{
			var chara = ShootingChara.charas[i];
			// Every rebuild starts from the base info.shooting rather than the current values; the
			// attribute fields come only from a chara's own slot and only while it is running a
			// skill.
			var _skill = chara.info.shooting;
			foreach(var _s2 in chara.skillParam)
			{
				_skill.total_attack -= _s2.total_attack;
				_skill.speed -= _s2.speed;
				_skill.rapid_fire -= _s2.rapid_fire;
				_skill.scale -= _s2.scale;
				_skill.drag -= _s2.drag;
				_skill.mass -= _s2.mass;
				_skill.score -= _s2.score;
				_skill.fever -= _s2.fever;
				_skill.buff_flag = (_s2.buff_flag || _skill.buff_flag);
			}
			if(chara.isSkill)
			{
				_skill.attribute = chara.skillParam[chara.index].attribute;
				_skill.attribute_param = chara.skillParam[chara.index].attribute_param;
				_skill.attribute_score = chara.skillParam[chara.index].attribute_score;
			}
			chara.shooting = _skill;
		}
	}
}
