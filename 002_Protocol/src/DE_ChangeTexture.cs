/*
 * Swaps textures on renderers according to a named state. Each StateAnimation groups
 * ChangeTextureAnimation entries under a state name. Update ticks only the selected group, and
 * each of its entries flips a material's main texture between startTexture and endTexture on
 * random timers. f_ChangeState resets the previous state's group, crossfades the child Animator to
 * the new name, then selects the first group with that name, or else the first group with any
 * name. Disabling clears isPlay, so the next OnEnable selects and resets the group again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DE Change texture.
/// </summary>
public class DE_ChangeTexture : MonoBehaviour
{
	#region public variable

	/// <summary>
	/// Requested state. f_SetCurrentAnimation may replace it with a fallback group's name, but the
	/// Animator is crossfaded to the requested name first.
	/// </summary>
	[HeaderAttribute("StartState")]
	public string state = "idle";

	public List<DE_ChangeTexture.StateAnimation> listStateAnimation = new List<DE_ChangeTexture.StateAnimation>();

	#endregion

	#region private variable

	private Animator animator;

	/// <summary>
	/// Holds the name from before the latest change and is used only to find the group to reset.
	/// </summary>
	private String prevState = "idle"; 

	private Int32 currentIndex;

	/// <summary>
	/// Unity calls OnEnable before Start, so the first selection happens in OnEnable; Start then
	/// resets and selects the same group again.
	/// </summary>
	private Boolean isPlay;

	#endregion

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// May be null; then only textures change.
		animator = this.GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		this.f_ChangeState(state);
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	private void Update()
	{
		// Guards against an empty list, or against an index left over from a longer list.
		if (listStateAnimation.Count <= this.currentIndex)
		{
			return;
		}

		if (listStateAnimation[this.currentIndex] != null)
		{
			listStateAnimation[this.currentIndex].f_Update();
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		if (!this.isPlay)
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

	/// <summary>
	/// Changes the state.
	/// </summary>
	/// <param name="_state">State.</param>
	public void f_ChangeState(String _state)
	{
		this.prevState = state;

		// Runs before state is overwritten, so the old group's textures go back to startTexture.
		f_ResetCurrentAnimation();

		state = _state;
		this.f_SetCurrentAnimation();
	}

	/// <summary>
	/// リセットアニメーション.
	/// </summary>
	private void f_ResetCurrentAnimation()
	{
		for (Int32 i = 0; i < this.listStateAnimation.Count; ++i)
		{
			if (listStateAnimation[i] != null && listStateAnimation[i].stateName == this.prevState)
			{
				listStateAnimation[i].f_Reset();
				break;
			}
		}
	}

	/// <summary>
	/// SetCurrentAnimation.
	/// </summary>
	private void f_SetCurrentAnimation()
	{
		this.isPlay = true;

		if (animator != null)
		{
			animator.CrossFade(this.state, 0.5f);
		}

		for (Int32 i = 0; i < this.listStateAnimation.Count; ++i)
		{
			if (listStateAnimation[i] != null && listStateAnimation[i].stateName == this.state)
			{
				listStateAnimation[i].f_Reset();
				this.currentIndex = i;
				return;
			}
		}

		// Example: groups named "" and "walk", with state "run". There is no exact match, so
		// "walk" at index 1 is chosen and state becomes "walk". If no group has a name,
		// currentIndex keeps its old value.
		for (Int32 i = 0; i < this.listStateAnimation.Count; ++i)
		{
			if (listStateAnimation[i] != null && String.IsNullOrEmpty(listStateAnimation[i].stateName) == false)
			{
				this.state = listStateAnimation[i].stateName;
				listStateAnimation[i].f_Reset();
				this.currentIndex = i;
				return;
			}
		}
	}
		
	[Serializable]
	public class StateAnimation
	{
#region public variable
		public String stateName;

		public List<ChangeTextureAnimation> listChangeTextureAnimation;

#endregion
		public void f_Update()
		{
			for (Int32 i = 0; i < this.listChangeTextureAnimation.Count; ++i)
			{
				if (listChangeTextureAnimation[i] != null)
				{
					listChangeTextureAnimation[i].f_Update();
				}
			}
		}

		public void f_Reset()
		{
			for (Int32 i = 0; i < this.listChangeTextureAnimation.Count; ++i)
			{
				if (listChangeTextureAnimation[i] != null)
				{
					listChangeTextureAnimation[i].f_Reset();
				}
			}
		}
	}

	[Serializable]
	public class ChangeTextureAnimation
	{
#region public variable
		[HeaderAttribute("Status")]
		public Boolean isEnable = true;

		public GameObject targetObject;

		public Texture startTexture;

		public Texture endTexture;

		/// <summary>
		/// A value below 1 uses Renderer.material; any other value uses materials[materialIndex].
		/// </summary>
		public Int32 materialIndex;

		[HeaderAttribute("WaitTime")]
		public Single waitTimeMin = 0;
		public Single waitTimeMax = 0;

		[HeaderAttribute("ChangedTime")]
		public Single changedTimeMin = 0;
		public Single changedTimeMax = 0;

#endregion

#region private variable
		private Single time;

		private Single nextTime;

		/// <summary>
		/// False while startTexture shows, so the next swap brings endTexture and draws the next
		/// duration from the changed range.
		/// </summary>
		private Boolean isReverse;
#endregion

		public void f_Reset()
		{
			this.time = 0.0f;
			this.nextTime = UnityEngine.Random.Range(this.waitTimeMin, this.waitTimeMax);

			this.isReverse = false;

			if (this.materialIndex < 1)
			{
				// Reset shows startTexture for the first wait, so the first swap brings endTexture.
				targetObject.GetComponent<Renderer>().material.mainTexture = this.startTexture;
			}
			else
			{
				targetObject.GetComponent<Renderer>().materials[this.materialIndex].mainTexture = this.startTexture;
			}
		}

		public void f_Update()
		{
			if (this.isEnable == false)
			{
				return;
			}

			this.time += Time.deltaTime;

			// Example: wait range 1 to 2, changed range 0.2. Reset draws 1.5, so after 1.5 s
			// endTexture shows for 0.2 s, then startTexture shows for a new wait. time restarts at
			// 0, so the frame's overshoot is dropped.
			if (this.time >= this.nextTime)
			{
				if (this.isReverse == false)
				{
					if (this.materialIndex < 1)
					{
						targetObject.GetComponent<Renderer>().material.mainTexture = this.endTexture;
					}
					else
					{
						targetObject.GetComponent<Renderer>().materials[this.materialIndex].mainTexture = this.endTexture;
					}

					this.nextTime = UnityEngine.Random.Range(this.changedTimeMin, this.changedTimeMax);
				}
				else
				{
					if (this.materialIndex < 1)
					{
						targetObject.GetComponent<Renderer>().material.mainTexture = this.startTexture;
					}
					else
					{
						targetObject.GetComponent<Renderer>().materials[this.materialIndex].mainTexture = this.startTexture;
					}

					this.nextTime = UnityEngine.Random.Range(this.waitTimeMin, this.waitTimeMax);
				}

				this.isReverse = !this.isReverse;
				this.time = 0.0f;
			}
		}
	}
}
