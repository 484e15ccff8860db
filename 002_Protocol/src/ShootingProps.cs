/*
 * Plays damage, down and gone animations for a prop when the matching ShootingObject trigger
 * fires. Each is gated by its own flag and skipped when there is no animator or its object is
 * inactive; sideString is appended to pick the clip variant.
 */
using UnityEngine;

public class ShootingProps : ShootingObject
{
    public bool hitAnimation = true;
    public bool deadAnimation = true;
    public bool goneAnimation = true;

    protected override void f_OnTriggerHit(bool _targetHit)
    {
        if (animator != null && hitAnimation && animator.gameObject.activeInHierarchy)
        {
            // Normalized time 0 restarts the clip from its start on every hit.
            animator.Play("damage" + sideString, -1, 0);
        }
    }
    protected override void f_OnTriggerDead(int _combo)
    {
        if (animator != null && deadAnimation && animator.gameObject.activeInHierarchy)
        {
            animator.Play("down1" + sideString, -1, 0);
        }
    }

    protected override void f_OnTriggerGone()
    {
        if (animator != null && goneAnimation && animator.gameObject.activeInHierarchy)
        {
            // Blends into the gone state over 0.12 instead of cutting to it.
            animator.CrossFade("gone" + sideString, 0.12f);
        }
    }
}
