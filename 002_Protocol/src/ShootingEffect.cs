/*
 * Spawns and runs timed visual effects: New picks a colour, combo and level variant of an effect
 * prefab, clones it under a parent or the shared space, optionally maps it to the UI camera and
 * tweens it. Each instance plays its sound on enable, passes its damage to touching scene objects
 * for colliderTime seconds and destroys or hides itself after lifeTime. GetEffectHierarchy applies
 * the same variant choice so callers can read wait and life times without spawning.
 */
using System;
using UnityEngine;

public class ShootingEffect : MonoBehaviour
{
	private float timer;

	// param
	public float lifeTime = 1f;
	public float waitTime = 1f;
	public float colliderTime = 0;
	public int damage = 0;
	public bool uiFlag = false;
	public bool tweenFlag = false;
	public string seName = "None";
	public bool destroyFlag = true;
	public bool localFlag = true;
	public ShootingEffect[] colors;
	public ShootingEffect[] combos;
	public ShootingEffect[] levels;


	public static ShootingEffect New(string _name, string _effectName, Transform _parent, Vector3 _position, int _combo = 0, int _color = 0, int _level = 0)
	{
		var _effect = SceneShooting.effectManager.GetEffect(_effectName);
		if(_effect == null)
		{
			return null;
		}
		return New(_name, _effect, _parent, _position, _combo, _color, _level);
	}
	public static ShootingEffect New(string _name, ShootingEffect _effect, Transform _parent, Vector3 _position, int _combo = 0, int _color = 0, int _level = 0)
	{
		// Variants nest: colors[_color] first, then combos[_combo - 1] and levels[_level - 1] of
		// that choice; combo 2 and level 1 on colour 0 picks colors[0].combos[1].levels[0]. Zero
		// combo or level, or an empty array, keeps the current step.
		if(_effect.colors.Length > 0) _effect = _effect.colors[_color];
		if(_combo > 0 && _effect.combos.Length > 0) _effect = _effect.combos[_combo - 1];
		if(_level > 0 && _effect.levels.Length > 0) _effect = _effect.levels[_level - 1];
		var _eff = (Instantiate(_effect.gameObject) as GameObject).GetComponent<ShootingEffect>();
		_eff.name = "E-" + _name;
		if(_eff.localFlag) _eff.transform.SetParent(_parent);
		else
		{
			_eff.transform.SetParent(SceneShooting.spaceInstance);
			// A non-local effect keeps its world placement by adding the parent's position, then
			// lives under spaceInstance.
			_position += _parent.position;
		}
		if(_eff.uiFlag) _position = GeneralRoot.cameraUI3D.ViewportToWorldPoint(GeneralRoot.cameraMain.WorldToViewportPoint(_position));
		_eff.transform.localPosition = _position;
		_eff.transform.localEulerAngles = Vector3.zero;
		_eff.gameObject.SetActive(true);
		if(_eff.tweenFlag)
		{
			iTween.ScaleTo(_eff.gameObject, iTween.Hash(
				"x", 1f, "y", 1f, "z", 1f,
				"time", 0.4f,
				"delay", 0f,
				"easeType", "easeOutBounce",
				"isLocal", true
			));
			var _path = new Vector3[2];
			// The path starts 1 or 2 units left or right of the spawn point, since the integer
			// Random.Range excludes its upper bound, then falls to local (0, -6, 0).
			_path[0] = _position + new Vector3(UnityEngine.Random.Range(1, 3) * (UnityEngine.Random.Range(0, 100) < 50 ? 1 : -1), 0f, 0f);
			_path[1] = new Vector3(0, -6, 0);
			iTween.MoveTo(_eff.gameObject, iTween.Hash(
				"path", _path,
				"time", 0.5f,
				"delay", 0f,
				"easeType", "easeInQuart",
				"oncomplete", "f_moveStop",
				"oncompletetarget", _eff.gameObject,
				"isLocal", true
			));
		}
		return _eff;
	}
	public float GetWaitTime(int _combo = 0, int _color = 0, int _level = 0)
	{
		var _eff = GetEffectHierarchy(_combo, _color, _level);
		return _eff.waitTime;
	}
	public float GetLifeTime(int _combo = 0, int _color = 0, int _level = 0)
	{
		var _eff = GetEffectHierarchy(_combo, _color, _level);
		return _eff.lifeTime;
	}
	public ShootingEffect GetEffectHierarchy(int _combo = 0, int _color = 0, int _level = 0)
	{
		var _eff = this;
		if(_eff.colors.Length > 0) _eff = _eff.colors[_color];
		if(_combo > 0 && _eff.combos.Length > 0) _eff = _eff.combos[_combo - 1];
		if(_level > 0 && _eff.levels.Length > 0) _eff = _eff.levels[_level - 1];
		return _eff;
	}


	private void OnEnable()
	{
		timer = 0f;

		// se
		if(seName != null && seName != "None")
		{
			AudioManager.f_PlaySE(seName, transform, 1.0f);
		}
	}
	private void Update()
	{
		timer += Time.deltaTime;
		if(timer >= lifeTime)
		{
			if(destroyFlag)
			{
				Destroy(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
	private void OnTriggerEnter(Collider _collider) 
	{
		// effect collider活性時間
		if(timer >= colliderTime)
		{
			return;
		}

		if(_collider.attachedRigidbody == null)
		{
			return;
		}
		var _so = _collider.attachedRigidbody.gameObject.GetComponent<ShootingObject>();
		if(_so == null)
		{
			return;
		}
		_so.CalcEffectDamage(damage);
	}
}
