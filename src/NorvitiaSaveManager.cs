using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps each slot as a file in persistentDataPath. The Cloud slot has the Local slot's form; it
/// is written by the account code.
/// </summary>
public class NorvitiaSaveManager
{
	private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { IncludeFields = true };

	// The stored game in progress, which Board.LoadGame brings back.
	public Board.Game game;

	public void Load(NorvitiaSave.SaveType saveType)
	{
		string path = GetPath(saveType);
		if (File.Exists(path)) {
			NorvitiaSave save = JsonSerializer.Deserialize<NorvitiaSave>(File.ReadAllText(path), JSON_OPTIONS);
			Globals.options = save.options;
			Globals.goalManager = save.goals;
			game = save.game;
		}
	}

	/// <summary>
	/// Writes the Local slot. Without saveGame, or before the board has a game, the stored game is
	/// kept.
	/// </summary>
	public void Save(bool saveGame)
	{
		if (saveGame && Globals.admin.board.boardState != Board.BOARD_STATE.NONE) {
			game = Globals.admin.board.GetGame();
		}
		NorvitiaSave save = new NorvitiaSave { options = Globals.options, goals = Globals.goalManager, game = game };
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(GetPath(NorvitiaSave.SaveType.Local), JsonSerializer.Serialize(save, JSON_OPTIONS));
	}

	public static string GetPath(NorvitiaSave.SaveType saveType)
	{
		return Path.Combine(Application.persistentDataPath, "Save" + saveType + ".json");
	}
}
