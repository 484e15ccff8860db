/*
 * Runs a time-ordered script of numbered commands for a shooting scene: it spawns and removes
 * target groups, changes object states, switches sequences and keeps a bank of 100 integer
 * counters. The script is loaded by number from ShootingDB. UpdateSequence executes every entry
 * whose time has been reached and stops early when a command returns true. ExecuteCommand is
 * public and takes an optional ShootingObject; codes it does not list are forwarded to
 * ExecuteStateCommand, which acts only on that object. Repeating spawners live in spanTargetGroups
 * and are ticked by UpdateSpanTargetGroupList; StartShooting advances both by one Time.deltaTime
 * step, and EndShooting clears the groups and blocks further commands.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootingSequence : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static	ShootingSequence		Instance { get; private set; }

	private			SceneShooting			scene;
	/// <summary>
	/// Indexed modulo 100 by IncCounter, DecCounter, SetCounter and CheckParam, so counter number
	/// 105 addresses slot 5.
	/// </summary>
	public			int[]					counter { get; private set; }
	private			ShootingDB.Sequence[]	sequences;
	/// <summary>
	/// Position of the next entry to run in sequences; every entry before it has already executed.
	/// </summary>
	private			int						sequenceIndex;

	/// <summary>
	/// The prev* fields hold one snapshot taken by ChangeSequence, so a negative sequence number
	/// can resume the earlier sequence at the index and time where it was left.
	/// </summary>
	private			int						prevSequenceIndex;

	private			float					sequenceTimer;

	private			float					prevSequenceTimer;

	private			int						sequenceNo				= 1;

	private			int						prevSequenceNo			= 1;

	public			bool					activeFlag				= true;

	/// <summary>
	/// Incremented before use, so the first automatic id is 900001; MakeTargetGroup then multiplies
	/// it by 100 to make room for sub-indices.
	/// </summary>
	private			int						autoInstanceID			= 900000;

	/// <summary>
	/// Keyed by target group id, so there is at most one spawner per group; repeated requests raise
	/// that entry's counts instead of adding a second one.
	/// </summary>
	private			Dictionary<int, SpanTargetGroup>	spanTargetGroups		= new Dictionary<int, SpanTargetGroup>();

	private void Awake()
	{
		Instance	= this;

		scene		= GetComponent<SceneShooting>();

		counter		= new int[100];
	}

	public void Initialize()
	{
		// Also stores the default sequence number, index and timer as the previous-sequence
		// snapshot.
		ChangeSequence( 1 );
	}

	public void StartShooting()
	{
		activeFlag = true;

		UpdateSequence();

		UpdateSpanTargetGroupList();
	}

	public void EndShooting()
	{
		activeFlag = false;

		// A group id of -2 takes the branch that clears the span entries below 10000000 and then
		// deletes all groups.
		KillTargetGroup( null, -2, 0 );
	}

	public void UpdateSequence()
	{
		if ( sequences == null || ( activeFlag == false ) ) return;

		// All entries whose time is at or below the timer run in one call, in order. With times 0,
		// 0 and 1.5 and a timer of 0, the first two run and the loop stops at 1.5.
		while ( sequenceIndex < sequences.Length )
		{
			ShootingDB.Sequence seq = sequences[ sequenceIndex ];

			if ( seq.time > sequenceTimer ) break;

			Debug.Log( "seq  time:" + seq.time + " command:" + seq.command + " :" + seq.arg1 + " :" + seq.arg2 + " :" + seq.arg3 + " :" + seq.arg4 + " :" + seq.arg5 );

			// A true result returns before the index is incremented and before the timer advances.
			// After a sequence switch this keeps entry 0 of the new sequence from being skipped.
			if ( ExecuteCommand( null, seq.time, seq.command, seq.arg1, seq.arg2, seq.arg3, seq.arg4, seq.arg5 ) ) return;

			sequenceIndex ++;
		}

		// The timer advances after execution, so entries at time 0 run on the first call after a
		// sequence change.
		sequenceTimer += Time.deltaTime;
	}

	public void UpdateSpanTargetGroupList()
	{
		if ( activeFlag == false ) return;

		// Removals are collected and applied after the loop, because changing a Dictionary while
		// enumerating it throws.
		List<SpanTargetGroup>	deleteList = new List<SpanTargetGroup>();

		foreach ( SpanTargetGroup spanTargetGroup in spanTargetGroups.Values )
		{
			// An entry whose lifetime has run below zero is removed on the following call, not on
			// the one where it crossed zero.
			if ( spanTargetGroup.time < 0 )
			{
				deleteList.Add( spanTargetGroup );
			}
			else
			{
				spanTargetGroup.time -= Time.deltaTime;

				// First gate: interval counts down. When it reaches zero it is reloaded from
				// maxInterval and a spawn attempt follows. With maxInterval 0, there is an attempt
				// on every call.
				if ( spanTargetGroup.interval > 0 )
				{
					spanTargetGroup.interval -= Time.deltaTime;
				}
				else
				{
					spanTargetGroup.interval = spanTargetGroup.maxInterval;

					// Spawning pauses while the group already has groupCount live objects. The
					// interval has already been reloaded, so the next attempt waits a full
					// interval.
					if ( SceneShooting.objectManager.GetGroupCount( spanTargetGroup.target_group_id ) >= spanTargetGroup.groupCount ) continue;

					// Second gate: wait counts down independently and is reloaded from maxWait
					// before the probability roll.
					if ( spanTargetGroup.wait > 0 )
					{
						spanTargetGroup.wait -= Time.deltaTime;
					}
					else
					{
						spanTargetGroup.wait = spanTargetGroup.maxWait;

						// The roll is an integer from 0 to 99. Probability 100 always passes, and
						// 30 passes for rolls 0–29.
						if ( Random.Range( 0, 100 ) >= spanTargetGroup.probability ) continue;

						// count caps the total number of spawns. At 0 the entry stays registered
						// but idle until its time expires.
						if ( spanTargetGroup.count > 0 )
						{
							MakeTargetGroup( spanTargetGroup.referenceObject, spanTargetGroup.target_group_id, spanTargetGroup.type, spanTargetGroup.offset );

							spanTargetGroup.count --;

							// The offset accumulates. For entries made by MakeTargetGroupTerm,
							// offsetAdd is the command's offset, so the nth spawn is shifted by
							// (n-1) times that amount along the lane.
							spanTargetGroup.offset += spanTargetGroup.offsetAdd;
						}
					}
				}
			}
		}

		foreach ( SpanTargetGroup spanTargetGroup in deleteList )
		{
			// Entries from MakeTargetGroupProbability2 have deleteFlag false, so the objects they
			// spawned outlive the entry.
			if ( spanTargetGroup.deleteFlag )
			{
				SceneShooting.objectManager.DeleteGroup( spanTargetGroup.target_group_id, 0, 0, null );
			}

			spanTargetGroups.Remove( spanTargetGroup.target_group_id );
		}
	}

	/// <summary>
	/// Arguments arrive as strings and are parsed per code with int.Parse or float.Parse; malformed
	/// text throws. A true result tells the caller to stop running its current command list.
	/// </summary>
	public bool ExecuteCommand( ShootingObject _so, float _time, int _command, string _arg1, string _arg2, string _arg3, string _arg4, string _arg5 )
	{
		if ( activeFlag == false ) return false;

		switch ( _command )
		{
			// Codes 0 and 1 do nothing.
			case 0		:
			case 1		:
				break;

			case 2		:
				{
					ChangeSequence( int.Parse( _arg1 ) );

					// Returns true only for the scene-level run with no object, which makes
					// UpdateSequence stop after the switch.
					return ( _so == null );
				}

			case 3		:
				{
					ChangeField( int.Parse( _arg1 ), int.Parse( _arg2 ) );
				}
				break;

			case 6		:
				{
					MoveCameraTime( int.Parse( _arg1 ), float.Parse( _arg2 ), float.Parse( _arg3 ) );
				}
				break;

			case 7		:
				{
					MoveCameraSpeed( int.Parse( _arg1 ), float.Parse( _arg2 ), float.Parse( _arg3 ) );
				}
				break;

			case 8		:
				{
					MakeTargetGroup( _so, int.Parse( _arg1 ), int.Parse( _arg2 ) );
				}
				break;

			case 9		:
				{
					MakeTargetGroupTerm( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), float.Parse( _arg3 ), float.Parse( _arg4 ), float.Parse( _arg5 ) );
				}
				break;

			case 18	:
				{
					MakeTargetGroupPeriod( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), float.Parse( _arg3 ), float.Parse( _arg4 ) );
				}
				break;

			case 19	:
				{
					MakeTargetGroupProbability( _so, int.Parse( _arg1 ), float.Parse( _arg2 ), float.Parse( _arg3 ), int.Parse( _arg4 ), float.Parse( _arg5 ) );
				}
				break;

			case 23	:
				{
					MakeTargetGroupProbability2( _so, int.Parse( _arg1 ), float.Parse( _arg2 ), float.Parse( _arg3 ) );
				}
				break;

			case 20	:
				{
					MakeTargetGroupLottery( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ), int.Parse( _arg4 ), int.Parse( _arg5 ) );
				}
				break;

			case 21	:
				{
					MakeTargetGroupInstance( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ), int.Parse( _arg4 ) );
				}
				break;

			case 10		:
				{
					KillTargetGroup( _so, int.Parse( _arg1 ), int.Parse( _arg2 ) );
				}
				break;

			case 22		:
				{
					KillTargetGroupType( _so, int.Parse( _arg1 ), int.Parse( _arg2 ) );
				}
				break;

			case 11		:
				{
					return ChangeStateObject( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ) );
				}

			case 12		:
				{
					ChangeCollisionObject( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ) );
				}
				break;

			case 13		:
				{
					ChangeActiveObject( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ) );
				}
				break;

			case 5		:
				{
					ChangeAnimeObject( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), _arg3, int.Parse( _arg4 ) );
				}
				break;

			case 14		:
				{
					IncCounter( int.Parse( _arg1 ) );
				}
				break;

			case 15		:
				{
					DecCounter( int.Parse( _arg1 ) );
				}
				break;

			case 16		:
				{
					SetCounter( int.Parse( _arg1 ), int.Parse( _arg2 ) );
				}
				break;

			case 17		:
				{
					return CheckCounterState( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ), int.Parse( _arg4 ), int.Parse( _arg5 ) );
				}

			case 4		:
				{
					return CheckCounterSequence( _so, int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ), int.Parse( _arg4 ) );
				}

			default		:
				{
					// Unlisted codes go to the object-level handler, which returns false when
					// there is no object.
					return ExecuteStateCommand( _so, _time, _command, _arg1, _arg2, _arg3, _arg4, _arg5 );
				}
		}

		return false;
	}

	/// <summary>
	/// Object-level commands in the 100s and 200s are applied directly to _so. Unknown codes are
	/// ignored.
	/// </summary>
	public bool ExecuteStateCommand( ShootingObject _so, float _time, int _command, string _arg1, string _arg2, string _arg3, string _arg4, string _arg5 )
	{
		if ( activeFlag == false ) return false;

		if ( _so == null ) return false;

		switch ( _command )
		{
			case 100	:
				{
					_so.MovePosition( int.Parse( _arg1 ), _arg2, float.Parse( _arg3 ), _arg4, _arg5 );
				}
				break;

			case 101	:
				{
					_so.MoveObject( int.Parse( _arg1 ), int.Parse( _arg2 ), float.Parse( _arg3 ), _arg4, _arg5 );
				}
				break;

				case 104	:
				{
					_so.MoveLane( int.Parse( _arg1 ), float.Parse( _arg2 ), float.Parse( _arg3 ), _arg4, _arg5 );
				}
				break;

			case 102	:
				{
					_so.SetSpeed( float.Parse( _arg1 ) );
				}
				break;

			case 103	:
				{
					_so.Jump( float.Parse( _arg1 ), float.Parse( _arg2 ), float.Parse( _arg3 ) );
				}
				break;

			case 105	:
				{
					_so.JumpPosition( int.Parse( _arg1 ), float.Parse( _arg2 ), float.Parse( _arg3 ), _arg4 );
				}
				break;

			case 200	:
				{
					_so.ChangeCollision( int.Parse( _arg1 ) );
				}
				break;

			case 201	:
				{
					_so.ChangeStateMask( int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ) );
				}
				break;

			case 202	:
				{
					_so.ChangeActive( int.Parse( _arg1 ) );
				}
				break;

			case 204	:
				{
					_so.ChangeAnime( _arg1, int.Parse( _arg2 ) );
				}
				break;

			case 206	:
				{
					_so.ChangeState( int.Parse( _arg1 ), int.Parse( _arg2 ), int.Parse( _arg3 ), int.Parse( _arg4 ), int.Parse( _arg5 ) );

					// _so was checked above, so this case always returns true and ends the
					// caller's run.
					return ( _so != null );
				}

			case 208	:
				{
					_so.Suicide( int.Parse( _arg1 ) );
				}
				break;

			case 209	:
				{
					_so.Explosion( float.Parse( _arg1 ), int.Parse( _arg2 ) );
				}
				break;

			case 210	:
				{
					_so.ChangeLane( _arg1, float.Parse( _arg2 ) );
				}
				break;

			case 211	:
				{
					_so.ChangeTexture( int.Parse( _arg1 ) );
				}
				break;

			case 212	:
				{
					_so.ChangeDrop( int.Parse( _arg1 ) );
				}
				break;

			case 213	:
				{
					_so.ChangeRelative( int.Parse( _arg1 ), _arg2 );
				}
				break;

			case 214	:
				{
					_so.ChangeBarAngle( float.Parse( _arg1 ) );
				}
				break;

			default		:
				break;
		}

		return false;
	}

	/// <summary>
	/// There are three placements. If the group locate is "-", the object is placed at _so's world
	/// position, so _so must be set. If the reference id is 0, a lane locate is shifted by offset
	/// plus a spread term. Otherwise the referenced instance's local transform is copied.
	/// _calc_lane_ratio reports the resulting lane position.
	/// </summary>
	private ShootingLocate.TRS CalcTargetPosition( out float _calc_lane_ratio, ShootingObject _so, ShootingDB.Group _g, int _refernce_instance_id, float _lane_ratio, int _lane_id, int _direction, float _offset, int _count, bool _center )
	{
		_calc_lane_ratio = _lane_ratio;

		ShootingLocate.TRS	tRS;

		if ( _g.locate == "-" )
		{
			tRS.valid			= true;
			tRS.parent			= null;
			tRS.parts			= null;

			tRS.position		= _so.transform.position;
			tRS.eulerAngles		= Vector3.zero;
			tRS.scale			= Vector3.one;
		}
		else if ( _refernce_instance_id == 0 )
		{
			// _count is the signed index from MakeTargetGroup. Direction 2 mirrors the spread and
			// direction 4 stacks all objects. Example: space 0.2, index -1, direction 0, center
			// false gives add = -0.2 + 0.1 = -0.1.
			float	add = _g.space * _count * ( _direction == 2 ? -1 : _direction == 4 ? 0 : 1 ) + ( _center ? 0f : _g.space * 0.5f );

			tRS = SceneShooting.locateManager.GetLocate( _g.locate, _lane_id, _lane_ratio, _offset + add );

			_calc_lane_ratio	= _lane_ratio + _offset + add;
		}
		else
		{
			ShootingObject	reference = SceneShooting.objectManager.GetInstance( _refernce_instance_id );

			if ( reference != null )
			{
				tRS.valid			= true;
				tRS.position		= reference.transform.localPosition;
				tRS.eulerAngles		= reference.transform.localEulerAngles;
				tRS.scale			= reference.transform.localScale;
			}
			else
			{
				// A missing reference yields valid false, which ends spawning for the current
				// group row in MakeTargetGroup.
				tRS.valid			= false;
				tRS.position		= Vector3.zero;
				tRS.eulerAngles		= Vector3.zero;
				tRS.scale			= Vector3.one;
			}

			tRS.parent			= null;
			tRS.parts			= null;
		}

		// This reads the raw group direction, so codes of 10 or more stagger objects in z: index
		// -2 gives a depth of 0.05.
		float	depth = ( _g.direction >= 10 ? 0.025f * Mathf.Abs( _count ) : 0f );

		tRS.position += new Vector3( 0f, 0f, depth );

		return	tRS;
	}

	/// <summary>
	/// Only one level of history is kept. Restoring does not rewrite the snapshot, so two restores
	/// in a row both return to the same point.
	/// </summary>
	private void ChangeSequence( int _sequence_no )
	{
		if ( _sequence_no < 0 )
		{
			sequenceNo			= prevSequenceNo;
			sequenceIndex		= prevSequenceIndex;
			sequenceTimer		= prevSequenceTimer;
		}
		else
		{
			prevSequenceNo		= sequenceNo;
			prevSequenceIndex	= sequenceIndex;
			prevSequenceTimer	= sequenceTimer;

			sequenceNo			= _sequence_no;
			sequenceIndex		= 0;
			sequenceTimer		= 0;
		}

		sequences = ShootingDB.f_GetSequenceArrayByNo( sequenceNo );
	}

	private void ChangeField( int _stage_effect_id, int _sequence_no )
	{
		scene.ChangeField( _stage_effect_id, _sequence_no );
	}

	private void MoveCameraTime( int _direction, float _end_position, float _time )
	{
	}

	private void MoveCameraSpeed( int _direction, float _speed, float _time )
	{
	}

	/// <summary>
	/// For each group row, the method rolls whether the row spawns, chooses lane, direction and
	/// leader, derives instance ids, and creates g.count objects through ShootingObject.New.
	/// </summary>
	public void MakeTargetGroup( ShootingObject _so, int _target_group_id, int _type, float _offset = 0, int _refernce_instance_id = 0 )
	{
		int		sub_index	= 0;
		int		base_id		= 0;

		ShootingDB.Group[]		group_array = ShootingDB.f_GetGroupArrayByID( _target_group_id );

		foreach ( ShootingDB.Group g in group_array )
		{
			// Rows are skipped when a 0–99 roll exceeds g.probability, so 50 passes on rolls 0–50.
			if ( Random.Range( 0, 100 ) > g.probability ) continue;

			// A row with an explicit instance id starts its own sub-index numbering.
			if ( g.instance_id > 0 )
			{
				sub_index = 0;
			}

			int	r = Random.Range( 0, 100 );

			// A negative lane_ratio picks lane end 0 or 1 with even odds.
			float	lane_ratio = ( g.lane_ratio < 0 ? ( Random.Range( 0, 100 ) < 50 ? 0 : 1 ) : g.lane_ratio );

			int	lane_id = SceneShooting.locateManager.GetLaneID( g.locate );

			// Codes 3 and 13 choose randomly by thirds of r: 0–32 gives 0, 33–65 gives 1, 66–99
			// gives 2. Otherwise only the ones digit is used, so 12 becomes 2.
			int direction = ( g.direction == 3 || g.direction == 13 ) ? ( r < 33 ? 0 : r < 66 ? 1 : 2 ) : ( g.direction % 10 );

			int leader_index = ( g.leader_index == 0 ? Random.Range( 1, g.count ) : g.leader_index == -3 ? Random.Range( 1, g.count + 2 ) : g.leader_index ) - 1;

			int	id;

			if ( g.instance_id > 0 )
			{
				id = g.instance_id;
			}
			else if ( sub_index > 0 )
			{
				id = base_id;
			}
			else
			{
				// Later rows that continue a numbering chain (sub_index above 0) reuse base_id.
				// Otherwise a fresh automatic id is drawn.
				id = autoInstanceID += 1;
			}

			// With an odd count, a directional layout or a single object, no half-space shift is
			// needed to stay symmetric.
			bool	center = ( ( g.count & 1 ) != 0 || direction > 0 || g.count < 2 );

			if ( sub_index == 0 )
			{
				base_id = id;
			}

			// The final id is base times 100 plus sub-index, and both increase per spawned object.
			// With base 900001, a first row of 3 gives 90000100–90000102 and the next chained row
			// starts at 90000103. Lookups by instance_id*100 elsewhere find sub-index 0.
			id = id * 100 + sub_index;

			for ( int i = 0; i < g.count; i ++ )
			{
				ShootingDB.Target[]	target_array = ShootingDB.f_GetTargetArrayByID( g.target_id );

				if ( target_array == null || target_array.Length <= 0 )
				{
					Debug.LogWarning( "make target not found : id:" + g.target_id );
				}
				else
				{
					ShootingDB.Target	t = target_array[ 0 ];

					if ( ( ShootingCtx.shootingMode == ShootingCtx.ShootingMode.ChallengeRankingWeekly || ShootingCtx.shootingMode == ShootingCtx.ShootingMode.ChallengeRankingDaily ) && t.target_id == 800100300 ) continue;	// 処理が重すぎるので

					bool	isLeader	= ( ( i == leader_index ) || ( g.leader_index == -2 ) );

					// Direction 0 centres the indices: count 5 gives -2..2. Count 4 gives -2..1,
					// and the half-space shift yields -1.5, -0.5, 0.5 and 1.5 spaces.
					int		index		= ( direction > 0 ? i : i - g.count / 2 );
					// Both values grow with distance from index 0; index -2 gives a speed of 0.1.
					float	space		= ( direction < 4 ? 0.05f : g.space ) * Mathf.Abs( index );
					float	speed		= 0.05f * Mathf.Abs( index );

					float		calc_lane_ratio;

					ShootingLocate.TRS	trs = CalcTargetPosition( out calc_lane_ratio, _so, g, _refernce_instance_id, lane_ratio, lane_id, direction, _offset, index, center );

					// break ends this row only; later rows are still processed.
					if ( trs.valid == false )
					{
						Debug.LogWarning( "make target locate not found :" + g.locate + " gid:" + g.group_id );

						break;
					}

					GameObject	model = SceneShooting.objectManager.GetObject( t.model_id ).gameObject;

					ShootingObject so = ShootingObject.New( g, t, model, id, trs, lane_id, calc_lane_ratio, isLeader, space, speed, _type );

					id ++;

					sub_index ++;
				}
			}
		}
	}

	/// <summary>
	/// Creates a spawner that, every maxWait seconds, makes up to 100 spawns, each shifted by
	/// _offset. A repeat command only allows one more live object.
	/// </summary>
	private void MakeTargetGroupTerm( ShootingObject _so, int _target_group_id, int _type, float _time, float _offset, float _wait )
	{
		if ( spanTargetGroups.ContainsKey( _target_group_id ) )
		{
			spanTargetGroups[ _target_group_id ].groupCount ++;
		}
		else
		{
			spanTargetGroups.Add( _target_group_id, new SpanTargetGroup
			{
				target_group_id					= _target_group_id ,
				type							= _type ,

				count							= 100 ,
				groupCount						= 1 ,

				probability						= 100f ,

				time							= _time ,

				interval						= 0f ,
				maxInterval						= 0f ,

				wait							= 0f ,
				maxWait							= _wait ,

				offset							= 0f ,
				offsetAdd						= _offset ,

				deleteFlag						= true ,

				referenceObject					= _so
			}
			);
		}
	}

	/// <summary>
	/// Creates a spawner that tries to spawn every _interval seconds until _time runs out. A repeat
	/// command raises the live-object limit.
	/// </summary>
	private void MakeTargetGroupPeriod( ShootingObject _so, int _target_group_id, int _type, float _time, float _interval )
	{
		if ( spanTargetGroups.ContainsKey( _target_group_id ) )
		{
			spanTargetGroups[ _target_group_id ].groupCount ++;
		}
		else
		{
			spanTargetGroups.Add( _target_group_id, new SpanTargetGroup
			{
				target_group_id					= _target_group_id ,
				type							= _type ,

				count							= 100 ,
				groupCount						= 1 ,

				probability						= 100f ,

				time							= _time ,

				interval						= 0f ,
				maxInterval						= _interval ,

				wait							= 0f ,
				maxWait							= 0f ,

				offset							= 0f ,
				offsetAdd						= 0f ,

				deleteFlag						= true ,

				referenceObject					= _so
			}
			);
		}
	}

	/// <summary>
	/// Adds _count to both the spawn cap and the live-object limit when the group is already
	/// registered.
	/// </summary>
	private void MakeTargetGroupProbability( ShootingObject _so, int _target_group_id, float _time, float _interval, int _count, float _probability )
	{
		if ( spanTargetGroups.ContainsKey( _target_group_id ) )
		{
			spanTargetGroups[ _target_group_id ].count += _count;
			spanTargetGroups[ _target_group_id ].groupCount += _count;
		}
		else
		{
			spanTargetGroups.Add( _target_group_id, new SpanTargetGroup
			{
				target_group_id					= _target_group_id ,
				type							= 0 ,

				count							= _count ,
				groupCount						= _count ,

				probability						= _probability ,

				time							= _time ,

				interval						= 0f ,
				maxInterval						= _interval ,

				wait							= 0f ,
				maxWait							= 0f ,

				offset							= 0f ,
				offsetAdd						= 0f ,

				deleteFlag						= true ,

				referenceObject					= _so
			}
			);
		}
	}

	/// <summary>
	/// The probability is rolled once, when the command runs. The first spawn is delayed by a
	/// random fraction of _time; after that wait is reloaded as 0.
	/// </summary>
	private void MakeTargetGroupProbability2( ShootingObject _so, int _target_group_id, float _time, float _probability )
	{
		if ( Random.Range( 0 , 100 ) > _probability ) return;

		if ( spanTargetGroups.ContainsKey( _target_group_id ) )
		{
			spanTargetGroups[ _target_group_id ].count ++;
			spanTargetGroups[ _target_group_id ].groupCount ++;
		}
		else
		{
			spanTargetGroups.Add( _target_group_id, new SpanTargetGroup
			{
				target_group_id					= _target_group_id ,
				type							= 0 ,

				count							= 1 ,
				groupCount						= 1 ,

				probability						= 100f ,

				time							= _time ,

				interval						= 0f ,
				maxInterval						= 0f ,

				wait							= _time * Random.Range( 0f , 1f ) ,
				maxWait							= 0f ,

				offset							= 0f ,
				offsetAdd						= 0f ,

				deleteFlag						= false ,

				referenceObject					= _so
			}
			);
		}
	}

	private void MakeTargetGroupLottery( ShootingObject _so, int _target_group_id1, int _target_group_id2, int _target_group_id3, int _target_group_id4, int _target_group_id5 )
	{
		// Five equal 20% bands of a 0–9999 roll: 0–1999 selects id1, and 8000–9999 selects id5.
		int	r = Random.Range( 0, 10000);

		int target_group_id = ( r < 2000 ? _target_group_id1 : r < 4000 ? _target_group_id2 : r < 6000 ? _target_group_id3 : r < 8000 ? _target_group_id4 : _target_group_id5 );

		MakeTargetGroup( _so, target_group_id, 0);
	}

	private void MakeTargetGroupInstance( ShootingObject _so, int _target_group_id, int _instance_id, int _sub_index, int _type )
	{
		// Positions the group at sub-index 0 of the given instance: instance 5 is referenced as
		// 500.
		MakeTargetGroup( _so, _target_group_id, _type, 0, _instance_id * 100 );
	}

	/// <summary>
	/// For ids above -2, the span entry and that group are removed; -1 deletes _so's own group, so
	/// it needs an object.
	/// </summary>
	private void KillTargetGroup( ShootingObject _so, int _target_group_id, int _flag )
	{
		if ( _target_group_id > -2 )
		{
			SpanTargetGroup		spanTargetGroup;

			if ( spanTargetGroups.TryGetValue( _target_group_id, out spanTargetGroup ) )
			{
				spanTargetGroups.Remove( _target_group_id );

				Debug.LogWarning( "remove span target group :" + _target_group_id );
			}

			SceneShooting.objectManager.DeleteGroup( _target_group_id >= 0 ? _target_group_id : _so.group_id, _flag, 0, null );

			Debug.LogWarning( "kill target group :" + _target_group_id );
		}
		else
		{
			List<int>	sequentialKeyList = new List<int>();

			foreach ( int key in spanTargetGroups.Keys )
			{
				// Span entries with ids of 10000000 or more remain registered.
				if ( key >= 10000000 ) continue;

				sequentialKeyList.Add( key );
			}

			foreach ( int key in sequentialKeyList )
			{
				SceneShooting.objectManager.DeleteGroup( key, _flag, 0, null );

				spanTargetGroups.Remove( key );
			}

			SceneShooting.objectManager.DeleteAllGroups( _flag, 0, null, false );
		}
	}

	private void KillTargetGroupType( ShootingObject _so, int _type, int _flag )
	{
		SceneShooting.objectManager.DeleteType( _type, _flag, 0, null );
	}

	/// <summary>
	/// A positive instance id targets sub-index 0 of that instance; otherwise the caller is used.
	/// </summary>
	private bool ChangeStateObject( ShootingObject _so, int _instance_id, int _sub_index, int _state_no )
	{
		ShootingObject	self = _so;

		if ( _instance_id > 0 )
		{
			_so = SceneShooting.objectManager.GetInstance( _instance_id * 100 );
		}

		if ( _so != null )
		{
			_so.ChangeState( _state_no );

			// Return true when the state change hit the calling object itself, which stops that
			// object's current command run (compared with the caller kept in self, as
			// CheckCounterState does).
			return ( _instance_id <= 0 || _so == self );
		}

		Debug.LogWarning( "change state object target null instance id:" + _instance_id );

		return false;
	}

	/// <summary>
	/// Same lookup as ChangeStateObject; an unresolved target is silently ignored.
	/// </summary>
	private void ChangeCollisionObject( ShootingObject _so, int _instance_id, int _sub_index, int _flag )
	{
		if ( _instance_id > 0 )
		{
			_so = SceneShooting.objectManager.GetInstance( _instance_id * 100 );
		}

		if ( _so != null )
		{
			_so.ChangeCollision( _flag );
		}
	}

	/// <summary>
	/// Same lookup rule; nothing happens when no object is found.
	/// </summary>
	private void ChangeActiveObject( ShootingObject _so, int _instance_id, int _sub_index, int _flag )
	{
		if ( _instance_id > 0 )
		{
			_so = SceneShooting.objectManager.GetInstance( _instance_id * 100 );
		}

		if ( _so != null )
		{
			_so.ChangeActive( _flag );
		}
	}

	/// <summary>
	/// Same lookup rule; the animation name is passed through unparsed.
	/// </summary>
	private void ChangeAnimeObject( ShootingObject _so, int _instance_id, int _sub_index, string _anime_name, int _flag )
	{
		if ( _instance_id > 0 )
		{
			_so = SceneShooting.objectManager.GetInstance( _instance_id * 100 );
		}

		if ( _so != null )
		{
			_so.ChangeAnime( _anime_name, _flag );
		}
	}

	private void IncCounter( int _counter_no )
	{
		counter[ _counter_no % 100 ] ++;
	}

	private void DecCounter( int _counter_no )
	{
		counter[ _counter_no % 100 ] --;
	}

	private void SetCounter( int _counter_no, int _value )
	{
		counter[ _counter_no % 100 ] = _value;
	}

	/// <summary>
	/// The target is the caller, or sub-index 0 of a positive instance id. The result is true when
	/// the state change hit the caller itself, compared by instance_id.
	/// </summary>
	private bool CheckCounterState( ShootingObject _so, int _counter_no, int _type, int _value, int _instance_id, int _state_no )
	{
		bool	flag = CheckParam( _so, _counter_no, _type, _value );

		if ( flag )
		{
			ShootingObject	target_so = _so;

			if ( _instance_id > 0 )
			{
				target_so = SceneShooting.objectManager.GetInstance( _instance_id * 100 );
			}

			target_so.ChangeState( _state_no );

			return ( _so.instance_id == target_so.instance_id );
		}

		return false;
	}

	private bool CheckCounterSequence( ShootingObject _so, int _counter_no, int _type, int _value, int _sequence_no )
	{
		bool	flag = CheckParam( _so, _counter_no, _type, _value );

		if ( flag )
		{
			ChangeSequence( _sequence_no );

			// True only for the scene-level run, which makes UpdateSequence stop after the switch.
			return ( _so == null );
		}

		return false;
	}

	/// <summary>
	/// Numbers 0–7 and 100 and above read the counter bank, so 108 reads slot 8, which 8 itself
	/// cannot. Numbers 8–13 read live values: hp, object timer, fever, sequence number, sequence
	/// timer and scene time.
	/// </summary>
	private bool CheckParam( ShootingObject _so, int _counter_no, int _type, int _value )
	{
		float	check_value = 0;

		if ( ( _counter_no < 8 ) || ( _counter_no >= 100 ) )
		{
			check_value = counter[ _counter_no % 100 ];
		}
		else if ( _counter_no == 8 )
		{
			check_value = _so.hp;
		}
		else if ( _counter_no == 9 )
		{
			check_value = _so.timer;
		}
		else if ( _counter_no == 10 )
		{
			check_value = ( scene.isFever ? 1 : 0 );
		}
		else if ( _counter_no == 11 )
		{
			check_value = sequenceNo;
		}
		else if ( _counter_no == 12 )
		{
			check_value = sequenceTimer;
		}
		else if ( _counter_no == 13 )
		{
			check_value = scene.timer.nowTime;
		}

		bool	flag = false;

		// Equal truncates to int, so a timer of 1.7 equals 1. The other comparisons use the float
		// value, and unknown types yield false.
		switch ( (ShootingDB.CheckType)_type )
		{
			case ShootingDB.CheckType.Equal		:
				flag = ( (int)check_value == _value );
				break;

			case ShootingDB.CheckType.NotEqual	:
				flag = ( check_value != _value );
				break;

			case ShootingDB.CheckType.Greater	:
				flag = ( check_value > _value );
				break;

			case ShootingDB.CheckType.Less		:
				flag = ( check_value < _value );
				break;

			case ShootingDB.CheckType.GEqual	:
				flag = ( check_value >= _value );
				break;

			case ShootingDB.CheckType.LEqual	:
				flag = ( check_value <= _value );
				break;
		}

		if ( flag )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Mutable state of one repeating spawner. It is a reference type, so edits made during
	/// UpdateSpanTargetGroupList's loop persist. time is the remaining lifetime, interval and wait
	/// are the two countdown gates, count is the remaining spawns, and groupCount is the
	/// live-object limit.
	/// </summary>
	private class SpanTargetGroup
	{
		public int	target_group_id;
		public int	type;
		public int	count;
		public int	groupCount;
		public float	probability;
		public float	time;
		public float	interval;
		public float	maxInterval;
		public float	wait;
		public float	maxWait;
		public float	offset;
		public float	offsetAdd;
		public bool deleteFlag;
		public ShootingObject	referenceObject;
	}
}
