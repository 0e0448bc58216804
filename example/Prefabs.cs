// The shared prefabs: what the ObjectManager hands out (room parts, effects, explosions) and the
// gear that saves name, plus the makers the players and levels are built with.
using UnityEngine;

public static class Prefabs
{
	public static GameObject[] gear;
	/// <summary>
	/// Build fills these and FillObjectManager hands them out, so Build must run first; each prefab
	/// is made once and its reference shared.
	/// </summary>
	static GameObject wall, door, gutter, waypoint, whiteSprite, oneTimeAudio, fighterStronger, upgradeGear;
	static GameObject gainPow, gainXP, levelUp, highScore, playerName, winAnimation;
	static GameObject[] explosions;

	public static void Build()
	{
		// Walls take the walls layer and a solid BoxCollider2D, while the gutter gets a
		// TiledSprite but no collider.
		wall = Thing("Wall", 1, 1);
		wall.layer = Globals.LAYER_WALLS;
		wall.AddComponent<TiledSprite>().tiledSize = new Vector2(1, 0.5f);
		wall.AddComponent<BoxCollider2D>();
		gutter = Thing("Gutter", 1, 1);
		gutter.AddComponent<TiledSprite>();
		door = Door("Door");

		waypoint = Thing("Waypoint", 0.6f, 0.6f);
		waypoint.AddComponent<SpriteAlphaCutoffAnimator>();
		whiteSprite = Thing("WhiteSprite", 1, 1);
		Host.Label("Value", whiteSprite.transform, 0, 0, string.Empty);
		// The one-time sound prefab has no sprite, only an AudioSource and the OneTimeSound
		// script.
		oneTimeAudio = Engine.Prefab("OneTimeSound");
		oneTimeAudio.AddComponent<AudioSource>();
		oneTimeAudio.AddComponent<OneTimeSound>();

		FighterStrongerIcon stronger = Thing("StrongerIcon", 0.3f, 0.3f).AddComponent<FighterStrongerIcon>();
		// This yields sprites named stronger in 0 to stronger in 2, then stronger 0 and 1, and
		// stronger out 0 to 2.
		stronger.sprites = Frames("stronger in", 3);
		stronger.idleSprites = Frames("stronger", 2);
		stronger.fadeOutSprites = Frames("stronger out", 3);
		stronger.delay = 0.1f;
		fighterStronger = stronger.gameObject;
		FighterGearUpgradeSprite upgrade = Thing("GearCompare", 0.2f, 0.2f).AddComponent<FighterGearUpgradeSprite>();
		upgrade.equipUpgradeSprite = Host.Art("better");
		upgrade.equipDowngradeSprite = Host.Art("worse");
		upgrade.equipEqualsSprite = Host.Art("same");
		upgradeGear = upgrade.gameObject;

		// Each Effect lives for the seconds given; only the high score, level up and victory texts
		// are set here, and the others start empty.
		gainPow = Effect("PowGain", 1);
		gainXP = Effect("XPGain", 1);
		highScore = Effect("HighScoreEffect", 1.5f);
		highScore.GetComponent<TextMesh>().text = "High score!";
		playerName = Effect("PlayerName", 3);
		levelUp = Effect("LevelUp", 1.5f);
		levelUp.GetComponent<TextMesh>().text = "Level up!";
		Animated(levelUp, "level up", 4, 0.1f);

		// The victory effect lasts 10 seconds and carries the stairs as a child whose trigger
		// collider senses overlaps without blocking.
		winAnimation = Effect("Victory", 10);
		winAnimation.GetComponent<TextMesh>().text = "Victory!";
		winAnimation.AddComponent<TimedChangeParent>();
		BossExit stairs = Host.Make("Stairs", winAnimation.transform, 0, 0).AddComponent<BossExit>();
		stairs.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		stairs.gameObject.AddComponent<AudioSource>();
		stairs.exitSounds = new AudioClip[] { Host.Sound("stairs", 1) };

		explosions = new GameObject[] { Explosion("Explosion", 6), Explosion("Puff", 4) };
		// Eight pieces over the weapon, shield, helmet and armor slots, with power from 1 to 5.
		gear = new GameObject[] {
			Gear("Dagger", "weapon", 1), Gear("Sword", "weapon", 3), Gear("Axe", "weapon", 5),
			Gear("Buckler", "shield", 1), Gear("Shield", "shield", 3),
			Gear("Cap", "helmet", 1), Gear("Helmet", "helmet", 2), Gear("Armor", "armor", 2),
		};
	}

	/// <summary>
	/// These are reference copies: manager.gearPrefabs is the very same array object as
	/// Prefabs.gear.
	/// </summary>
	public static void FillObjectManager(ObjectManager manager)
	{
		manager.wallPrefab = wall;
		manager.doorPrefab = door;
		manager.gutterPrefab = gutter;
		manager.waypointPrefab = waypoint;
		manager.whiteSpritePrefab = whiteSprite;
		manager.oneTimeAudioPrefab = oneTimeAudio;
		manager.fighterStrongerPrefab = fighterStronger;
		manager.upgradeGearPrefab = upgradeGear;
		manager.gainPowEffectPrefab = gainPow;
		manager.gainXPEffectPrefab = gainXP;
		manager.levelUpEffectPrefab = levelUp;
		manager.highScoreEffectPrefab = highScore;
		manager.playerNameEffectPrefab = playerName;
		manager.winAnimationPrefab = winAnimation;
		manager.explosionPrefabs = explosions;
		manager.gearPrefabs = gear;
	}

	// A prefab with a blank sprite of the given size.
	public static GameObject Thing(string name, float width, float height)
	{
		// The prefab and its sprite share the name, and the sprite is sized width by height.
		GameObject thing = Engine.Prefab(name);
		thing.AddComponent<SpriteRenderer>().sprite = Host.Art(name, width, height);
		return thing;
	}

	public static Sprite[] Frames(string name, int count)
	{
		// Frames are named with a space and an index: Frames("Puff", 4) gives Puff 0 through Puff
		// 3, each 1 by 1.
		Sprite[] frames = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			frames[i] = Host.Art(name + " " + i, 1, 1);
		}
		return frames;
	}

	public static AnimatedSprite Animated(GameObject thing, string name, int frames, float delay)
	{
		AnimatedSprite animation = thing.AddComponent<AnimatedSprite>();
		animation.sprites = Frames(name, frames);
		animation.delay = delay;
		return animation;
	}

	// A text that rises over the room for a while (bonuses, names).
	public static GameObject Effect(string name, float lifespan)
	{
		GameObject effect = Engine.Prefab(name);
		effect.AddComponent<TextMesh>();
		effect.AddComponent<LimitedLifeObject>().lifespan = lifespan;
		return effect;
	}

	public static GameObject Explosion(string name, int frames)
	{
		GameObject explosion = Thing(name, 1, 1);
		ExplosionSprite sprite = explosion.AddComponent<ExplosionSprite>();
		sprite.sprites = Frames(name, frames);
		sprite.delay = 0.06f;
		sprite.wrapMode = "clamp";
		LimitedLifeObject life = explosion.AddComponent<LimitedLifeObject>();
		// The life covers the animation plus 0.2 seconds: 6 frames give 6 × 0.06 + 0.2 = 0.56 s,
		// and 4 frames give 0.44 s.
		life.lifespan = frames * 0.06f + 0.2f;
		life.destroyWhenOutOfBounds = false;
		return explosion;
	}

	public static GameObject Door(string name)
	{
		GameObject exit = Thing(name, 1.2f, 0.4f);
		exit.layer = Globals.LAYER_DOORS;
		// The trigger box is 1.2 by 0.8, twice the sprite's 0.4 height, so it reaches past the
		// drawn door.
		exit.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.8f);
		exit.GetComponent<BoxCollider2D>().isTrigger = true;
		exit.AddComponent<AudioSource>();
		Exit script = exit.AddComponent<Exit>();
		script.exitSounds = new AudioClip[] { Host.Sound("door") };
		// The door's own renderer is the base, and the Gate picture, a child of the same size, is
		// the gate.
		script.baseSprites = new SpriteRenderer[] { exit.GetComponent<SpriteRenderer>() };
		script.gateSprites = new SpriteRenderer[] { Host.Picture("Gate", exit.transform, 0, 0, 1.2f, 0.4f) };
		return exit;
	}

	public static GameObject Gear(string name, string slot, int power)
	{
		GameObject item = Thing(name, 0.4f, 0.4f);
		// The item sits at local z -0.2, nearer the camera than things at z 0, and its trigger
		// radius of 0.2 is half its 0.4 sprite.
		item.transform.localPosition = new Vector3(0, 0, -0.2f);
		item.AddComponent<CircleCollider2D>().radius = 0.2f;
		item.GetComponent<CircleCollider2D>().isTrigger = true;
		FighterGear fighterGear = item.AddComponent<FighterGear>();
		fighterGear.slot = slot;
		fighterGear.power = power;
		// The icon is a separate sprite, named with icon appended.
		fighterGear.iconSprite = Host.Art(name + " icon", 0.4f, 0.4f);
		return item;
	}
}
