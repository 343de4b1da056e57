/*
 * Tests of the main menu. The first launch credits five hints and shows one interstitial. The menu
 * buttons reach the store, rating, sharing, achievements, more apps and the multiplayer screen,
 * and the play button loads level selection. Sound and invitations are covered, and the maker's
 * ads bar, ticker and full-screen ad open their apps. Most tests tap CloseButton first; the ads
 * test shows a PlayButton tap not taken while the launch full-screen ad is displayed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void MenuCreditsHintsOnceAndItsButtonsReachTheirTargets()
	{
		// The scene is loaded without running a frame, so the ad apps' full-screen images can be
		// cleared before the menu first picks an ad.
		Scenes.Register();
		Host.LoadScene("Menu");
		// no app with a full-screen image: Chartboost's interstitial is the one shown
		foreach (TGApp app in GameObject.FindGameObjectWithTag("TGCustomAds").GetComponent<TGCustomAds>().m_appsWithIcon) app.m_fullScreenImageTexture2D = null;
		Host.Run(0.1f);
		// Five hints come with the first launch, and the restart below checks that they are not
		// credited twice.
		Assert.Equal(5m, Unibiller.GetCurrencyBalance("Hints"));
		Assert.Equal(1, Host.Log.Count(line => line == "Chartboost: interstitial shown Default"));
		Player.Tap("StoreButton");
		Player.Tap("RateButton");
		// While the store screen is open, the rate button underneath does not act.
		Assert.False(Logged("Utilities: GotoRating"));
		Player.Tap("CloseButton");
		Host.Run(0.2f);
		Assert.False(Shown("StoreScreen"));
		Player.Tap("RateButton");
		Player.Tap("ShareButton");
		Player.Tap("ShowAchievementsButton");
		Player.Tap("MoreFreeAppsButton");
		Assert.True(Logged("Utilities: GotoRating") && Logged("Utilities: Share Im enjoying puzzle game Roll Me: "));
		Assert.True(Logged("MPServices: ShowAchievements") && Logged("Utilities: ShowMoreApps"));
		// Escape on the bare menu brings up the rating screen.
		Player.Key(KeyCode.Escape);
		Assert.True(Shown("RatingScreen"));

		Restart("Menu");
		Assert.Equal(5m, Unibiller.GetCurrencyBalance("Hints"));
		Player.Tap("CloseButton");
		Player.Tap("MultiPlayerButton");
		Assert.Equal("MultiPlayerConnection", Application.loadedLevelName);
	}

	[Fact]
	public void PlayButtonOpensLevelSelectionWithHelp()
	{
		Player.Start("Menu");
		Player.Tap("CloseButton");
		Player.Tap("PlayButton");
		Assert.True(Logged("Animation MenuBall: MenuBallAnimation"));
		Host.Run(0.5f);
		// Half a second after the tap the loading screen is up; 0.2 seconds later the selection
		// scene has loaded.
		Assert.True(Shown("LoadingScreen"));
		Host.Run(0.2f);
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("ShowHelp"));
		Assert.Equal("(1-24) of 1000", Player.Text("LevelsGroupTitle"));

		// a menu without the maker's ads takes presses too
		Host.Reset();
		Host.LoadScene("Menu");
		// With the ads object deactivated, PlayButton is taken without a CloseButton tap first.
		GameObject.FindGameObjectWithTag("TGCustomAds").SetActive(false);
		Host.Run(0.1f);
		Player.Tap("PlayButton");
		Host.Run(0.7f);
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void SoundButtonTurnsTheMusicOffAndOnAcrossARestart()
	{
		Player.Start("Menu");
		Player.Tap("CloseButton");
		Player.Tap("SoundButton");
		Assert.False(SoundManager.IsSoundEnabled());
		Assert.True(Logged("Audio MenuController: stop"));
		Restart("Menu");
		// After the restart the off setting holds: the music is stopped and never started.
		Assert.True(Logged("Audio MenuController: stop") && !Logged("Audio MenuController: play"));
		Player.Tap("CloseButton");
		Player.Tap("SoundButton");
		Assert.True(SoundManager.IsSoundEnabled() && Logged("Audio MenuController: play"));
	}

	[Fact]
	public void RatingScreenShowsFeaturedAppsResumesAndQuits()
	{
		Player.Start("Menu");
		// The first Escape press leaves no rating screen; only the second brings it up with its
		// featured apps.
		Player.Key(KeyCode.Escape);
		Assert.False(Shown("RatingScreen"));
		Player.Key(KeyCode.Escape);
		Host.Run(0.1f);
		string[] titles = Player.Objects(go => go.name == "Title").Select(go => go.GetComponent<TextMesh>().text).ToArray();
		// Two different featured apps out of the three are shown, and long titles are cut to 20
		// characters plus two dots.
		Assert.Equal(2, titles.Distinct().Count());
		Assert.All(titles, title => Assert.Contains(title, new[] { "Bubble Blast Adventu..", "Word Finder", "Jelly Jump" }));
		Player.Tap("FeaturedApp1");
		Assert.Contains(Host.Log, line => line.StartsWith("Open URL: market://details?id=com.example."));
		Player.Tap("CancelButton");
		Host.Run(0.2f);
		Assert.False(Shown("RatingScreen"));
		Player.Tap("ShareButton");
		Assert.Contains(Host.Log, line => line.StartsWith("Utilities: Share"));
		Player.Key(KeyCode.Escape);
		Player.Tap("ReviewButton");
		Host.Run(0.2f);
		Assert.True(Logged("Utilities: GotoRating") && !Shown("RatingScreen"));
		Player.Key(KeyCode.Escape);
		Player.Tap("QuitButton");
		Assert.True(Logged("Application quit"));
	}

	[Fact]
	public void AdsBarTickerAndFullScreenAdReachTheApps()
	{
		Player.Start("Menu");
		TGCustomAds ads = GameObject.FindGameObjectWithTag("TGCustomAds").GetComponent<TGCustomAds>();
		Assert.Equal("Bubble Blas..", Player.Text("AppTitle1"));
		Assert.Equal("Word Finder", Player.Text("AppTitle2"));
		Assert.True(ads.m_fullScreenAdsController.m_bAdsDisplaying);
		// The full-screen ad sits at x 0 while displayed and is moved to x -100 once it closes.
		Assert.Equal(0, ads.m_fullScreenAdsController.transform.position.x);
		Assert.False(Logged("Chartboost: interstitial shown Default"));
		Player.Tap("PlayButton");
		Assert.False(Logged("Animation MenuBall: MenuBallAnimation"));
		Player.Tap("FullScreenAdImageButton");
		Assert.True(Logged("Open URL: market://details?id=com.example.bubbleblastadventures"));
		Assert.Equal(-100, ads.m_fullScreenAdsController.transform.position.x);
		Assert.True(Logged("OnCustomCustomFullScreenAdsClosedFromTGCustomAds"));
		Player.Tap("AppImage2");
		Assert.True(Logged("Open URL: market://details?id=com.example.wordfinder"));

		GameObject ticker = GameObject.FindGameObjectWithTag("TGAdTicker");
		Assert.Equal("Bubble Blast Adventures", ticker.renderer.material.mainTexture.name);
		// After two seconds the ticker moves on from the first app to the second, and a tap then
		// opens that app's page.
		Host.Run(2);
		Assert.Equal("Word Finder", ticker.renderer.material.mainTexture.name);
		Player.Tap("AdTicker");
		Assert.Equal(2, Host.Log.Count(line => line == "Open URL: market://details?id=com.example.wordfinder"));
	}

	[Fact]
	public void IncomingInvitationIsShownAndATapAcceptsIt()
	{
		Player.Start("Menu");
		Player.Tap("CloseButton");
		Player.Send("MenuController", "OnTGGPGGotInvitation", "Alice");
		Assert.Equal("Alice", Player.Text("Name"));
		Assert.True(Logged("Animation IncomingGameRequestDisplay: IncomingGameAnimation"));
		// A tap on the request display accepts the invitation and plays the display's animation in
		// reverse.
		Player.Tap("IncomingGameRequestDisplay");
		Assert.True(Logged("MPServices: AcceptWithNewInvite"));
		Assert.True(Logged("Animation IncomingGameRequestDisplay: ReverseIncomingGameAnimation"));

		Restart("GamePlay");
		Player.Send("GameController", "OnTGGPGGotInvitation", "Bob");
		// From gameplay, accepting leads to the connection scene with its status set.
		Player.Tap("IncomingGameRequestDisplay");
		Host.Run(0.1f);
		Assert.Equal("MultiPlayerConnection", Application.loadedLevelName);
		Assert.Equal("Accepting Invitation", Player.Text("Status"));
	}
}
