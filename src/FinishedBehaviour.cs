using UnityEngine;

public class FinishedBehaviour : MonoBehaviour
{
	public tk2dTextMesh labelTime;
	public tk2dTextMesh labelMoves;
	public tk2dTextMesh labelScore;

	/// <summary>
	/// Puts the finished game's time, moves and score on the labels.
	/// </summary>
	public void Show()
	{
		Board board = Globals.admin.board;
		labelTime.text = Board.TimeToString(board.time);
		labelMoves.text = board.moves.ToString();
		labelScore.text = board.score.ToString();
	}
}
