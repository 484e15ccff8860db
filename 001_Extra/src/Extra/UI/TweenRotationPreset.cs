using UnityEngine;

namespace Extra.UI
{
	/// <summary>
	/// TweenRotation factors kept as an asset; a TweenRotation with this preset reads and writes these
	/// instead of its own.
	/// </summary>
	[CreateAssetMenu(menuName = "ExtraUI/TweenRotationPreset", fileName = "TweenRotationPreset")]
	public class TweenRotationPreset : ScriptableObject
	{
		/// <summary>
		/// The factors.
		/// </summary>
		public TweenRotation.Factor[] factors = new TweenRotation.Factor[] { };
	}
}
