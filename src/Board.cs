using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Klondike, one card drawn at a time. The piles: 0 to 6 the columns, 7 to 10 the foundations,
/// then the stock and the waste.
/// </summary>
public class Board : MonoBehaviour
{
	public enum BOARD_STATE
	{
		NONE,
		PLAYING,
		COMPLETED
	}

	public const int NUM_TABLEAU = 7;
	public const int FOUNDATION = 7;
	public const int STOCK = 11;
	public const int WASTE = 12;

	public const float CARD_WIDTH = 100f;

	/// <summary>
	/// A game as it is stored: each pile from bottom to top, a card as its id + 1, negative while
	/// face down.
	/// </summary>
	public class Game
	{
		public int winnableId;
		public float time;
		public int moves;
		public int score;
		public int[][] piles;
	}

	public Stock stock;
	public HintSystem hintSystem;
	public AudioClip soundCard;

	public BOARD_STATE boardState = BOARD_STATE.NONE;
	public int winnableId;
	public float time;
	public int moves;
	public int score;
	public bool isDealing;
	public bool isAutocompleting;

	public List<Card>[] piles = Enumerable.Range(0, WASTE + 1).Select(i => new List<Card>()).ToArray();

	private List<Card> cards = new List<Card>();
	private List<Game> undoStates = new List<Game>();
	private int numCardsFlying;

	public bool isCardFlying
	{
		get { return numCardsFlying > 0; }
	}

	private void Awake()
	{
		for (int i = 0; i < 52; i++) {
			Card card = new GameObject("Card").AddComponent<Card>();
			card.sprite = card.gameObject.AddComponent<tk2dSprite>();
			card.suit = i / 13;
			card.rank = i % 13 + 1;
			cards.Add(card);
		}
	}

	private void Update()
	{
		if (boardState == BOARD_STATE.PLAYING && !isDealing) {
			time += Time.deltaTime;
			SetTimeText();
		}
	}

	/// <summary>
	/// Deals the game of the seed: the same seed deals the same game.
	/// </summary>
	public void NewGame(int seed, bool animate)
	{
		System.Random random = new System.Random(seed);
		int[] order = Enumerable.Range(0, 52).OrderBy(i => random.Next()).ToArray();
		int[][] dealt = new int[WASTE + 1][];
		for (int col = 0; col < NUM_TABLEAU; col++) {
			// A column of col + 1 cards, the top one face up.
			dealt[col] = order.Skip(col * (col + 1) / 2).Take(col + 1).Select((id, i) => (i == col) ? id + 1 : -(id + 1)).ToArray();
		}
		dealt[STOCK] = order.Skip(28).Select(id => -(id + 1)).ToArray();
		SetGame(new Game { winnableId = seed, piles = dealt });
		undoStates.Clear();
		if (animate) {
			// The cards fly out from the stock one after another.
			isDealing = true;
			cards.ForEach(c => c.transform.localPosition = GetCardPosition(STOCK, 0));
			Refresh(true, 0.01f);
			StartCoroutine(Globals.admin.DelayedCoroutine(() => isDealing = false, Admin.DelayedActionType.Seconds, 52 * 0.01f + 0.3f));
		}
		else {
			Refresh(false);
		}
	}

	/// <summary>
	/// The stored game of the loaded save, else a new random deal.
	/// </summary>
	public void LoadGame()
	{
		if (Globals.saveManager.game == null) {
			NewGame((int)(SimpleRNG.GetUniform() * int.MaxValue), true);
			return;
		}
		SetGame(Globals.saveManager.game);
		Refresh(false);
	}

	public Game GetGame()
	{
		if (boardState != BOARD_STATE.PLAYING) {
			return null;
		}
		return new Game { winnableId = winnableId, time = time, moves = moves, score = score, piles = piles.Select(p => p.Select(c => c.faceUp ? c.Id + 1 : -(c.Id + 1)).ToArray()).ToArray() };
	}

	private void SetGame(Game game)
	{
		for (int p = 0; p <= WASTE; p++) {
			piles[p].Clear();
			foreach (int code in game.piles[p] ?? new int[0]) {
				Card card = cards[Math.Abs(code) - 1];
				card.faceUp = code > 0;
				card.pile = p;
				piles[p].Add(card);
			}
		}
		winnableId = game.winnableId;
		time = game.time;
		moves = game.moves;
		score = game.score;
		boardState = BOARD_STATE.PLAYING;
		SetTimeText();
		SetMovesText();
		SetScoreText();
	}

	public void Undo()
	{
		if (boardState != BOARD_STATE.PLAYING || undoStates.Count == 0 || isDealing) {
			return;
		}
		hintSystem.StopShowHint();
		float timeNow = time;
		SetGame(undoStates[undoStates.Count - 1]);
		undoStates.RemoveAt(undoStates.Count - 1);
		time = timeNow;
		Refresh(true);
	}

	public Card GetTopCard(int pile)
	{
		return piles[pile].LastOrDefault();
	}

	/// <summary>
	/// Whether the card, with the cards on it, may move to the pile.
	/// </summary>
	public bool CanMove(Card card, int pile)
	{
		List<Card> from = piles[card.pile];
		bool isTop = from[from.Count - 1] == card;
		if (boardState != BOARD_STATE.PLAYING || !card.faceUp || pile == card.pile || pile >= STOCK || (card.pile >= FOUNDATION && card.pile != WASTE) || (card.pile == WASTE && !isTop)) {
			return false;
		}
		Card top = GetTopCard(pile);
		if (pile >= FOUNDATION) {
			return isTop && ((top == null) ? card.rank == 1 : top.suit == card.suit && top.rank == card.rank - 1);
		}
		return (top == null) ? card.rank == 13 : top.faceUp && top.IsRed != card.IsRed && top.rank == card.rank + 1;
	}

	/// <summary>
	/// Moves the card, with the cards on it, to the pile when the rules allow it.
	/// </summary>
	public bool DoMove(Card card, int pile)
	{
		if (!CanMove(card, pile)) {
			return false;
		}
		BeforeMove();
		int from = card.pile;
		List<Card> moving = piles[from].GetRange(piles[from].IndexOf(card), piles[from].Count - piles[from].IndexOf(card));
		moving.ForEach(c => MoveCard(c, pile, true));
		if (from < FOUNDATION && piles[from].Count > 0) {
			piles[from][piles[from].Count - 1].faceUp = true;
		}
		if (pile >= FOUNDATION && Globals.options.scoring != 0) {
			score += 10;
		}
		AfterMove();
		return true;
	}

	public void MoveCard(Card card, int pile, bool faceUp)
	{
		piles[card.pile].Remove(card);
		piles[pile].Add(card);
		card.pile = pile;
		card.faceUp = faceUp;
	}

	/// <summary>
	/// Keeps the state before a move or draw for Undo.
	/// </summary>
	public void BeforeMove()
	{
		hintSystem.StopShowHint();
		undoStates.Add(GetGame());
	}

	public void AfterMove()
	{
		moves++;
		SetMovesText();
		SetScoreText();
		Globals.admin.PlaySoundClip(soundCard);
		Refresh(true);
		if (Enumerable.Range(FOUNDATION, 4).Sum(f => piles[f].Count) == 52) {
			boardState = BOARD_STATE.COMPLETED;
			Globals.goalManager.NumDeal1GamesPlayed++;
			Globals.admin.ShowPanelFinished();
		}
	}

	public void DoAutocomplete()
	{
		if (boardState == BOARD_STATE.PLAYING) {
			StartCoroutine(ThreadAutocomplete());
		}
	}

	/// <summary>
	/// Moves each card that can go to a foundation, one at a time. When none can, it draws, until a
	/// whole pass through the stock has brought none.
	/// </summary>
	private IEnumerator ThreadAutocomplete()
	{
		isAutocompleting = true;
		int numDraws = 0;
		while (boardState == BOARD_STATE.PLAYING && numDraws <= piles[STOCK].Count + piles[WASTE].Count) {
			Card card = null;
			int foundation = -1;
			for (int p = 0; p <= WASTE && card == null; p++) {
				Card top = GetTopCard(p);
				foundation = (top == null) ? -1 : Enumerable.Range(FOUNDATION, 4).FirstOrDefault(f => CanMove(top, f), -1);
				card = (foundation != -1) ? top : null;
			}
			if (card != null) {
				DoMove(card, foundation);
				numDraws = 0;
			}
			else if (piles[STOCK].Count + piles[WASTE].Count > 0) {
				stock.ShowNextCard();
				numDraws++;
			}
			else {
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		isAutocompleting = false;
	}

	public void OnOrientationChanged()
	{
		Refresh(false);
	}

	/// <summary>
	/// Puts each card at its place and shows its face; stagger delays each card after the last.
	/// </summary>
	public void Refresh(bool animate, float stagger = 0f)
	{
		int n = 0;
		for (int p = 0; p <= WASTE; p++) {
			for (int i = 0; i < piles[p].Count; i++) {
				piles[p][i].UpdateSprite();
				piles[p][i].MoveTo(GetCardPosition(p, i), animate, stagger * n++);
			}
		}
	}

	/// <summary>
	/// Columns across the middle, the stock and waste top left, the foundations top right.
	/// </summary>
	public Vector3 GetCardPosition(int pile, int index)
	{
		if (pile >= FOUNDATION) {
			float x = (pile == STOCK) ? -3f : ((pile == WASTE) ? -2f : pile - FOUNDATION);
			return new Vector3(x * CARD_WIDTH, 350f, -index);
		}
		float y = 150f;
		for (int i = 0; i < index; i++) {
			y -= piles[pile][i].faceUp ? 30f : 10f;
		}
		return new Vector3((pile - 3) * CARD_WIDTH, y, -index);
	}

	public void CardFlying(bool flying)
	{
		numCardsFlying += flying ? 1 : -1;
	}

	public void SetTimeText()
	{
		SetText(Globals.admin.textTime, Globals.admin.textTimeShadow, TimeToString(time));
	}

	public void SetMovesText()
	{
		SetText(Globals.admin.textMoves, Globals.admin.textMovesShadow, moves.ToString());
	}

	public void SetScoreText()
	{
		SetText(Globals.admin.textScore, Globals.admin.textScoreShadow, score.ToString());
	}

	private static void SetText(tk2dTextMesh text, tk2dTextMesh textShadow, string value)
	{
		text.text = value;
		textShadow.text = value;
	}

	public static string TimeToString(float seconds)
	{
		return ((int)seconds / 60) + ":" + ((int)seconds % 60).ToString("00");
	}
}
