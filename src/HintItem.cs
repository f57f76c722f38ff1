public class HintItem
{
	public HintSystem.HINT_TYPE hintType;
	public HintSystem.HINT_TARGET_TYPE hintTargetType;
	public Card cardSource;
	public Card cardTarget;
	// The foundation or empty column of the move; -1 for none.
	public int index = -1;
	public int hintScore;
	public bool showHint = true;
	public int randomNumber;
}
