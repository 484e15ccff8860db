/*
 * Moves the object around a center point, each axis on its own: sine oscillation, wrap-around
 * scrolling, or bouncing between limits. Start fixes the center and the starting offset. Update
 * advances the offset and writes center plus offset to localPosition.
 */
using UnityEngine;

public class DE_MoveObject : MonoBehaviour {

	public bool localFlag = true;

	public Vector3 offset;

	public Vector3 limit;
	public Vector3 speed;

	public bool xLoop;
	public bool yLoop;
	public bool zLoop;

	public bool xSin;
	public bool ySin = true;
	public bool zSin;

	//カメラからの座標　移動限界算出用
	Vector3	centerPosition;
	Vector3 localPosition;
	Vector3 worldPosition;
	Vector3	direction	=	Vector3.one;
	Vector3 degree;


	void Start () {
		
		if( localFlag ){
			centerPosition= offset + transform.localPosition;
			localPosition = Vector3.zero;
			worldPosition = transform.position;
		}else{
			centerPosition= offset;
			localPosition = transform.localPosition;
			worldPosition = transform.position;
		}
	}

	void Update () {

		Vector3	vPos	=	localPosition;
		// Negated world position at Start; it shifts the loop and bounce bounds on every axis.
		Vector3 basePos = -worldPosition;
			
		//座標回転を移動
		Set (ref vPos.x, basePos.x, ref direction.x, ref degree.x, limit.x, speed.x, xLoop , xSin);
		Set (ref vPos.y, basePos.y, ref direction.y, ref degree.y, limit.y, speed.y, yLoop , ySin);
		Set (ref vPos.z, basePos.z, ref direction.z, ref degree.z, limit.z, speed.z, zLoop , zSin);

		localPosition = vPos;

		transform.localPosition = centerPosition + localPosition;
	}

	/// <summary>
	/// Example, loop with limit 2, basePos 0 and speed 1: the value climbs past 2 and jumps to -2.
	/// Without loop, the direction flips instead.
	/// </summary>
	void Set(ref float _v , float _p , ref float _direction , ref float _degree , float _limit, float _speed, bool _loop, bool _sin ){

		if( _sin ){
			_v = 	_limit * Mathf.Sin( _degree * Mathf.Deg2Rad );
			_degree += _speed * Time.deltaTime;
			// Degree wraps only upward; the sine hides the wrap.
			_degree = _degree > 360f ? _degree - 360 : _degree;
			return;
		}

		_v += _speed * _direction * Time.deltaTime;

		if( _loop ){
			if( _direction > 0 && _v > _limit + _p ){
				_v = -_limit + _p;
			}
			else if( _direction < 0 && _v < - _limit + _p) {
				_v = _limit + _p;
			}
			return;
		}

		if( ( _direction > 0 && _v > _limit + _p ) || ( _direction < 0 && _v < - _limit + _p) ){
			_direction *= -1;
		}
	}

}
