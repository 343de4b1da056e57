using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a new user would: a fresh engine and an empty data folder
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
		// A fresh folder under the temp path for each test, so prefs flushed by one test never
		// reach another.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "RollMeTests", Guid.NewGuid().ToString("N"));
	}

	public void Dispose()
	{
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
		// Any error the engine recorded fails the test, even when every assert passed.
		Assert.Empty(Host.Errors);
	}

	// the game started again on the same data
	protected static void Restart(string scene)
	{
		// Resets the engine but keeps persistentDataPath, so only flushed prefs survive the
		// restart.
		Host.Reset();
		Player.Start(scene);
	}

	protected static void Prefs(string key, object value)
	{
		// Values must be int, bool or string; any other type makes the string cast throw.
		if (value is int) PreviewLabs.PlayerPrefs.SetInt(key, (int)value);
		else if (value is bool) PreviewLabs.PlayerPrefs.SetBool(key, (bool)value);
		else PreviewLabs.PlayerPrefs.SetString(key, (string)value);
		// Unflushed prefs are lost on Host.Reset, so a later Start would not see them.
		PreviewLabs.PlayerPrefs.Flush();
	}

	protected static bool Shown(string screen)
	{
		return Player.Find(screen + "(Clone)") != null;
	}

	protected static bool Logged(string line)
	{
		return Host.Log.Contains(line);
	}

	protected static string Sent(string prefix)
	{
		return Host.Log.LastOrDefault(line => line.StartsWith("MPServices: PassMessageData room1 " + prefix));
	}

	// the name of the tile standing on the grid cell at row, col
	protected static string TileAt(int row, int col)
	{
		// Editor palette pieces (holder elements) are left out. Cells are 1.4 apart from x -2.1, z
		// 2.1: row 1, col 2 lies at x 0.7, z 0.7.
		GameObject tile = Player.Objects(go => go.tag == "Tile" && !go.GetComponent<Tile>().m_bHolderElement && go.name.StartsWith("Tile_"))
			.FirstOrDefault(go => Vector3.Distance(go.transform.position, new Vector3(-2.1f + 1.4f * col, 0.2f, 2.1f - 1.4f * row)) < 0.01f);
		return tile == null ? null : tile.name;
	}

	// the level file PACK/LevelNUMBER.txt among the game's resources while play runs
	protected static void WithLevel(string pack, int number, string text, Action play)
	{
		// Written next to the test binary, so every test sees it; the finally deletes it even when
		// play fails.
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", pack, "Level" + number + ".txt");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
		try
		{
			play();
		}
		finally
		{
			File.Delete(file);
		}
	}

	// in a race the opponent pings every half second meanwhile
	protected static void SolveLevel1(bool race = false)
	{
		Player.Swipe(TileAt(1, 1), "north");
		// 30 half-second steps give 15 s of game time. Without the pings a race ends as Network
		// Disconnected after about ten seconds.
		for (int ping = 0; ping < 30; ping++)
		{
			if (race) Player.Send("GameController", "OnTGGPGMessageRecieved", "0::0");
			Host.Run(0.5f);
		}
	}

	// GamePlay as a race in room1, the opponent started the level with the start message
	protected static void StartRace(string opponentRandomNumber)
	{
		Prefs("MultiPlayerGame", true);
		Prefs("MultiPlayerRoomId", "room1");
		Prefs("OpponentLeft", false);
		Player.Start("GamePlay");
		// Against 5000 this side waits for the opponent's start message; against -1 it sends its
		// own.
		Player.Send("GameController", "OnTGGPGMessageRecieved", "0::0");
		Player.Send("GameController", "OnTGGPGMessageRecieved", "1::0::" + opponentRandomNumber);
	}

	// a race on level 1 solved, then the opponent's completed time
	protected static void RaceLevel1(string opponentSeconds)
	{
		StartRace("5000");
		Player.Send("GameController", "OnTGGPGMessageRecieved", "2::0::1::1");
		SolveLevel1(true);
		Player.Send("GameController", "OnTGGPGMessageRecieved", "3::0::" + opponentSeconds);
	}
}
