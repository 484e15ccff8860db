/*
 * Each frame turns the object about Z so that its local up axis (the angle minus 90°) points along
 * its motion since the last frame. The first frame after Start only records the position.
 */
using UnityEngine;

public class DE_LookAtDirection : MonoBehaviour {

	private bool isStart = false;
	private Vector3	lastPos = Vector3.zero;

	void Awake(){

	}

	void Start(){
		isStart = true;
	}

	void Update(){

		if( !isStart ){
			Vector3 angleVec = transform.position - lastPos;
			float angle =  Mathf.Atan2(angleVec.y,angleVec.x) * Mathf.Rad2Deg -90;
			transform.localRotation = Quaternion.Euler(new Vector3 (0, 0, angle));
		}else{
			isStart = false;
		}

		lastPos = transform.position;
	}
}
