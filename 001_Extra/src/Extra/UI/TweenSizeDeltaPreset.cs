using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// TweenSizeDelta factors kept as an asset; a TweenSizeDelta with this preset reads and writes these
	/// instead of its own.
	/// </summary>
	[CreateAssetMenu(menuName = "ExtraUI/TweenSizeDeltaPreset", fileName = "TweenSizeDeltaPreset")]
	public class TweenSizeDeltaPreset : ScriptableObject
	{
		/// <summary>
		/// The factors.
		/// </summary>
		public TweenSizeDelta.Factor[] factors = new TweenSizeDelta.Factor[] { };
	}
}
