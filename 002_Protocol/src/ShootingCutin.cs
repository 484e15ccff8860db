/*
 * Shows a cut-in for lifeTime seconds each time it is enabled, playing seName's sound unless that
 * is null or "None", then deactivates itself.
 */
using UnityEngine;

public class ShootingCutin : MonoBehaviour
{
	private float timer;

	// param
	public float lifeTime = 1f;
	public float waitTime = 1f;
	public string seName = "None";


	private void OnEnable()
	{
		timer = lifeTime;

		// se
		if(seName != null && seName != "None")
		{
			AudioManager.f_PlaySE(seName, 1.0f);
		}
	}
	private void Update()
	{
		timer -= Time.deltaTime;
		if(timer < 0f)
		{
			gameObject.SetActive(false);	// cutinの初期アクティブが落ちているため
		}
	}
}
