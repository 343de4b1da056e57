/*
 * Tests of the pack and level-selection screens. Choosing a pack stores it and reads levels from
 * that pack's folder. The level page follows the completed count with done, open and locked
 * buttons. A level tapped in the grid is the one loaded, and a level group fills its stars, title
 * and scores. Each test starts from an empty data folder, and prefs are set beforehand where
 * progress is needed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void PackButtonsSetThePackAndBackReturnsToTheMenu()
	{
		Player.Start(Scenes.Packages);
		Player.Tap("HardButton");
		Host.Run(0.1f);
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		// HardButton stores pack 3, so the level written below goes under Pack3.
		Assert.Equal(3, PreviewLabs.PlayerPrefs.GetInt("LevelsPack"));
		// a level of the chosen pack is read from that pack's folder
		WithLevel("Pack3", 1, ":Tile:17,0,0:Tile:21,0,5:NextInfo::Slide:0,0,0,0", () =>
		{
			Player.Tap("Button1");
			Host.Run(0.3f);
			// The board holds just the two tiles the written file lists.
			Assert.Equal(new[] { TileType.kStartEast, TileType.kEndEast }, Player.Objects(go => go.name.StartsWith("Tile_")).Select(go => go.GetComponent<Tile>().m_type));
		});
		Restart(Scenes.Packages);
		Player.Tap("BackButton");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelPagesFollowProgressLockLevelsAndStartOpenOnes()
	{
		// With 30 levels done, level 31 is the open one. At 24 levels a page it falls on the page
		// of 25 to 48, where Button6 is level 30, Button7 is level 31 and Button8 is level 32.
		Prefs("LevelsCompletedInPack1", 30);
		Player.Start("LevelSelection");
		Assert.Equal("(25-48) of 1000", Player.Text("LevelsGroupTitle"));
		GameObject done = Player.Find("Button6"), open = Player.Find("Button7"), locked = Player.Find("Button8");
		Assert.Equal("m_completedImage", done.renderer.material.mainTexture.name);
		Assert.Equal("m_incompleteImage", open.renderer.material.mainTexture.name);
		Assert.Equal("m_lockedImage", locked.renderer.material.mainTexture.name);
		Player.Tap("NextButton");
		Assert.Equal("(49-72) of 1000", Player.Text("LevelsGroupTitle"));
		// Two steps back from the page of 49 to 72 stop on the first page.
		Player.Tap("PreviousButton");
		Player.Tap("PreviousButton");
		Assert.Equal("(1-24) of 1000", Player.Text("LevelsGroupTitle"));
		Player.Tap("NextButton");
		Player.Tap("Button8");
		Host.Run(1);
		Assert.True(Shown("LockedInfoScreen"));
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		// A tap on the locked button while its info screen shows closes the screen again.
		Player.Tap("Button8");
		Assert.False(Shown("LockedInfoScreen"));
		Player.Tap("Button8");
		Host.Run(1);
		Player.Key(KeyCode.Escape);
		Assert.False(Shown("LockedInfoScreen"));
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		Player.Tap("Button7");
		Host.Run(0.3f);
		Assert.Equal(31, PreviewLabs.PlayerPrefs.GetInt("selectedlevel"));
		Assert.Equal("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void LevelTappedInTheGridIsTheLevelPlayed()
	{
		Prefs("selectedlevel", 1);
		Player.Start(Scenes.LevelGrid);
		Player.Tap("3");
		Host.Run(0.1f);
		Assert.Equal("Level: 3", Player.Text("LevelText"));
		Assert.NotNull(TileAt(1, 2));
	}

	[Fact]
	public void LevelGroupSetsStarsTitleAndScores()
	{
		Player.Start(Scenes.LevelGrid);
		LevelGroupParameters group = Player.Find("LevelGroup").GetComponent<LevelGroupParameters>();
		group.SetNumberStarObjects(2);
		Assert.Equal("m_texture1", group.m_StarObj1.renderer.sharedMaterial.mainTexture.name);
		Assert.Equal("m_texture1", group.m_StarObj2.renderer.sharedMaterial.mainTexture.name);
		Assert.Equal("m_texture2", group.m_StarObj3.renderer.sharedMaterial.mainTexture.name);
		group.SetTitle("Beginners");
		group.SetBestScore("12");
		group.SetStarPoints("10", "20", "30");
		Assert.Equal("Beginners", Player.Text("GroupTitle"));
		Assert.Equal("Best : 12", Player.Text("BestScore"));
		Assert.Equal("30", Player.Text("Star3Points"));
	}
}
