/*
 * Maps the base class's lifecycle callbacks to animator states named by an action plus sideString:
 * run while moving, idle on stopping, and action on hit, death and leaving. Each handler does
 * nothing when the animator is null or its object is inactive in the hierarchy.
 */
using UnityEngine;

public class ShootingMaruneko : ShootingObject
{
	//----------------------------------------------
	// 移動後する時の処理
	protected override void	f_OnTriggerStartMove()
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			animator.CrossFade	("run" + sideString, 0.12f);
		}
	}
	// 移動終了時の処理
	protected override void	f_OnTriggerEndMove()
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			animator.CrossFade	("idle" + sideString, 0.12f);
		}
	}

	// 被弾時の処理
	protected override void	f_OnTriggerHit(bool _targetHit)
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			// Play with normalized time 0 restarts the clip from its first frame, while the move
			// and leave handlers blend over 0.12.
			animator.Play	("action" + sideString, -1, 0);
		}
	}

	// ヒット時の処理
	protected override void	f_OnTriggerDead	(int _combo)
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			animator.Play	("action" + sideString, -1, 0);
		}
	}
	// 立ち去る時の処理
	protected override void	f_OnTriggerGone()
	{
		if (animator != null && animator.gameObject.activeInHierarchy)
		{
			animator.CrossFade	("action" + sideString, 0.12f);
		}
	}
}
