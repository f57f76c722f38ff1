/*
 * Checks the launch and what follows from it: first-launch dealing, tips, reminders and saving;
 * restoring a game, options and cloud data; the update note; back-key handling; layout after
 * rotation; the sound pool; analytics; the no-ads purchase; the finished window; and
 * Admin.DelayedCoroutine. Several tests start twice on one data folder, so the second start reads
 * what the first saved.
 */
using System;
using System.IO;
using System.Linq;
using DG.Tweening;
using Prime31;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void TheReadmeInputRunsAndASecondStartFindsTheGame()
	{
		string data = App.NewFolder();
		Admin admin = App.Start(data);
		App.Input("S", "H", "U", "Menu", "admin ButtonAutoComplete", "rotate", "pause", "resume");
		// None of the input lines may log an error.
		Assert.DoesNotContain("Error", App.log.ToString());
		Assert.Contains("textMoves: ", string.Join("\n", Scene.Texts()));
		Engine.Quit();
		// Joins the piles with ';' and their codes with ',', then moves and score, so one string
		// comparison covers the whole position.
		Func<Board.Game, string> state = g => string.Join(";", g.piles.Select(p => string.Join(",", p))) + " " + g.moves + " " + g.score;
		Board.Game game = admin.board.GetGame();

		admin = App.Start(data);
		Assert.Equal(state(game), state(admin.board.GetGame()));
		// The second start runs 2 s by default, so the clock may gain at most that.
		Assert.InRange(admin.board.time - game.time, 0f, 2f);
	}

	[Fact]
	public void FirstLaunchDealsShowsTheTipsSchedulesRemindersAndSaves()
	{
		string data = App.NewFolder();
		// The notification table is static and other starts add to it, so it is emptied before
		// counting.
		EtceteraAndroid.scheduledNotifications.Clear();
		Admin admin = App.Start(data);
		Assert.Equal(Board.BOARD_STATE.PLAYING, admin.board.boardState);
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, admin.board.piles.Take(7).Select(p => p.Count));
		// Each column shows only its top card face up.
		Assert.All(admin.board.piles.Take(7), p => Assert.True(p.Last().faceUp && p.Count(c => c.faceUp) == 1));
		Assert.Equal(24, admin.board.piles[Board.STOCK].Count);
		Assert.Equal(NorvitiaPanel.PANEL_STATE.SHOWING, admin.gameMenuBehaviour.PanelState);
		Assert.Contains("Unity Analytics event: NorvitiaPlatform", App.log.ToString());
		Assert.Equal(1, Globals.options.daysPlayed);
		Assert.True(File.Exists(NorvitiaSaveManager.GetPath(NorvitiaSave.SaveType.Local)));
		Assert.Contains("labelTip: Welcome to Klondike! /  / " + Globals.textManager.GetText("HELP TIP 1", "-"), Scene.Texts());
		// Tips 2 to 5 follow on Next; one more Next closes the box.
		for (int page = 2; page <= 5; page++) {
			App.Input("tipsBoxBehaviour ButtonNext");
			Assert.Contains("labelTip: " + Globals.textManager.GetText("HELP TIP " + page, "-"), Scene.Texts());
		}
		App.Input("tipsBoxBehaviour ButtonNext");
		Assert.False(admin.tipsBoxBehaviour.gameObject.activeSelf);
		// 7, 10 and 14 days ahead, from 11:00 when the launch is at night.
		Assert.Equal(3, EtceteraAndroid.scheduledNotifications.Count);
		// secondsFromNow / 86400 gives days. The range from 0.6 under to 0.5 over each day count
		// allows for the shift to 11:00.
		Assert.All(EtceteraAndroid.scheduledNotifications.Values.Zip(new[] { 7, 10, 14 }), n => Assert.InRange(n.First.secondsFromNow / 86400.0, n.Second - 0.6, n.Second + 0.5));

		// The next launch cancels them first; with notifications off none are scheduled.
		App.Start(data);
		// Still 3, not 6, because the old ones were cancelled first.
		Assert.Equal(3, EtceteraAndroid.scheduledNotifications.Count);
		App.Start(data, setOptions: o => o.notifications = false);
		Assert.Empty(EtceteraAndroid.scheduledNotifications);
	}

	[Fact]
	public void TheUpdateNoteShowsOnceAfterAnUpdate()
	{
		string data = App.NewFolder();
		Admin admin = App.Start(data, setOptions: o => o.shownUpdateMessage = "c");
		// A stored shownUpdateMessage of "c" makes the note show at start.
		Assert.True(admin.messageBoxBehaviour.IsActive);
		Assert.Contains(Scene.Texts(), t => t.StartsWith("labelMessage: ^cFF0FNew in this version:"));
		App.Input("Escape");
		Assert.False(admin.messageBoxBehaviour.IsActive);
		// After Escape, a second start on the same folder no longer shows it.
		Assert.False(App.Start(data).messageBoxBehaviour.IsActive);
	}

	[Fact]
	public void AScheduledCloudSaveLoadsAfterTheLocalOneOnce()
	{
		string data = App.NewFolder();
		App.Save(data, NorvitiaSave.SaveType.Local, new Options { firstLaunch = false, daysPlayed = 3 }, null);
		// The local save says 3 days and the cloud save 40 days with 9 games.
		App.Save(data, NorvitiaSave.SaveType.Cloud, new Options { firstLaunch = false, daysPlayed = 40 }, new GoalManager { NumDeal1GamesPlayed = 9 });
		App.Start(data);
		// 4, not 41, shows a plain start reads the local save only.
		Assert.Equal(4, Globals.options.daysPlayed);

		Globals.scheduledCloudLoad = true;
		Globals.saveManager = null;
		// With the flag set and no save manager, building the scene again loads the cloud goals
		// and clears the flag.
		Scene.Build(data, "", "");
		Assert.False(Globals.scheduledCloudLoad);
		Assert.Equal(9, Globals.goalManager.NumDeal1GamesPlayed);
	}

	[Fact]
	public void APauseAfterFiveSecondsSavesTheGame()
	{
		string data = App.NewFolder();
		App.Start(data);
		Engine.Pause(true);
		// A pause 2 s after start, the default run, does not save the game.
		Assert.DoesNotContain("\"game\":{", File.ReadAllText(NorvitiaSaveManager.GetPath(NorvitiaSave.SaveType.Local)));
		Scene.Run(4f);
		Engine.Pause(true);
		// After 4 more seconds, 6 in all, a pause saves it.
		Assert.Contains("\"game\":{", File.ReadAllText(NorvitiaSaveManager.GetPath(NorvitiaSave.SaveType.Local)));
	}

	[Fact]
	public void StoredOptionsApplyAtStartUp()
	{
		Admin admin = App.Start(App.NewFolder(), setOptions: o => { o.showTimeMoves = false; o.scoring = 0; o.cardFrontSet = 2; o.background = "ScBackground-02"; });
		Assert.False(admin.textTime.gameObject.activeSelf || admin.textMoves.gameObject.activeSelf || admin.textScore.gameObject.activeSelf);
		Assert.StartsWith("CardFront2_", admin.board.piles[0][0].sprite.spriteName);
		// The downloadable background is not cached: the default shows and the choice is kept.
		Assert.Equal("ScBackground-01", admin.spriteBackground.spriteName);
		Assert.Equal("ScBackground-02", Globals.options.background);
		// 768 / 1024 gives 0.75, checked to three decimals.
		Assert.Equal(768f / 1024f, admin.spriteBackground.scale.x, 3);
	}

	[Fact]
	public void BackClosesTheMessageBoxThenAPanelAndTwoQuickTapsQuit()
	{
		Admin admin = App.Start(App.NewFolder());
		admin.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "?", "OK", "", "", null, false);
		App.Input("gameMenuBehaviour ButtonPlay", "Escape");
		// The first Escape closes only the message box; the play panel stays as the current panel.
		Assert.False(admin.messageBoxBehaviour.IsActive);
		Assert.Same(admin.playScreenBehaviour, admin.currentMainPanel);
		App.Input("Escape");
		Assert.Null(admin.currentMainPanel);
		// Waiting 5 s keeps the next Escape from pairing with the one before. Only the following
		// quick second Escape quits.
		Scene.Run(5f);
		App.Input("Escape");
		Assert.False(Engine.quitting);
		App.Input("Escape");
		Assert.True(Engine.quitting);

		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.MacAppStore;
		App.Input("Escape", "Escape", "Menu");
		// On MacAppStore the same keys end with the game menu hiding.
		Assert.Equal(NorvitiaPanel.PANEL_STATE.HIDING, admin.gameMenuBehaviour.PanelState);
	}

	[Fact]
	public void TurningTheDeviceLaysOutAgain()
	{
		Admin admin = App.Start(App.NewFolder());
		App.Input("rotate");
		Assert.Equal(768f + 10f, Admin.POSITION_MAIN_PANEL_HIDE.y);
		Rect extents = admin.tk2dCameraGame.ScreenExtents;
		// The menu button sits 50 units in from the camera's right edge. For example, with the
		// screen 1024 wide at zoom 1, xMin is -512 and x is 462.
		Assert.Equal(extents.xMin + extents.width - 50f, admin.colliderButtonMenu.transform.localPosition.x);
	}

	[Fact]
	public void SoundsPlayThroughThePoolAndNotWhenOff()
	{
		Admin admin = App.Start(App.NewFolder());
		AudioClip clip = new AudioClip();
		AudioSource[] sources = Enumerable.Range(0, 5).Select(i => admin.PlaySoundClip(clip)).ToArray();
		// The first four sources differ and the fifth reuses the first.
		Assert.Equal(4, sources.Take(4).Distinct().Count());
		Assert.Same(sources[0], sources[4]);
		Assert.True(sources[0].isPlaying);
		Globals.options.useSounds = false;
		// With sounds off, no source is used and null comes back.
		Assert.Null(admin.PlaySoundClip(clip));
	}

	[Fact]
	public void AnalyticsEventsReachBothServices()
	{
		Admin admin = App.Start(App.NewFolder());
		admin.AnalyticsLogEventWithParameters("Won", new System.Collections.Generic.Dictionary<string, object> { { "Moves", 80 } });
		// One call logs to both Flurry and Unity Analytics, each parameter as [key, value].
		Assert.Contains("Flurry event: Won [Moves, 80]", App.log.ToString());
		Assert.Contains("Unity Analytics event: Won [Moves, 80]", App.log.ToString());
	}

	[Fact]
	public void OnlyAPurchaseStopsTheAds()
	{
		string data = App.NewFolder();
		App.Start(data, setOptions: o => o.hasAskedRate = true);
		Assert.False(Globals.options.kulKar);
		Assert.Contains("eventAdmobFailedToReceiveInterstitialAd", App.log.ToString());

		StorePlugin.SetOwnedForTest(NorvitiaIapSystem.PRODUCT_ID_NO_ADS, true);
		try {
			App.Start(data);
			// Owning the no-ads product sets kulKar at the next start, and the interstitial
			// request then reaches no network.
			Assert.True(Globals.options.kulKar);
			NorvitiaAdSystem.Instance.lastShownInterstitial = 0f;
			NorvitiaAdSystem.Instance.ShowInterstitial();
			Scene.Run(1f);
			Assert.DoesNotContain("eventAdmob", App.log.ToString());
		}
		finally {
			// Ownership is not reset by App.Start, so it is cleared even when an assertion fails.
			StorePlugin.SetOwnedForTest(NorvitiaIapSystem.PRODUCT_ID_NO_ADS, false);
		}
	}

	[Fact]
	public void TheFinishedWindowShowsTheGameAndGoesAway()
	{
		Admin admin = App.Start(App.NewFolder());
		admin.board.moves = 12;
		admin.ShowPanelFinished();
		Scene.Run(1.5f);
		Assert.Contains("labelMoves: 12", Scene.Texts());
		Assert.Equal(0f, admin.TransformPanelFinishedWindow.localPosition.y);
		// The open window also shows the stars, a banner ad and the black background; hiding it
		// removes all of them.
		Assert.True(admin.starsBehaviour.gameObject.activeSelf && NorvitiaAdSystem.Instance.isShowingBannerAd && admin.spriteBlackBackground.gameObject.activeSelf);
		admin.HidePanelFinished();
		Scene.Run(1f);
		Assert.False(admin.TransformPanelFinishedWindow.gameObject.activeSelf || admin.starsBehaviour.gameObject.activeSelf || NorvitiaAdSystem.Instance.isShowingBannerAd || admin.spriteBlackBackground.gameObject.activeSelf);
	}

	[Fact]
	public void DelayedCoroutineRunsAfterEachWait()
	{
		Admin admin = App.Start(App.NewFolder());
		int done = 0;
		admin.StartCoroutine(admin.DelayedCoroutine(() => done++, Admin.DelayedActionType.OneFrame));
		admin.StartCoroutine(admin.DelayedCoroutine(() => done++, Admin.DelayedActionType.EndOfFrame));
		admin.StartCoroutine(admin.DelayedCoroutine(() => done++, Admin.DelayedActionType.Seconds, 0.5f));
		Assert.Equal(0, done);
		Scene.Run(0.1f);
		// After 0.1 s the one-frame and end-of-frame waits have run, but the 0.5 s wait has not.
		Assert.Equal(2, done);
		Scene.Run(0.5f);
		// 0.1 plus 0.5 gives 0.6 s, past the 0.5 s wait.
		Assert.Equal(3, done);
	}
}
