using System.Collections.Generic;
using UnityEngine;

public class HintSystem : MonoBehaviour
{
	public enum HINT_TYPE
	{
		CARD,
		STOCK
	}

	public enum HINT_TARGET_TYPE
	{
		FOUNDATION,
		TABLEAU,
		CARD
	}

	public List<HintItem> listHints = new List<HintItem>();

	private HintItem shownHint;

	/// <summary>
	/// Every legal move, best first: to a foundation, then a move that turns a card up or empties
	/// a column, then from the waste, then a draw. A move that gains nothing scores 5 or less.
	/// </summary>
	public void GenerateHintList()
	{
		Board board = Globals.admin.board;
		listHints.Clear();
		for (int p = 0; p <= Board.WASTE; p++) {
			List<Card> pile = board.piles[p];
			for (int i = 0; i < pile.Count; i++) {
				Card under = (i > 0) ? pile[i - 1] : null;
				for (int target = 0; target < Board.STOCK; target++) {
					if (board.CanMove(pile[i], target)) {
						listHints.Add(CreateHint(pile[i], under, target, board.GetTopCard(target)));
					}
				}
			}
		}
		if (board.piles[Board.STOCK].Count + board.piles[Board.WASTE].Count > 0) {
			listHints.Add(new HintItem { hintType = HINT_TYPE.STOCK, hintScore = 10 });
		}
		listHints.Sort((x, y) => y.hintScore.CompareTo(x.hintScore));
	}

	private static HintItem CreateHint(Card card, Card under, int target, Card top)
	{
		HintItem hint = new HintItem { hintType = HINT_TYPE.CARD, cardSource = card, cardTarget = top };
		if (target >= Board.FOUNDATION) {
			hint.hintTargetType = HINT_TARGET_TYPE.FOUNDATION;
			hint.index = target - Board.FOUNDATION;
			hint.cardTarget = null;
			hint.hintScore = 100;
			return hint;
		}
		hint.hintTargetType = (top == null) ? HINT_TARGET_TYPE.TABLEAU : HINT_TARGET_TYPE.CARD;
		hint.index = (top == null) ? target : -1;
		if (card.pile == Board.WASTE) {
			hint.hintScore = 30;
		}
		else if ((under != null && !under.faceUp) || (under == null && top != null)) {
			hint.hintScore = 50;
		}
		else {
			// The stack only moves between two like places: two cards of the same rank and colour,
			// or two empty columns.
			hint.hintScore = 1;
			hint.showHint = !((under == null) ? top == null : top != null && under.rank == top.rank && under.IsRed == top.IsRed);
		}
		return hint;
	}

	/// <summary>
	/// Marks the cards of the first hint to show, until StopShowHint or the next move.
	/// </summary>
	public void ShowHint()
	{
		StopShowHint();
		GenerateHintList();
		shownHint = listHints.Find(h => h.showHint);
		MarkHint(Color.yellow);
	}

	public void StopShowHint()
	{
		MarkHint(Color.white);
		shownHint = null;
	}

	private void MarkHint(Color color)
	{
		if (shownHint == null) {
			return;
		}
		Card[] marked = (shownHint.hintType == HINT_TYPE.STOCK) ? new[] { Globals.admin.board.GetTopCard(Board.STOCK) } : new[] { shownHint.cardSource, shownHint.cardTarget };
		foreach (Card card in marked) {
			if (card != null) {
				card.sprite.color = color;
			}
		}
	}
}
