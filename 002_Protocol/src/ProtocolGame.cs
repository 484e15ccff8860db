/// <summary>
/// Values of the game's stage data as the server sends them.
/// </summary>
public class ProtocolGame
{
	/// <summary>
	/// PlayerData.StageInfo.status (an int): a stage counts as cleared at 2 (PlayerData
	/// StageInfo.f_CalculateParam tests status >= 2, the stage unlock check status != 2).
	/// </summary>
	public static class ClearStatus
	{
		public const int Done = 2;
	}
}
