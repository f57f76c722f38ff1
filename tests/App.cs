/*
 * Test helpers that reset the game's statics, write save files, build and run the scene, feed it
 * input lines and set up exact boards from card codes. Start returns the Admin and redirects the
 * console into log, which the test classes search. Since all state is static and shared, the
 * assembly turns test parallelism off.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as a new process would, through the example's scene, and keeps its log.
/// </summary>
public static class App
{
	/// <summary>
	/// Replaced on each Start, so it holds only output from the latest start.
	/// </summary>
	public static StringWriter log;

	public static readonly byte[] PNG = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 2, 0, 0, 0, 1, 8, 2, 0, 0, 0 };

	public static string NewFolder()
	{
		// A new folder per call, named by a GUID, so no two starts share saves or cached images
		// unless a test passes the same folder again.
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "solitaire-" + Guid.NewGuid().ToString("n"))).FullName;
	}

	public static Admin Start(string dataPath, string promoFeedUrl = "", string bannerFeedUrl = "", Action<Options> setOptions = null, float seconds = 2f)
	{
		// Every static the game reads is set back before each start, since tests run one after
		// another in the same process.
		Globals.saveManager = null;
		Globals.options = new Options();
		Globals.goalManager = new GoalManager();
		Globals.textManager = new TextManager();
		Globals.scheduledCloudLoad = false;
		Globals.listKxGuiAnchor.Clear();
		NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.GooglePlay;
		OnlineOptions.interstitialsetup = "admob,ironsource";
		OnlineOptions.showad1 = OnlineOptions.showad2 = 1;
		Prime31.AdMob.fill = false;
		Prime31.AdMobAndroid.failure = null;
		Prime31.AdMobAndroid.isInitialized = true;
		Supersonic.Agent = new Supersonic();
		// Clears every public static delegate field in the game's assembly, which drops handlers
		// hooked by earlier starts so they are no longer attached when the next scene is built.
		foreach (FieldInfo field in typeof(Admin).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))) {
			field.SetValue(null, null);
		}
		if (setOptions != null) {
			// setOptions runs after the platform reset above, so it may also change statics such
			// as the platform type for this start.
			Options options = new Options { firstLaunch = false };
			setOptions(options);
			// Written before the scene is built, so this save is what the start loads.
			Save(dataPath, NorvitiaSave.SaveType.Local, options, null);
		}
		log = new StringWriter();
		Console.SetOut(log);
		Admin admin = Scene.Build(dataPath, promoFeedUrl, bannerFeedUrl);
		Scene.Run(seconds);
		return admin;
	}

	public static void Save(string dataPath, NorvitiaSave.SaveType saveType, Options options, GoalManager goals)
	{
		// Setting persistentDataPath first makes GetPath point into dataPath. IncludeFields is
		// needed because the saved values are fields.
		Application.persistentDataPath = dataPath;
		File.WriteAllText(NorvitiaSaveManager.GetPath(saveType), System.Text.Json.JsonSerializer.Serialize(new NorvitiaSave { options = options, goals = goals ?? new GoalManager() }, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
	}

	public static void Input(params string[] lines)
	{
		foreach (string line in lines) {
			Scene.Input(line);
			Scene.Run(1f);
		}
	}

	/// <summary>
	/// A card as a stored game holds it: rank 1 to 13 of suit 0 to 3, negative while face down.
	/// </summary>
	public static int Code(int suit, int rank, bool faceUp = true)
	{
		// For example, Code(2, 5) is 31 and Code(2, 13, false) is -39. Rank starts at 1, so a code
		// is never 0 and its sign always shows the face.
		return (suit * 13 + rank) * (faceUp ? 1 : -1);
	}

	/// <summary>
	/// Loads a game of the given piles; the cards they leave out lie face down in the stock.
	/// </summary>
	public static Board Load(Admin admin, params int[][] piles)
	{
		// Sized to hold every pile up to WASTE; piles not passed stay null.
		int[][] all = new int[Board.WASTE + 1][];
		Array.Copy(piles, all, piles.Length);
		// The stock gets every id from 1 to 52 that no passed pile holds, negated so it lies face
		// down. Loading only 31 and 19 leaves 50 stock cards; null piles are skipped.
		all[Board.STOCK] = Enumerable.Range(1, 52).Where(id => !piles.Any(p => p != null && p.Any(c => Math.Abs(c) == id))).Select(id => -id).ToArray();
		Globals.saveManager.game = new Board.Game { winnableId = 1, piles = all };
		admin.board.LoadGame();
		return admin.board;
	}

	public static Card Card(Admin admin, int suit, int rank)
	{
		// First throws if no pile holds the card.
		return admin.board.piles.SelectMany(p => p).First(c => c.suit == suit && c.rank == rank);
	}
}
