/*
 * Builds every scene of the game in code: Register gives the host one builder delegate per scene
 * name. Each builder first calls Camera, which sets s_flat, then creates objects and wires script
 * fields through helpers that all read s_flat. Make, Quad and At place objects in world
 * coordinates. Add attaches a script and fills its null asset fields with named blanks, and Prefab
 * hands finished screens and tiles to Host.Prefab. Popups lie on layers nearer the camera, so a
 * ray from the camera, which takes the nearest hit, reaches their buttons before anything beneath
 * them. GamePlay also builds the tile prefabs from s_doors, each with its door directions and path
 * marks.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The scenes of Roll Me as the host builds them: only the objects and fields the scripts reference, with blank art
public static class Scenes
{
	/// <summary>
	/// Keys for Host.Scenes, registered below beside the four scenes named by literals.
	/// </summary>
	public const string Packages = "Packages", LevelGrid = "LevelGrid", LevelEditor = "LevelEditor";

	// GamePlay lies on x/z under a camera looking down, the menus on x/y
	private static bool s_flat;

	/// <summary>
	/// Each entry is a delegate, so nothing is built until the host calls it; LevelEditor reuses
	/// the GamePlay builder with createLevel set to true.
	/// </summary>
	public static void Register()
	{
		Host.Scenes["Menu"] = Menu;
		Host.Scenes["LevelSelection"] = LevelSelection;
		Host.Scenes["GamePlay"] = () => GamePlay(false);
		Host.Scenes["MultiPlayerConnection"] = MultiPlayerConnection;
		Host.Scenes[Packages] = PackageScreen;
		Host.Scenes[LevelGrid] = Grid;
		Host.Scenes[LevelEditor] = () => GamePlay(true);
	}

	// x to the right and y up on the screen; layer 0 is the scene, 1 and 2 the screens shown over it
	private static Vector3 At(float x, float y, int layer)
	{
		// Each layer is 3 units nearer the camera: At(0, 2, 1) gives (0, 4, 2) when flat, below
		// the camera at height 10, and (0, 2, -3) upright, in front of the camera at z -10, so
		// layer 1 lies over layer 0 in both.
		return s_flat ? new Vector3(x, 1 + 3 * layer, y) : new Vector3(x, y, -3 * layer);
	}

	/// <summary>
	/// The tag set here is what Program's objects command filters on; it defaults to Untagged.
	/// </summary>
	private static GameObject Make(string name, Transform parent, Vector3 position, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = position;
		go.transform.parent = parent;
		return go;
	}

	// a script with blank placeholders for the sounds, textures and materials its fields name
	private static T Add<T>(GameObject go) where T : Component, new()
	{
		// The component is attached first and its public fields scanned afterwards; a field that
		// is already non-null keeps its value, and fields of other types are left alone, so
		// callers set those after Add returns.
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			if (f.GetValue(c) != null) continue;
			// Each blank takes the field's name, so a field m_texture1 gets a Texture2D named
			// m_texture1 and the placeholders can be told apart by name.
			if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip(f.Name));
			else if (f.FieldType == typeof(Texture2D)) f.SetValue(c, new Texture2D(f.Name));
			else if (f.FieldType == typeof(Material)) f.SetValue(c, new Material(f.Name));
		}
		return c;
	}

	/// <summary>
	/// The 0.1 thickness always lies along the camera's view axis (y when flat, z upright), so
	/// width and height are what the camera sees; the BoxCollider's bounds follow this scale,
	/// making the whole quad a press target.
	/// </summary>
	private static GameObject Quad(string name, Transform parent, Vector3 position, float width, float height, string tag = "Untagged")
	{
		GameObject go = Make(name, parent, position, tag);
		go.transform.localScale = s_flat ? new Vector3(width, 0.1f, height) : new Vector3(width, height, 0.1f);
		go.AddComponent<Renderer>();
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// Every button is a 1.2 by 0.8 quad tagged Button, with a ButtonState whose two textures Add
	/// fills with blanks.
	/// </summary>
	private static GameObject Button(string name, Transform parent, float x, float y, int layer = 0)
	{
		GameObject go = Quad(name, parent, At(x, y, layer), 1.2f, 0.8f, "Button");
		Add<ButtonState>(go);
		return go;
	}

	private static TextMesh Text(string name, Transform parent, float x, float y, int layer = 0)
	{
		return Make(name, parent, At(x, y, layer)).AddComponent<TextMesh>();
	}

	/// <summary>
	/// Made inactive, at the centre of layer 0, with no parent.
	/// </summary>
	private static TextMesh DebugText()
	{
		TextMesh text = Text("DebugMessage", null, 0, 0);
		text.gameObject.SetActive(false);
		return text;
	}

	/// <summary>
	/// Takes any component, so a builder can pass the script it has just configured and store the
	/// returned object in a prefab field.
	/// </summary>
	private static GameObject Prefab(Component script)
	{
		Host.Prefab(script.gameObject);
		return script.gameObject;
	}

	// a screen shown over the scene, with its buttons in rows of three
	private static T Popup<T>(string name, params string[] buttons) where T : MonoBehaviour, new()
	{
		GameObject go = Make(name, null, At(0, 0, 1));
		// Buttons go in columns at x -2, 0 and 2 and in rows from y -1 down by 1.2, all on layer
		// 1: with five buttons, i = 4 lands at (0, -2.2).
		for (int i = 0; i < buttons.Length; i++) Button(buttons[i], go.transform, -2 + 2 * (i % 3), -1 - 1.2f * (i / 3), 1);
		// The script is added last, once its buttons already exist as children.
		return Add<T>(go);
	}

	private static void Camera(bool flat)
	{
		// Set before anything else in a builder, because At and Quad read it for every object made
		// after this call.
		s_flat = flat;
		GameObject go = Make("Main Camera", null, flat ? new Vector3(0, 10, 0) : new Vector3(0, 0, -10), "MainCamera");
		// Turning 90 degrees about x points the camera down -y with its up along +z, so screen y
		// maps to world z, as At maps it.
		go.transform.rotation = flat ? Quaternion.Euler(90, 0, 0) : Quaternion.identity;
		// Half the view height in world units; with 6, the flat rows at 5.2 and -5.3 stay in view,
		// which 5 would not allow.
		go.AddComponent<Camera>().orthographicSize = flat ? 6 : 5;
	}

	/// <summary>
	/// The y differs by scene: 4.5 on the menus and 5.5 in GamePlay. The name text is made at the
	/// quad's own point.
	/// </summary>
	private static GameObject Incoming(float y)
	{
		GameObject go = Quad("IncomingGameRequestDisplay", null, At(0, y, 0), 2.5f, 0.8f, "IncomingGameRequestDisplay");
		go.AddComponent<Animation>();
		go.AddComponent<IncomingGameRequestDisplayController>().m_name = Text("Name", go.transform, 0, y);
		return go;
	}

	// the maker's cross-promotion ads, with their full-screen ad parked off the screen; built after the scene's own script, which waits while the ad shows
	private static void Ads()
	{
		// At x -100 the ad lies far beyond the half-width of about 3.3 units that the upright
		// camera shows, so it stays out of sight and out of reach of presses.
		FullScreenAdController full = Add<FullScreenAdController>(Make("FullScreenAd", null, At(-100, 0, 2)));
		full.m_imageGO = Button("FullScreenAdImageButton", full.transform, -100, 0, 2);
		Button("CloseButton", full.transform, -97.5f, 4, 2);
		Vector3 backdrop = At(-100, 0, 2);
		// The backdrop is pushed one unit away from the camera, down in y when flat and along +z
		// upright, so its 8 by 12 quad lies behind the image and close buttons and a ray reaches
		// those first.
		Quad("Backdrop", full.transform, s_flat ? backdrop - Vector3.up : backdrop + Vector3.forward, 8, 12);
		GameObject go = Make("TGCustomAds", null, At(0, 0, 0), "TGCustomAds");
		TGCustomAds ads = go.AddComponent<TGCustomAds>();
		go.AddComponent<TGChartboost>();
		ads.m_fullScreenAdsController = full;
		foreach (string title in new[] { "Bubble Blast Adventures", "Word Finder", "Jelly Jump" })
		{
			TGApp app = new TGApp();
			app.m_title = title;
			app.m_description = "The best " + title + " game for the whole family";
			// The link ends with the title lower-cased and without spaces, so Word Finder ends in
			// wordfinder.
			app.m_applink = "market://details?id=com.example." + title.Replace(" ", string.Empty).ToLower();
			app.m_imageTexture2D = new Texture2D(title);
			app.m_fullScreenImageTexture2D = new Texture2D(title + " full screen");
			ads.m_appsWithIcon.Add(app);
		}
	}

	private static GameObject Loading()
	{
		return Prefab(Add<LoadingScreenController>(Make("LoadingScreen", null, At(0, 0, 1))));
	}

	private static GameObject HelpScreen(string name)
	{
		return Prefab(Popup<HelpScreenController>(name, "CloseButton"));
	}

	private static GameObject RatingScreen()
	{
		// Popup gets no button names here; the three dialog buttons are made under the Dialog
		// group and the featured apps under the Apps group.
		RatingScreenController rating = Popup<RatingScreenController>("RatingScreen");
		rating.m_appUX = Make("Apps", rating.transform, At(0, 1.5f, 1));
		rating.m_dialogUX = Make("Dialog", rating.transform, At(0, -2, 1));
		rating.m_cancelButton = Button("CancelButton", rating.m_dialogUX.transform, -2, -2, 1);
		rating.m_reviewButton = Button("ReviewButton", rating.m_dialogUX.transform, 0, -2, 1);
		rating.m_quitButton = Button("QuitButton", rating.m_dialogUX.transform, 2, -2, 1);
		rating.m_AppGOs = new RatingScreenFeaturedApp[2];
		for (int i = 0; i < 2; i++)
		{
			// The two featured apps stand at x -1.5 and 1.5. Each button also serves as the app's
			// image, with the title and description texts below it.
			GameObject app = Button("FeaturedApp" + (i + 1), rating.m_appUX.transform, -1.5f + 3 * i, 1.5f, 1);
			RatingScreenFeaturedApp featured = rating.m_AppGOs[i] = app.AddComponent<RatingScreenFeaturedApp>();
			featured.m_image = app;
			featured.m_appTitle = Text("Title", app.transform, -1.5f + 3 * i, 0.8f, 1);
			featured.m_appDescription = Text("Description", app.transform, -1.5f + 3 * i, 0.4f, 1);
		}
		return Prefab(rating);
	}

	private static void Menu()
	{
		Camera(false);
		GameObject go = Make("MenuController", null, At(0, 0, 0), "MenuController");
		go.AddComponent<AudioSource>();
		MenuController menu = Add<MenuController>(go);
		Ads();
		Button("PlayButton", null, 0, 0.8f);
		Button("MultiPlayerButton", null, 0, -0.4f);
		Button("StoreButton", null, 0, -1.6f);
		Button("MoreFreeAppsButton", null, -2, -1.6f);
		menu.m_soundButton = Button("SoundButton", null, -2, -2.8f);
		Button("RateButton", null, 0, -2.8f);
		Button("ShareButton", null, 2, -2.8f);
		menu.m_achievementsButton = Button("ShowAchievementsButton", null, 0, 0);
		menu.m_menuBall = Make("MenuBall", null, At(0, 2, 0));
		// Only the clip's name is set, and Play with no argument plays under that name.
		menu.m_menuBall.AddComponent<Animation>().clip = "MenuBallAnimation";
		menu.m_debugMessageTM = DebugText();
		menu.m_incomingGameRequestDisplay = Incoming(4.5f);
		Quad("AdTicker", null, At(-2.4f, 3.2f, 0), 1, 1, "TGAdTicker").AddComponent<TGAdTicker>();
		menu.m_adsBarController = Make("AdsBar", null, At(0, -4.2f, 0)).AddComponent<TGAdsBarController>();
		menu.m_adsBarController.m_buttons = new GameObject[3];
		menu.m_adsBarController.m_titles = new TextMesh[3];
		for (int i = 0; i < 3; i++)
		{
			// The three slots stand at x -2, 0 and 2, each with its title 0.7 below the button.
			menu.m_adsBarController.m_buttons[i] = Button("AppImage" + (i + 1), menu.m_adsBarController.transform, -2 + 2 * i, -4);
			menu.m_adsBarController.m_titles[i] = Text("AppTitle" + (i + 1), menu.m_adsBarController.transform, -2 + 2 * i, -4.7f);
		}
		menu.m_loadingScreenPrefab = Loading();
		menu.m_ratingScreenPrefab = RatingScreen();
		menu.m_storeScreenPrefab = HelpScreen("StoreScreen");
	}

	private static void PackageScreen()
	{
		Camera(false);
		PackageLevelController packages = Add<PackageLevelController>(Make("PackageLevelController", null, At(0, 0, 0), "PackageLevelController"));
		string[] buttons = { "BeginnerButton", "MediumButton", "HardButton", "AdvancedButton", "OutOfBoxButton", "BackButton" };
		// A single column of buttons 1.2 apart, from y 2.5 down to -3.5 for the sixth, BackButton.
		for (int i = 0; i < buttons.Length; i++) Button(buttons[i], null, 0, 2.5f - 1.2f * i);
		packages.m_incomingGameRequestDisplay = Incoming(4.5f);
	}

	private static void LevelSelection()
	{
		Camera(false);
		LevelsController levels = Add<LevelsController>(Make("LevelsController", null, At(0, 0, 0), "LevelsController"));
		levels.m_levelImages = new GameObject[2];
		// Two groups, each of 24 level buttons laid on the same 4 by 6 grid.
		for (int g = 0; g < 2; g++)
		{
			GameObject group = levels.m_levelImages[g] = Make("LevelImages" + (g + 1), null, At(0, 0, 0));
			for (int i = 0; i < 24; i++)
			{
				// Four columns 1.4 apart and six rows 1.1 apart: button 6 (i = 5) falls in column
				// 1, row 1, at (-0.7, 1.9); the last row is at y -2.5.
				float x = -2.1f + 1.4f * (i % 4), y = 3 - 1.1f * (i / 4);
				LevelButton button = Button("Button" + (i + 1), group.transform, x, y).AddComponent<LevelButton>();
				// Label and LabelShadow are both made at the button's own point.
				button.m_label1 = Text("Label", button.transform, x, y);
				button.m_label2 = Text("LabelShadow", button.transform, x, y);
			}
			Text("LevelsGroupTitle", group.transform, 0, 3.8f);
		}
		// The title gets a Renderer but no collider, so a ray from the camera passes through it.
		levels.m_packageTitle = Make("PackageTitle", null, At(0, 4, 0));
		levels.m_packageTitle.AddComponent<Renderer>();
		Button("BackButton", null, -2.2f, -4.3f);
		Button("PreviousButton", null, 0, -4.3f);
		Button("NextButton", null, 2.2f, -4.3f);
		levels.m_incomingGameRequestDisplay = Incoming(4.5f);
		levels.m_loadingScreenPrefab = Loading();
		levels.m_lockedScreenPrefab = Prefab(Add<LockedInfoScreenController>(Make("LockedInfoScreen", null, At(0, 0, 1))));
	}

	private static void Grid()
	{
		Camera(false);
		LevelSelectionController grid = Add<LevelSelectionController>(Make("LevelSelectionController", null, At(0, 0, 0)));
		GameObject button = Button("LevelButton", null, 0, 0);
		Text("Text", button.transform, 0, 0);
		// The button's Transform is passed, which Prefab accepts as a component of the same
		// object.
		grid.m_levelButtonPrefab = Prefab(button.transform);
		Button("RetryButton", null, 0, -4.6f);
		LevelGroupParameters group = Add<LevelGroupParameters>(Make("LevelGroup", null, At(0, 0, 0)));
		group.m_Title = Text("GroupTitle", group.transform, 0, 4.7f);
		group.m_BestScore = Text("BestScore", group.transform, 2, 4.7f);
		group.m_Star1Points = Text("Star1Points", group.transform, -1, -4.2f);
		group.m_Star2Points = Text("Star2Points", group.transform, 0, -4.2f);
		group.m_Star3Points = Text("Star3Points", group.transform, 1, -4.2f);
		group.m_StarObj1 = Make("Star1", group.transform, At(-1, -3.9f, 0));
		group.m_StarObj2 = Make("Star2", group.transform, At(0, -3.9f, 0));
		group.m_StarObj3 = Make("Star3", group.transform, At(1, -3.9f, 0));
		// Each star gets a Renderer but no collider.
		foreach (GameObject star in new[] { group.m_StarObj1, group.m_StarObj2, group.m_StarObj3 }) star.AddComponent<Renderer>();
	}

	private static void MultiPlayerConnection()
	{
		Camera(false);
		MultiPlayerConnectionController connection = Add<MultiPlayerConnectionController>(Make("MultiPlayerConnectionController", null, At(0, 0, 0), "MultiPlayerConnectionController"));
		connection.m_statusTM = Text("Status", null, 0, 3);
		connection.m_debugMessageTM = DebugText();
		connection.m_autoMatchButton = Button("AutoMatchButton", null, 0, 1.2f);
		connection.m_inviteFreindButton = Button("InviteButton", null, 0, 0);
		connection.m_invitationsButton = Button("ShowInvitesButton", null, 0, -1.2f);
		connection.m_signInButton = Button("SignInButton", null, 0, -2.4f);
		Button("BackButton", null, -2.2f, -4.3f);
		connection.m_incomingGameRequestDisplay = Incoming(4.5f);
	}

	// the doors of each tile kind in TileType's order: the side the ball comes in by option 0, then the side it leaves by
	private static readonly string[] s_doors = { "", "NS", "WE", "NE", "NW", "SE", "SW", "NS", "NS", "WE", "WE", "NS", "WE", "NE", "NW", "SE", "SW",
		"*E", "*W", "*S", "*N", "W*", "E*", "S*", "N*" };

	/// <summary>
	/// The direction of travel when leaving through the given side: through N the ball moves north.
	/// Any other character, '*' included, gives kWest.
	/// </summary>
	private static DoorType Door(char side)
	{
		return side == 'N' ? DoorType.kNorth : side == 'S' ? DoorType.kSouth : side == 'E' ? DoorType.kEast : DoorType.kWest;
	}

	/// <summary>
	/// The direction of travel when coming in through the side, the opposite of Door: coming in
	/// through N the ball moves south.
	/// </summary>
	private static DoorType Inward(char side)
	{
		return side == 'N' ? DoorType.kSouth : side == 'S' ? DoorType.kNorth : side == 'E' ? DoorType.kWest : DoorType.kEast;
	}

	private static Vector3 Offset(char side)
	{
		// 0.7 is half the 1.4 tile width, so the point sits on that side's edge, with N at +z, the
		// top of the flat camera's screen; a space or '*' gives the centre.
		return side == 'N' ? new Vector3(0, 0, 0.7f) : side == 'S' ? new Vector3(0, 0, -0.7f) : side == 'E' ? new Vector3(0.7f, 0, 0) : side == 'W' ? new Vector3(-0.7f, 0, 0) : Vector3.zero;
	}

	// GameController's 26 tile prefabs: [0] none, movable, fixed, start, end, and [25] the background cell
	private static GameObject[] Tiles()
	{
		// 26 slots: the 25 tile kinds of s_doors plus the background cell.
		GameObject[] tiles = new GameObject[26];
		for (int t = 0; t < 25; t++)
		{
			string doors = s_doors[t];
			// Quad reads s_flat, so Tiles must run after Camera(true) to lay the tiles flat at 1.4
			// by 1.4; they stand at height 0.2, over the background cell at 0.1.
			GameObject go = Quad(((TileType)t).ToString(), null, new Vector3(0, 0.2f, 0), 1.4f, 1.4f, "Tile");
			Tile tile = go.AddComponent<Tile>();
			tile.m_type = (TileType)t;
			List<GameObject> points = new List<GameObject>();
			// A two-letter door string gives marks on its first side, at the centre (the space)
			// and on its second side, while kTypeNone's empty string gives none. kTileUpRt, NE,
			// gets spheres at (0, 0.2, 0.7), (0, 0.2, 0) and (0.7, 0.2, 0).
			foreach (char side in doors.Length == 2 ? new[] { doors[0], ' ', doors[1] } : new char[0])
			{
				// '*' marks a side with no door, so a start tile gets only the centre and its
				// exit, and an end tile only its entry and the centre.
				if (side == '*') continue;
				GameObject sphere = Make("Sphere", go.transform, go.transform.position + Offset(side), "DirSphere");
				sphere.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
				sphere.AddComponent<Renderer>();
				points.Add(sphere);
			}
			tile.m_directionalPoints = points.ToArray();
			// m_entry[i] pairs with m_exit[i]. For NE, coming in through N (moving kSouth) leaves
			// by E (kEast), and coming in through E (moving kWest) leaves by N (kNorth). A start
			// tile has no entry and one exit, from its second letter. An end tile has one entry,
			// from its first letter, and uses the same direction as its exit.
			tile.m_entry = doors.Length == 0 || doors[0] == '*' ? new DoorType[0] : doors[1] == '*' ? new[] { Inward(doors[0]) } : new[] { Inward(doors[0]), Inward(doors[1]) };
			tile.m_exit = doors.Length == 0 ? new DoorType[0] : doors[1] == '*' ? new[] { Inward(doors[0]) } : doors[0] == '*' ? new[] { Door(doors[1]) } : new[] { Door(doors[1]), Door(doors[0]) };
			tiles[t] = Prefab(tile);
		}
		// The background cell has no collider and a hidden renderer, so it neither shows nor takes
		// presses, and it lies just below the tiles.
		GameObject cell = Make("BackgroundCell", null, new Vector3(0, 0.1f, 0));
		cell.transform.localScale = new Vector3(1.4f, 0.1f, 1.4f);
		cell.AddComponent<Renderer>().enabled = false;
		tiles[25] = Prefab(cell.AddComponent<Tile>());
		return tiles;
	}

	private static void GamePlay(bool createLevel)
	{
		Camera(true);
		// Read once, while the scene is built, so the failed screen chosen below stays fixed for
		// this load.
		bool race = PreviewLabs.PlayerPrefs.GetBool("MultiPlayerGame", false);
		Ads();
		Make("BackWork", null, At(0, 0, 0)).AddComponent<BackWork>();
		GameObject go = Make("GameController", null, At(0, 0, 0), "GameController");
		go.AddComponent<AudioSource>();
		GameController game = Add<GameController>(go);
		game.m_bCreateLevel = createLevel;
		// under 8x fast forward too the ball moves less in a frame than the 0.05 within which GameController takes a path point
		game.m_speed = 0.35f;
		// All four grid sizes share the one array from a single Tiles call.
		game.m_prefabs4x4 = game.m_prefabs5x5 = game.m_prefabs6x6 = game.m_prefabs7x7 = Tiles();
		game.m_tileContainer = Make("TileContainer", null, Vector3.zero);
		game.m_player = Make("Ball", null, Vector3.zero);
		game.m_player.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		game.m_player.AddComponent<Renderer>();
		game.m_player.AddComponent<Rigidbody>();
		// Sixteen cell markers for a 4 by 4 grid, named Cell_row_column: cell 6 is Cell_1_2 at
		// (0.7, 0, 0.7), and row 0 lies at z 2.1, the top of the screen.
		for (int cell = 0; cell < 16; cell++) Make("Cell_" + cell / 4 + "_" + cell % 4, null, new Vector3(-2.1f + 1.4f * (cell % 4), 0, 2.1f - 1.4f * (cell / 4)));
		for (int side = 0; side < 4; side++)
		{
			// Sides 0 to 3 put trigger strips at z -3.2, z 3.2, x -3.2 and x 3.2 (for side 2, 6.4
			// * 2 - 16 = -3.2), just outside the grid, whose tiles reach 2.8 from the centre.
			GameObject zone = Make("KillZone", null, new Vector3(side < 2 ? 0 : 6.4f * side - 16f, 0.35f, side < 2 ? 6.4f * side - 3.2f : 0));
			zone.transform.localScale = side < 2 ? new Vector3(8, 1, 0.4f) : new Vector3(0.4f, 1, 8);
			zone.AddComponent<BoxCollider>().isTrigger = true;
			zone.AddComponent<OntriggerEntered>();
		}
		// Texts go through At with s_flat set, so LevelText lands at (-2.5, 1, 5.2).
		game.m_LevelText = Text("LevelText", null, -2.5f, 5.2f);
		game.m_LevelTextShadow = Text("LevelTextShadow", null, -2.5f, 5.2f);
		game.m_pleaseWaitTM = Text("PleaseWait", null, 0, 5.2f);
		game.m_pleaseWaitTM.text = "Please wait";
		game.m_debugMessageTM = DebugText();
		game.m_timeoutTM = Text("Timeout", null, 2.5f, 4.6f);
		game.m_timeoutShadowTM = Text("TimeoutShadow", null, 2.5f, 4.6f);
		game.m_AutoplayTM = Text("Autoplay", null, 0, -5.3f);
		game.m_multiPlayerIcons = Make("MultiPlayerIcons", null, At(2.5f, 5.2f, 0));
		game.m_incomingGameRequestDisplay = Incoming(5.5f);
		// The play buttons and the creation buttons share the row at -4.5; m_gamePlayOnly and
		// m_levelCreationOnly keep the two sets apart.
		game.m_gamePlayOnly = new[] { Button("PauseButton", null, -2.5f, -4.5f), Button("StageSButton", null, 0, -4.5f), Button("StageFButton", null, 2.5f, -4.5f) };
		game.m_stageCreation1Button = Button("Stage1Button", null, -3, -4.5f);
		game.m_stageCreation2Button = Button("Stage2Button", null, -1, -4.5f);
		game.m_stageCreation3Button = Button("Stage3Button", null, 1, -4.5f);
		game.m_stageCreationTM = Text("StageCreation", null, 0, -5.3f);
		// the holder's strip stands over the lower edge of its tiles, so that a press on its middle scrolls them and one on a tile drags it
		game.m_elementHolder4LevelCreation = Quad("ElementsHolder", null, new Vector3(0, 0.1f, 4.2f), 40, 0.4f, "ElementHolder");
		// The second scale makes the strip 1 unit tall in y, instead of Quad's 0.1.
		game.m_elementHolder4LevelCreation.transform.localScale = new Vector3(40, 1, 0.4f);
		// The range 0..25 copies elements 0 to 24, every tile kind but the background cell.
		game.m_elementHolder4LevelCreation.AddComponent<ElementsHolder>().m_prefabs4x4 = game.m_prefabs4x4[0..25];
		game.m_levelCreationOnly = new[] { game.m_stageCreation1Button, game.m_stageCreation2Button, game.m_stageCreation3Button,
			Button("StageRButton", null, 3, -4.5f), game.m_stageCreationTM.gameObject, game.m_elementHolder4LevelCreation };
		game.m_Alarm = Make("Alarm", null, At(-2.5f, 4.6f, 0));
		game.m_Alarm.AddComponent<Renderer>();
		SpriteSheetAnimation alarm = Add<SpriteSheetAnimation>(game.m_Alarm);
		alarm.atlasFilePath = "Alarm";
		alarm.imageFileName = new[] { "Alarm1", "Alarm2" };
		alarm.m_animationIndexRanges = new[] { new Vector3(0, 1, 4) };
		game.m_helpPrefab = Prefab(Popup<HelpController>("HelpScreen", "OkButton"));
		game.m_pauseScreenPrefab = HelpScreen("PauseScreen");
		// Five buttons make two rows: MenuButton, ReplayButton and NextButton at y -1, then
		// RateButton and ShareButton at y -2.2.
		LevelCompletedScreenController completed = Popup<LevelCompletedScreenController>("LevelCompletedScreen", "MenuButton", "ReplayButton", "NextButton", "RateButton", "ShareButton");
		// This screen and the multiplayer result screen each get their own free hints prefab, from
		// separate FreeHints calls.
		completed.m_freeHintsScreenPrefab = FreeHints();
		game.m_LevelCompletedScreen = Prefab(completed);
		// In a multiplayer game a failed level gets the status screen with m_bIsFailed set;
		// otherwise it gets a LevelCompleted popup named LevelFailedScreen.
		game.m_LevelFailedScreen = race ? StatusScreen() : Prefab(Popup<LevelCompleted>("LevelFailedScreen", "MenuButton", "ReplayButton"));
		// Seven buttons fill three rows, with ShowAchievementsButton alone at (-2, -3.4).
		MultiPlayerLevelCompletedScreenController result = Popup<MultiPlayerLevelCompletedScreenController>("MultiPlayerResultScreen",
			"MenuButton", "ReplayButton", "NewOpponentButton", "ChallengeAgainButton", "RateButton", "ShareButton", "ShowAchievementsButton");
		result.m_myScoreTM = Text("MyScore", result.transform, -1.5f, 2, 1);
		result.m_opponentScoreTM = Text("OpponentScore", result.transform, 1.5f, 2, 1);
		result.m_levelTM = Text("Level", result.transform, -1, 3, 1);
		result.m_completedTM = Text("Completed", result.transform, 1, 3, 1);
		result.m_freeHintsScreenPrefab = FreeHints();
		game.m_multiPlayerLevelCompletedPrefab = Prefab(result);
		MultiPlayerConnectionProblemScreenController problem = Popup<MultiPlayerConnectionProblemScreenController>("ConnectionProblemScreen",
			"MenuButton", "ReplayButton", "NewOpponentButton", "ChallengeAgainButton", "RateButton", "ShareButton");
		problem.m_levelTM = Text("Level", problem.transform, -1, 3, 1);
		problem.m_completedTM = Text("Completed", problem.transform, 1, 3, 1);
		game.m_multiPlayerConnectionProblemPrefab = Prefab(problem);
	}

	private static GameObject StatusScreen()
	{
		LevelStatusController status = Popup<LevelStatusController>("LevelStatusScreen", "MenuButton", "ReplayButton", "NextButton");
		status.m_bIsFailed = true;
		return Prefab(status);
	}

	private static GameObject FreeHints()
	{
		FreeHintsEarnedScreenController hints = Popup<FreeHintsEarnedScreenController>("FreeHintsScreen");
		// The dialog and its texts sit on layer 2, one layer nearer the camera than the layer-1
		// screens whose fields hold this prefab.
		hints.m_dialog = Make("Dialog", hints.transform, At(0, 2, 2));
		hints.m_dialog.AddComponent<Animation>();
		hints.m_numberOfHintsEarnedTM = Text("HintsEarned", hints.m_dialog.transform, 0, 3, 2);
		hints.m_reasonLine1TM = Text("Reason1", hints.m_dialog.transform, 0, 2.5f, 2);
		hints.m_reasonLine2TM = Text("Reason2", hints.m_dialog.transform, 0, 2, 2);
		hints.m_totalNumberHintsTM = Text("TotalHints", hints.m_dialog.transform, 0, 1.5f, 2);
		return Prefab(hints);
	}
}
