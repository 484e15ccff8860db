/*
 * Implements a small behavior tree. Root keeps top-level nodes in a queue and ticks each one once
 * per Tick call. Node.Tick wraps a subclass's Update: it calls OnInitialize when the node was not
 * Running and OnTerminate when the new status is not Running. Conditional ticks its one child only
 * while a delegate returns true. Sequence walks its ordered children while they succeed, and
 * Selector walks them while they fail; both resume at the stored index while Running. The target
 * object is handed unchanged down every Tick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Extra.AI.BehaviorTree
{
	/// <summary>
	/// Runs top-level nodes from a queue. Each Tick runs every queued node once and queues it
	/// again, so a node that finished or failed is tried anew at the next Tick.
	/// </summary>
	public class Root
	{
		/// <summary>
		/// Passed to every node's Tick; it stays null when the parameterless constructor is used.
		/// </summary>
		private UnityEngine.Object		target;
		private Queue<Node>	nodes = new Queue<Node>();

		//----------------------------------------------
		public Root(){}
		public Root( UnityEngine.Object _target ){ target = _target; }

		//----------------------------------------------
		public void AddNode( Node _node )
		{
			nodes.Enqueue( _node );
		}

		//----------------------------------------------
		public void Tick()
		{
            // The null marks the end of this pass. For example [A,B] becomes [A,B,null]; A runs
            // and leaves [B,null,A]; B runs and leaves [null,A,B]; the null is dequeued and the
            // loop stops, so each node runs exactly once. The queue is never empty here, because
            // the marker is always queued first.
            nodes.Enqueue(null);
            while (Step( target )){}
        }

		//----------------------------------------------
		private bool Step( UnityEngine.Object _object )
		{
			Node node = nodes.Dequeue();
            if (node == null)
            {
                return false;
            }

            node.Tick( _object );
            // The node is queued again whatever its status, so a finished node starts afresh on
            // the next Tick.
            nodes.Enqueue( node );
            return true;
		}
	}

    //-----------------------------------------------------------------------
	public abstract class Node
	{
		/// <summary>
		/// Invalid comes from construction and Reset; Aborted is set only by Abort; Running means
		/// Update continues on the next Tick.
		/// </summary>
		public enum Status { Invalid, Success, Failure, Running, Aborted };

		public Status status { get; set; }

		public bool isInvalid { get { return status == Status.Invalid; } }
		public bool isSuccess { get { return status == Status.Success; } }
		public bool isFailure { get { return status == Status.Failure; } }
		public bool isRunning { get { return status == Status.Running; } }
		/// <summary>
		/// Aborted and Invalid do not count as terminated.
		/// </summary>
		public bool isTerminated { get { return isSuccess || isFailure; } }

		public		string	name = "(Behavior)";

		//-------------------------------------------
		public Node(){ status = Status.Invalid; }
		//-------------------------------------------
		public virtual void OnInitialize( UnityEngine.Object _target ){}
		public virtual void OnTerminate( Status _status , UnityEngine.Object _target ){}
		//-------------------------------------------
		public abstract Status Update( UnityEngine.Object _target );

		//-------------------------------------------
		public Status Tick( UnityEngine.Object _target )
		{
			// Any status other than Running, including Success, Failure, Aborted and Invalid,
			// re-initializes the node before Update.
			if( !isRunning ){
				OnInitialize( _target );
			}
			status = Update( _target );
			// OnTerminate receives the new status that Update just returned.
			if( !isRunning ){
				OnTerminate( status , _target );
			}
			return	status;
		}

		//-------------------------------------------
		public void Reset()
		{
			status = Status.Invalid;
		}

		//-------------------------------------------
		public void Abort( UnityEngine.Object _target )
		{
			// OnTerminate runs before the status changes, so an override still reads the previous
			// status; the next Tick re-initializes the node because Aborted is not Running.
			OnTerminate( Status.Aborted , _target );
			status = Status.Aborted;
		}
	}

    //----------------------------------------------------------------
    public abstract class Decorator : Node
	{
		protected	Node	child;
		public Decorator( Node _child ){ child = _child; }
	}

    //----------------------------------------------------------------
    public abstract class Composite : Node
	{
		protected	List<Node>	children = new List<Node>();
		protected Composite(){}
		//------------------------------------------------------
		public void AddChild( Node _child ){
			children.Add( _child );
		}
	}

    //----------------------------------------------------------------
    public class Conditional : Decorator
	{
		public delegate bool Condition();

		protected	Condition	func;

		//------------------------------------------------------
		public Conditional( Node _child , Condition _func ) : base( _child ){ func = _func; }
		//------------------------------------------------------
		public override Node.Status Update( UnityEngine.Object _target ){
			// The delegate is checked on every Update; when it is false the child is not ticked
			// and its status stays as it was.
			if( func() ){
				child.Tick( _target );
				return	child.status;
			}
			else{
				return	Status.Failure;
			}
		}
	}

    //----------------------------------------------------------------
    public class Sequence : Composite
	{
		private int	currentIndex;

		//-----------------------------------------------------
		public override void OnInitialize( UnityEngine.Object _target ){
			// Node.Tick calls this only when the sequence is not already Running, so a Running
			// child is resumed at the same index on the next Tick.
			currentIndex = 0;
		}

		//-----------------------------------------------------
		public override Node.Status Update( UnityEngine.Object _target )
		{
            // 順番に子供を実行し、成功しなかったら順次実行やめます
            while (true)
			{
				// With no children, the lookup at index 0 throws.
				Node.Status result = children[currentIndex].Tick( _target );
				if( result != Status.Success ){
					return	result;
				}
				currentIndex++;
				// For example, three children that all succeed in one Update move the index
				// 0→1→2→3, and 3 equals Count, so the sequence returns Success.
				if( currentIndex == children.Count ){
					return	Status.Success;
				}
			}
		}
	}

    //----------------------------------------------------------------
    public class Selector : Composite
	{
		private int	currentIndex;

		//-----------------------------------------------------
		public override void OnInitialize( UnityEngine.Object _target ){
			currentIndex = 0;
		}

		//-----------------------------------------------------
		public override Node.Status Update( UnityEngine.Object _target )
		{
            // 失敗している間は子供を順次実行し、失敗以外なら順次実行やめます
            while (true)
			{
				Node.Status result = children[currentIndex].Tick( _target );
				// Both Success and Running stop the scan; a Running child is resumed from the same
				// index on the next Tick.
				if( result != Status.Failure ){
					return	result;
				}
				currentIndex++;
				if( currentIndex == children.Count ){
					return	Status.Failure;
				}
			}
		}
	}
}
