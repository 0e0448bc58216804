// The levels of World: each a Level prefab with its theme, rooms (plain, with placed objects, and
// the boss room), spawn groups and boss.
using UnityEngine;

public static class Levels
{
	public static void Build(World world)
	{
		GameObject[] consumables = Consumables();
		world.levelPrefabs = new Level[] {
			Numbered("Puddland", 1, 2, 4, Bosses.Crab(), consumables, Content.Slime(), Content.Bat(), Content.Spider(), Content.Wisp()),
			Numbered("Archeologia", 2, 2, 8, Bosses.Crab(), consumables, Content.Bat(), Content.Spider(), Content.Skeleton(), Content.Golem(), Content.Lich()),
			Numbered("Spookane", 2, 3, 12, Bosses.Crab(), consumables, Content.Ghost(), Content.Wisp(), Content.Skeleton(), Content.Lich(), Content.Mimic()),
			Numbered("Amphibia", 2, 3, 16, Bosses.Crab(), consumables, Content.Slime(), Content.Spider(), Content.Hive(), Content.Magnetite(), Content.Beetle()),
			Numbered("Impopolis", 3, 3, 20, Bosses.Crab(), consumables, Content.Golem(), Content.Lich(), Content.Mimic(), Content.Hive(), Content.Magnetite()),
		};
	}

	static GameObject[] Consumables()
	{
		GameObject fire = Content.Projectile("Fireball", 0);
		return new GameObject[] {
			Content.Spell<SpellSpawnPatternCircle>("Fire Scroll", fire, 3, 5).gameObject,
			Content.Spell<SpellSpawnPatternForward>("Wind Scroll", fire, 1, 2).gameObject,
			Content.Spell<SpellSpawnPatternForwardArc>("Arc Scroll", fire, 2, 4).gameObject,
			Content.Spell<SpellSpawnPatternRandom>("Chaos Scroll", fire, 2, 4).gameObject,
			Content.StopPad().gameObject, Content.Portal().gameObject, Content.SlowZone().gameObject, Content.MagnetTotem().gameObject,
		};
	}

	// A numbered level: enemies up to the given power above the player's, and its boss.
	static Level Numbered(string name, int width, int height, int enemyPower, GameObject boss, GameObject[] consumables, params Fighter[] enemies)
	{
		Level level = Engine.Prefab(name).AddComponent<Level>();
		level.levelName = name;
		level.width = width;
		level.height = height;
		level.levelSelectSprite = Host.Art(name + " map");
		level.minRowCount = 3;
		level.maxRowCount = 4;
		level.levelMusic = Host.Sound(name + " music", 60);
		level.defaultNormalizedPower = 2;
		level.normalBackgroundMaterial = new Material();
		level.spikeBackgroundMaterial = new Material();
		level.spikeBackgroundMaterial.color = Color.red;
		level.theme = Theme(level.transform, name);
		level.roomPrefabs = new GameObject[] { Room<Room>(name + " Room").gameObject, PlacedRoom(name + " Hall").gameObject };
		level.bossRoomPrefab = BossRoom(name + " Boss Room").gameObject;
		level.bossPrefab = boss;

		GameObject[] enemyObjects = new GameObject[enemies.Length];
		for (int i = 0; i < enemies.Length; i++)
		{
			enemyObjects[i] = enemies[i].gameObject;
		}
		level.spawnGroups = new LevelSpawnGroup[] {
			Group(level.transform, "enemies", 0, 0.6f, 1.4f, 1, enemyPower, enemyObjects),
			Group(level.transform, "gear", 1, 0.1f, 0.4f, 1, 4, Prefabs.gear),
			Group(level.transform, "coins", 2, 0.3f, 1, 0, 0, Content.Coin("Coin", 1).gameObject, Content.Coin("Gem", 5).gameObject),
			Group(level.transform, "consumables", 3, 0.1f, 0.4f, 0, 0, consumables),
			Group(level.transform, "stopPads", 4, 0, 0, 0, 0, Content.StopPad().gameObject),
		};
		return level;
	}

	static LevelTheme Theme(Transform level, string name)
	{
		LevelTheme theme = Host.Make("Theme", level, 0, 0).AddComponent<LevelTheme>();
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
		group.usesSortValues = maxValue > 0;
		group.minSortValue = minValue;
		group.maxSortValue = maxValue;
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
		script.spikeSounds = new AudioClip[] { Host.Sound("spikes") };
		return script;
	}

	// A room with objects placed by hand (in 0-1 room coordinates) as well as spawned ones.
	static PrefabRoom PlacedRoom(string name)
	{
		PrefabRoom room = Room<PrefabRoom>(name);
		room.procedurallySpawnGroups = true;
		room.entityContainer = Host.Make("Entity Container", room.transform, 0, 0).transform;
		Place(Content.StopPad().gameObject, room.entityContainer, 0.5f, 0.55f);
		Place(Content.Portal().gameObject, room.entityContainer, 0.15f, 0.2f);
		return room;
	}

	public static void Place(GameObject prefab, Transform container, float x, float y)
	{
		GameObject placed = Object.Instantiate(prefab);
		placed.transform.parent = container;
		placed.transform.localPosition = new Vector3(x, y, 0);
	}

	public static BossRoom BossRoom(string name)
	{
		BossRoom room = Room<BossRoom>(name);
		room.timeLimit = 60;
		room.stopPadCount = 8;
		room.stopPadRadiusFraction = new Vector2(0.3f, 0.25f);
		room.bossSpawnOffset = new Vector2(0, 0.5f);
		room.victoryFanfare = Host.Sound("fanfare", 3);
		return room;
	}
}
