using UnityEngine;
using UnityEngine.UI;

namespace Extra.UI
{
	/// <summary>
	/// Tween rotation.
	/// </summary>
	public class TweenRotation : Tween
	{
		/// <summary>
		/// The target.
		/// </summary>
		public Transform target;
		
		/// <summary>
		/// The preset.
		/// </summary>
		public TweenRotationPreset preset;
		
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
				// from and to are Euler angles in degrees. With a preset assigned, they are read
				// from and written to the preset's factor.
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
		public Vector3 eulerValue
		{
			get
			{
				// Unity reports Euler angles normalised to 0..360, so a value written as -90 may
				// read back as 270.
				return ((global) ? target.eulerAngles : target.localEulerAngles);
			}
			
			set
			{
				if(global)
				{
					target.eulerAngles = value;
				}
				else
				{
					target.localEulerAngles = value;
				}
			}
		}

		
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public Quaternion rotationValue
		{
			get
			{
				// Lerp writes here, not through eulerValue. global selects world rotation,
				// otherwise the rotation relative to the parent.
				return ((global) ? target.rotation : target.localRotation);
			}
			
			set
			{
				if(global)
				{
					target.rotation = value;
				}
				else
				{
					target.localRotation = value;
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
			// The default is zero to zero, so playing an unedited tween resets the rotation to
			// identity in the chosen space.
			factors = new Factor[]{ new Factor(){ key = "Default", from = Vector3.zero, to = Vector3.zero}};
		}

		/// <summary>
		/// 実質的なUpdateメソッド//
		/// Lerp this instance.
		/// </summary>
		public override void Lerp (float _normalized)
		{
			// Euler angles are interpolated before conversion, so 0 to 360 on y is a full turn,
			// not no change. At eased 0.5 that gives (0,180,0). Vector3.Lerp clamps t to 0..1.
			rotationValue = Quaternion.Euler(Vector3.Lerp(from, to, EasingValue(_normalized)));
		}
	}
}
