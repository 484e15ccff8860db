using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// TweenColor factors kept as an asset; a TweenColor with this preset reads and writes these
	/// instead of its own.
	/// </summary>
	[CreateAssetMenu(menuName = "ExtraUI/TweenColorPreset", fileName = "TweenColorPreset")]
	public class TweenColorPreset : ScriptableObject
	{
		/// <summary>
		/// The factors.
		/// </summary>
		public TweenColor.Factor[] factors = new TweenColor.Factor[] { };
	}
}
