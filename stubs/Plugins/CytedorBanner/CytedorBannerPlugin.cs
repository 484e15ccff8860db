// Stands in for the Android Java class bannerdemo.cytedor.net.eballbannerlib.CytedorBannerPlugin (reached through AndroidJavaObject).
namespace bannerdemo.cytedor.net.eballbannerlib
{
	// No ad network: it keeps the state the calls set, and a loaded banner counts as displayable.
	public class CytedorBannerPlugin
	{
		public string gameObjectName;
		public int position; // 1 header, 2 footer, 3 free
		public string optionalPropertiesType;
		public int marginLeft, marginTop, marginRight, marginBottom;
		public bool visible;
		public bool adjustAdSize;
		public bool loaded;
		public bool paused;
		public bool destroyed;

		public void Init(string goName, int pos, string props)
		{
			gameObjectName = goName;
			position = pos;
			optionalPropertiesType = props;
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			marginLeft = left;
			marginTop = top;
			marginRight = right;
			marginBottom = bottom;
		}

		public void SetVisibility(bool v) { visible = v; }

		public void IsAdjustAdSize(bool v) { adjustAdSize = v; }

		public void Load() { loaded = !destroyed; paused = false; }

		public void Pause() { paused = true; }

		public void Stop() { loaded = false; }

		public void AdcOnPause() { paused = true; }

		public void AdcOnResume() { paused = false; }

		public void Destroy() { destroyed = true; loaded = false; visible = false; }

		public bool canDisplayed() { return loaded && !destroyed; }
	}
}
