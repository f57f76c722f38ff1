/*
 * Drives the Klondike board through input lines, direct card moves and the hint system. It checks
 * dealing, move rules, scoring, autocomplete and the auto player. App.Load places chosen cards and
 * lays the rest face down in the stock, so each test starts from an exact position. The suit and
 * rank codes come from App.Code.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void TheMenuDealsANewGameAndAsksForAnInterstitial()
	{
		Admin admin = App.Start(App.NewFolder(), setOptions: o => o.hasAskedRate = true);
		int oldId = admin.board.winnableId;
		admin.ShowPanelFinished();
		NorvitiaAdSystem.Instance.lastShownInterstitial = 0f;
		// The path Menu, Play, Random deals a new game and hides the finished window.
		App.Input("Menu", "gameMenuBehaviour ButtonPlay", "playScreenBehaviour ButtonRandom");
		Assert.NotEqual(oldId, admin.board.winnableId);
		// The seven columns hold 28 cards, so 52 less 28 leaves 24 in the stock.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, admin.board.piles.Take(7).Select(p => p.Count));
		Assert.Equal(24, admin.board.piles[Board.STOCK].Count);
		Assert.False(admin.TransformPanelFinishedWindow.gameObject.activeSelf);
		Assert.Null(admin.currentMainPanel);
		// Split gives one more part than matches, hence the minus 1. That makes two AdMob
		// failures: one from start-up, one from this deal.
		Assert.Equal(2, App.log.ToString().Split("eventAdmobFailedToReceiveInterstitialAd").Length - 1);

		string first = string.Join(",", admin.board.piles.SelectMany(p => p).Select(c => c.Id));
		// Dealing the same winnableId again gives the same card order, so a deal depends only on
		// its id.
		admin.board.NewGame(admin.board.winnableId, false);
		Assert.Equal(first, string.Join(",", admin.board.piles.SelectMany(p => p).Select(c => c.Id)));
	}

	[Fact]
	public void KeysDrawHintAndUndoOnlyWhilePlayingWithNoPanelOpen()
	{
		Admin admin = App.Start(App.NewFolder());
		// Only two cards are placed, so the stock holds the other 50.
		Board board = App.Load(admin, new[] { App.Code(2, 5) }, new[] { App.Code(1, 6) });
		App.Input("S");
		Assert.Equal(1, board.moves);
		Assert.Single(board.piles[Board.WASTE]);
		App.Input("H");
		// H colours the hinted card yellow; U undoes the draw and clears the colour.
		Assert.Equal(Color.yellow, App.Card(admin, 2, 5).sprite.color);
		App.Input("U");
		Assert.Equal(0, board.moves);
		Assert.Empty(board.piles[Board.WASTE]);
		Assert.Equal(Color.white, App.Card(admin, 2, 5).sprite.color);
		// 50 draws empty the stock; the next takes the waste back face down.
		for (int i = 0; i < 51; i++) {
			board.stock.ShowNextCard();
		}
		Assert.Empty(board.piles[Board.WASTE]);
		Assert.Equal(50, board.piles[Board.STOCK].Count(c => !c.faceUp));

		// The 51 draws above each counted a move. With the play panel open, S and U change
		// nothing.
		App.Input("gameMenuBehaviour ButtonPlay", "S", "U");
		Assert.Equal(51, board.moves);
		App.Input("Escape");
		// Once Escape has closed the panel, a completed board still ignores the keys.
		board.boardState = Board.BOARD_STATE.COMPLETED;
		App.Input("S", "U");
		Assert.Equal(51, board.moves);
	}

	[Fact]
	public void MovesFollowKlondikeRules()
	{
		Admin admin = App.Start(App.NewFolder());
		// 5 of clubs on a face-down King of hearts, a red 6, a red Ace, an empty column; the waste
		// holds the 2 of diamonds.
		Board board = App.Load(admin, new[] { App.Code(2, 13, false), App.Code(0, 5) }, new[] { App.Code(2, 6) }, new[] { App.Code(3, 1) }, new int[0], null, null, null, null, null, null, null, null, new[] { App.Code(3, 2) });
		board.hintSystem.GenerateHintList();
		Assert.Equal(new[] { 100, 50, 10 }, board.hintSystem.listHints.Select(h => h.hintScore).Distinct());
		// The highest-scored hint is the red Ace, which can go to a foundation.
		Assert.Same(App.Card(admin, 3, 1), board.hintSystem.listHints[0].cardSource);

		// Three illegal moves: a red 6 onto a red Ace, a 6 into an empty column, and a 2 onto an
		// empty foundation. None counts as a move.
		App.Card(admin, 2, 6).DoMoveToCard(App.Card(admin, 3, 1));
		App.Card(admin, 2, 6).DoMoveToTableauTop(3);
		App.Card(admin, 3, 2).DoMoveToFoundation(0);
		Assert.Equal(0, board.moves);

		App.Card(admin, 3, 1).DoMoveToFoundation(0);
		App.Card(admin, 3, 2).DoMoveToFoundation(0);
		// The 5 of clubs ends up on the red 6 in column 1, which leaves the King face up alone in
		// column 0.
		App.Card(admin, 2, 6).DoMoveToCard(App.Card(admin, 0, 5));
		Assert.Equal(new[] { 6, 5 }, board.piles[1].Select(c => c.rank));
		Assert.True(App.Card(admin, 2, 13).faceUp);
		App.Card(admin, 2, 13).DoMoveToTableauTop(3);
		Assert.Equal(4, board.moves);
		Assert.Equal(20, board.score);
		// Score and moves also reach their text meshes.
		Assert.Contains("textScore: 20", Scene.Texts());
		Assert.Contains("textMoves: 4", Scene.Texts());
		Assert.Empty(board.piles[0]);

		board.hintSystem.GenerateHintList();
		// The King only goes from one empty column to another: a move that gains nothing.
		Assert.All(board.hintSystem.listHints.Where(h => h.cardSource == App.Card(admin, 2, 13)), h => Assert.False(h.showHint));
	}

	[Fact]
	public void AutoCompleteFinishesAGameThatCanBeFinished()
	{
		Admin admin = App.Start(App.NewFolder());
		// Four columns, each running face up from King down to Ace, use all 52 cards, so the stock
		// is empty.
		Board board = App.Load(admin, Enumerable.Range(0, 4).Select(suit => Enumerable.Range(1, 13).Reverse().Select(rank => App.Code(suit, rank)).ToArray()).ToArray());
		App.Input("admin ButtonAutoComplete");
		Scene.Run(5f);
		Assert.False(board.isAutocompleting);
		Assert.Equal(Board.BOARD_STATE.COMPLETED, board.boardState);
		Assert.True(admin.TransformPanelFinishedWindow.gameObject.activeSelf);
		// Finishing counts as one draw-one game played.
		Assert.Equal(1, Globals.goalManager.NumDeal1GamesPlayed);
		Assert.Contains("labelScore: 520", Scene.Texts());
	}

	[Fact]
	public void TheAutoPlayerPlaysDealsFromTheHints()
	{
		Admin admin = App.Start(App.NewFolder());
		// The input line starts the named coroutine on admin. It is stopped after 30 s so it does
		// not keep playing, and at least one verdict with a number must be logged.
		App.Input("admin StartCoroutine ThreadAutoPlayer");
		Scene.Run(30f);
		admin.StopCoroutine("ThreadAutoPlayer");
		Assert.Matches("(Found Winning Deal! |NOT Winning Deal... )[0-9]+", App.log.ToString());
	}
}
