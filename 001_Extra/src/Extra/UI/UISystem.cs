namespace Extra.UI
{
	/// <summary>
	/// Settings shared by the whole UI library.
	/// </summary>
	public static class UISystem
	{
		/// <summary>
		/// Volume AudioSourceUISE gives each UI sound; the options screen keeps it equal to the game's
		/// SE volume.
		/// </summary>
		public static float seVolume = 1.0f;

		/// <summary>
		/// Raised while a transition runs (a button's click tween, a popup opening) and lowered when it
		/// ends.
		/// </summary>
		public static bool ignoreScreen;
	}
}
