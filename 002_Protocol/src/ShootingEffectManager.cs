/*
 * Loads skill effect prefabs by name, parents a copy of each under this object, runs an
 * AttachPrefab step, and then indexes every ShootingEffect found among the children by object
 * name. initializing is set in Awake and cleared only in f_OnLoadEnd, so GetEffect should not be
 * relied on until it turns false. When _loadFlag is false, no loading or attaching happens and the
 * children already present are indexed at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootingEffectManager : MonoBehaviour {
	public bool initializing { get; private set; }

	private int loadCount;
	private int loadCountMax;

	private Dictionary<string, ShootingEffect> effects = new Dictionary<string, ShootingEffect>();

	//==============================================================================
	/**
	 * 初期化
	 */
	//==============================================================================
	public void Initialize(string[] _effectNames, bool _loadFlag) {
		loadCountMax = _effectNames.Length;
		loadCount = 0;

		if(_loadFlag == false) {
			f_OnLoadEnd(null);
		} else {
			if(loadCountMax > 0) {
				foreach(string effectName in _effectNames) {
					AssetLoader.f_Load("Shooting/Effects/Skills/" + effectName + ".prefab", (UnityEngine.Object _obj) => {
						f_OnLoadAddition((GameObject)_obj);
					}, typeof(GameObject), AssetLoader.Target.Auto);
				}
			} else {
				// With no names to load, the attach step still runs, and f_OnLoadEnd is reached
				// through the AttachPrefab callback.
				f_LoadAddition();
			}
		}
	}

	public ShootingEffect GetEffect(string _name) {
		if(_name == null || _name == string.Empty || _name == "None") {
			return null;
		}

		return effects.ContainsKey(_name) ? effects[_name] : null;
	}

	public void f_OnLoadAddition(GameObject _o) {
		_o = (GameObject)Instantiate((UnityEngine.Object)_o);
		// Instantiate appends "(Clone)"; removing it lets a ShootingEffect on the copy's root be
		// keyed by the prefab name.
		_o.name = _o.name.Replace("(Clone)", string.Empty);
		_o.transform.SetParent(this.transform);
		_o.transform.localScale = Vector3.one;
		_o.transform.localPosition = Vector3.zero;

		loadCount++;

		// Loads may finish in any order; only the call that brings loadCount up to loadCountMax
		// continues to the attach step.
		if(loadCount < loadCountMax) {
			return;
		}

		f_LoadAddition();
	}

	private void f_LoadAddition() {
		AttachPrefab attach = GetComponent<AttachPrefab>();
		attach.f_Attach();
		attach.f_GetAttachObject(f_OnLoadEnd);
	}

	public void f_OnLoadEnd(GameObject _o) {
		ShootingEffect[] shootingEffects = GetComponentsInChildren<ShootingEffect>(true);
		foreach(ShootingEffect effect in shootingEffects) {
			// When two children share a name, the first one found keeps the key.
			if(!effects.ContainsKey(effect.name)) {
				effects[effect.name] = effect;
			}
		}

		initializing = false;
	}

	void Awake() {
		this.initializing = true;
	}
}
