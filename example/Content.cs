// What the levels spawn: enemies that move by the patterns and updaters of src/, coins, spells
// with their spawn patterns, stop pads, portals, slow zones and magnets.
using UnityEngine;

public static class Content
{
	/// <summary>
	/// Enemy side for every enemy, boss part and enemy projectile. The player's fireball in Levels
	/// is built with faction 0, and Projectile gives experience only for faction 0.
	/// </summary>
	public const int EnemyFaction = 1;

	// A fighter on the enemies' side that moves by the pattern given.
	public static Fighter Enemy<TPattern>(string name, int power, float speed) where TPattern : Component
	{
		// Shorthand for the two-type overload with a plain Fighter. Bosses and Skeleton call the
		// two-type form directly to get BossFighter or FighterNoRemove instead.
		return Enemy<TPattern, Fighter>(name, power, speed);
	}

	/// <summary>
	/// Every enemy gets the same kit: a 0.5 by 0.5 thing, a matching collider, a body, a sound
	/// source, a Mover, the movement pattern, and then the fighter. The fighter comes last, after
	/// the mover and pattern it moves with are on the object. The caller gets the fighter back
	/// typed as TFighter, so it can set boss-only fields without a cast.
	/// </summary>
	public static TFighter Enemy<TPattern, TFighter>(string name, int power, float speed) where TPattern : Component where TFighter : Fighter
	{
		GameObject enemy = Prefabs.Thing(name, 0.5f, 0.5f);
		// A radius of 0.25 is half the 0.5 art size, so hits line up with the picture.
		enemy.AddComponent<CircleCollider2D>().radius = 0.25f;
		enemy.AddComponent<Rigidbody2D>();
		enemy.AddComponent<AudioSource>();
		Mover mover = enemy.AddComponent<Mover>();
		mover.speed = speed;
		mover.randomStartingDirection = true;
		enemy.AddComponent<TPattern>();
		TFighter fighter = enemy.AddComponent<TFighter>();
		fighter.power = power;
		fighter.faction = EnemyFaction;
		// The death sound is named after the enemy, for example "Slime" gives "Slime dies".
		fighter.customDeathSounds = new AudioClip[] { Host.Sound(name + " dies") };
		return fighter;
	}

	public static Fighter Slime()
	{
		Fighter slime = Enemy<MoverPatternBounce>("Slime", 1, 0.6f);
		slime.gameObject.AddComponent<MoverUpdaterPatrol>();
		slime.gameObject.AddComponent<RandomizedColor>().possibleColors = new Color[] { Color.green, Color.white };
		// The shadow is a separate child picture 0.2 below the slime's centre, flattened to 0.4 by
		// 0.1.
		Host.Picture("SlimeShadow", slime.transform, 0, -0.2f, 0.4f, 0.1f).gameObject.AddComponent<Shadow>();
		return slime;
	}

	public static Fighter Bat()
	{
		Fighter bat = Enemy<MoverPatternSine>("Bat", 2, 1.5f);
		bat.gameObject.AddComponent<MoverUpdaterCurvedPath>();
		bat.gameObject.AddComponent<RandomizedSprite>().possibleSprites = Prefabs.Frames("bat", 2);
		return bat;
	}

	public static Fighter Spider()
	{
		Fighter spider = Enemy<MoverPatternWaggle>("Spider", 4, 1);
		spider.gameObject.AddComponent<MoverUpdaterFollow>();
		return spider;
	}

	public static Fighter Beetle()
	{
		Fighter beetle = Enemy<MoverPatternStraightAcceleration>("Beetle", 6, 1.2f);
		beetle.GetComponent<Mover>().orientsForwards = true;
		beetle.gameObject.AddComponent<MoverUpdaterRotateSine>();
		MoverUpdaterDeflectEffect sparks = beetle.gameObject.AddComponent<MoverUpdaterDeflectEffect>();
		// The particle system sits on a child at the beetle's origin, and the deflect updater is
		// given that system.
		sparks.deflectParticleSystem = Host.Make("Sparks", beetle.transform, 0, 0).AddComponent<ParticleSystem>();
		return beetle;
	}

	public static Fighter Wisp()
	{
		Fighter wisp = Enemy<MoverPatternOrbit>("Wisp", 3, 0.8f);
		wisp.gameObject.AddComponent<MoverUpdaterAttracted>().attractionRadius = 1.5f;
		return wisp;
	}

	public static Fighter Lich()
	{
		Fighter lich = Enemy<MoverPatternSine>("Lich", 8, 0.3f);
		SpellCaster caster = lich.gameObject.AddComponent<SpellCaster>();
		// Each cast spawns 1 to 2 Hex shots on the enemy side, placed by the random spawn pattern.
		caster.spellPrefabs = new Spell[] { Spell<SpellSpawnPatternRandom>("Curse", Projectile("Hex", EnemyFaction), 1, 2) };
		caster.automaticallyCastsSpells = true;
		caster.minCastInterval = 3;
		// The cast interval is drawn from 3 to 5, and only because automatic casting is switched
		// on.
		caster.maxCastInterval = 5;
		return lich;
	}

	public static Fighter Golem()
	{
		Fighter golem = Enemy<MoverPatternStraight>("Golem", 10, 0.7f);
		// The golem does not cast by itself. It hands its wall caster a Rockfall spell of 2 to 3
		// Rocks in a circle.
		golem.gameObject.AddComponent<MoverUpdaterWallCaster>().spellPrefab = Spell<SpellSpawnPatternCircle>("Rockfall", Projectile("Rock", EnemyFaction), 2, 3);
		return golem;
	}

	public static Fighter Mimic()
	{
		Fighter mimic = Enemy<MoverPatternStraight>("Mimic", 5, 0.8f);
		FighterCombatResponderClone clone = mimic.gameObject.AddComponent<FighterCombatResponderClone>();
		clone.minPeriodicSpawnTime = 6;
		clone.maxPeriodicSpawnTime = 9;
		// The mimic spawns only on its periodic 6 to 9 timer, not after winning a fight.
		clone.spawnsOnWin = false;
		return mimic;
	}

	public static Fighter Ghost()
	{
		Fighter ghost = Enemy<MoverPatternSine>("Ghost", 4, 1);
		ghost.gameObject.AddComponent<FighterCombatResponderHide>();
		// The death music clip is 5 long, against the 0.2 default of Host.Sound.
		ghost.gameObject.AddComponent<FighterCombatResponderMusic>().deathMusic = Host.Sound("ghost lament", 5);
		return ghost;
	}

	public static Fighter Hive()
	{
		Fighter hive = Enemy<MoverPatternStraight>("Hive", 7, 0.4f);
		hive.gameObject.AddComponent<FighterCombatResponderSpawner>().chanceToSpawn = 1;
		return hive;
	}

	public static Fighter Skeleton()
	{
		// This is the only enemy here whose fighter type is FighterNoRemove rather than Fighter.
		return Enemy<MoverPatternWaggle, FighterNoRemove>("Skeleton", 3, 0.9f);
	}

	public static Fighter Magnetite()
	{
		Fighter magnetite = Enemy<MoverPatternStraight>("Magnetite", 5, 0.5f);
		// The pull radius is set to 1.2. MagnetTotem leaves the same component at its default
		// radius.
		magnetite.gameObject.AddComponent<MoverAttractor>().radius = 1.2f;
		return magnetite;
	}

	// A short-lived fighter that a spell sends out; it fights for the side it is given.
	public static GameObject Projectile(string name, int faction)
	{
		// A shot is smaller than an enemy (0.3 art, 0.15 radius) and has no AudioSource. It flies
		// straight at speed 3 and expires after 2, so it covers about 6 units at most if nothing
		// stops it.
		GameObject shot = Prefabs.Thing(name, 0.3f, 0.3f);
		shot.AddComponent<CircleCollider2D>().radius = 0.15f;
		shot.AddComponent<Rigidbody2D>();
		Mover mover = shot.AddComponent<Mover>();
		mover.speed = 3;
		mover.randomStartingFacing = false;
		shot.AddComponent<MoverPatternStraight>();
		Fighter fighter = shot.AddComponent<Fighter>();
		fighter.faction = faction;
		// Only faction 0 shots give experience. The player's Fireball does, while Hex, Rock and
		// Flame (EnemyFaction 1) do not.
		fighter.givesExperienceToPlayer = faction == 0;
		fighter.showStrongerIcon = false;
		shot.AddComponent<LimitedLifeObject>().lifespan = 2;
		return shot;
	}

	/// <summary>
	/// A spell is a trigger pickup carrying its spawn pattern and one spawned prefab. The count of
	/// spawned prefabs is drawn between minCount and maxCount. The same prefab is also handed to
	/// SpellCasters, such as the statue's and the lich's.
	/// </summary>
	public static Spell Spell<TPattern>(string name, GameObject spawned, int minCount, int maxCount) where TPattern : SpellSpawnPattern
	{
		GameObject scroll = Prefabs.Thing(name, 0.4f, 0.4f);
		scroll.AddComponent<CircleCollider2D>().radius = 0.2f;
		scroll.GetComponent<CircleCollider2D>().isTrigger = true;
		scroll.AddComponent<AudioSource>();
		scroll.AddComponent<TPattern>();
		Spell spell = scroll.AddComponent<Spell>();
		spell.spawnedPrefabs = new GameObject[] { spawned };
		spell.spawnCountMin = minCount;
		spell.spawnCountMax = maxCount;
		// The spawned copies take the activator's power rather than their own.
		spell.assignActivatorPowerToSpawned = true;
		// A required faction of -1 is used here and on coins. Activation by the player is then
		// restricted through onlyActivatedByPlayer.
		spell.requiredFaction = -1;
		spell.onlyActivatedByPlayer = true;
		spell.activateSounds = new AudioClip[] { Host.Sound(name + " cast") };
		return spell;
	}

	public static Coin Coin(string name, int value)
	{
		GameObject coin = Prefabs.Thing(name, 0.3f, 0.3f);
		coin.AddComponent<CircleCollider2D>().radius = 0.15f;
		coin.GetComponent<CircleCollider2D>().isTrigger = true;
		coin.AddComponent<AudioSource>();
		Coin script = coin.AddComponent<Coin>();
		script.value = value;
		// The value is set per coin. Levels builds "Coin" at 1 and "Gem" at 5.
		script.requiredFaction = -1;
		script.activateSounds = new AudioClip[] { Host.Sound("coin") };
		return script;
	}

	public static StopPad StopPad()
	{
		GameObject pad = Prefabs.Thing("StopPad", 0.6f, 0.6f);
		// The pad goes on the stop-pad layer and has a trigger collider plus a TappablePowerup.
		pad.layer = Globals.LAYER_STOP_PADS;
		pad.AddComponent<CircleCollider2D>().radius = 0.3f;
		pad.GetComponent<CircleCollider2D>().isTrigger = true;
		pad.AddComponent<TappablePowerup>();
		return pad.AddComponent<StopPad>();
	}

	// Where a portal sends the hero, from the portal: the levels place portals so that it lies in the room.
	public static readonly Vector2 PortalReach = new Vector2(1.5f, 1);

	public static Teleporter Portal()
	{
		GameObject portal = Prefabs.Thing("Portal", 0.6f, 0.6f);
		portal.AddComponent<CircleCollider2D>().radius = 0.3f;
		portal.GetComponent<CircleCollider2D>().isTrigger = true;
		portal.AddComponent<SpriteAlphaCutoffAnimator>();
		Teleporter teleporter = portal.AddComponent<Teleporter>();
		// The exit is a child picture at PortalReach in the portal's local space, so it moves with
		// the portal wherever the portal is placed.
		teleporter.teleportTarget = Host.Picture("PortalExit", portal.transform, PortalReach.x, PortalReach.y, 0.6f, 0.6f).transform;
		return teleporter;
	}

	public static LevelObject SlowZone()
	{
		GameObject zone = Prefabs.Thing("SlowZone", 1.2f, 1.2f);
		// The box matches the 1.2 art. Entering it calls for a speed of 0.5 through
		// SpeedChangeArea.
		zone.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
		zone.GetComponent<BoxCollider2D>().isTrigger = true;
		zone.AddComponent<SpeedChangeArea>().speedToSet = 0.5f;
		// The LevelObject is returned because Levels.Group collects exactly that component from
		// each spawned object.
		return zone.AddComponent<LevelObject>();
	}

	// A weak enemy that stands still and pulls the hero into a fight with it.
	public static Fighter MagnetTotem()
	{
		// With speed 0 and power 1 the totem never moves and is the weakest enemy. Its attractor
		// keeps the default radius.
		Fighter totem = Enemy<MoverPatternStraight>("MagnetTotem", 1, 0);
		totem.gameObject.AddComponent<MoverAttractor>();
		return totem;
	}
}
