// The levels of World: each a Level prefab with its theme, rooms (plain, with placed objects, and
// the boss room), spawn groups and boss.
using UnityEngine;

public static class Levels
{
	public static void Build(World world)
	{
		// One consumables array is built once and shared by all five numbered levels and the
		// Abyss. Every other Bosses and Content call below builds fresh prefabs for each level.
		GameObject[] consumables = Consumables();
		// Levels grow in grid size, from 2 by 2 up to 3 by 3. The enemy power cap rises by 4 each
		// level: 4, 8, 12, 16, 20.
		world.levelPrefabs = new Level[] {
			Numbered("Puddland", 1, 2, 4, Bosses.Crab(), consumables, Content.Slime(), Content.Bat(), Content.Spider(), Content.Wisp()),
			Numbered("Archeologia", 2, 2, 8, Bosses.Statue(), consumables, Content.Bat(), Content.Spider(), Content.Skeleton(), Content.Golem(), Content.Lich()),
			Numbered("Spookane", 2, 3, 12, Bosses.Ghost(), consumables, Content.Ghost(), Content.Wisp(), Content.Skeleton(), Content.Lich(), Content.Mimic()),
			Numbered("Amphibia", 2, 3, 16, Bosses.Frog(), consumables, Content.Slime(), Content.Spider(), Content.Hive(), Content.Magnetite(), Content.Beetle()),
			Numbered("Impopolis", 3, 3, 20, Bosses.Orc(), consumables, Content.Golem(), Content.Lich(), Content.Mimic(), Content.Hive(), Content.Magnetite()),
		};
		world.tutorialLevelPrefab = Tutorial();
		world.endlessLevelPrefab = Endless(consumables);
		world.bossFightLevelPrefab = BossArena();
	}

	static GameObject[] Consumables()
	{
		// One Fireball on faction 0 (the player's side, which gives experience) is shared by all
		// four scrolls. The scrolls differ only in spawn pattern and count range.
		GameObject fire = Content.Projectile("Fireball", 0);
		return new GameObject[] {
			Content.Spell<SpellSpawnPatternCircle>("Fire Scroll", fire, 3, 5).gameObject,
			Content.Spell<SpellSpawnPatternForward>("Wind Scroll", fire, 1, 2).gameObject,
			Content.Spell<SpellSpawnPatternForwardArc>("Arc Scroll", fire, 2, 4).gameObject,
			Content.Spell<SpellSpawnPatternRandom>("Chaos Scroll", fire, 2, 4).gameObject,
			Content.StopPad().gameObject, Content.SlowZone().gameObject, Content.MagnetTotem().gameObject,
		};
	}

	// A numbered level: enemies up to the given power above the player's, and its boss.
	static Level Numbered(string name, int width, int height, int enemyPower, GameObject boss, GameObject[] consumables, params Fighter[] enemies)
	{
		// Each numbered level draws rooms from two kinds: a plain Room and a hall with hand-placed
		// objects.
		Level level = Make<Level>(name, width, height);
		level.roomPrefabs = new GameObject[] { Room<Room>(name + " Room").gameObject, PlacedRoom(name + " Hall").gameObject };
		level.bossRoomPrefab = BossRoom(name + " Boss Room").gameObject;
		level.bossPrefab = boss;
		level.spawnGroups = Groups(level.transform, enemyPower, consumables, enemies);
		return level;
	}

	static T Make<T>(string name, int width, int height) where T : Level
	{
		// The level is a prefab named after the level, with component T added to it.
		T level = Engine.Prefab(name).AddComponent<T>();
		level.levelName = name;
		level.width = width;
		level.height = height;
		level.levelSelectSprite = Host.Art(name + " map");
		level.minRowCount = 3;
		level.maxRowCount = 4;
		// The music is 60 long, so it does not end after the 0.2 default of Host.Sound.
		level.levelMusic = Host.Sound(name + " music", 60);
		level.defaultNormalizedPower = 2;
		level.normalBackgroundMaterial = new Material();
		level.spikeBackgroundMaterial = new Material();
		// The spike background is the normal material tinted red.
		level.spikeBackgroundMaterial.color = Color.red;
		level.theme = Theme(level.transform, name);
		return level;
	}

	static LevelSpawnGroup[] Groups(Transform level, int enemyPower, GameObject[] consumables, Fighter[] enemies)
	{
		// Fighters become GameObjects here so that Group can read each one's LevelObject.
		GameObject[] enemyObjects = new GameObject[enemies.Length];
		for (int i = 0; i < enemies.Length; i++)
		{
			enemyObjects[i] = enemies[i].gameObject;
		}
		// Spawn order runs 0 to 5 in the listed order. Only enemies (sort 1 to enemyPower) and
		// gear (1 to 4) have a maxValue above 0, so only those two groups use sort values. Stop
		// pads are set to 0 per row.
		return new LevelSpawnGroup[] {
			Group(level, "enemies", 0, 0.6f, 1.4f, 1, enemyPower, enemyObjects),
			Group(level, "gear", 1, 0.1f, 0.4f, 1, 4, Prefabs.gear),
			Group(level, "coins", 2, 0.3f, 1, 0, 0, Content.Coin("Coin", 1).gameObject, Content.Coin("Gem", 5).gameObject),
			Group(level, "consumables", 3, 0.1f, 0.4f, 0, 0, consumables),
			Group(level, "stopPads", 4, 0, 0, 0, 0, Content.StopPad().gameObject),
			Portals(level),
		};
	}

	// Portals, kept far enough from the room's top and east side that the place each sends the hero to lies in the room.
	static LevelSpawnGroup Portals(Transform level)
	{
		// Portals spawn 0 to 0.2 per row, so on average one row in ten or fewer gets one.
		LevelSpawnGroup portals = Group(level, "portals", 5, 0, 0.2f, 0, 0, Content.Portal().gameObject);
		// This must come after Group, which resets the buffer to (0.2, 0.2). Adding the reach
		// makes the max buffer (1.7, 1.2), leaving space for the exit offset.
		portals.maxSpawnBuffer += Content.PortalReach;
		return portals;
	}

	// The tutorial: a room a lesson (swipe, boost, experience, items, the timer), then the Cactus King.
	static Level Tutorial()
	{
		// The height of 5 matches the five lesson rooms. useRoomPrefabsSequentially is set so the
		// rooms can follow the array order below.
		Level level = Make<Level>("Tutorial", 1, 5);
		level.useRoomPrefabsSequentially = true;
		level.enemyPowerIncreasesByPreviousLevelPlayerPower = false;

		PrefabRoom swipe = Lesson<TutorialControllerSwipe>("Swipe Lesson", "Ye fly on yer own now.\nSwipe to steer to the door!", 0);
		// GetComponentInChildren is needed because Lesson puts the controller on a child of the
		// room, not on the room itself.
		swipe.gameObject.GetComponentInChildren<TutorialControllerSwipe>().swipeIndicator = Host.Picture("SwipeHint", swipe.transform, 0, 0, 1, 0.4f).gameObject;

		PrefabRoom boost = Lesson<TutorialControllerBoost>("Boost Lesson", "Tap just as ye hit a wall\nto boost through it all!", 0.5f);
		TutorialControllerBoost boostLesson = boost.gameObject.GetComponentInChildren<TutorialControllerBoost>();
		boostLesson.gameObject.AddComponent<MoverUpdaterTutorialBoost>();
		boostLesson.tapIndicator = Host.Picture("TapHint", boost.transform, 0, 0, 0.6f, 0.6f).gameObject;
		// The tap hint starts hidden.
		boostLesson.tapIndicator.SetActive(false);

		PrefabRoom experience = Lesson<TutorialControllerXP>("Experience Lesson", "Beat weaker foes for EXP.\nEXP makes ye stronger!", 0.5f);
		experience.gameObject.GetComponentInChildren<TutorialControllerXP>().postKillText = "Well fought! On to the door.";
		// Place copies the prefab into the room's container. Positions are in 0-1 room
		// coordinates, such as (0.3, 0.5).
		Place(Lesson(Content.Slime(), 1), experience.entityContainer, 0.3f, 0.5f);
		Place(Lesson(Content.Bat(), 1), experience.entityContainer, 0.7f, 0.6f);

		PrefabRoom items = Lesson<TutorialControllerItems>("Item Lesson", "That brute is too strong.\nGo on, give it a try.", 0.5f);
		TutorialControllerItems itemLesson = items.gameObject.GetComponentInChildren<TutorialControllerItems>();
		itemLesson.deathScreenText = "Told ye! Ye need a weapon for that one.";
		itemLesson.addedItemText = "Here, take this axe!";
		itemLesson.postKillText = "Gear adds to yer POW!";
		Place(Lesson(Content.Beetle(), 6), items.entityContainer, 0.5f, 0.7f);
		// The third gear prefab is copied into the room. Instantiate returns that copy, so the
		// lesson refers to the placed object and not to the shared prefab.
		itemLesson.addedItem = Instantiate(Prefabs.gear[2], items.entityContainer, 0.5f, 0.3f);
		itemLesson.itemExplosion = Instantiate(Prefabs.Explosion("Item Puff", 4), items.entityContainer, 0.5f, 0.3f);
		// The countdown is switched off on the room's copy only, not on the explosion prefab
		// itself.
		itemLesson.itemExplosion.GetComponent<LimitedLifeObject>().beginCountdown = false;
		itemLesson.handIndicator = Host.Picture("HandHint", items.transform, 0, -2, 0.5f, 0.5f).gameObject;

		PrefabRoom timer = Lesson<TutorialControllerTimer>("Timer Lesson", "Mind the clock! When it runs out,\nthe darkness comes.", 0.5f);
		// An 8 second limit, against 60 in boss rooms. The power-99 golem below cannot be beaten
		// in a fight.
		timer.timeLimit = 8;
		TutorialControllerTimer timerLesson = timer.gameObject.GetComponentInChildren<TutorialControllerTimer>();
		timerLesson.deathText = "Too slow, youngin'. Let me help.";
		timerLesson.killAllMonstersText = "Begone, beasts!";
		Place(Lesson(Content.Golem(), 99), timer.entityContainer, 0.5f, 0.8f);

		level.roomPrefabs = new GameObject[] { swipe.gameObject, boost.gameObject, experience.gameObject, items.gameObject, timer.gameObject };
		level.bossRoomPrefab = BossRoom("Cactus Garden").gameObject;
		level.bossPrefab = Bosses.CactusKing();
		level.spawnGroups = new LevelSpawnGroup[] { Group(level.transform, "stopPads", 0, 0, 0, 0, 0, Content.StopPad().gameObject) };
		return level;
	}

	// A tutorial room: its lesson (a TutorialController beside the room's talking text) over the
	// upper part of the room, where the door is.
	static PrefabRoom Lesson<T>(string name, string text, float boostTime) where T : TutorialController
	{
		// The room's contents are three children: an entity container at its origin, the
		// controller at height 2, and the talking text at 3.6.
		PrefabRoom room = Room<PrefabRoom>(name);
		room.entityContainer = Host.Make("Entity Container", room.transform, 0, 0).transform;
		T lesson = Host.Make(name + " Controller", room.transform, 0, 2).AddComponent<T>();
		// This is a 5.6 by 3 trigger. Its width is the same as the 5.6 floor in Theme.
		lesson.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(5.6f, 3);
		lesson.GetComponent<BoxCollider2D>().isTrigger = true;
		lesson.playerBoostTime = boostTime;
		lesson.text = Host.Talky("Lesson", room.transform, 0, 3.6f, text);
		return room;
	}

	// A lesson's foe: it stands still at the power given.
	static GameObject Lesson(Fighter enemy, int power)
	{
		// This changes the prefab that was just built, which is safe only because each Content
		// call above makes a new one.
		enemy.power = power;
		enemy.GetComponent<Mover>().movementEnabled = false;
		return enemy.gameObject;
	}

	static GameObject Instantiate(GameObject prefab, Transform container, float x, float y)
	{
		Place(prefab, container, x, y);
		// This relies on Place adding the copy as the container's last child. It returns that
		// child.
		return container.GetChild(container.childCount - 1).gameObject;
	}

	// The Abyss: rooms made as the hero goes, in one theme or another, harder each room.
	static Level Endless(GameObject[] consumables)
	{
		// The Abyss is a 1 by 1 level. It has two ordinary themes, its own from Make plus Deep
		// Abyss, each with its own enemy set at power cap 6.
		EndlessLevel abyss = Make<EndlessLevel>("The Abyss", 1, 1);
		abyss.roomPrefabs = new GameObject[] { Room<EndlessRoom>("Abyss Room").gameObject };
		abyss.possibleThemes = new LevelTheme[] { abyss.theme, Theme(abyss.transform, "Deep Abyss") };
		abyss.spawnGroupsTheme0 = Groups(abyss.transform, 6, consumables, new Fighter[] { Content.Slime(), Content.Bat(), Content.Spider() });
		abyss.spawnGroupsTheme1 = Groups(abyss.transform, 6, consumables, new Fighter[] { Content.Ghost(), Content.Wisp(), Content.Skeleton() });
		abyss.bonusTheme = Theme(abyss.transform, "Treasure Vault");
		// The bonus theme spawns 2 to 3 coins or gems per row, with no other groups.
		abyss.spawnGroupsBonusTheme = new LevelSpawnGroup[] {
			Group(abyss.transform, "coins", 0, 2, 3, 0, 0, Content.Coin("Coin", 1).gameObject, Content.Coin("Gem", 5).gameObject),
		};
		abyss.bonusHeroSprites = Prefabs.Frames("treasure hero", 2);
		abyss.roomCountBeforeBonusTheme = 5;
		// Theme 0's groups are also the starting groups, and both fields hold the same array.
		abyss.spawnGroups = abyss.spawnGroupsTheme0;
		return abyss;
	}

	// The boss test: one room, then the Skeleton King.
	static Level BossArena()
	{
		Level arena = Make<Level>("Boss Arena", 1, 1);
		arena.roomPrefabs = new GameObject[] { Room<Room>("Arena Gate").gameObject };
		arena.bossRoomPrefab = BossRoom("Arena").gameObject;
		arena.bossPrefab = Bosses.SkeletonKing();
		arena.spawnGroups = new LevelSpawnGroup[] { Group(arena.transform, "stopPads", 0, 0, 0, 0, 0, Content.StopPad().gameObject) };
		return arena;
	}

	static LevelTheme Theme(Transform level, string name)
	{
		LevelTheme theme = Host.Make("Theme", level, 0, 0).AddComponent<LevelTheme>();
		// Four 0.5 corner pieces, a 5.6 by 10 floor and a 4 by 8 rug, all named after the theme.
		theme.northEastCornerPrefab = Prefabs.Thing(name + " Corner NE", 0.5f, 0.5f);
		theme.northWestCornerPrefab = Prefabs.Thing(name + " Corner NW", 0.5f, 0.5f);
		theme.southEastCornerPrefab = Prefabs.Thing(name + " Corner SE", 0.5f, 0.5f);
		theme.southWestCornerPrefab = Prefabs.Thing(name + " Corner SW", 0.5f, 0.5f);
		theme.floorBackgroundPrefab = Prefabs.Thing(name + " Floor", 5.6f, 10);
		theme.floorForegroundPrefab = Prefabs.Thing(name + " Rug", 4, 8);
		return theme;
	}

	// A spawn group: per row a count between the two given, valued between the two given if sorted.
	static LevelSpawnGroup Group(Transform level, string id, int order, float minCount, float maxCount, float minValue, float maxValue, params GameObject[] objects)
	{
		LevelSpawnGroup group = Host.Make(id, level, 0, 0).AddComponent<LevelSpawnGroup>();
		group.groupId = id;
		group.spawnOrder = order;
		group.minCountPerRow = minCount;
		group.maxCountPerRow = maxCount;
		// Sort values are used only when maxValue is above 0. For example, coins (0, 0) do not use
		// them, but enemies (1, 20) do.
		group.usesSortValues = maxValue > 0;
		group.minSortValue = minValue;
		group.maxSortValue = maxValue;
		// Both buffers start at (0.2, 0.2). Portals widens the max buffer afterwards.
		group.minSpawnBuffer = new Vector2(0.2f, 0.2f);
		group.maxSpawnBuffer = new Vector2(0.2f, 0.2f);
		group.levelObjects = new LevelObject[objects.Length];
		for (int i = 0; i < objects.Length; i++)
		{
			group.levelObjects[i] = objects[i].GetComponent<LevelObject>();
		}
		return group;
	}

	public static T Room<T>(string name) where T : Room
	{
		GameObject room = Engine.Prefab(name);
		room.AddComponent<AudioSource>();
		T script = room.AddComponent<T>();
		// All rooms, boss rooms included, share a "spikes" sound and get an AudioSource to play
		// it.
		script.spikeSounds = new AudioClip[] { Host.Sound("spikes") };
		return script;
	}

	// A room with objects placed by hand (in 0-1 room coordinates) as well as spawned ones.
	static PrefabRoom PlacedRoom(string name)
	{
		PrefabRoom room = Room<PrefabRoom>(name);
		// Spawn groups still apply here, on top of the three hand-placed objects.
		room.procedurallySpawnGroups = true;
		room.entityContainer = Host.Make("Entity Container", room.transform, 0, 0).transform;
		Place(Content.StopPad().gameObject, room.entityContainer, 0.5f, 0.55f);
		// The portal is placed low and to the west, at (0.15, 0.2), which leaves space to the east
		// and north for its PortalReach exit.
		Place(Content.Portal().gameObject, room.entityContainer, 0.15f, 0.2f);
		Place(Content.MagnetTotem().gameObject, room.entityContainer, 0.8f, 0.75f);
		return room;
	}

	public static void Place(GameObject prefab, Transform container, float x, float y)
	{
		GameObject placed = Object.Instantiate(prefab);
		// The copy is parented first and positioned second, so (x, y) are taken in the container's
		// local space.
		placed.transform.parent = container;
		placed.transform.localPosition = new Vector3(x, y, 0);
	}

	public static BossRoom BossRoom(string name)
	{
		// Boss rooms get a 60 second limit, 8 stop pads spread at (0.6, 0.5) of the room's size,
		// and the boss spawns 0.5 above centre.
		BossRoom room = Room<BossRoom>(name);
		room.timeLimit = 60;
		room.stopPadCount = 8;
		room.stopPadRadiusFraction = new Vector2(0.6f, 0.5f);
		room.bossSpawnOffset = new Vector2(0, 0.5f);
		room.victoryFanfare = Host.Sound("fanfare", 3);
		return room;
	}
}
