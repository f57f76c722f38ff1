using DG.Tweening;
using UnityEngine;

public class Card : MonoBehaviour
{
	// Suits 0 and 1 are black, 2 and 3 red; ranks from 1 (Ace) to 13 (King).
	public int suit;
	public int rank;
	public bool faceUp;
	public int pile;
	public tk2dSprite sprite;

	public int Id
	{
		get { return suit * 13 + rank - 1; }
	}

	public bool IsRed
	{
		get { return suit > 1; }
	}

	public static string GetFrontSpriteName(int cardFrontSet, int id)
	{
		return "CardFront" + cardFrontSet + "_" + id;
	}

	public void UpdateSprite()
	{
		sprite.SetSprite(Globals.admin.scDataCardFront, faceUp ? GetFrontSpriteName(Globals.options.cardFrontSet, Id) : "CardBack");
	}

	/// <summary>
	/// Places the cards lying on this one below it in its column.
	/// </summary>
	public void PositionChildCards(bool animate)
	{
		Board board = Globals.admin.board;
		for (int i = board.piles[pile].IndexOf(this) + 1; i < board.piles[pile].Count; i++) {
			board.piles[pile][i].MoveTo(board.GetCardPosition(pile, i), animate, 0f);
		}
	}

	/// <summary>
	/// A card already at its place does not fly.
	/// </summary>
	public void MoveTo(Vector3 position, bool animate, float delay)
	{
		if (!animate || transform.localPosition.Equals(position)) {
			transform.localPosition = position;
			return;
		}
		Board board = Globals.admin.board;
		board.CardFlying(true);
		transform.DOLocalMove(position, 0.2f, false).SetDelay(delay).OnComplete(() => board.CardFlying(false));
	}

	public void DoMoveToFoundation(int index)
	{
		Globals.admin.board.DoMove(this, Board.FOUNDATION + index);
	}

	public void DoMoveToTableauTop(int index)
	{
		Globals.admin.board.DoMove(this, index);
	}

	/// <summary>
	/// Moves source, with the cards on it, onto this card, the top of its column.
	/// </summary>
	public void DoMoveToCard(Card source)
	{
		Board board = Globals.admin.board;
		if (pile < Board.FOUNDATION && board.GetTopCard(pile) == this) {
			board.DoMove(source, pile);
		}
	}
}
