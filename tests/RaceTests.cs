/*
 * Tests of the two-player race. Signing in and matching lead from the connection screen to a
 * waiting gameplay scene. The two sides exchange ping, random-number, start and completed-time
 * messages. The result screen reports a win or loss, an opponent who left or a lost connection.
 * Wins add up in prefs and unlock achievements, and message strings stay the same under any
 * culture.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	[Fact]
	public void ConnectionShowsButtonsBySignInAndAConnectedRoomStartsARace()
	{
		Player.Start("MultiPlayerConnection");
		Assert.Equal("Choose Opponent", Player.Text("Status"));
		Assert.NotNull(Player.Find("AutoMatchButton"));
		// Signed in from the start, the screen shows the match buttons and no sign-in button.
		Assert.Null(Player.Find("SignInButton"));
		Player.Send("MultiPlayerConnectionController", "OnGPGSignedIn", "FAILED");
		Assert.Equal("Sign In Failed", Player.Text("Status"));
		Assert.Null(Player.Find("AutoMatchButton"));
		Player.Tap("SignInButton");
		Host.Run(0.1f);
		Assert.NotNull(Player.Find("InviteButton"));
		Player.Tap("AutoMatchButton");
		Assert.True(Logged("MPServices: StartQuickMatch 1 1"));
		Player.Send("MultiPlayerConnectionController", "OnTGGPGRoomStatusConnected", "room1");
		Host.Run(0.1f);
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal("Please wait", Player.Text("PleaseWait"));
		// The level is not shown until the race starts, but the first ping is already sent.
		Assert.Null(Player.Find("LevelText"));
		Assert.NotNull(Sent("0::0"));
	}

	[Fact]
	public void RaceExchangesPingRandomNumberStartAndCompletedTime()
	{
		StartRace("5000");
		Assert.NotNull(Sent("0::0"));
		Assert.NotNull(Sent("1::0::"));
		// With the opponent's number 5000 this side waits for the start message and sends none;
		// with -1, below, it sends the start message itself.
		Assert.Null(Sent("2::0::"));
		Assert.Null(TileAt(0, 0));
		Player.Send("GameController", "OnTGGPGMessageRecieved", "2::0::1::1");
		Assert.Null(Player.Find("PleaseWait"));
		SolveLevel1(true);
		Assert.True(Shown("MultiPlayerResultScreen"));
		Assert.False(Shown("LevelCompletedScreen"));
		float myDuration = PreviewLabs.PlayerPrefs.GetFloat("MyDuration", 0);
		// Solving takes one swipe and 30 half-second steps, so the stored duration is at most 15
		// seconds.
		Assert.InRange(myDuration, 12, 15);
		Assert.Equal("MPServices: PassMessageData room1 " + MultiPlayerMessages.GetGameCompletedMessage(0, myDuration), Sent("3::0::"));
		Assert.Equal("Waiting...", Player.Text("OpponentScore"));
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("MultiPlayerGame", true));

		Host.Reset();
		StartRace("-1");
		Assert.NotNull(Sent("2::0::"));
	}

	[Fact]
	public void ResultIsLostToAFasterOpponentAndALostOpponentShowsTheProblem()
	{
		RaceLevel1("1.5");
		Assert.Equal("1.5 Secs", Player.Text("OpponentScore"));
		Assert.Equal("Lost", Player.Text("Completed"));
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("Wins"));
		Player.Tap("ReplayButton");
		Host.Run(0.1f);
		Assert.Equal("Level: 1", Player.Text("LevelText"));

		Host.Reset();
		StartRace("5000");
		Player.Send("GameController", "OnTGGPGRoomPeerStatusLeft", "room1");
		Assert.True(Shown("ConnectionProblemScreen"));
		Assert.Equal("Opponent", Player.Text("Level"));
		Assert.Equal("Left Game", Player.Text("Completed"));
		Player.Tap("NewOpponentButton");
		Assert.Equal("MultiPlayerConnection", Application.loadedLevelName);

		Host.Reset();
		StartRace("5000");
		// Ten and a half seconds with no ping from the opponent count as a lost connection.
		Host.Run(10.5f);
		Assert.Equal("Network Disconnected", Player.Text("Completed"));
		Player.Tap("ReplayButton");
		Host.Run(0.1f);
		Assert.Equal("Level: 1", Player.Text("LevelText"));
	}

	[Fact]
	public void WinsUnlockTheirAchievementsAndTheBoardIsShown()
	{
		Prefs("Wins", 4);
		// With 4 wins stored, this win makes 5, which unlocks the 1-win and 5-win achievements but
		// not the 10-win one.
		RaceLevel1("99.5");
		Assert.Equal("You", Player.Text("Level"));
		Assert.Equal("Won", Player.Text("Completed"));
		Assert.Equal(5, PreviewLabs.PlayerPrefs.GetInt("Wins"));
		Assert.Equal(1m, Unibiller.GetCurrencyBalance("Hints"));
		Assert.True(Logged("MPServices: UnlockAchievement ACHIEVEMENT_ID_WINS_1"));
		Assert.True(Logged("MPServices: UnlockAchievement ACHIEVEMENT_ID_WINS_5"));
		Assert.False(Logged("MPServices: UnlockAchievement ACHIEVEMENT_ID_WINS_10"));
		Player.Tap("ShowAchievementsButton");
		Assert.True(Logged("MPServices: ShowAchievements"));
	}

	[Fact]
	public void MessagesAreCultureFreeAndWrongPartCountsAreIgnored()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.Equal("3::7::12.5", MultiPlayerMessages.GetGameCompletedMessage(7, 12.5f));
			Assert.Equal("2::7::4::1", MultiPlayerMessages.GetGameStartMessage(7, 4, 1));
			StartRace("5000");
			// One start message has too few parts, and the other gives 9 instead of this race's 0
			// in its second field; neither starts the race.
			Player.Send("GameController", "OnTGGPGMessageRecieved", "2::0::1");
			Player.Send("GameController", "OnTGGPGMessageRecieved", "2::9::1::1");
			Assert.NotNull(Player.Find("PleaseWait"));
			// A completed message with an extra part is not stored; the three-part one is.
			Player.Send("GameController", "OnTGGPGMessageRecieved", "3::0::12.5::1");
			Assert.Equal(0, PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0));
			Player.Send("GameController", "OnTGGPGMessageRecieved", "3::0::12.5");
			Assert.Equal(12.5f, PreviewLabs.PlayerPrefs.GetFloat("OpponentDuration", 0));
		}
		finally
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}
	}
}
