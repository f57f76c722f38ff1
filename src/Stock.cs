using System.Collections.Generic;
using UnityEngine;

public class Stock : MonoBehaviour
{
	/// <summary>
	/// Turns the next card onto the waste; an empty stock takes the waste back face down.
	/// </summary>
	public void ShowNextCard()
	{
		Board board = Globals.admin.board;
		List<Card> stock = board.piles[Board.STOCK];
		List<Card> waste = board.piles[Board.WASTE];
		if (board.boardState != Board.BOARD_STATE.PLAYING || board.isDealing || stock.Count + waste.Count == 0) {
			return;
		}
		board.BeforeMove();
		if (stock.Count > 0) {
			board.MoveCard(stock[stock.Count - 1], Board.WASTE, true);
		}
		else {
			while (waste.Count > 0) {
				board.MoveCard(waste[waste.Count - 1], Board.STOCK, false);
			}
		}
		board.AfterMove();
	}
}
