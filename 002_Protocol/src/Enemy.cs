/*
 * Holds two integer distances, starting at 10 to the player and 5 to the tower. Each Update counts
 * both down by one, stopping at zero, and then ticks the behavior tree built by MakeBehavior,
 * which must be called before Update because root is only assigned there.
 */
using UnityEngine;
using Extra.AI.BehaviorTree;

public class Enemy : Object
{
		Root root;
		int toPlayerDistance;
		int toTowerDistance;

		public Enemy ()
		{
				toPlayerDistance = 10;
				toTowerDistance = 5;
		}

		public int ToPlayerDistance ()
		{
				return toPlayerDistance;
		}

		public int ToTowerDistance ()
		{
				return toTowerDistance;
		}

		public void Update ()
		{
				Debug.Log ("ToPlayerDistance = " + toPlayerDistance);
				Debug.Log ("ToTowerDistance = " + toTowerDistance);

				ChasePlayer ();
				MoveTo ();

				root.Tick ();
		}

		public void MakeBehavior ()
		{
				root = new Root (this);

				// AttackCondition first turns true on the ninth Update, when the player distance
				// drops from 10 to 1 before the tick.
				Conditional conditional = new Conditional (new IsInRangeAttack (), AttackCondition);
				conditional.name = "Conditional";
				root.AddNode (conditional);

				// The tower distance is 4, 3 and 2 on the first three ticks, where MoveToTower
				// succeeds, and 1 from the fourth, where Wait succeeds instead.
				Parallel parallel = new Parallel (Parallel.Policy.RequireAll, Parallel.Policy.RequireAll);
				parallel.name = "Parallel";
				MoveToTower actionMoveToTower = new MoveToTower ();
				actionMoveToTower.name = "ModeToTower";
				parallel.AddChild (actionMoveToTower);

				Wait actionWait = new Wait ();
				actionWait.name = "Wait";
				parallel.AddChild (actionWait);

				root.AddNode (parallel);
		}

		public bool AttackCondition ()
		{
				return ToPlayerDistance () < 2;
		}

		void ChasePlayer ()
		{
				toPlayerDistance--;
				if (toPlayerDistance <= 0) {
						toPlayerDistance = 0;
				}
		}

		void MoveTo ()
		{
				toTowerDistance--;
				if (toTowerDistance <= 0) {
						toTowerDistance = 0;
				}
		}
}
