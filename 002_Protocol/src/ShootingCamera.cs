/*
 * Moves Camera.main toward a target position, Euler angles and field of view by blending from the
 * previous values each frame until a countdown ends, then snapping to the targets. States are
 * coroutines started by name through ChangeState: StateStart places the camera, sets a 20-to-40
 * field-of-view blend over ShootingCtx.cameraFollowSpeed seconds and leaves the controller
 * inactive, and StateGame turns Update on so the pending blend runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootingCamera : MonoBehaviour
{
	private Vector3 prevPosition;
	private Vector3 targetPosition;
	private Vector3 prevAngles;
	private Vector3 targetAngles;
	private float prevFov;
	private float targetFov;
	private string state;
	private float smoothMaxTime = 3.0f;
	private float smoothTime;
	private bool isSmooth;
	private bool isActive;


	private void Start()
	{
	}
	private void Update()
	{
		if(isActive && isSmooth)
		{
			// p falls from 1 to 0 as smoothTime counts down, and each frame moves the previous
			// values the fraction 1 - p of the way to the targets; with smoothMaxTime 3 and
			// smoothTime 1.5, this frame covers half the remaining gap.
			var p = smoothTime / smoothMaxTime;
			prevPosition = Vector3.Lerp(targetPosition, prevPosition, p);
			prevAngles = Vector3.Lerp(targetAngles, prevAngles, p);
			prevFov = Mathf.Lerp(targetFov, prevFov, p);
			Camera.main.transform.localPosition = prevPosition;
			Camera.main.transform.localEulerAngles = prevAngles;
			Camera.main.fieldOfView = prevFov;

			smoothTime -= Time.deltaTime;
			if(smoothTime <= 0.0f)
			{
				Camera.main.transform.localPosition = targetPosition;
				Camera.main.transform.localEulerAngles = targetAngles;
				Camera.main.fieldOfView = targetFov;
				smoothTime = 0.0f;
				isSmooth = false;
			}
		}
	}
	public void ChangeState(string _state, int _arg = 0)
	{
		if(state != null)
		{
			// StartCoroutine and StopCoroutine by name need a method in this class called State
			// plus the state string, such as StateStart or StateGame.
			StopCoroutine("State" + state);
		}
		state = _state;
		Debug.Log("change camera state :" + state);
		StartCoroutine("State" + state);
	}
	public void SetPosition(Vector3 _v)
	{
		prevPosition = targetPosition = _v;
		smoothTime = 0.0f;
		isSmooth = true;
	}
	public void SetAngles(Vector3 _v)
	{
		prevAngles = targetAngles = _v;
		smoothTime = 0.0f;
		isSmooth = true;
	}
	public void SmoothPosition(Vector3 _v, bool _immidiate = false)
	{
		targetPosition = _v;
		// Only this flag restarts the countdown; without it, once smoothTime has reached 0, the
		// next Update sees p of 0 and jumps straight to the target.
		if(_immidiate)
		{
			smoothMaxTime = ShootingCtx.cameraFollowSpeed;
			smoothTime = smoothMaxTime;	// 即時移動
		}
		isSmooth = true;
	}
	public void SmoothAngles(Vector3 _v, bool _immidiate = false)
	{
		targetAngles = _v;
		if(_immidiate)
		{
			smoothMaxTime = ShootingCtx.cameraFollowSpeed;
			smoothTime = smoothMaxTime;	// 即時移動
		}
		isSmooth = true;
	}

	private IEnumerator StateStart()
	{
		var p = new Vector3(0f, 1.0f, -2.7f);
		var a = Vector3.zero;
		GeneralRoot.f_SetCamera(GeneralRoot.cameraMain, false, 40f, 0.5f, 20f, new Rect(0,0,1,1));
		GeneralRoot.f_SetCameraTransform(GeneralRoot.cameraMain, p, a, Vector3.one);
		SetPosition(p);
		SetAngles(a);
		prevFov = 20.0f;
		targetFov = 40.0f;
		smoothMaxTime = ShootingCtx.cameraFollowSpeed;
		smoothTime = smoothMaxTime;
		isSmooth = true;
		isActive = false;
		yield return 0;
	}
	private IEnumerator StateGame()
	{
		isActive = true;
		yield return 0;
	}
}
