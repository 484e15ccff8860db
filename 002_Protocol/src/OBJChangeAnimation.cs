/*
 * Activates only _obj[_Num] and deactivates the rest; an index outside the array deactivates all.
 */
using UnityEngine;

public class OBJChangeAnimation : MonoBehaviour {

	public GameObject[] _obj;

	// Use this for initialization
	void Start () {
	
	}

	void Update () {
	
	}

	void OBJChangeNum(int _Num){
		for(int i = 0; i < _obj.Length; i++){
			_obj [i].SetActive (i == _Num);
		}
	}
}
