/// <summary>
/// Values shared by every protocol reply.
/// </summary>
public class ProtocolCore
{
	/// <summary>
	/// The `result` code of a reply. 0 is success, as every caller that tests `recv.result == 0`
	/// reads it (GeneralStage); any other code is an error shown to the player.
	/// </summary>
	public enum ResultType
	{
		Success = 0,
	}
}
