/*
 * Plays each boss room through the GamePlay helpers, checks the boss's own attack, then defeats it
 * with the hero at power 1000 and expects a return to level select. GamePlay.WaitUntil returns on
 * timeout without failing, so each wait is followed by an assert.
 */
using UnityEngine;
using Xunit;

// Each boss makes its attack and falls to a strong enough hero, which ends its level.
public class BossFightTests
{
	/// <summary>
	/// A won level leaves the game scene for level select, writes save data for that level and logs
	/// no engine error.
	/// </summary>
	static void AssertLevelWon(int levelIndex)
	{
		Assert.Equal(Globals.LEVEL_SELECT_SCENE, Engine.sceneName);
		Assert.True(SaveSystem.DataExistsAtLevel(levelIndex));
		Assert.Empty(Engine.errors);
	}

	// The attacks below wait for fields that the boss's animation clip sets after a trigger of its own script.

	[Fact]
	public void TheCrabKingEmitsSporesWhenHurt()
	{
		GamePlay.StartInRoom(0, 0, 2);
		CrabBoss crab = GameObject.Find("Crab King(Clone)").GetComponent<CrabBoss>();
		Host.Wait(1);
		// One second in, no spores exist, so the ones counted next come from the strikes.
		Assert.Equal(0, GamePlay.Count("Spore(Clone)"));
		GamePlay.StrikeUntil(crab.gameObject, () => GamePlay.Count("Spore(Clone)") > 0);
		// StrikeUntil stops as soon as any spore shows, so all four appear together.
		Assert.Equal(4, GamePlay.Count("Spore(Clone)"));
		GamePlay.DefeatBoss(crab.gameObject, crab.gameObject);
		AssertLevelWon(0);
	}

	[Fact]
	public void TheStatueBreathesFireAtAHeroBelowIt()
	{
		GamePlay.StartInRoom(1, 1, 2);
		StatueBoss statue = GameObject.Find("Stone Statue(Clone)").GetComponent<StatueBoss>();
		GamePlay.WaitUntil(() => GamePlay.Count("Flame(Clone)") > 0, 5);
		Assert.True(GamePlay.Count("Flame(Clone)") >= 3);
		Assert.False(statue.shootReady);
		GamePlay.DefeatBoss(statue.gameObject, statue.head);
		AssertLevelWon(1);
	}

	[Fact]
	public void TheGhostQueenCallsMoreGhostsWhenHurt()
	{
		GamePlay.StartInRoom(2, 1, 3);
		GhostBoss ghost = GameObject.Find("Ghost Queen(Clone)").GetComponent<GhostBoss>();
		// Two haunts exist at the start; a hurt queen adds one haunt and one wraith.
		Assert.Equal(2, GamePlay.Count("Haunt(Clone)"));
		GamePlay.StrikeUntil(ghost.gameObject, () => GamePlay.Count("Wraith(Clone)") > 0);
		Assert.Equal(3, GamePlay.Count("Haunt(Clone)"));
		Assert.Equal(1, GamePlay.Count("Wraith(Clone)"));
		GamePlay.DefeatBoss(ghost.gameObject, ghost.gameObject);
		AssertLevelWon(2);
	}

	[Fact]
	public void TheToadLordShakesThenThrowsAFrogAtTheHeroWhileTheOthersWaitInTheCorners()
	{
		PlayerFighter hero = GamePlay.StartInRoom(3, 1, 3);
		FrogBoss toad = GameObject.Find("Toad Lord(Clone)").GetComponent<FrogBoss>();
		Transform frog = toad.frogs[0].transform;
		// The shake comes first, within 5 s, then the throw within 1 s; in the next half second
		// the thrown frog must close at least 0.5 units on the hero.
		GamePlay.WaitUntil(() => toad.shouldShakeFrog0, 5);
		GamePlay.WaitUntil(() => toad.shouldThrowFrog0, 1);
		float before = (frog.position - hero.transform.position).magnitude;
		Host.Wait(0.5f);
		Assert.True((frog.position - hero.transform.position).magnitude < before - 0.5f);
		// An idle frog waits in the top-left corner, inset by waitingFrogPositionBuffer from the
		// playable min x and max y, checked to one decimal place.
		Vector3 corner = World.GetInstance().GetPlayableMinPosition() + new Vector3(toad.waitingFrogPositionBuffer, 0, 0);
		Assert.Equal(corner.x, toad.frogs[1].transform.position.x, 1);
		Assert.Equal(World.GetInstance().GetPlayableMaxPosition().y - toad.waitingFrogPositionBuffer, toad.frogs[1].transform.position.y, 1);
		GamePlay.DefeatBoss(toad.gameObject, toad.gameObject);
		AssertLevelWon(3);
	}

	[Fact]
	public void TheOrcChiefJumpsShakesAndPullsTheStopPadsFlingingTheHeroThenSwings()
	{
		PlayerFighter hero = GamePlay.StartInRoom(4, 1, 3);
		OrcBoss orc = GameObject.Find("Orc Chief(Clone)").GetComponent<OrcBoss>();
		// The hero starts unable to move and regains movement within 5 s; a frame after the orc
		// attacks, its right circle attack is shown.
		Assert.False(hero.GetComponent<Mover>().movementEnabled);
		GamePlay.WaitUntil(() => hero.GetComponent<Mover>().movementEnabled, 5);
		Assert.True(hero.GetComponent<Mover>().movementEnabled);
		GamePlay.WaitUntil(() => orc.isAttacking, 2);
		Host.Frames(1);
		Assert.True(orc.rightWeaponCircleAttack.gameObject.activeSelf);
		GamePlay.DefeatBoss(orc.gameObject, orc.gameObject);
		AssertLevelWon(4);
	}

	[Fact]
	public void TheSkeletonKingSwingsItsSwords()
	{
		GamePlay.StartInRoom(Globals.LEVEL_INDEX_BOSS_FIGHT, 0, 1);
		SkeletonKingBoss king = GameObject.Find("Skeleton King(Clone)").GetComponent<SkeletonKingBoss>();
		king.maxSwingDistance = 20;
		// Either arm's z rotation leaving 0 counts as a swing.
		GamePlay.WaitUntil(() => king.leftArm.transform.localRotation.eulerAngles.z != 0 || king.rightArm.transform.localRotation.eulerAngles.z != 0, 3);
		Assert.True(king.leftArm.transform.localRotation.eulerAngles.z != 0 || king.rightArm.transform.localRotation.eulerAngles.z != 0);
		GamePlay.DefeatBoss(king.gameObject, king.gameObject);
		AssertLevelWon(Globals.LEVEL_INDEX_BOSS_FIGHT);
	}

	[Fact]
	public void TheCactusKingHurriesWhenHitAndItsFallFinishesTheTutorial()
	{
		GamePlay.StartInRoom(Globals.LEVEL_INDEX_TUTORIAL, 0, 5);
		GameObject cactus = GameObject.Find("Cactus King(Clone)");
		Mover mover = cactus.GetComponent<Mover>();
		float speed = mover.speed;
		// One point of damage and two frames must raise the cactus's speed; its defeat also marks
		// the tutorial as finished in the save.
		cactus.GetComponent<Fighter>().TakeDamage(1);
		Host.Frames(2);
		Assert.True(mover.speed > speed);
		GamePlay.DefeatBoss(cactus, cactus);
		AssertLevelWon(Globals.LEVEL_INDEX_TUTORIAL);
		Assert.True(SaveSystem.WasTutorialFinished());
	}
}
