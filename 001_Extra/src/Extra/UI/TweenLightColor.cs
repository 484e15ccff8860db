using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	/// <summary>
	/// Tween color.
	/// </summary>
	public class TweenLightColor : Tween
	{
		/// <summary>
		/// The target.
		/// </summary>
		public Light target;
		
		/// <summary>
		/// The preset.
		/// </summary>
		public TweenLightColorPreset preset;
		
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
			public Color from;
			
			/// <summary>
			/// The to.
			/// </summary>
			public Color to;
		}

		/// <summary>
		/// Gets or sets from.
		/// </summary>
		/// <value>From.</value>
		new public Color from
		{
			get
			{
				// Reads through GetFactor. With a preset assigned, the preset's factor is read
				// and, through the setter, changed for every tween using that preset.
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
		new public Color to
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
		new public Color value
		{
			get
			{
				// Only Light.color is driven. Intensity and range stay as set.
				return target.color;
			}
			
			set
			{
				target.color = value;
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
			// Needs a Light on the same GameObject. Without one, target is left empty and every
			// Lerp fails on the color access.
			target = this.GetComponent<Light>();
			// The default is white to white, so playing an unedited tween sets the light to white.
			factors = new Factor[]{ new Factor(){ key = "Default", from = Color.white, to = Color.white}};
		}

		/// <summary>
		/// 実質的なUpdateメソッド//
		/// Lerp this instance.
		/// </summary>
		public override void Lerp (float _normalized)
		{
			// Color.Lerp clamps t. White to (1,0.5,0,1) at eased 0.5 gives (1,0.75,0.5,1).
			value = Color.Lerp(from, to, EasingValue(_normalized));
		}
	}
}
