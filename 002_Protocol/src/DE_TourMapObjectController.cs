/*
 * Every few seconds, crossfades the child Animator to one animation picked at random, weighted by
 * ratio.
 */
using System;
using UnityEngine;

public class DE_TourMapObjectController : MonoBehaviour
{
#region public variable

	public Single waitTimeMin = 5;
	public Single waitTimeMax = 10;

	public ObjectAnimation[] objectAnimations;

	public Boolean enable = true;
	#endregion

	#region private variable
	private Single time;
	
	private Single nextTime;

	/// <summary>
	/// Sum of all ratios, built in f_Reset, which Awake calls.
	/// </summary>
	private Int32 ratioMax = 0;

	private Animator animator;
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		this.f_Reset();
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (this.enable == false || this.objectAnimations.Length < 1 || this.animator == null)
		{
			return;
		}

		this.time += Time.deltaTime;
		
		if (this.time >= this.nextTime)
		{
			// Example: ratios 1 and 3 give ratioMax 4. The integer Range returns 0 to 3, so 0
			// picks the first entry and 1 to 3 pick the second. If ratioMax is 0, Range returns 0
			// and no entry is picked.
			Int32 nextRatio = UnityEngine.Random.Range(0, this.ratioMax);
			
			Int32 nowRatio = 0;

			for (Int32 i = 0; i < this.objectAnimations.Length; ++i)
			{
				nowRatio += this.objectAnimations[i].ratio;

				if (nextRatio < nowRatio)
				{
					this.animator.CrossFade(this.objectAnimations[i].animationName, 0.1f);
					break;
				}
			}
	
			// The next delay is drawn whether or not an animation played.
			this.nextTime = UnityEngine.Random.Range(this.waitTimeMin, this.waitTimeMax);
			
			this.time = 0.0f;
		}
	}
	#endregion

	#region public function
	
	public void f_Reset()
	{
		for (Int32 i = 0; i < this.objectAnimations.Length; ++i)
		{
			this.ratioMax += this.objectAnimations[i].ratio;
		}
		
		this.animator = this.GetComponentInChildren<Animator>();

		this.nextTime = UnityEngine.Random.Range(this.waitTimeMin, this.waitTimeMax);
	}
	#endregion

	[Serializable]
	public class ObjectAnimation
	{
		public String animationName;

		public Int32 ratio;
	}
}
