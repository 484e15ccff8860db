/*
 * Trigger volume that cuts any entering rigidbody's velocity to 1%, then pushes it upward every
 * physics step while it stays inside.
 */
using UnityEngine;

public class ShootingForce : ShootingObject
{
	void OnTriggerEnter(Collider _collider)
	{
		if (_collider.attachedRigidbody)
		{
			_collider.attachedRigidbody.velocity	*=		0.01f;
		}
	}
	void OnTriggerStay(Collider _collider)
	{
		if (_collider.attachedRigidbody)
		{
			_collider.attachedRigidbody.AddForce(Vector3.up * 3.0f);
		}
	}
}
