using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	/// <summary>
	/// Tween size delta.
	/// </summary>
	public class TweenSizeDelta : Tween
	{
		/// <summary>
		/// The target.
		/// </summary>
		public RectTransform target;
		
		/// <summary>
		/// The preset.
		/// </summary>
		public TweenSizeDeltaPreset preset;
		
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
			public Vector2 from = Vector3.zero;
			
			/// <summary>
			/// The to.
			/// </summary>
			public Vector2 to = Vector3.zero;
		}

		/// <summary>
		/// Gets or sets from.
		/// </summary>
		/// <value>From.</value>
		new public Vector2 from
		{
			get
			{
				// With a preset assigned, this reads and writes the preset's factor, shared with
				// any tween using it.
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
		new public Vector2 to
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
		new public Vector2 value
		{
			get
			{
				// sizeDelta is the size relative to the anchors. It equals the rect's width and
				// height only when the anchors coincide.
				return target.sizeDelta;
			}
			
			set
			{
				target.sizeDelta = value;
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
				// factors must not be null when no preset is set.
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
			// Only a RectTransform works here. On a non-UI object target stays empty and Lerp
			// fails.
			target = this.GetComponent<RectTransform>();
			// The default is zero to zero. Playing it shrinks the rect to its anchor area, and to
			// nothing when the anchors coincide.
			factors = new Factor[]{ new Factor(){ key = "Default", from = Vector2.zero, to = Vector2.zero}};
		}

		/// <summary>
		/// 実質的なUpdateメソッド//
		/// Lerp this instance.
		/// </summary>
		public override void Lerp (float _normalized)
		{
			// Not clamped, so eased values outside 0..1 overshoot. From (100,50) to (200,50) at
			// eased 0.5 gives (150,50).
			value = from + (EasingValue(_normalized) * (to - from));
		}
	}
}
