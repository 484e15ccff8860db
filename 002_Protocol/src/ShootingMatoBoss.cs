/*
 * Boss target deriving from ShootingObject that holds a public mouthPosition object and overrides
 * the hit, death and leaving callbacks.
 */
using UnityEngine;


public class ShootingMatoBoss : ShootingObject
{
	public GameObject mouthPosition;



	// 被弾時の処理
	protected override void	f_OnTriggerHit(bool _targetHit)
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
		}
	}
	// ヒット時の処理
	protected override void	f_OnTriggerDead	(int _combo)
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
		}
	}
	// 立ち去る時の処理
	protected override void	f_OnTriggerGone()
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
		}
	}
}
