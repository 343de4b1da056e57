/*
 * Tests of single-player play on the level board. Swipes move tiles into the ball's path but are
 * refused onto another tile or for the tile the ball heads to. A level fails on time-out, in the
 * kill zone or on a broken path, and it completes either by hand or by the auto-solve that spends
 * a hint. Pause, the end screens, the editor's saved file and prefs across a restart are covered
 * too.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	[Fact]
	public void SwipesSolveTheLevelButNotOntoATileOrOfTheTileTheBallHeadsTo()
	{
		Player.Start("GamePlay");
		Assert.Equal("Level: 1", Player.Text("LevelText"));
		string end = TileAt(0, 3), side = TileAt(0, 2);
		// The end tile holds cell (0,3), so the tile west of it cannot move there and both stay
		// put.
		Player.Swipe(side, "east");
		Assert.Equal(side, TileAt(0, 2));
		Assert.Equal(end, TileAt(0, 3));
		string moving = TileAt(1, 1);
		Player.Swipe(moving, "north");
		Assert.Equal(moving, TileAt(0, 1));
		Host.Run(5.5f);
		// Column 1 spans x -1.4 to 0, since its centre is -2.1 + 1.4 = -0.7, so the ball has
		// reached the column of the moved tile.
		Assert.InRange(Player.Find("Ball").transform.position.x, -1.4f, 0);
		// The ball is heading to this tile, so the swipe back south is refused.
		Player.Swipe(moving, "south");
		Assert.Equal(moving, TileAt(0, 1));
		Host.Run(9);
		Assert.True(Shown("LevelCompletedScreen"));
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack1"));
		Player.Tap("ReplayButton");
		Host.Run(0.1f);
		Assert.Equal("Level: 1", Player.Text("LevelText"));

		Restart("LevelSelection");
		Assert.Equal("m_incompleteImage", Player.Find("Button2").renderer.material.mainTexture.name);
		Assert.Equal("m_lockedImage", Player.Find("Button3").renderer.material.mainTexture.name);
	}

	[Fact]
	public void WithoutASwipeTheAlarmRunsAtTimeOutAndTheLevelFails()
	{
		Player.Start("GamePlay");
		Host.Run(2);
		SpriteSheetAnimation alarm = Player.Find("Alarm").GetComponent<SpriteSheetAnimation>();
		Assert.True(alarm.enableAnimation);
		Assert.True(Logged("Audio clip: m_AlarmAudioClip"));
		Host.Run(2);
		Assert.False(alarm.enableAnimation);
		Assert.True(Shown("LevelFailedScreen"));
		Assert.False(Shown("LevelCompletedScreen"));

		// played once, the alarm shows both its frames and stops on its last
		Restart("GamePlay");
		alarm = Player.Find("Alarm").GetComponent<SpriteSheetAnimation>();
		alarm.m_bAnimateOnce = true;
		Host.Run(2.1f);
		Assert.True(alarm.enableAnimation);
		Host.Run(0.5f);
		Assert.False(alarm.enableAnimation);
		// With two frames the texture offset steps by 0.5, so an offset of 0.5 is the last frame.
		Assert.Equal(0.5f, alarm.renderer.sharedMaterial.mainTextureOffset.x);
	}

	[Fact]
	public void PauseStopsTheBallAndCloseOrOkResumesIt()
	{
		Prefs("ShowHelp", 1);
		Player.Start("GamePlay");
		Host.Run(3);
		Assert.Equal(string.Empty, Player.Text("Timeout"));
		Player.Tap("OkButton");
		Host.Run(2.2f);
		Transform ball = Player.Find("Ball").transform;
		Player.Tap("PauseButton");
		Vector3 paused = ball.position;
		Host.Run(1);
		Assert.Equal(paused, ball.position);
		Player.Tap("CloseButton");
		Host.Run(0.1f);
		Assert.NotEqual(paused, ball.position);
	}

	[Fact]
	public void AutoSolveSpendsACreditAndTheReloadedLevelCompletes()
	{
		Player.Start("Menu");
		Player.Tap("CloseButton");
		Player.Tap("PlayButton");
		Host.Run(1);
		Player.Tap("Button1");
		Host.Run(0.3f);
		Player.Tap("OkButton");
		Assert.Equal("5", Player.Text("Autoplay"));
		Player.Tap("StageSButton");
		Host.Run(14);
		// The autoplay count falls from 5 to 4 as the auto-solve spends one hint.
		Assert.Equal("4", Player.Text("Autoplay"));
		Assert.True(Shown("LevelCompletedScreen"));
		Assert.NotNull(TileAt(0, 1));
	}

	[Fact]
	public void EditorWritesPlacedTilesAndSlidesThatPlayBackAsALevel()
	{
		Player.Start(Scenes.LevelEditor);
		// The start tile cannot be dragged until the elements holder has been swiped west 19
		// times; after that the same drag succeeds.
		Assert.Throws<System.ArgumentException>(() => Player.Drag("kStartEast(Clone)", "Cell_0_0"));
		Player.Drag("kHorizontalTile(Clone)", "Cell_0_1");
		// A second tile dropped on the occupied cell adds nothing, so the saved file lists two
		// horizontal tiles.
		Player.Drag("kHorizontalTile(Clone)", "Cell_0_1");
		Player.Drag("kHorizontalTile(Clone)", "Cell_0_2");
		for (int swipe = 0; swipe < 19; swipe++) Player.Swipe("ElementsHolder", "west");
		Player.Drag("kStartEast(Clone)", "Cell_0_0");
		Player.Drag("kEndEast(Clone)", "Cell_0_3");
		Player.Tap("Stage1Button");
		Player.Tap("Stage2Button");
		Player.Swipe(TileAt(0, 1), "south");
		Player.Swipe(TileAt(0, 2), "south");
		Player.Tap("Stage3Button");
		string file = Path.Combine(Application.persistentDataPath, "Level1.txt");
		// The two slid tiles are listed at row 1, where the swipes south left them, and each slide
		// reads 0,col,1,col.
		Assert.Equal(":Tile:2,1,1:Tile:2,1,2:Tile:17,0,0:Tile:21,0,3:NextInfo::Slide:0,1,1,1:Slide:0,2,1,2", File.ReadAllText(file));
		Player.Tap("StageRButton");
		Host.Run(0.1f);
		Assert.Null(TileAt(0, 0));

		WithLevel("Pack1", 95, File.ReadAllText(file), () =>
		{
			Prefs("selectedlevel", 95);
			Unibiller.CreditBalance("Hints", 1);
			Restart("GamePlay");
			Player.Tap("StageSButton");
			Host.Run(14);
			Assert.True(Shown("LevelCompletedScreen"));
			// The credited hint is still there after this auto-solved level completes.
			Assert.Equal(1m, Unibiller.GetCurrencyBalance("Hints"));
		});
	}

	[Fact]
	public void LevelCompletedNextPlaysTheNextLevelAndEverySecondUnlockGivesAHint()
	{
		Player.Start("GamePlay");
		SolveLevel1();
		Host.Run(1);
		// Completing one level gives no free-hints screen; after the second completion it shows
		// with one hint.
		Assert.False(Shown("FreeHintsScreen"));
		Player.Tap("NextButton");
		Host.Run(0.1f);
		Assert.Equal("Level: 2", Player.Text("LevelText"));
		Player.Swipe(TileAt(2, 1), "east");
		Player.Swipe(TileAt(0, 1), "south");
		Host.Run(25);
		Assert.True(Shown("FreeHintsScreen"));
		Assert.Equal("Hints: 1", Player.Text("TotalHints"));
		Player.Key(KeyCode.Escape);
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		Player.Tap("Button3");
		Host.Run(0.3f);
		Assert.Equal("1", Player.Text("Autoplay"));
	}

	[Fact]
	public void FreeHintsDialogLeavesAfterFiveSeconds()
	{
		Prefs("MySinglePlayerGamePlayed", 1);
		Player.Start("GamePlay");
		Player.Swipe(TileAt(1, 1), "north");
		// Frames are stepped one at a time, up to 900, so the five-second count starts right when
		// the dialog appears.
		for (int frame = 0; frame < 900 && !Shown("FreeHintsScreen"); frame++) Host.Frame(Player.FrameTime);
		Assert.Equal("2 games", Player.Text("Reason2"));
		Host.Run(4.9f);
		Assert.False(Logged("Animation Dialog: FreeHintsScreenAnimation2"));
		Host.Run(0.2f);
		Assert.True(Logged("Animation Dialog: FreeHintsScreenAnimation2"));
	}

	[Fact]
	public void ShortScreensReplayGoToTheMenuAndToTheNextLevel()
	{
		Player.Start("GamePlay");
		Host.Run(5);
		Player.Tap("ReplayButton");
		Assert.Equal("GamePlay", Application.loadedLevelName);
		// Five seconds in, the failed screen is up; replay reloads gameplay without it.
		Assert.False(Shown("LevelFailedScreen"));
		Host.Run(5);
		Player.Tap("MenuButton");
		Assert.Equal("Menu", Application.loadedLevelName);

		StartRace("5000");
		Player.Send("GameController", "OnTGGPGMessageRecieved", "2::0::1::1");
		// Once the race starts, the status screen appears within five seconds, and Next there
		// moves the selected level to 2.
		Host.Run(5);
		Assert.True(Shown("LevelStatusScreen"));
		Player.Tap("NextButton");
		Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("selectedlevel"));
		Assert.Equal("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void BallEnteringTheKillZoneFailsTheLevel()
	{
		Player.Start("GamePlay");
		GameObject ball = Player.Find("Ball");
		// Sent north at 2 units a second, the ball reaches the kill zone within 0.8 seconds.
		ball.rigidbody.velocity = new Vector3(0, 0, 2);
		Host.Run(0.8f);
		Assert.True(Shown("LevelFailedScreen"));
	}

	[Fact]
	public void PathFollowsTheDoorsOfEachTileInEitherDirection()
	{
		Prefs("selectedlevel", 2);
		Player.Start("GamePlay");
		Player.Swipe(TileAt(2, 1), "east");
		// Only one of the two swipes is made, so the path stays broken and the level fails.
		Host.Run(17);
		Assert.True(Shown("LevelFailedScreen"));
		Restart("GamePlay");
		Player.Swipe(TileAt(2, 1), "east");
		Player.Swipe(TileAt(0, 1), "south");
		// With StageF tapped, the level completes within three seconds of game time.
		Player.Tap("StageFButton");
		Host.Run(3);
		Assert.True(Shown("LevelCompletedScreen"));
		Prefs("selectedlevel", 3);
		Unibiller.CreditBalance("Hints", 1);
		Restart("GamePlay");
		Player.Tap("StageSButton");
		Host.Run(4);
		Player.Tap("StageFButton");
		Host.Run(3);
		Assert.True(Shown("LevelCompletedScreen"));

		// tiles slid into a ring around the ball: the path ends where it began, and the ball runs off after one round
		WithLevel("Pack1", 96, ":Tile:19,0,1:Tile:1,1,1:Tile:1,2,1:Tile:3,3,1:Tile:4,3,2:Tile:6,2,2:Tile:5,2,0:Tile:21,0,3:NextInfo::Slide:1,1,1,2", () =>
		{
			Prefs("selectedlevel", 96);
			Restart("GamePlay");
			Host.Run(16);
			Player.Swipe(TileAt(1, 1), "east");
			Player.Swipe(TileAt(2, 1), "north");
			string corner = TileAt(2, 0);
			// The swipe that closes the ring must return within five seconds of real time, so a
			// path that loops back on itself cannot hang the test.
			Assert.True(System.Threading.Tasks.Task.Run(() => Player.Swipe(corner, "east")).Wait(5000));
			Host.Run(16);
			Assert.True(Shown("LevelFailedScreen"));
		});
	}

	[Fact]
	public void PlayerPrefsKeepWhatWasFlushedAcrossARestart()
	{
		// A culture that uses a decimal comma checks that 12.5 is read back as written.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		PreviewLabs.PlayerPrefs.SetFloat("MyDuration", 12.5f);
		PreviewLabs.PlayerPrefs.SetString("MultiPlayerRoomId", "room\t1");
		PreviewLabs.PlayerPrefs.Flush();
		PreviewLabs.PlayerPrefs.SetInt("Wins", 3);
		Host.Reset();
		Assert.Equal(12.5f, PreviewLabs.PlayerPrefs.GetFloat("MyDuration", 0));
		Assert.Equal("room\t1", PreviewLabs.PlayerPrefs.GetString("MultiPlayerRoomId", string.Empty));
		// Wins was set after the last Flush, so the restart loses it: the read gives 0 by default,
		// or the default passed in.
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("Wins"));
		Assert.Equal(7, PreviewLabs.PlayerPrefs.GetInt("Wins", 7));
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
	}
}
