/// <summary>
/// One save slot: the options, the goals and the game in progress (null: none).
/// </summary>
public class NorvitiaSave
{
	public enum SaveType
	{
		Local,
		Cloud
	}

	public Options options;

	public GoalManager goals;

	public Board.Game game;
}
