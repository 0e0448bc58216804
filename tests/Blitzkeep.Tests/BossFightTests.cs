using UnityEngine;
using Xunit;

// Each boss makes its attack and falls to a strong enough hero, which ends its level.
public class BossFightTests
{
	static void AssertLevelWon(int levelIndex)
	{
		Assert.Equal(Globals.LEVEL_SELECT_SCENE, Engine.sceneName);
		Assert.True(SaveSystem.DataExistsAtLevel(levelIndex));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheCrabKingEmitsSpores()
	{
		GamePlay.StartAtBoss(0, 0, 2);
		CrabBoss crab = GameObject.Find("Crab King(Clone)").GetComponent<CrabBoss>();
		crab.shouldEmitSpores = true;
		Host.Frames(2);
		Assert.Equal(4, GamePlay.Count("Spore(Clone)"));
		GamePlay.DefeatBoss(crab.gameObject, crab.gameObject);
		AssertLevelWon(0);
	}

	[Fact]
	public void TheStatueBreathesFire()
	{
		GamePlay.StartAtBoss(1, 1, 2);
		StatueBoss statue = GameObject.Find("Stone Statue(Clone)").GetComponent<StatueBoss>();
		statue.shootAFireball = true;
		Host.Frames(2);
		Assert.True(GamePlay.Count("Flame(Clone)") >= 3);
		GamePlay.DefeatBoss(statue.gameObject, statue.head);
		AssertLevelWon(1);
	}

	[Fact]
	public void TheGhostQueenCallsMoreGhosts()
	{
		GamePlay.StartAtBoss(2, 1, 3);
		GhostBoss ghost = GameObject.Find("Ghost Queen(Clone)").GetComponent<GhostBoss>();
		Host.Frames(2);
		Assert.Equal(2, GamePlay.Count("Haunt(Clone)"));
		ghost.shouldEmitGhosts = true;
		Host.Frames(2);
		Assert.Equal(3, GamePlay.Count("Haunt(Clone)"));
		Assert.Equal(1, GamePlay.Count("Wraith(Clone)"));
		GamePlay.DefeatBoss(ghost.gameObject, ghost.gameObject);
		AssertLevelWon(2);
	}

	[Fact]
	public void TheToadLordThrowsAFrogAtTheHero()
	{
		PlayerFighter hero = GamePlay.StartAtBoss(3, 1, 3);
		FrogBoss toad = GameObject.Find("Toad Lord(Clone)").GetComponent<FrogBoss>();
		toad.GetComponent<Mover>().movementEnabled = false;
		toad.shouldShakeFrog0 = true;
		Host.Frames(10);
		Transform frog = toad.frogs[0].transform;
		float before = (frog.position - hero.transform.position).magnitude;
		toad.shouldShakeFrog0 = false;
		toad.shouldThrowFrog0 = true;
		Host.Wait(0.5f);
		Assert.True((frog.position - hero.transform.position).magnitude < before - 0.5f);
		GamePlay.DefeatBoss(toad.gameObject, toad.gameObject);
		AssertLevelWon(3);
	}

	[Fact]
	public void TheOrcChiefPullsTheStopPadsAndFlingsTheHero()
	{
		PlayerFighter hero = GamePlay.StartAtBoss(4, 1, 3);
		OrcBoss orc = GameObject.Find("Orc Chief(Clone)").GetComponent<OrcBoss>();
		Assert.False(hero.GetComponent<Mover>().movementEnabled);
		orc.shouldShakeStopPads = true;
		Host.Wait(0.5f);
		Assert.True(hero.GetComponent<Mover>().movementEnabled);
		orc.shouldShakeStopPads = false;
		GamePlay.DefeatBoss(orc.gameObject, orc.gameObject);
		AssertLevelWon(4);
	}

	[Fact]
	public void TheSkeletonKingSwingsItsSwords()
	{
		GamePlay.StartAtBoss(Globals.LEVEL_INDEX_BOSS_FIGHT, 0, 1);
		SkeletonKingBoss king = GameObject.Find("Skeleton King(Clone)").GetComponent<SkeletonKingBoss>();
		king.maxSwingDistance = 20;
		GamePlay.WaitUntil(() => king.leftArm.transform.localRotation.eulerAngles.z != 0 || king.rightArm.transform.localRotation.eulerAngles.z != 0, 3);
		Assert.True(king.leftArm.transform.localRotation.eulerAngles.z != 0 || king.rightArm.transform.localRotation.eulerAngles.z != 0);
		GamePlay.DefeatBoss(king.gameObject, king.gameObject);
		AssertLevelWon(Globals.LEVEL_INDEX_BOSS_FIGHT);
	}

	[Fact]
	public void TheCactusKingHurriesWhenHitAndItsFallFinishesTheTutorial()
	{
		GamePlay.StartAtBoss(Globals.LEVEL_INDEX_TUTORIAL, 0, 5);
		GameObject cactus = GameObject.Find("Cactus King(Clone)");
		Mover mover = cactus.GetComponent<Mover>();
		float speed = mover.speed;
		cactus.GetComponent<Fighter>().TakeDamage(1);
		Host.Frames(2);
		Assert.True(mover.speed > speed);
		GamePlay.DefeatBoss(cactus, cactus);
		AssertLevelWon(Globals.LEVEL_INDEX_TUTORIAL);
		Assert.True(SaveSystem.WasTutorialFinished());
	}
}
