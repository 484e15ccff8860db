using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// Base of the Tween* components. Each keeps named factors (a from/to pair per key), its own
	/// or a preset's, and Lerp applies the current factor at a normalized time.
	/// </summary>
	public abstract class Tween : MonoBehaviour
	{
		/// <summary>
		/// The factor; subclasses add from and to.
		/// </summary>
		[System.Serializable]
		public class Factor
		{
			/// <summary>
			/// The key.
			/// </summary>
			public string key = string.Empty;
		}

		/// <summary>
		/// The easing type.
		/// </summary>
		public Easing.Type easingType = Easing.Type.Linear;

		/// <summary>
		/// The curve used when easingType is Custom.
		/// </summary>
		public EasingCustom easingCustom;

		/// <summary>
		/// The current index.
		/// </summary>
		protected int m_currentIndex = 0;

		/// <summary>
		/// Gets or sets the index of the factor that from, to and Lerp use.
		/// </summary>
		public int currentIndex
		{
			get
			{
				return m_currentIndex;
			}

			set
			{
				m_currentIndex = value;
			}
		}

		/// <summary>
		/// Returns the index of the first factor with the key, or -1.
		/// </summary>
		public int Find(string _key)
		{
			for (var i = 0; i < GetFactorCountInternal(); ++i)
			{
				if (GetFactorInternal(i).key == _key)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Eases a 0..1 time; Custom with no curve assigned leaves it unchanged.
		/// </summary>
		public float EasingValue(float _normalized)
		{
			if (easingType == Easing.Type.Custom)
			{
				return (easingCustom != null) ? easingCustom.curve.Evaluate(_normalized) : _normalized;
			}
			return Easing.EasingFromType(_normalized, easingType);
		}

		/// <summary>
		/// Applies the current factor at a normalized time.
		/// </summary>
		public abstract void Lerp(float _normalized);

		/// <summary>
		/// Gets the factor internal.
		/// </summary>
		protected abstract Factor GetFactorInternal(int _index);

		/// <summary>
		/// Gets the factor count internal.
		/// </summary>
		protected abstract int GetFactorCountInternal();

		/// <summary>
		/// 初期化メソッド//
		/// Reset this instance.
		/// </summary>
		protected virtual void Reset()
		{
			m_currentIndex = 0;
		}
	}
}
