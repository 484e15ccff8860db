using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	/// <summary>
	/// Tween scale.
	/// </summary>
	public class TweenScale : Tween
	{
		/// <summary>
		/// The target.
		/// </summary>
		public Transform target;
		
		/// <summary>
		/// The preset.
		/// </summary>
		public TweenScalePreset preset;
		
		/// <summary>
		/// The factors.
		/// </summary>
		public Factor[] factors = null;

	

		/// <summary>
		/// The factor.
		/// </summary>
		[System.Serializable]
		public class Factor : Tween.Factor
		{
			/// <summary>
			/// The from.
			/// </summary>
			public Vector3 from;
			
			/// <summary>
			/// The to.
			/// </summary>
			public Vector3 to;
		}

		/// <summary>
		/// Gets or sets from.
		/// </summary>
		/// <value>From.</value>
		new public Vector3 from
		{
			get
			{
				// With a preset assigned, from and to belong to the preset's factor, and setting
				// them changes it for every tween sharing it.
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
				// Only local scale is driven. Transform's world scale (lossyScale) is read-only,
				// so there is no global option here.
				return target.localScale;
			}
			
			set
			{
				target.localScale = value;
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
				// Throws if factors is null and no preset is set.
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
			// The default is one to one, so an unedited tween keeps the object at natural size
			// instead of collapsing it to zero.
			factors = new Factor[]{ new Factor(){ key = "Default", from = Vector3.one, to = Vector3.one}};
		}

		/// <summary>
		/// 実質的なUpdateメソッド//
		/// Lerp this instance.
		/// </summary>
		public override void Lerp (float _normalized)
		{
			// Unlike Vector3.Lerp, this form does not clamp the eased value. From (1,1,1) to
			// (2,2,2) at eased 1.2 gives (2.2,2.2,2.2).
			value = from + (EasingValue(_normalized) * (to - from));
		}
	}
}
