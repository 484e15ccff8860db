/*
 * Behavior tree leaf that reports Success while the Enemy passed in is more than one unit from the
 * tower and Failure otherwise; its init and terminate hooks only log. The object must be an Enemy.
 */
using UnityEngine;
using Extra.AI.BehaviorTree;

public class MoveToTower : Node
{
		public MoveToTower ()
		{
		}

		public override Status Update (Object _object)
		{
				Enemy enemy = _object as Enemy;
				if (enemy.ToTowerDistance () > 1) {
						Debug.Log ("タワーへ移動中");
						return Status.Success;
				}

				return Status.Failure;
		}

		public override void OnInitialize (Object _object)
		{
				Enemy enemy = _object as Enemy;
				if (enemy.ToTowerDistance () > 1) {
						Debug.Log ("タワーへ移動する準備");
				}
		}

		public override void OnTerminate (Status _status, Object _object)
		{
				Enemy enemy = _object as Enemy;
				if (enemy.ToTowerDistance () > 1) {
						Debug.Log ("タワーへの移動を終了");
				}
		}
}
