// The bosses, one per boss script in src/, each holding the parts its script uses. Where a
// script's attack waits for a field that its animation sets (shouldEmitSpores, shootAFireball, ...),
// the boss's animator has the clip: started by the trigger the script fires, setting those fields.
using UnityEngine;

public static class Bosses
{
	// The boss body: a fighter with a mover, an animator and the boss script.
	static T Body<T>(string name, int power, int hitPoints, float speed, float size) where T : Component
	{
		BossFighter main = Content.Enemy<MoverPatternStraight, BossFighter>(name, power, speed);
		main.GetComponent<SpriteRenderer>().sprite = Host.Art(name, size, size);
		main.GetComponent<CircleCollider2D>().radius = size / 2;
		main.hitPoints = hitPoints;
		main.isBoss = true;
		main.invulnerabilityPeriod = 1;
		main.gameObject.AddComponent<Animator>();
		return main.gameObject.AddComponent<T>();
	}

	// A clip in which a hurt boss sends out more of its own (spores, ghosts) once.
	static void HurtClip(GameObject boss, string field)
	{
		boss.GetComponent<Animator>().AddClip("Hurt", "gotHurt", 0.6f).Set(0.3f, field, true).Set(0.6f, field, false);
	}

	// A part of a boss that fights on its own (a leg, an arm, a head).
	static GameObject Part(string name, Transform boss, float x, float y, int power)
	{
		GameObject part = Host.Picture(name, boss, x, y, 0.4f, 0.4f).gameObject;
		part.AddComponent<CircleCollider2D>().radius = 0.2f;
		BossFighter fighter = part.AddComponent<BossFighter>();
		fighter.power = power;
		fighter.faction = Content.EnemyFaction;
		fighter.isBoss = true;
		return part;
	}

	public static GameObject Crab()
	{
		CrabBoss crab = Body<CrabBoss>("Crab King", 1, 2, 0.8f, 1.2f);
		crab.legs = new GameObject[] {
			Part("Left Claw", crab.transform, -0.7f, 0.3f, 0), Part("Right Claw", crab.transform, 0.7f, 0.3f, 0),
			Part("Left Leg", crab.transform, -0.6f, -0.4f, 0), Part("Right Leg", crab.transform, 0.6f, -0.4f, 0),
		};
		Fighter spore = Content.Enemy<MoverPatternStraight>("Spore", 1, 2);
		spore.gameObject.AddComponent<LimitedLifeObject>().lifespan = 3;
		crab.sporePrefab = spore.gameObject;
		HurtClip(crab.gameObject, "shouldEmitSpores");
		return crab.gameObject;
	}

	// A statue in the middle of the room that swings its arms and breathes fire; its head is its life.
	public static GameObject Statue()
	{
		GameObject statue = Prefabs.Thing("Stone Statue", 1.4f, 1.6f);
		statue.AddComponent<LevelObject>();
		statue.AddComponent<Rigidbody2D>();
		statue.AddComponent<AudioSource>();
		statue.AddComponent<Animator>();
		Mover mover = statue.AddComponent<Mover>();
		mover.ignoresWalls = true;
		mover.speed = 0.5f;
		statue.AddComponent<MoverPatternOrbit>().fixedAroundStartingPosition = true;
		StatueBoss boss = statue.AddComponent<StatueBoss>();
		boss.head = Part("Statue Head", statue.transform, 0, 0.6f, 2);
		boss.head.GetComponent<Fighter>().hitPoints = 2;
		boss.head.GetComponent<Fighter>().invulnerabilityPeriod = 1;
		boss.jaw = Part("Statue Jaw", statue.transform, 0, 0.2f, 1);
		boss.leftArm = Part("Statue Left Arm", statue.transform, -0.8f, 0, 1);
		boss.rightArm = Part("Statue Right Arm", statue.transform, 0.8f, 0, 1);
		boss.leftArmFlames = Host.Picture("Left Flames", boss.leftArm.transform, 0, 0.3f, 0.3f, 0.3f).gameObject;
		boss.rightArmFlames = Host.Picture("Right Flames", boss.rightArm.transform, 0, 0.3f, 0.3f, 0.3f).gameObject;
		boss.mainPart = boss.head;
		boss.swingSounds = new AudioClip[] { Host.Sound("swing") };
		boss.fireSounds = new AudioClip[] { Host.Sound("roar") };
		SpellCaster caster = statue.AddComponent<SpellCaster>();
		caster.castingFighter = boss.jaw.GetComponent<Fighter>();
		caster.spellPrefabs = new Spell[] { Content.Spell<SpellSpawnPatternForwardArc>("Statue Fire", Content.Projectile("Flame", Content.EnemyFaction), 3, 4) };
		Animator animator = statue.GetComponent<Animator>();
		animator.AddClip("Shoot", "attackShoot", 0.8f).Set(0, "shootReady", false).Set(0.4f, "shootAFireball", true)
			.Set(0.6f, "shootAFireball", false).Set(0.8f, "shootReady", true);
		SwingClip(animator, "Right");
		SwingClip(animator, "Left");
		return statue;
	}

	// An arm swing: the arm is not ready again until the swing is over, and burns while it swings.
	static void SwingClip(Animator animator, string side)
	{
		string arm = side.ToLower();
		animator.AddClip(side + "Swing", "attack" + side + "Arm", 1).Set(0, arm + "SwingReady", false)
			.Set(0.2f, arm + "HandPoweredUp", true).Set(0.8f, arm + "HandPoweredUp", false).Set(1, arm + "SwingReady", true);
	}

	// A ghost that circles with ghosts of its own, more after each hurt.
	public static GameObject Ghost()
	{
		GhostBoss ghost = Body<GhostBoss>("Ghost Queen", 2, 3, 0.6f, 1);
		ghost.normalGhostPrefab = Content.Enemy<MoverPatternSine>("Haunt", 1, 0).gameObject;
		ghost.strongGhostPrefab = Content.Enemy<MoverPatternSine>("Wraith", 1, 0).gameObject;
		ghost.normalGhostCountPerPhase = new int[] { 2, 3, 4 };
		ghost.strongGhostCountPerPhase = new int[] { 0, 1, 2 };
		ghost.minGhostRadius = new Vector2(1, 1);
		ghost.maxGhostRadius = new Vector2(1.8f, 1.8f);
		ghost.ghostRadiusSpeed = 1;
		ghost.ghostRadiusDelay = 1;
		ghost.ghostRotateSpeed = 0.2f;
		ghost.ghostCatchupSpeed = 5;
		HurtClip(ghost.gameObject, "shouldEmitGhosts");
		return ghost.gameObject;
	}

	// A toad that shakes its frogs, then throws them at the hero. The frogs leave the toad's side as
	// it wakes, to stand where the script puts them.
	public static GameObject Frog()
	{
		FrogBoss toad = Body<FrogBoss>("Toad Lord", 2, 3, 0.4f, 1.2f);
		toad.frogs = new Fighter[3];
		AnimationClip attack = toad.GetComponent<Animator>().AddClip("Attack", "doAttack", 1.2f);
		for (int i = 0; i < 3; i++)
		{
			toad.frogs[i] = Part("Frog " + i, toad.transform, -0.8f + 0.8f * i, -0.9f, 1).GetComponent<Fighter>();
			toad.frogs[i].gameObject.AddComponent<TimedChangeParent>().timeUntilChange = 0;
			attack.Set(0, "shouldShakeFrog" + i, true).Set(0.6f, "shouldShakeFrog" + i, false).Set(0.6f, "shouldThrowFrog" + i, true).Set(1.2f, "shouldThrowFrog" + i, false);
		}
		return toad.gameObject;
	}

	// An orc that swings two weapons and drags the stop pads to itself: it jumps, shaking the stop
	// pads loose, and swings once the jump is over.
	public static GameObject Orc()
	{
		OrcBoss orc = Body<OrcBoss>("Orc Chief", 3, 3, 0, 1.2f);
		orc.rightWeapon = Part("Right Club", orc.transform, 0.9f, 0, 1).GetComponent<Fighter>();
		orc.leftWeapon = Part("Left Club", orc.transform, -0.9f, 0, 1).GetComponent<Fighter>();
		orc.rightWeaponCircleAttack = Part("Right Sweep", orc.transform, 1.4f, -0.4f, 1).GetComponent<Fighter>();
		orc.leftWeaponCircleAttack = Part("Left Sweep", orc.transform, -1.4f, -0.4f, 1).GetComponent<Fighter>();
		Animator animator = orc.GetComponent<Animator>();
		animator.AddClip("Jump", "doJump", 0.8f).Set(0.5f, "shouldShakeStopPads", true).Set(0.7f, "shouldShakeStopPads", false);
		animator.AddClip("Attack", "doAttack", 1.2f, "Jump").Set(0.2f, "isAttacking", true).Set(1, "isAttacking", false);
		return orc.gameObject;
	}

	// A skeleton that follows the hero and swings its swords; without legs it stops, without a head it wanders.
	public static GameObject SkeletonKing()
	{
		BossFighter main = Content.Enemy<MoverPatternStraight, BossFighter>("Skeleton King", 3, 0.8f);
		main.hitPoints = 3;
		main.isBoss = true;
		main.invulnerabilityPeriod = 1;
		SkeletonKingBoss king = main.gameObject.AddComponent<SkeletonKingBoss>();
		king.head = Part("Skull", main.transform, 0, 0.5f, 1);
		king.leftArm = Part("Left Sword", main.transform, -0.6f, 0.1f, 1);
		king.rightArm = Part("Right Sword", main.transform, 0.6f, 0.1f, 1);
		king.leftLeg = Part("Left Femur", main.transform, -0.3f, -0.5f, 1);
		king.rightLeg = Part("Right Femur", main.transform, 0.3f, -0.5f, 1);
		king.swingSounds = new AudioClip[] { Host.Sound("clang") };
		main.gameObject.AddComponent<MoverUpdaterSkeletonKing>();
		return main.gameObject;
	}

	// A cactus that shrinks and hurries each time it is hit.
	public static GameObject CactusKing()
	{
		BossFighter cactus = Content.Enemy<MoverPatternBounce, BossFighter>("Cactus King", 1, 0.6f);
		cactus.hitPoints = 3;
		cactus.isBoss = true;
		cactus.invulnerabilityPeriod = 1;
		cactus.gameObject.AddComponent<CactusKingBoss>();
		return cactus.gameObject;
	}
}
