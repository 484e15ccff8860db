using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Extra.AI.BehaviorTree
{
    //----------------------------------------------------------------
    /// <summary>
    /// Ticks every child each tick, so a child that finished starts again (Enemy's MoveToTower and
    /// Wait take turns as the distance falls). successPolicy says whether one success or all
    /// children succeeding makes it succeed, failurePolicy the same for failure; otherwise it keeps
    /// Running. Children still running when it ends are aborted.
    /// </summary>
    public class Parallel : Composite
	{
		public enum Policy { RequireOne, RequireAll };

		protected	Policy	successPolicy;
		protected	Policy	failurePolicy;

		//------------------------------------------------------
		public Parallel( Policy _success , Policy _failure ){ successPolicy = _success; failurePolicy = _failure; }

		//-----------------------------------------------------
		public override Node.Status Update( UnityEngine.Object _target )
		{
			int successCount = 0;
			int failureCount = 0;

			for( int i = 0; i < children.Count; i++ ){
				Node child = children[i];
				child.Tick( _target );
				if( child.isSuccess ){
					successCount++;
					if( successPolicy == Policy.RequireOne ){
						return	Status.Success;
					}
				}
				if( child.isFailure ){
					failureCount++;
					if( failurePolicy == Policy.RequireOne ){
						return	Status.Failure;
					}
				}
			}
			if( failurePolicy == Policy.RequireAll && failureCount == children.Count ){
				return	Status.Failure;
			}
			if( successPolicy == Policy.RequireAll && successCount == children.Count ){
				return	Status.Success;
			}
			return	Status.Running;
		}

		//-----------------------------------------------------
		public override void OnTerminate( Status _status , UnityEngine.Object _target )
		{
			for( int i = 0; i < children.Count; i++ ){
				if( children[i].isRunning ){
					children[i].Abort( _target );
				}
			}
		}
	}
}
