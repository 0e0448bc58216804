// The game scene that Game.BeginGame loads: the camera, the HUD and death screen (GameGUI), input,
// the aimer, and the ObjectManager with the shared prefabs. Game starts the level in it.
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// The camera is made first because BuildGUI hangs the whole GUI on its transform.
	/// FillObjectManager copies Prefabs' statics, so Prefabs.Build must have run, or the manager
	/// gets nulls.
	/// </summary>
	public static void Build()
	{
		Camera camera = Host.MainCamera();
		camera.gameObject.AddComponent<GameCamera>();
		camera.gameObject.AddComponent<ShakeCam>();

		new GameObject("InputController").AddComponent<InputController>();

		// The aimer is a root object at z -1, and its arrow is its child, so both move together.
		Aimer aimer = Host.Make("Aimer", null, 0, 0, -1).AddComponent<Aimer>();
		aimer.arrowSprite = Host.Picture("AimArrow", aimer.transform, 0, 0, 0.4f, 0.4f).gameObject;
		aimer.aimerLinePrefab = Engine.Prefab("AimDot");
		aimer.aimerLinePrefab.AddComponent<SpriteRenderer>().sprite = Host.Art("dot", 0.1f, 0.1f);
		aimer.maxAimerDistance = 4;
		aimer.aimerChangeDamping = 10;

		ObjectManager manager = new GameObject("ObjectManager").AddComponent<ObjectManager>();
		Prefabs.FillObjectManager(manager);

		// Parenting the GUI to the camera keeps the HUD and death screen fixed on screen as the
		// camera moves.
		BuildGUI(camera.transform);
	}

	static void BuildGUI(Transform camera)
	{
		// The GUI root sits 2 units ahead of the camera, and Host.Label puts each label 0.5 nearer
		// than its parent.
		GameGUI gui = Host.Make("GameGUI", camera, 0, 0, 2).AddComponent<GameGUI>();
		Transform t = gui.transform;

		// The bars sit at y 4.6 and -4.6, each 5.6 by 0.8, and their labels are children, so
		// moving a bar moves its text.
		gui.topHud = Host.Picture("TopHud", t, 0, 4.6f, 5.6f, 0.8f).gameObject;
		gui.topHudTextLeft = Host.Label("Power", gui.topHud.transform, -2, 0, "POW");
		gui.topHudTextCenter = Host.Label("Time", gui.topHud.transform, 0, 0, string.Empty);
		gui.topHudTextRight = Host.Label("Experience", gui.topHud.transform, 2, 0, "EXP");
		gui.bottomHud = Host.Picture("BottomHud", t, 0, -4.6f, 5.6f, 0.8f).gameObject;
		gui.bottomHudTextLeft = Host.Label("Gold", gui.bottomHud.transform, -2, 0, "0g");
		gui.timerText = Host.Label("Timer", gui.bottomHud.transform, 0, 0, string.Empty);
		gui.goldText = Host.Label("GoldCount", gui.bottomHud.transform, -1.2f, 0, string.Empty);
		gui.powerText = Host.Label("PowerCount", gui.bottomHud.transform, 1.2f, 0, string.Empty);
		gui.powerMeter = Host.Picture("ExperienceMeter", gui.bottomHud.transform, 2, -0.3f, 1, 0.1f).gameObject.AddComponent<ClippedSprite>();
		gui.scoreTitleText = Host.Label("ScoreTitle", gui.bottomHud.transform, 1.2f, 0.3f, string.Empty);
		gui.scoreValueText = Host.Label("Score", gui.bottomHud.transform, 2, 0.3f, string.Empty);
		gui.spellPowerContainer = Host.Make("SpellPower", gui.bottomHud.transform, -2.2f, 0.4f);
		gui.spellPowerSprite = Host.Picture("SpellPowerIcon", gui.spellPowerContainer.transform, 0, 0, 0.3f, 0.3f);
		gui.spellPowerText = Host.Label("SpellPowerCount", gui.spellPowerContainer.transform, 0.3f, 0, string.Empty);
		// Host.Button gives the clickable layer and a BoxCollider, which Game's raycast on
		// LAYER_MASK_CLICKABLE needs; the two menu entries below get neither.
		gui.menuButton = Host.Button("Menu", t, 2.3f, 4.2f, "Menu", 1, 0.5f);
		gui.menuRestartButton = Host.Make("MenuRestart", t, 0, 0);
		gui.menuLevelSelectButton = Host.Make("MenuLevelSelect", t, 0, 0);

		// The pause panel is 4 by 3, with Restart, Map and Resume stacked 0.8 apart from y 0.8
		// down to -0.8.
		gui.restartGUI = Host.Picture("PauseMenu", t, 0, 0, 4, 3).gameObject;
		gui.restartButton = Host.Button("Restart", gui.restartGUI.transform, 0, 0.8f, "Restart");
		gui.levelSelectButton = Host.Button("Map", gui.restartGUI.transform, 0, 0, "Map");
		gui.closePauseMenuButton = Host.Button("Resume", gui.restartGUI.transform, 0, -0.8f, "Resume");

		gui.deathGUI = Host.Make("DeathScreen", t, 0, 0);
		gui.deathGUI.AddComponent<DeathScene>();
		Transform death = gui.deathGUI.transform;
		gui.deathBubble = Host.Make("Bubble", death, 0, 2.4f).AddComponent<TiledSprite9Slice>();
		gui.deathBubble.tiledSize = new Vector2(5, 1.5f);
		// The talky shares the bubble's spot at y 2.4, and Host.Talky gives it the AudioSource and
		// voice clip that TalkyText.SetText plays.
		gui.codgerDeathTalky = Host.Talky("Codger", death, 0, 2.4f, string.Empty);
		gui.normalDeathMessages = new string[] { "Ye fought bravely, if not well.", "Back on yer feet, youngin'!", "That one had more POW than you, I reckon." };
		gui.playerSpriteRenderer = Host.Picture("DeadHero", death, -1.3f, 0.8f, 1, 1);
		gui.playerText = Host.Label("HeroTitle", death, -1.3f, 0, string.Empty);
		gui.killerSpriteRenderer = Host.Picture("Killer", death, 1.3f, 0.8f, 1, 1);
		gui.killerText = Host.Label("KillerPower", death, 1.3f, 0, string.Empty);
		gui.killerNameText = Host.Label("KillerName", death, 1.3f, -0.4f, string.Empty);
		gui.killerPlayerPowerText = Host.Label("YourPower", death, 0, -0.9f, string.Empty);
		gui.endlessHighScoreGUI = Host.Make("FinalScore", death, 0, -1.6f);
		gui.endlessHighScoreText = Host.Label("FinalScoreTitle", gui.endlessHighScoreGUI.transform, -0.8f, 0, string.Empty);
		gui.endlessHighScoreValue = Host.Label("FinalScoreValue", gui.endlessHighScoreGUI.transform, 1, 0, string.Empty);
		// Game.UpdateDeathInput shows the ad only when the raycast hits this button's Collider;
		// the +100g label text is separate from adGoldGainAmount.
		gui.adButton = Host.Button("DeathAd", death, 0, -2.6f, "Ad: +100g");
		gui.adGoldGainAmount = 100;
		Host.Label("TapToRetry", death, 0, -3.4f, "Tap to try again");

		gui.spikesSprite = Host.Art("spikes");
		gui.playerItemSpritePrefab = Engine.Prefab("ItemSprite");
		gui.playerItemSpritePrefab.AddComponent<SpriteRenderer>();
		// With the camera looking along +z, lower local z is nearer: the black fader at -0.5
		// covers the darkness at -0.4, and the background at 20 lies behind everything.
		gui.blackLevelFader = Overlay("BlackFader", t, -0.5f);
		gui.darknessFader = Overlay("Darkness", t, -0.4f);
		gui.gameBackground = Overlay("Background", t, 20);
		// Of the three quads, only the background is switched on here, so it shows from the start.
		gui.gameBackground.SetActive(true);
	}

	// A quad over the whole view, off until used.
	static GameObject Overlay(string name, Transform parent, float z)
	{
		GameObject quad = Host.Make(name, parent, 0, 0, z);
		// 5.625 by 10 is a 9:16 shape.
		quad.transform.localScale = new Vector3(5.625f, 10, 1);
		quad.AddComponent<Renderer>().material = new Material();
		quad.SetActive(false);
		return quad;
	}
}
