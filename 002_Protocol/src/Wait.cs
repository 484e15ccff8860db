/*
 * The complement of MoveToTower: reports Success once the Enemy's tower distance is one or less
 * and Failure before that, while its init and terminate hooks only log under the same test.
 */
using UnityEngine;
using Extra.AI.BehaviorTree;

public class Wait : Node
{
		public Wait ()
		{
		}

		public override Status Update (Object _object)
		{
				Enemy enemy = _object as Enemy;
				if (enemy.ToTowerDistance () <= 1) {
						Debug.Log ("待機中");
						return Status.Success;
				}

				return Status.Failure;
		}

		public override void OnInitialize (Object _object)
		{
				Enemy enemy = _object as Enemy;
				if (enemy.ToTowerDistance () <= 1) {
						Debug.Log ("待機の準備");
				}
		}

		public override void OnTerminate (Status _status, Object _object)
		{
				Enemy enemy = _object as Enemy;
				if (enemy.ToTowerDistance () <= 1) {
						Debug.Log ("待機を終了");
				}
		}
}
