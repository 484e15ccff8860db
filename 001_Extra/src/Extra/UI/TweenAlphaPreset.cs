using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// TweenAlpha factors kept as an asset; a TweenAlpha with this preset reads and writes these
	/// instead of its own.
	/// </summary>
	[CreateAssetMenu(menuName = "ExtraUI/TweenAlphaPreset", fileName = "TweenAlphaPreset")]
	public class TweenAlphaPreset : ScriptableObject
	{
		/// <summary>
		/// The factors.
		/// </summary>
		public TweenAlpha.Factor[] factors = new TweenAlpha.Factor[] { };
	}
}
