using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	/// <summary>
	/// Tween position.
	/// </summary>
	public class TweenPosition : Tween
	{
		/// <summary>
		/// The target.
		/// </summary>
		public Transform target;
		
		/// <summary>
		/// The preset.
		/// </summary>
		public TweenPositionPreset preset;
		
		/// <summary>
		/// The factors.
		/// </summary>
		public Factor[] factors = null;
		
		/// <summary>
		/// The global.
		/// </summary>
		public bool global = false;



		/// <summary>
		/// The factor.
		/// </summary>
		[System.Serializable]
		public class Factor : Tween.Factor
		{
			/// <summary>
			/// The from.
			/// </summary>
			public Vector3 from = Vector3.zero;
			
			/// <summary>
			/// The to.
			/// </summary>
			public Vector3 to = Vector3.zero;
		}

		/// <summary>
		/// Gets or sets from.
		/// </summary>
		/// <value>From.</value>
		new public Vector3 from
		{
			get
			{
				// With a preset assigned, this reads and writes the preset's factor, which is
				// shared with any tween using that preset.
				return GetFactor(m_currentIndex).from;
			}
			
			set
			{
				GetFactor(m_currentIndex).from = value;
			}
		}
		
		/// <summary>
		/// Gets or sets to.
		/// </summary>
		/// <value>To.</value>
		new public Vector3 to
		{
			get
			{
				return GetFactor(m_currentIndex).to;
			}
			
			set
			{
				GetFactor(m_currentIndex).to = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		new public Vector3 value
		{
			get
			{
				// global picks world position, otherwise the position relative to the parent. from
				// and to are read in the same space, so toggling global changes where the same
				// numbers land.
				return ((global) ? target.position : target.localPosition);
			}
			
			set
			{
				if(global)
				{
					target.position = value;
				}
				else
				{
					target.localPosition = value;
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is preset.
		/// </summary>
		/// <value><c>true</c> if this instance is preset; otherwise, <c>false</c>.</value>
		public bool isPreset
		{
			get
			{
				return (preset != null);
			}
		}
		
		/// <summary>
		/// Gets the factor count.
		/// </summary>
		/// <value>The factor count.</value>
		public int factorCount
		{
			get
			{
				// factors must be non-null when no preset is set, or this throws.
				return ((preset == null) ? factors.Length : preset.factors.Length);
			}
		}
		
		/// <summary>
		/// Gets the factor.
		/// </summary>
		/// <returns>The factor.</returns>
		/// <param name="_index">Index.</param>
		public Factor GetFactor(int _index)
		{
			return ((preset == null) ? factors[_index] : preset.factors[_index]);
		}
		
		/// <summary>
		/// Gets the factor.
		/// </summary>
		/// <returns>The factor.</returns>
		/// <param name="_key">Key.</param>
		public Factor GetFactor(string _key)
		{
			return GetFactor(Find(_key));
		}

		/// <summary>
		/// Gets the factor internal.
		/// </summary>
		/// <returns>The factor internal.</returns>
		/// <param name="_index">Index.</param>
		protected override Tween.Factor GetFactorInternal (int _index)
		{
			return ((preset == null) ? factors[_index] : preset.factors[_index]);
		}

		/// <summary>
		/// Gets the factor count internal.
		/// </summary>
		/// <returns>The factor count internal.</returns>
		protected override int GetFactorCountInternal ()
		{
			return ((preset == null) ? factors.Length : preset.factors.Length);
		}

		/// <summary>
		/// 初期化メソッド//
		/// Reset this instance.
		/// </summary>
		protected override void Reset()
		{
			base.Reset ();
			target = this.GetComponent<Transform>();
			// The default is zero to zero, so playing an unedited tween moves the object to the
			// origin of the chosen space.
			factors = new Factor[]{ new Factor(){ key = "Default", from = Vector3.zero, to = Vector3.zero}};
		}

		/// <summary>
		/// 実質的なUpdateメソッド//
		/// Lerp this instance.
		/// </summary>
		public override void Lerp (float _normalized)
		{
			// Vector3.Lerp clamps t. From (0,0,0) to (100,0,0) with an eased 0.3 gives (30,0,0),
			// and eased values past 1 stop at (100,0,0).
			value = Vector3.Lerp(from, to, EasingValue(_normalized));
		}
	}
}
