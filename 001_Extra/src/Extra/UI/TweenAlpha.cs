using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

namespace Extra.UI
{
	/// <summary>
	/// Tween alpha.
	/// </summary>
	public class TweenAlpha : Tween
	{
		/// <summary>
		/// The target.
		/// </summary>
		public Graphic target;
		
		/// <summary>
		/// The preset.
		/// </summary>
		public TweenAlphaPreset preset;
		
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
			[Range(0, 1)]
			public float from = 0;
			
			/// <summary>
			/// The to.
			/// </summary>
			[Range(0, 1)]
			public float to = 0;
		}
		
		/// <summary>
		/// Gets or sets from.
		/// </summary>
		/// <value>From.</value>
		new public float from
		{
			get
			{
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
		new public float to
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
		new public float value
		{
			get
			{
				// Only the alpha channel is read. Red, green and blue are left to whatever else
				// drives the graphic.
				return target.color.a;
			}
			
			set
			{
				// Graphic.color returns a copy, so the whole colour is rebuilt from the old RGB
				// and the new alpha, then assigned back.
				target.color = new Color(target.color.r, target.color.g, target.color.b, value);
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
				// An assigned preset replaces the component's own factors. With no preset, factors
				// must not be null.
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
			target = this.GetComponent<Graphic>();
			// A fresh component holds one "Default" factor from 1 to 1, so playing it leaves the
			// graphic fully opaque until edited.
			factors = new Factor[]{ new Factor(){ key = "Default", from = 1, to = 1}};
		}

		/// <summary>
		/// 実質的なUpdateメソッド//
		/// Lerp this instance.
		/// </summary>
		public override void Lerp (float _normalized)
		{
			// Mathf.Lerp clamps the eased value to 0..1. From 0 to 1 with an eased 0.25 gives
			// alpha 0.25.
			value = Mathf.Lerp(from, to, EasingValue(_normalized));
		}
	}
}
