// One player prefab per class the shop sells, named by its id. All fly, steer, boost, bounce and
// collect; each class adds the components of src/ that fit its name.
using UnityEngine;

public static class Players
{
	/// <summary>
	/// Returns the seven class prefabs in the same order as ClassIds in Scenes. Game.CreatePlayer
	/// picks the entry whose name equals the saved class and falls back to index 0 when none
	/// matches, so the warrior placed first here is that fallback, and reordering this array
	/// changes it.
	/// </summary>
	public static GameObject[] Build()
	{
		// The warrior keeps only what Player gives every class.
		GameObject warrior = Player("warrior");

		GameObject rogue = Player("rogue");
		rogue.AddComponent<FighterCombatResponderXPBonus>();

		GameObject mage = Player("mage");
		mage.AddComponent<SpellPowerIncreaser>();
		// GetComponent finds the PlayerFighter that Player added, so class extras can only be set
		// after Player returns.
		mage.GetComponent<PlayerFighter>().spellPowerGUISprite = Host.Art("spell power");
		SpellCaster spells = mage.AddComponent<SpellCaster>();
		// The caster gets a one-element spell list, built through Content with its projectile.
		spells.spellPrefabs = new Spell[] { Content.Spell<SpellSpawnPatternForward>("Magic Missile", Content.Projectile("Missile", 0), 1, 2) };
		mage.AddComponent<SpellCasterAbility>();

		GameObject ninja = Player("ninja");
		FighterCombatResponderTeleport teleport = ninja.AddComponent<FighterCombatResponderTeleport>();
		// Teleport is switched on for losses, with the radius capped at 2 and one smoke effect
		// each for the source and destination points.
		teleport.teleportsOnLoss = true;
		teleport.maxTeleportRadius = 2;
		teleport.spawnedPrefabSource = Prefabs.Effect("Smoke", 0.5f);
		teleport.spawnedPrefabDestination = Prefabs.Effect("SmokeOut", 0.5f);

		GameObject necromancer = Player("necromancer");
		necromancer.AddComponent<FighterCombatResponderRaiseDead>().spawnedPowerFraction = 0.5f;

		// Passing true swaps in PlayerMoverReverseDirection and leaves out MoverUpdaterBouncer.
		GameObject tank = Player("tank", true);
		// Set after Player returns, so these three hit points replace whatever value PlayerFighter
		// starts with.
		tank.GetComponent<PlayerFighter>().hitPoints = 3;

		GameObject geneticist = Player("geneticist");
		FighterCombatResponderClone clone = geneticist.AddComponent<FighterCombatResponderClone>();
		// Periodic clones come between 4 and 6, and winning a fight spawns none.
		clone.minPeriodicSpawnTime = 4;
		clone.maxPeriodicSpawnTime = 6;
		clone.spawnsOnWin = false;

		return new GameObject[] { warrior, rogue, mage, ninja, necromancer, tank, geneticist };
	}

	// The tank charges backwards (PlayerMoverReverseDirection) and is never knocked back.
	static GameObject Player(string id, bool tank = false)
	{
		GameObject player = Prefabs.Thing(id, 0.5f, 0.5f);
		player.layer = Globals.LAYER_PLAYER;
		player.AddComponent<CircleCollider2D>().radius = 0.25f;
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<AudioSource>();

		// Both branches are assigned to a PlayerMover variable, so the reverse mover derives from
		// it and receives the same speed and facing settings below.
		PlayerMover mover = tank ? player.AddComponent<PlayerMoverReverseDirection>() : player.AddComponent<PlayerMover>();
		mover.speed = 4;
		mover.randomStartingFacing = false;
		player.AddComponent<MoverPatternStraight>();
		MoverUpdaterBooster booster = player.AddComponent<MoverUpdaterBooster>();
		booster.usesAnywhereTapForBoosts = true;
		booster.shakeTime = 0.05f;
		booster.wallHitFreezeTime = 0.05f;
		// Only the tank goes without the bouncer.
		if (!tank)
		{
			player.AddComponent<MoverUpdaterBouncer>();
		}
		player.AddComponent<MoverUpdaterShopSpeedIncrease>();
		player.AddComponent<MoverUpdaterAttractor>();
		MoverUpdaterDeflectEffect deflect = player.AddComponent<MoverUpdaterDeflectEffect>();
		deflect.effectPrefabs = new GameObject[] { Prefabs.Effect("Bump", 0.3f) };
		// Both deflect cases hold the same array object, so changing an element through one field
		// changes it for the other.
		deflect.effectPrefabsCircleWall = deflect.effectPrefabs;
		// Each option array holds one entry, the same count as effectPrefabs.
		deflect.parentToWorld = new bool[] { true };
		deflect.rotateToCollisionNormal = new bool[] { true };
		deflect.rotateToMoverNormal = new bool[] { false };
		// The trail is a child of the player's transform, so it moves with the player.
		player.AddComponent<MoverSwipeController>().swipeParticleSystem = Host.Make("Trail", player.transform, 0, 0).AddComponent<ParticleSystem>();

		// Every class starts at power 2 and can level up and pick up items; afterwards Build
		// changes only the tank's hit points and the mage's spell power sprite.
		PlayerFighter fighter = player.AddComponent<PlayerFighter>();
		fighter.power = 2;
		fighter.canLevelUp = true;
		fighter.canPickUpItems = true;
		// Sprite names are built from the id, so "mage" looks up "mage (sir)" and "mage (lady)".
		fighter.maleSprite = Host.Art(id + " (sir)", 0.5f, 0.5f);
		fighter.femaleSprite = Host.Art(id + " (lady)", 0.5f, 0.5f);
		fighter.fightEffects = new GameObject[] { Prefabs.Effect("Slash", 0.2f) };
		fighter.fightSounds0 = new AudioClip[] { Host.Sound("hit") };
		fighter.customDeathSounds = new AudioClip[] { Host.Sound("scream") };
		player.AddComponent<CoinCollector>();
		player.AddComponent<FighterCombatResponderReducedAttackArea>();

		// The magnet is a child with a trigger collider and its own Rigidbody2D, apart from the
		// player's solid collider of radius 0.25.
		GameObject magnet = Host.Make("Magnet", player.transform, 0, 0);
		magnet.AddComponent<CircleCollider2D>().isTrigger = true;
		magnet.AddComponent<Rigidbody2D>();
		magnet.AddComponent<FighterPickupExtender>();
		return player;
	}
}
