/// <summary>
/// Stage boosts as the server names them (StageBoostInfo.boost_type). The game knows the types
/// 1 to 4 (GeneralOyatsuDetailTabStageElementEco shows an icon for each); type 1 scales the
/// heart cost (PlayerData.StageInfo.f_GetUseHeartCount). The offline reply gives three stages the
/// types from TicketBoostStagePointUp on, so it is 2 (chosen: the point boost after the heart
/// one, leaving 3 and 4 valid after it).
/// </summary>
public class UserBoostStageLayer
{
	public enum eBoostType
	{
		TicketBoostStagePointUp = 2,
	}
}
