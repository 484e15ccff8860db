using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// TweenLightColor factors kept as an asset; a TweenLightColor with this preset reads and writes these
	/// instead of its own.
	/// </summary>
	[CreateAssetMenu(menuName = "ExtraUI/TweenLightColorPreset", fileName = "TweenLightColorPreset")]
	public class TweenLightColorPreset : ScriptableObject
	{
		/// <summary>
		/// The factors.
		/// </summary>
		public TweenLightColor.Factor[] factors = new TweenLightColor.Factor[] { };
	}
}
