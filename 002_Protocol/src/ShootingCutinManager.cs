/*
 * Collects ShootingCutin components under this object into a name-keyed table, either right away
 * or after loading one Cutin prefab per character id and instantiating each as a child.
 * initializing is true from Awake until the table is built, which happens once the last expected
 * load arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootingCutinManager : MonoBehaviour
{
	private Dictionary<string, ShootingCutin> cutins = new Dictionary<string, ShootingCutin>();
	// cutin prefab 読み込み時
	public bool initializing { get; private set; }
	private int loadCount;
	private int loadCountMax;


	public void Initialize(int[] _charaIDs, bool _loadFlag)
	{
		loadCountMax = _charaIDs.Length;
		loadCount = 0;
		if(_loadFlag)
		{
			foreach(var c in _charaIDs)
			{
				AssetLoader.f_Load("Shooting/Cutin/Cutin" + c + ".prefab", p => {f_OnLoadEnd(p as GameObject);});
			}
		}
		else
		{
			f_SetupCutin();
		}
	}
	public ShootingCutin GetCutin(string _name)
	{
		if(_name == null || _name == string.Empty || _name == "None")
		{
			// Noneエフェクト
			return null;
		}
		if(cutins.ContainsKey(_name))
		{
			return cutins[_name];	// no instance
		}
		Debug.LogWarning("cutin data not found...");
		return null; // not found
	}


	// Loaded
	public void f_OnLoadEnd(GameObject _o)
	{
		_o = Instantiate(_o) as GameObject;
		// Removing "(Clone)" keeps the name as Cutin plus the id, the key GetCutin is asked for;
		// when names repeat, the first child found wins.
		_o.name = _o.name.Replace("(Clone)", string.Empty);
		_o.transform.SetParent(transform);
		loadCount++;
		if(loadCount < loadCountMax)
		{
			return;
		}
		f_SetupCutin();
	}


	// Helpers
	private void f_SetupCutin()
	{
		var l = GetComponentsInChildren<ShootingCutin>(true);
		foreach(var l2 in l)
		{
			if(!cutins.ContainsKey(l2.name))
			{
				cutins[l2.name] = l2;
			}
		}
		initializing = false;  // 初期化完了
	}

	private void Awake()
	{
		initializing = true;
	}
}
