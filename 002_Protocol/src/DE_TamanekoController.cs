/*
 * Runs procedural animation groups chosen by the Animator's current state on layer 0. Awake hashes
 * each group's stateName and records starting positions and rotations. On each frame, Update
 * compares the Animator's state hash with the last one applied; on a change it resets the previous
 * group, then resets and selects the matching group, falling back to the first named group. Only
 * the selected group is ticked, and it runs its position toggles, smooth moves, UV offset
 * sequences and rotations in that order. Disabling clears isPlay so that OnEnable reselects and
 * resets the group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DE_TamanekoController : MonoBehaviour
{
	#region public variable

	/// <summary>
	/// Each group's four lists must be non-null, because every loop reads their Count.
	/// </summary>
	public List<DE_TamanekoController.StateAnimation> listStateAnimation = new List<DE_TamanekoController.StateAnimation>();

	#endregion

	#region private variable

	private Animator animator;

	private Int32 prevHashState = -1;

	/// <summary>
	/// Hash of the selected group. After a fallback it is that group's hash, not the requested one.
	/// </summary>
	private Int32 hashState = -1;

	/// <summary>
	/// Last requested hash; Update compares the Animator against this one.
	/// </summary>
	private Int32 animatorHashState = -1;

	private Int32 currentIndex;

	private Boolean isPlay;
	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		this.animator = this.GetComponentInChildren<Animator>();

		if (this.animator != null)
		{
			// Without an Animator this stays -1, so Start will usually take the fallback group.
			this.hashState = Animator.StringToHash("idle");
		}

		// Must come before any Reset. OnEnable runs next, and its Reset writes the recorded start
		// positions back; before this call they would be zero vectors.
		this.f_Initialize();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// prevHashState equals hashState here, so the group that OnEnable chose is reset and
		// chosen again.
		this.f_ChangeState(this.hashState);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (this.animator != null)
		{
			// shortNameHash equals Animator.StringToHash of the state's short name, so stateName
			// must be that short name. During a transition the current info still reports the
			// source state, so the group switches only when the transition ends.
			if (this.animator.GetCurrentAnimatorStateInfo (0).shortNameHash != this.animatorHashState)
			{
				this.f_ChangeState(this.animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
			}
		}
		
		// Guards against an empty list or an index left over from a longer list.
		if (this.listStateAnimation.Count <= this.currentIndex)
		{
			return;
		}
		
		if (this.listStateAnimation[this.currentIndex] != null)
		{
			this.listStateAnimation[this.currentIndex].f_Update();
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		if (this.isPlay == false)
		{
			this.f_SetCurrentAnimation();
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		this.isPlay = false;
	}

	#endregion

	#region private function

	/// <summary>
	/// Initialize
	/// </summary>
	private void f_Initialize()
	{
		for (Int32 i = 0; i < this.listStateAnimation.Count; ++i)
		{
			if (this.listStateAnimation[i] != null)
			{
				this.listStateAnimation[i].f_Initialize();
			}
		}
	}

	/// <summary>
	/// Changes the state.
	/// </summary>
	/// <param name="_hashState">Hash state.</param>
	private void f_ChangeState(Int32 _hashState)
	{
		this.prevHashState = this.hashState;
		
		// Puts the previous group back to its starting poses and first UV pattern before the new
		// group starts.
		f_ResetCurrentAnimation();
		
		this.hashState = _hashState;
		this.animatorHashState = _hashState;
		this.f_SetCurrentAnimation();
	}
	
	/// <summary>
	/// リセットアニメーション.
	/// </summary>
	private void f_ResetCurrentAnimation()
	{
		for (Int32 i = 0; i < this.listStateAnimation.Count; ++i)
		{
			if (this.listStateAnimation[i] != null 
			    && this.listStateAnimation[i].stateHash == this.prevHashState)
			{
				this.listStateAnimation[i].f_Reset();
				break;
			}
		}
	}
	
	/// <summary>
	/// SetCurrentAnimation.
	/// </summary>
	private void f_SetCurrentAnimation()
	{
		// Set even when no group matches.
		this.isPlay = true;
		
		for (Int32 i = 0; i < this.listStateAnimation.Count; ++i)
		{
			if (this.listStateAnimation[i] != null 
			    && this.listStateAnimation[i].stateHash == this.hashState)
			{
				this.listStateAnimation[i].f_Reset();
				this.currentIndex = i;
				return;
			}
		}
		
		// Example: groups "idle" and "run", with the Animator in "jump". No hash matches, so
		// "idle" at index 0 runs. If no group has a name, currentIndex keeps its old value.
		for (Int32 i = 0; i < this.listStateAnimation.Count; ++i)
		{
			if (this.listStateAnimation[i] != null
			    && String.IsNullOrEmpty(this.listStateAnimation[i].stateName) == false)
			{
				// Fallback makes hashState differ from the Animator's state; Update compares
				// against the requested state instead, so this runs once per state change.
				this.hashState = this.listStateAnimation[i].stateHash;
				this.listStateAnimation[i].f_Reset();
				this.currentIndex = i;
				return;
			}
		}
	}
	#endregion

	#region StateAnimation

	[Serializable]
	public class StateAnimation
	{
		#region public variable

		public String stateName;

		public List<ChangePosAnimation> listChangePosAnimation;

		public List<MovePosAnimation> listMovePosAnimation;
		
		public List<UVAnimation> listUVAnimation;
		
		public List<RotateAnimation> listRotateAnimation;

		#endregion

		#region public function

		/// <summary>
		/// Stays 0 until f_Initialize sets it.
		/// </summary>
		public Int32 stateHash
		{
			get;
			private set;
		}

		public void f_Initialize()
		{
			this.stateHash = Animator.StringToHash(this.stateName);

			for (Int32 i = 0; i < this.listChangePosAnimation.Count; ++i)
			{
				if (listChangePosAnimation[i] != null)
				{
					listChangePosAnimation[i].f_Initialize();
				}
			}
			
			for (Int32 i = 0; i < this.listMovePosAnimation.Count; ++i)
			{
				if (listMovePosAnimation[i] != null)
				{
					listMovePosAnimation[i].f_Initialize();
				}
			}
			
			for (Int32 i = 0; i < this.listUVAnimation.Count; ++i)
			{
				if (listUVAnimation[i] != null)
				{
					listUVAnimation[i].f_Initialize();
				}
			}
			
			for (Int32 i = 0; i < this.listRotateAnimation.Count; ++i)
			{
				if (listRotateAnimation[i] != null)
				{
					listRotateAnimation[i].f_Initialize();
				}
			}
		}

		/// <summary>
		/// Order matters when lists share a transform: RotateAnimation writes localPosition every
		/// frame, overriding any position set by the two lists before it.
		/// </summary>
		public void f_Update()
		{
			for (Int32 i = 0; i < this.listChangePosAnimation.Count; ++i)
			{
				if (listChangePosAnimation[i] != null)
				{
					listChangePosAnimation[i].f_Update();
				}
			}

			for (Int32 i = 0; i < this.listMovePosAnimation.Count; ++i)
			{
				if (listMovePosAnimation[i] != null)
				{
					listMovePosAnimation[i].f_Update();
				}
			}

			for (Int32 i = 0; i < this.listUVAnimation.Count; ++i)
			{
				if (listUVAnimation[i] != null)
				{
					listUVAnimation[i].f_Update();
				}
			}
			
			for (Int32 i = 0; i < this.listRotateAnimation.Count; ++i)
			{
				if (listRotateAnimation[i] != null)
				{
					listRotateAnimation[i].f_Update();
				}
			}
		}

		public void f_Reset()
		{
			for (Int32 i = 0; i < this.listChangePosAnimation.Count; ++i)
			{
				if (listChangePosAnimation[i] != null)
				{
					listChangePosAnimation[i].f_Reset();
				}
			}
			
			for (Int32 i = 0; i < this.listMovePosAnimation.Count; ++i)
			{
				if (listMovePosAnimation[i] != null)
				{
					listMovePosAnimation[i].f_Reset();
				}
			}
			
			for (Int32 i = 0; i < this.listUVAnimation.Count; ++i)
			{
				if (listUVAnimation[i] != null)
				{
					listUVAnimation[i].f_Reset();
				}
			}
			
			for (Int32 i = 0; i < this.listRotateAnimation.Count; ++i)
			{
				if (listRotateAnimation[i] != null)
				{
					listRotateAnimation[i].f_Reset();
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Target and offset shared by the position animations. startPos is an auto-property, not
	/// serialized, and is filled from localPosition at initialization.
	/// </summary>
	[Serializable]
	public class TransformInfo
	{
		public Transform trans;

		public Vector3 addPos;

		public Vector3 startPos
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Snaps transforms between startPos and startPos + addPos on random timers: a wait phase at
	/// the start position and a changed phase at the end position.
	/// </summary>
	[Serializable]
	public class ChangePosAnimation
	{
		#region public variable

		[HeaderAttribute("Status")]
		public Boolean isEnable = true;

		[HeaderAttribute("TransformInfo")]
		public List<TransformInfo> listTransformInfo;

		[HeaderAttribute("WaitTime")]
		public Single waitTimeMin = 0;
		public Single waitTimeMax = 0;

		[HeaderAttribute("ChangedTime")]
		public Single changedTimeMin = 0;
		public Single changedTimeMax = 0;

		[HeaderAttribute("AlwaysChange")]
		public Boolean always;
		#endregion

		#region private variable
		private Single time;
		
		private Single nextTime;
		
		private Boolean isReverse;

		/// <summary>
		/// Last applied value of always, so each change of always is acted on once.
		/// </summary>
		private Boolean isAlways;
		#endregion

		#region public function

		public void f_Initialize()
		{
			for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
			{
				if (listTransformInfo[i] != null)
				{
					listTransformInfo[i].startPos = listTransformInfo[i].trans.localPosition;
				}
			}
		}
		
		public void f_Reset()
		{
			this.time = 0.0f;
			this.nextTime = UnityEngine.Random.Range(this.waitTimeMin, this.waitTimeMax);
			
			this.isReverse = false;

			this.isAlways = false;

			ChangeStartPos();
		}
		
		public void f_Update()
		{
			if (this.isEnable == false)
			{
				return;
			}

			// Turning always on snaps to the end. Turning it off calls f_Reset, which restarts at
			// the start position with a new wait.
			if (this.always != this.isAlways)
			{
				if (this.always )
				{
					ChangeEndPos();
				}
				else
				{
					f_Reset();
				}

				this.isAlways = this.always;
			}

			if (this.isAlways)
			{
				return;
			}

			this.time += Time.deltaTime;
			
			// Example: wait range 2 to 4, changed range 1. Reset draws 3, so after 3 s the end
			// position holds for 1 s, then the start position holds for a new wait.
			if (this.time >= this.nextTime)
			{
				if (this.isReverse == false)
				{
					ChangeEndPos();
					
					this.nextTime = UnityEngine.Random.Range(this.changedTimeMin, this.changedTimeMax);
				}
				else
				{
					ChangeStartPos();
					this.nextTime = UnityEngine.Random.Range(this.waitTimeMin, this.waitTimeMax);
				}
				
				this.isReverse = !this.isReverse;
				this.time = 0.0f;
			}
		}

		#endregion

		#region private function
		private void ChangeStartPos()
		{
			for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
			{
				if (listTransformInfo[i] != null)
				{
					listTransformInfo[i].trans.localPosition = listTransformInfo[i].startPos;
				}
			}
		}

		private void ChangeEndPos()
		{
			for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
			{
				if (listTransformInfo[i] != null)
				{
					listTransformInfo[i].trans.localPosition = listTransformInfo[i].startPos + listTransformInfo[i].addPos;
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Glides transforms toward startPos or startPos + addPos with SmoothDamp, using the phase
	/// length as the smoothing time, so the target is approached but not always reached within one
	/// phase.
	/// </summary>
	[Serializable]
	public class MovePosAnimation
	{
		#region public variable

		[HeaderAttribute("Status")]
		public Boolean isEnable = true;

		[HeaderAttribute("TransformInfo")]
		public List<TransformInfo> listTransformInfo;

		[HeaderAttribute("MoveTime")]
		public Single moveTimeMin = 0;
		public Single moveTimeMax = 0;
		#endregion

		#region private variable
		private Single time;
		
		private Single nextTime;
		
		private Boolean isReverse;

		/// <summary>
		/// Per-transform SmoothDamp velocity and target. Both are sized in f_Reset, which must run
		/// before f_Update, and indexed by list position, so the list length must not change until
		/// the next reset.
		/// </summary>
		private Vector3[] velocityPos;

		private Vector3[] targetPos;
		#endregion

		#region public function

		public void f_Initialize()
		{
			for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
			{
				if (listTransformInfo[i] != null)
				{
					listTransformInfo[i].startPos = listTransformInfo[i].trans.localPosition;
				}
			}
		}
		
		public void f_Reset()
		{
			this.time = 0.0f;
			this.nextTime = UnityEngine.Random.Range(this.moveTimeMin, this.moveTimeMax);
			
			this.isReverse = false;

			this.velocityPos = new Vector3[this.listTransformInfo.Count];
			this.targetPos = new Vector3[this.listTransformInfo.Count];

			for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
			{
				if (listTransformInfo[i] != null)
				{
					velocityPos[i] = Vector3.zero;
					// The first target is the end position, while the transform starts at
					// startPos.
					targetPos[i] = listTransformInfo[i].startPos + listTransformInfo[i].addPos;
					listTransformInfo[i].trans.localPosition = listTransformInfo[i].startPos;
				}
			}
		}
		
		public void f_Update()
		{
			if (this.isEnable == false)
			{
				return;
			}

			this.time += Time.deltaTime;
			
			for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
			{
				if (listTransformInfo[i] != null)
				{
					// SmoothDamp keeps easing toward the current target every frame, including
					// frames where the phase switches below.
					listTransformInfo[i].trans.localPosition = Vector3.SmoothDamp(listTransformInfo[i].trans.localPosition, targetPos[i], ref velocityPos[i], this.nextTime);
				}
			}

			if (this.time >= this.nextTime)
			{
				// Trace after Reset: the first phase heads to the end. The false branch then sets
				// the end again and draws a new length, so the second phase also heads there. From
				// then on, targets alternate between start and end. Only phases closing in this
				// branch draw a new length; the true branch keeps the old one.
				if (this.isReverse == false)
				{
					for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
					{
						if (listTransformInfo[i] != null)
						{
							targetPos[i] = listTransformInfo[i].startPos + listTransformInfo[i].addPos;
						}
					}
					
					this.nextTime = UnityEngine.Random.Range(this.moveTimeMin, this.moveTimeMax);
				}
				else
				{
					for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
					{
						if (listTransformInfo[i] != null)
						{
							targetPos[i] = listTransformInfo[i].startPos;
						}
					}
				}

				for (Int32 i = 0; i < this.listTransformInfo.Count; ++i)
				{
					// Each new phase starts SmoothDamp from rest.
					velocityPos[i] = Vector3.zero;
				}

				this.isReverse = !this.isReverse;
				this.time = 0.0f;
			}
		}
		#endregion
	}

	/// <summary>
	/// Cycles through listUVPattern. Each pattern names an entry of listOffset by index and holds
	/// that main-texture offset for a random time from its own range.
	/// </summary>
	[Serializable]
	public class UVAnimation
	{
		#region public variable

		[HeaderAttribute("Status")]
		public Boolean isEnable = true;

		public GameObject targetObject;
		
		public Int32 materialIndex;

		public List<Vector2> listOffset;

		public List<UVPattern> listUVPattern;

		[Serializable]
		public class UVPattern
		{
			/// <summary>
			/// index selects an entry of listOffset; timeMin and timeMax bound how long that offset
			/// is held.
			/// </summary>
			public Int32 index;
			public Single timeMin;
			public Single timeMax;
		}
		#endregion

		#region private variable
		private Single time;
		
		private Single nextTime;
		
		private Int32 currentIndex;
		#endregion

		#region public function

		public void f_Initialize()
		{

		}
		
		public void f_Reset()
		{
			// Empty lists disable the animation, and f_Reset never sets isEnable back to true.
			if (this.listOffset.Count < 1 || this.listUVPattern.Count < 1)
			{
				this.isEnable = false;
				return;
			}

			this.time = 0.0f;
			this.currentIndex = 0;
			// The first pattern is applied immediately, with its own hold time.
			this.nextTime = UnityEngine.Random.Range(this.listUVPattern[this.currentIndex].timeMin, this.listUVPattern[this.currentIndex].timeMax);

			if (this.materialIndex < 1)
			{
				targetObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", listOffset[listUVPattern[currentIndex].index]);
			}
			else
			{
				targetObject.GetComponent<Renderer>().materials[this.materialIndex].SetTextureOffset("_MainTex", listOffset[listUVPattern[currentIndex].index]);
			}
		}
		
		public void f_Update()
		{
			if (this.isEnable == false)
			{
				return;
			}

			this.time += Time.deltaTime;
			
			if (this.time >= this.nextTime)
			{
				// Advances with wraparound: with 3 patterns, index 2 goes to 0.
				this.currentIndex = (currentIndex + 1 + this.listUVPattern.Count) % this.listUVPattern.Count;

				// An out-of-range index keeps the previous offset, but its time range still
				// applies.
				if (listUVPattern[currentIndex].index < listOffset.Count)
				{
					if (this.materialIndex < 1)
					{
						targetObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", listOffset[listUVPattern[currentIndex].index]);
					}
					else
					{
						targetObject.GetComponent<Renderer>().materials[this.materialIndex].SetTextureOffset("_MainTex", listOffset[listUVPattern[currentIndex].index]);
					}
				}

				this.nextTime = UnityEngine.Random.Range(this.listUVPattern[this.currentIndex].timeMin, this.listUVPattern[this.currentIndex].timeMax);
				this.time = 0.0f;
			}
		}

		#endregion
	}

	/// <summary>
	/// Spins transforms one turn every rotateTime seconds about the chosen axes, starting from
	/// their recorded rotation, and holds them at defaultPos + addPos.
	/// </summary>
	[Serializable]
	public class RotateAnimation
	{
		#region public variable

		[HeaderAttribute("Status")]
		public Boolean isEnable = true;

		[HeaderAttribute("RotateInfo")]
		public List<RotateInfo> listRotateInfo;

		[HeaderAttribute("Rotate")]
		public Boolean rotateX;
		public Boolean rotateY;
		public Boolean rotateZ;

		[HeaderAttribute("RotateDir")]
		public Boolean isPlus;

		[HeaderAttribute("Time")]
		public Single rotateTime;

		/// <summary>
		/// Seconds into the current turn.
		/// </summary>
		private Single currentTime;

		[Serializable]
		public class RotateInfo
		{
			public Transform trans;
			
			public Vector3 addPos;

			public Quaternion defaultQuaternion
			{
				get;
				set;
			}

			public Vector3 defaultPos
			{
				get;
				set;
			}
		}
#endregion

		#region public function

		public void f_Initialize()
		{
			for (Int32 i = 0; i < this.listRotateInfo.Count; ++i)
			{
				if (listRotateInfo[i] != null)
				{
					// Recorded once; f_Reset restores both.
					listRotateInfo[i].defaultPos = listRotateInfo[i].trans.localPosition;
					listRotateInfo[i].defaultQuaternion = listRotateInfo[i].trans.localRotation;
				}
			}
		}
		
		public void f_Reset()
		{
			this.currentTime = 0.0f;
			
			for (Int32 i = 0; i < this.listRotateInfo.Count; ++i)
			{
				if (listRotateInfo[i] != null)
				{
					// Restoring the recorded pose lets a new state start from it.
					listRotateInfo[i].trans.localPosition = listRotateInfo[i].defaultPos;
					listRotateInfo[i].trans.localRotation = listRotateInfo[i].defaultQuaternion;
				}
			}
		}
		
		public void f_Update()
		{
			if (this.isEnable == false)
			{
				return;
			}
			
			this.currentTime += Time.deltaTime;
			
			// time restarts at 0 instead of subtracting, so the overshoot of that frame is
			// dropped.
			if (this.currentTime > this.rotateTime)
			{
				this.currentTime = 0.0f;
			}
			
			Single rate = Mathf.Clamp01(this.currentTime / this.rotateTime);
			
			// Example: rotateTime 2, isPlus set, rotateY set. At 0.5 s the rate is 0.25, giving an
			// angle of 90 degrees about Y.
			Single angle = 360 * rate * (this.isPlus ? 1f : -1f);
			
			Vector3 rotAngle = new Vector3(
				this.rotateX ? angle : 0f, 
				this.rotateY ? angle : 0f, 
				this.rotateZ ? angle : 0f);
			
			for (Int32 i = 0; i < this.listRotateInfo.Count; ++i)
			{
				if (listRotateInfo[i] != null)
				{
					listRotateInfo[i].trans.localPosition = listRotateInfo[i].defaultPos + listRotateInfo[i].addPos;
					// Multiplying on the right applies the spin in the transform's own default
					// orientation.
					listRotateInfo[i].trans.localRotation = listRotateInfo[i].defaultQuaternion * Quaternion.Euler(rotAngle);
				}
			}
		}
		#endregion
	}
	#endregion
}
