/// <summary>
/// Saved game counts; Board raises NumDeal1GamesPlayed each time a deal is completed.
/// </summary>
public class GoalManager
{
	public int NumDeal1GamesPlayed;

	public int NumDeal3GamesPlayed;
}
