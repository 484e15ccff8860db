using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// TweenPosition factors kept as an asset; a TweenPosition with this preset reads and writes these
	/// instead of its own.
	/// </summary>
	[CreateAssetMenu(menuName = "ExtraUI/TweenPositionPreset", fileName = "TweenPositionPreset")]
	public class TweenPositionPreset : ScriptableObject
	{
		/// <summary>
		/// The factors.
		/// </summary>
		public TweenPosition.Factor[] factors = new TweenPosition.Factor[] { };
	}
}
