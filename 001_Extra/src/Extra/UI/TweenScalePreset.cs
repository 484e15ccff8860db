using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// TweenScale factors kept as an asset; a TweenScale with this preset reads and writes these
	/// instead of its own.
	/// </summary>
	[CreateAssetMenu(menuName = "ExtraUI/TweenScalePreset", fileName = "TweenScalePreset")]
	public class TweenScalePreset : ScriptableObject
	{
		/// <summary>
		/// The factors.
		/// </summary>
		public TweenScale.Factor[] factors = new TweenScale.Factor[] { };
	}
}
