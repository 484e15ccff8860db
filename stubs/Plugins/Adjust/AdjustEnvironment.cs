// Stands in for the Adjust Unity SDK's AdjustEnvironment.
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	}
}
