// The menu scenes, built in code as the Unity project's scene files would hold them.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Maps each scene name to the method that builds it. "Game" matches the default of
	/// Game.gameSceneName, and the level select name comes from the same Globals constant that
	/// Game.PlayerWonLevel loads.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Landing", Landing);
		Engine.RegisterScene(Globals.LEVEL_SELECT_SCENE, LevelSelect);
		Engine.RegisterScene("Shop", Shop);
		Engine.RegisterScene("Credits", Credits);
		Engine.RegisterScene("Options", Options);
		Engine.RegisterScene("HeatMapTest", HeatMapTest);
		Engine.RegisterScene("Game", GameScene.Build);
	}

	// The first scene, and the objects kept from it across all the others.
	static void Landing()
	{
		Host.MainCamera();
		LandingGUI landing = new GameObject("LandingGUI").AddComponent<LandingGUI>();
		landing.splash9_16 = Host.Picture("Splash", landing.transform, 0, 0, 5.6f, 10);
		Host.Label("Title", landing.transform, 0, 2, "BLITZKEEP");
		landing.text9_16 = Host.Label("TapToPlay", landing.transform, 0, -3, "Tap to play");
		landing.menuMusic = Host.Sound("menu music", 60);
		landing.openingAnimator = landing.gameObject.AddComponent<Animator>();

		// Prefabs.Build runs before Players.Build, which calls Prefabs.Thing and Prefabs.Effect
		// for every class.
		Prefabs.Build();
		World world = new GameObject("World").AddComponent<World>();
		Levels.Build(world);
		// Game.Awake runs as the component is added, before playerPrefabs is assigned. If Landing
		// is built again, Awake finds the kept instance and destroys this new object, so the kept
		// Game keeps the prefabs from the first build.
		new GameObject("Game").AddComponent<Game>().playerPrefabs = Players.Build();
		GameObject music = new GameObject("MusicController");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicController>();
		// LoadingGUI keeps one instance across scenes in the same way, and Game reaches it through
		// GetInstance to change scenes.
		new GameObject("LoadingGUI").AddComponent<LoadingGUI>();
		GameObject scores = new GameObject("ScoresHandler");
		scores.AddComponent<GameCircleManager>();
		scores.AddComponent<ScoresHandler>();
		// The table is read from the manifest resource "strings.json" in the assembly that defines
		// Strings. If no resource has that name the stream is null and the StreamReader
		// constructor throws.
		string table = new System.IO.StreamReader(typeof(Strings).Assembly.GetManifestResourceStream("strings.json")).ReadToEnd();
		new GameObject("Strings").AddComponent<Strings>().strings = new TextAsset(table);
	}

	static void LevelSelect()
	{
		Host.MainCamera();
		LevelSelectGUI3 gui = new GameObject("LevelSelectGUI").AddComponent<LevelSelectGUI3>();
		gui.menuMusic = Host.Sound("map music", 60);

		gui.scrollView = Host.Make("Map", null, 0, 0).AddComponent<ScrollViewGUI>();
		gui.scrollView.contents = Host.Make("MapContents", gui.scrollView.transform, 0, 0).transform;
		// The scrolled content is 5.625 wide and 24 tall, with fitInX set.
		gui.scrollView.contentSize = new Vector2(5.625f, 24);
		gui.scrollView.fitInX = true;
		Transform map = gui.scrollView.contents;
		// Both per-level tables have six entries; the minimum Ys fall from 5 to -7 while the cloud
		// Ys rise from 0.5 to 14.
		gui.minYsPerLevel = new float[] { 5, 3, 0.5f, -2, -4.5f, -7 };
		gui.cloudYsPerLevel = new float[] { 0.5f, 2.8f, 5.2f, 7.6f, 10, 14 };
		gui.clouds = Host.Picture("Clouds", map, 0.5f, 0.5f, 6, 4).gameObject;

		// The stops keep between the button columns at the sides; the bridge is the stop past the last level.
		LevelSelectInteractable[] stops = {
			Stop("Shop", map, -1.1f, -9, Globals.LEVEL_INDEX_SHOP, 0, "Hero Hall"),
			Stop("Tutorial", map, 1, -7.2f, Globals.LEVEL_INDEX_TUTORIAL, 0, "Tutorial"),
			Stop("Level1", map, -1, -5.2f, 0, 0, "Puddland"),
			Stop("Trinkets", map, 1.1f, -3.2f, Globals.LEVEL_INDEX_SHOP, 1, "Trinket Cart"),
			Stop("Level2", map, -1, -1.2f, 1, 0, "Archeologia"),
			Stop("Level3", map, 1, 1, 2, 0, "Spookane"),
			Stop("Level4", map, -1, 3.4f, 3, 0, "Amphibia"),
			Stop("Level5", map, 1, 5.8f, 4, 0, "Impopolis"),
			Stop("Bridge", map, -1, 7.4f, 5, 0, "The Bridge"),
			Stop("Abyss", map, 0, 8.6f, Globals.LEVEL_INDEX_ENDLESS, 0, "The Abyss"),
		};
		// These three picks depend on array positions (1 Tutorial, 0 Shop, 9 Abyss), so inserting
		// or reordering a stop means updating them.
		gui.tutorialButton = stops[1];
		gui.shopButton = stops[0];
		gui.endlessModeButton = stops[9];
		gui.playerPathMover = Host.Picture("Hero", map, 0, -11, 0.5f, 0.5f).gameObject.AddComponent<LevelSelectPathMover>();
		// The marker's z is set to -0.5 here, and LevelSelectPathMover keeps its own z whenever it
		// moves to a stop, so it stays at that depth.
		gui.playerPathMover.transform.localPosition = new Vector3(0, -11, -0.5f);
		// The path is the stops in array order, and the mover steps one index at a time toward its
		// target. Sent from the Shop stop (0) to Level2 (4), it passes Tutorial, Level1 and
		// Trinkets on the way.
		gui.playerPathMover.path = new LevelSelectMovementPathNode[stops.Length];
		for (int i = 0; i < stops.Length; i++)
		{
			// Each stop carries the node that Stop added, so every path entry is filled.
			gui.playerPathMover.path[i] = stops[i].GetComponent<LevelSelectMovementPathNode>();
		}

		// The menu buttons down the left side of the view and the links down the right, clear of the stops.
		gui.creditsButton = Host.Button("Credits", null, -2.3f, 4.6f, "Credits", 1, 0.5f);
		gui.optionsButton = Host.Button("Options", null, -2.3f, 4, "Options", 1, 0.5f);
		gui.leaderboardButton = Host.Button("Leaderboard", null, -2.3f, 3.4f, "Scores", 1, 0.5f);
		gui.leaderboardCover = Host.Button("LeaderboardCover", null, -2.3f, 3.4f, "Sign in", 1, 0.5f);
		// The cover takes the leaderboard button's x and y, with its z set to -2.
		gui.leaderboardCover.transform.localPosition = new Vector3(-2.3f, 3.4f, -2);
		gui.galdaBexButton = Host.Button("GaldaBex", null, 2.3f, 4.6f, "GaldaBex", 1, 0.5f);
		gui.twitterButton = Host.Button("Twitter", null, 2.3f, 4, "Twitter", 1, 0.5f);
		gui.facebookButton = Host.Button("Facebook", null, 2.3f, 3.4f, "Facebook", 1, 0.5f);
		gui.bossTestButton = Host.Button("BossTest", null, -2.3f, 2.8f, "Boss test", 1, 0.5f);
		gui.unlockLevelsButton = Host.Button("UnlockLevels", null, 2.3f, 2.8f, "Unlock all", 1, 0.5f);

		gui.shadowQuad = Host.Make("ShadowQuad", null, 0, 0, 5);
		gui.shadowQuad.AddComponent<Renderer>();
		gui.shadowCam = Host.Make("ShadowCamera", null, 0, 0, -10).AddComponent<Camera>();

		gui.bottomBanner = Host.Picture("Banner", null, 0, -4.3f, 5.625f, 1.4f).gameObject.AddComponent<BottomBanner>();
		// The banner's z is set to -1, and the keeper icon and talk text are its children.
		gui.bottomBanner.transform.localPosition = new Vector3(0, -4.3f, -1);
		gui.shopkeeperIcon = Host.Picture("Shopkeeper", gui.bottomBanner.transform, -2.2f, 0, 0.8f, 0.8f);
		gui.talkyText = Host.Talky("Talk", gui.bottomBanner.transform, 0.5f, 0, string.Empty);
		// Three icons and three grunts in matching order; the Shop scene lists only the first two
		// of each.
		gui.shopkeeperIcons = new Sprite[] { Host.Art("hero hall keeper"), Host.Art("trinket seller"), Host.Art("bridge keeper") };
		gui.shopkeeperGrunts = new AudioClip[] { Host.Sound("keeper grunt"), Host.Sound("seller grunt"), Host.Sound("bridge grunt") };
	}

	// A place on the map: tapped once to choose it, twice to go.
	static LevelSelectInteractable Stop(string name, Transform map, float x, float y, int levelIndex, int extraIndex, string label)
	{
		GameObject stop = Host.Button(name, map, x, y, label, 1.4f, 0.8f);
		// Re-sets the local position with z 0, keeping the given x and y.
		stop.transform.localPosition = new Vector3(x, y, 0);
		LevelSelectInteractable interactable = stop.AddComponent<LevelSelectInteractable>();
		interactable.levelIndex = levelIndex;
		// The two stops passing LEVEL_INDEX_SHOP differ only in extraIndex, 0 for Hero Hall and 1
		// for Trinket Cart.
		interactable.extraIndex = extraIndex;
		interactable.selectionEffectAnimator = Host.Make("Glow", stop.transform, 0, 0).AddComponent<Animator>();
		interactable.interactableEffectParticles = Host.Make("Sparkle", stop.transform, 0, 0).AddComponent<ParticleSystem>();
		// Only stops with a level index of zero or more get a scroll; Level1 to Bridge pass 0 to
		// 5.
		if (levelIndex >= 0)
		{
			interactable.scroll = Host.Make("Scroll", stop.transform, 0, -0.5f);
			interactable.scroll.AddComponent<Animator>();
		}
		// This node is what LevelSelect collects into the marker's path.
		stop.AddComponent<LevelSelectMovementPathNode>();
		return interactable;
	}

	/// <summary>
	/// The class tables run in parallel by index, in the same order as Players.Build, and all three
	/// have seven entries; the ids also become each item's uniqueId.
	/// </summary>
	static readonly string[] ClassIds = { "warrior", "rogue", "mage", "ninja", "necromancer", "tank", "geneticist" };
	static readonly int[] ClassPrices = { 0, 100, 200, 500, 300, 750, 1000 };
	/// <summary>
	/// Each entry lists indexes into ClassIds; the geneticist (6) needs 3 and 4, the ninja and the
	/// necromancer. Every prerequisite index is lower than its own class's index, which Shop relies
	/// on because it reads classes[j] while filling class i, when later slots are still null.
	/// </summary>
	static readonly int[][] ClassPrerequisites = { new int[0], new[] { 0 }, new[] { 0 }, new[] { 1 }, new[] { 2 }, new[] { 0 }, new[] { 3, 4 } };
	static readonly string[] UpgradeIds = {
		SaveSystem.TIMER_TECH_KEY, SaveSystem.AIMER_TECH_KEY, SaveSystem.GOLD_TECH_KEY, SaveSystem.MAGNET_TECH_KEY,
		SaveSystem.SPEED_TECH_KEY, SaveSystem.BOOST_TECH_KEY, SaveSystem.WAYPOINT_TECH_KEY
	};
	/// <summary>
	/// Each upgrade's price is also passed as its per-purchase increase.
	/// </summary>
	static readonly int[] UpgradePrices = { 25, 25, 50, 50, 75, 75, 100 };

	static void Shop()
	{
		Host.MainCamera();
		Shop shop = new GameObject("Shop").AddComponent<Shop>();
		shop.gameObject.AddComponent<AudioSource>();
		shop.shopStringKeys = new string[] { "classes", "upgrades" };
		shop.shopGroups = new GameObject[] { Host.Make("Classes", shop.transform, 0, 0), Host.Make("Upgrades", shop.transform, 0, 0) };

		ShopItem[] classes = new ShopItem[ClassIds.Length];
		for (int i = 0; i < ClassIds.Length; i++)
		{
			// Classes take no price increase and allow one purchase; the upgrades below allow
			// five.
			classes[i] = Item(ClassIds[i], shop.shopGroups[0].transform, i, ClassPrices[i], 0, 1);
			classes[i].gameObject.AddComponent<ShopClassActivator>();
			classes[i].prerequisities = new ShopItem[ClassPrerequisites[i].Length];
			for (int j = 0; j < ClassPrerequisites[i].Length; j++)
			{
				classes[i].prerequisities[j] = classes[ClassPrerequisites[i][j]];
			}
		}
		for (int i = 0; i < UpgradeIds.Length; i++)
		{
			ShopItem upgrade = Item(UpgradeIds[i], shop.shopGroups[1].transform, i, UpgradePrices[i], UpgradePrices[i], 5);
			// Upgrades have activates turned off and get an amount label under the box.
			upgrade.activates = false;
			upgrade.amountText = Host.Label("Amount", upgrade.transform, 0, -0.35f, string.Empty);
		}

		shop.shopTitleText = Host.Label("ShopTitle", null, 0, 4.4f, string.Empty);
		shop.cashText = Host.Label("Gold", null, 2.1f, 4.4f, "0").gameObject.AddComponent<ChangeyText>();
		shop.shopkeeperRenderer = Host.Picture("Shopkeeper", null, -2.1f, 3.4f, 0.9f, 0.9f);
		shop.shopkeeperFaces = new Sprite[] { Host.Art("hero hall keeper"), Host.Art("trinket seller") };
		shop.shopkeeperGrunts = new AudioClip[] { Host.Sound("keeper grunt"), Host.Sound("seller grunt") };
		shop.infoText = Host.Talky("ShopTalk", null, 0.5f, 3.4f, string.Empty);
		shop.purchaseSounds = new AudioClip[] { Host.Sound("purchase") };
		shop.activateSounds = new AudioClip[] { Host.Sound("equip") };

		// Item places this box by slot 0, then its local position is overwritten to (-2.1, -2.5).
		shop.currentClassItem = Item("CurrentClass", null, 0, 0, 0, 1);
		shop.currentClassItem.transform.localPosition = new Vector3(-2.1f, -2.5f, 0);
		shop.currentClassText = Host.Label("CurrentClassText", null, 0.5f, -2.5f, string.Empty);

		shop.backButton = Host.Button("Back", null, -2, -4.4f, "Back");
		shop.cycleShopButton = Host.Button("NextShop", null, 0, -4.4f, "Next shop");
		// The next-shop button gets a gray SpriteRenderer.
		shop.cycleShopButton.AddComponent<SpriteRenderer>().color = Color.gray;
		shop.adButton = Host.Button("WatchAd", null, 2, -4.4f, "Ad: +200g");
		shop.moneyButton = Host.Button("DebugMoney", null, 2, -3.6f, "+1000g");
		shop.debugClassButton = Host.Button("DebugClass", null, -2, -3.6f, "Debug class");
	}

	// A shop item: a tappable box with its picture, name and price.
	static ShopItem Item(string id, Transform group, int slot, int price, int priceIncrease, int maxCount)
	{
		// Slots fill a three-column grid: x = -1.8 + 1.8 × (slot mod 3), y = 2.2 − 1.4 × (slot /
		// 3) with integer division. Slot 4 lands at (0, 0.8) and slot 6 at (-1.8, -0.6), so seven
		// items fill rows of three, three and one.
		GameObject box = Host.Button(id, group, -1.8f + 1.8f * (slot % 3), 2.2f - 1.4f * (slot / 3), string.Empty, 1.6f, 1.2f);
		// Keeps the x and y that Host.Button set and puts z at 0.
		box.transform.localPosition = new Vector3(box.transform.localPosition.x, box.transform.localPosition.y, 0);
		ShopItem item = box.AddComponent<ShopItem>();
		item.uniqueId = id;
		item.price = price;
		item.priceIncreasePerPurchase = priceIncrease;
		item.maxPurchaseCount = maxCount;
		item.mainRenderer = box.AddComponent<SpriteRenderer>();
		// The box sprite is looked up by the same id that becomes uniqueId.
		item.mainRenderer.sprite = Host.Art(id, 1.6f, 1.2f);
		item.foregroundRenderer = Host.Picture("Picture", box.transform, 0, 0.1f, 0.8f, 0.8f);
		item.titleText = Host.Label("Name", box.transform, 0, 0.4f, string.Empty);
		item.buyText = Host.Label("Price", box.transform, 0, -0.15f, string.Empty);
		return item;
	}

	static void Credits()
	{
		Host.MainCamera();
		CreditsGUI credits = new GameObject("CreditsGUI").AddComponent<CreditsGUI>();
		credits.voiceText = Host.Talky("Codger", null, 0, 4, string.Empty);
		credits.backButton = Host.Button("Back", null, -1.9f, -4.4f, "Back");
		credits.resetDataButton = Host.Button("ResetData", null, 0, -4.4f, "Reset all");
		// Each confirm object holds a yes and a no button, 0.9 to either side of it.
		credits.reallyReset = Host.Make("ReallyReset", null, 0, -3.6f);
		credits.reallyResetYesButton = Host.Button("ResetYes", credits.reallyReset.transform, -0.9f, 0, "Yes");
		credits.reallyResetNoButton = Host.Button("ResetNo", credits.reallyReset.transform, 0.9f, 0, "No");
		credits.resetLevelDataButton = Host.Button("ResetLevels", null, 1.9f, -4.4f, "Reset levels");
		credits.reallyResetLevel = Host.Make("ReallyResetLevels", null, 0, -2.8f);
		credits.reallyResetLevelYesButton = Host.Button("ResetLevelsYes", credits.reallyResetLevel.transform, -0.9f, 0, "Yes");
		credits.reallyResetLevelNoButton = Host.Button("ResetLevelsNo", credits.reallyResetLevel.transform, 0.9f, 0, "No");

		string[] people = { "Programming", "Art Director", "Technical Artist", "Design", "Music", "Tortazo", "Tortazo again", "Jalnovel", "Syvetia", "Will", "Welvetia" };
		GameObject[] buttons = new GameObject[people.Length];
		for (int i = 0; i < people.Length; i++)
		{
			// Buttons alternate between x -1.3 and 1.3 and step down 0.8 per pair from y 3, so
			// index 10 lands at (-1.3, -1).
			buttons[i] = Host.Button(people[i], null, i % 2 == 0 ? -1.3f : 1.3f, 3 - 0.8f * (i / 2), people[i], 2.4f, 0.6f);
		}
		// These fields are filled by position, so the name list and these assignments must stay in
		// the same order.
		credits.programmingButton = buttons[0];
		credits.artDirectorButton = buttons[1];
		credits.technicalArtistButton = buttons[2];
		credits.designButton = buttons[3];
		credits.musicButton = buttons[4];
		credits.tortazoButton1 = buttons[5];
		credits.tortazoButton2 = buttons[6];
		credits.jalnovelButton = buttons[7];
		credits.syvetiaButton = buttons[8];
		credits.willButton = buttons[9];
		credits.welvetiaButton = buttons[10];
	}

	static void Options()
	{
		Host.MainCamera();
		OptionsGUI options = new GameObject("OptionsGUI").AddComponent<OptionsGUI>();
		options.voiceText = Host.Talky("Codger", null, 0, 4, string.Empty);
		options.aimBehindButton = Host.Button("AimBehind", null, 0, 1, string.Empty, 3, 0.8f);
		// The aim option's text is read from a TextMesh on the button object itself.
		options.aimBehindText = options.aimBehindButton.GetComponent<TextMesh>();
		options.backButton = Host.Button("Back", null, -1.9f, -4.4f, "Back");
	}

	// A debug scene: taps fill the heat map, a tap outside clears it.
	static void HeatMapTest()
	{
		Host.MainCamera();
		HeatMapTest test = new GameObject("HeatMapTest").AddComponent<HeatMapTest>();
		// The area spans 4 on each axis, which is 8 steps of the 0.5 grid size.
		test.minPos = new Vector2(-2, -2);
		test.maxPos = new Vector2(2, 2);
		test.gridSize = 0.5f;
		test.maxDistanceFromDesiredPos = new Vector2(1000, 8);
		test.pattern = 4;
		test.debugDrawParent = Host.Make("HeatMapTiles", null, 0, 0).transform;
		// The sprite and the child label are added to the prefab object itself, so copies made
		// from it carry both.
		test.testDrawPrefab = Engine.Prefab("Tile");
		test.testDrawPrefab.AddComponent<SpriteRenderer>().sprite = Host.Art("tile", 1, 1);
		Host.Label("Value", test.testDrawPrefab.transform, 0, 0, string.Empty);
	}
}
