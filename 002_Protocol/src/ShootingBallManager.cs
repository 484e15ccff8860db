/*
 * Holds the ball templates keyed by model_id for lookup by GetBall. Initialize either loads an
 * attached prefab first and indexes the balls in its callback, or indexes the existing children at
 * once. initializing stays true from Awake until indexing ends, and SceneShooting waits on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootingBallManager : MonoBehaviour {

	private Dictionary<int, ShootingBall> balls = new Dictionary<int, ShootingBall>();

	//========================================================================
	// property
	//========================================================================
	public bool initializing { get; private set; }

	//========================================================================
	// public
	//========================================================================
	public void Initialize(bool _attachFlag) {
		if (_attachFlag) {
			AttachPrefab attach = GetComponent<AttachPrefab>();
			attach.f_Attach();
			attach.f_GetAttachObject(f_OnLoadEnd);
		}
		else {
			f_OnLoadEnd(null);
		}
	}

	/// <summary>
	/// Throws for a model ID that was not indexed.
	/// </summary>
	public ShootingBall GetBall(int _modelID) {
		return balls[_modelID];
	}

	//========================================================================
	// event
	//========================================================================
	public void f_OnLoadEnd(GameObject _o) {
		// Includes inactive children; for a repeated model_id the first ball found is kept.
		ShootingBall[] array = GetComponentsInChildren<ShootingBall>(true);
		foreach (ShootingBall so in array) {
			if (!balls.ContainsKey(so.model_id)) {
				balls[so.model_id] = so;
				Debug.Log("balls :" + so.model_id + " :" + so.name);
			}
		}
		initializing = false;
	}

	//========================================================================
	// LifeCycle
	//========================================================================
	private void Awake() {
		initializing = true;
	}
}
