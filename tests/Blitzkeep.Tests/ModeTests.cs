/*
 * Plays through the game's modes: the tutorial lessons, the endless Abyss, the boss fight level
 * and the mage's held spells. Each test waits on the host and reads World, Game and SaveSystem
 * state. Most tests end by requiring that the engine logged no errors.
 */
using UnityEngine;
using Xunit;

public class ModeTests
{
	[Fact]
	public void TheTutorialsFirstLessonTalksAndADeathMovesItOn()
	{
		Play.From("Landing");
		Host.Tap("TapToPlay");
		Host.Tap("Tutorial");
		Assert.Equal(Globals.LEVEL_INDEX_TUTORIAL, World.GetInstance().GetCurrentLevelIndex());
		Host.Wait(2);
		// The lesson is found by its scene object name, as it stands.
		TutorialController lesson = GameObject.Find("OriginalTutorialController0,0").GetComponent<TutorialController>();
		Assert.Equal(0, lesson.GetStep());
		Assert.Equal("Ye fly on yer own now. Swipe to steer to the door!", lesson.text.GetComponent<TextMesh>().text);
		Assert.True(Game.GetInstance().player.movementEnabled);

		// Cutting the room's time to 0.1 makes the hero die within the two-second wait.
		World.GetInstance().GetCurrentRoom().SetTimeRemaining(0.1f);
		Host.Wait(2);
		// The tap goes on after the death; the hero must be alive again and the lesson must have
		// moved to step 1.
		Host.Tap(270, 300);
		Host.Wait(1);
		Assert.True(Game.GetInstance().PlayerIsAlive());
		Assert.Equal(1, lesson.GetStep());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void EachLessonPlacesItsFoesInItsOwnRoom()
	{
		// Lesson n starts the tutorial with 2 + n as its last argument, so lesson 0 passes 2, and
		// each row lists the clones expected there.
		string[][] placed = { new[] { "Slime(Clone)", "Bat(Clone)" }, new[] { "Beetle(Clone)" }, new[] { "Golem(Clone)" } };
		for (int lesson = 0; lesson < placed.Length; lesson++)
		{
			GamePlay.StartInRoom(Globals.LEVEL_INDEX_TUTORIAL, 0, 2 + lesson);
			foreach (string name in placed[lesson])
			{
				AssertInRoom(GameObject.Find(name));
			}
		}
	}

	static void AssertInRoom(GameObject placed)
	{
		Vector3 min = World.GetInstance().GetPlayableMinPosition(), max = World.GetInstance().GetPlayableMaxPosition(), at = placed.transform.position;
		// The object must lie strictly inside the playable area, and the message names it and its
		// position when it does not.
		Assert.True(at.x > min.x && at.y > min.y && at.x < max.x && at.y < max.y, placed.name + " at " + at);
	}

	[Fact]
	public void ADeathInTheItemsLessonHandsOverTheAxeAndTheHeroFliesAgain()
	{
		GamePlay.StartInRoom(Globals.LEVEL_INDEX_TUTORIAL, 0, 3);
		GamePlay.FlingTowards(-2, -4);
		World.GetInstance().GetCurrentRoom().SetTimeRemaining(0.1f);
		// This waits at most 3 seconds for the hero to die after the timer is cut to 0.1.
		GamePlay.WaitUntil(() => !Game.GetInstance().PlayerIsAlive(), 3);
		Host.Wait(1.5f);
		Assert.Equal("Told ye! Ye need a weapon for that one.", Play.Text("Codger"));
		// The tap after the codger's line goes on, and the axe handed over must then be active and
		// inside the room.
		Host.Tap(270, 300);
		Host.Wait(3);
		GameObject axe = GameObject.Find("OriginalTutorialController0,3").GetComponent<TutorialControllerItems>().addedItem;
		Assert.True(axe.activeInHierarchy);
		AssertInRoom(axe);
		GamePlay.FlingTowards(0, 0);
		Assert.True(Game.GetInstance().player.movementEnabled);
		Assert.Empty(Engine.errors);
	}

	// Starts the Abyss and goes north into the next room; gives the first room's strongest enemy value.
	static float GoNorthInTheAbyss()
	{
		// The Abyss is reached with four levels beaten.
		Play.From("Landing", () => Play.BeatLevels(4));
		Host.Tap("TapToPlay");
		Host.Tap("Abyss");
		Host.Tap("Abyss");
		Host.Wait(1.5f);
		// This is read before the hero leaves, to compare with the next room's group.
		float strongest = World.GetInstance().GetCurrentLevel().GetSpawnGroupForKey("enemies").GetHighestWeightedValue();
		GamePlay.ClearRoom();
		Room first = World.GetInstance().GetCurrentRoom();
		// The exit is taken relative to the room's position, as are the other points given to
		// FlingTowards and Put here.
		Vector3 exit = first.GetExitPosition(0, 1) - first.transform.position;
		GamePlay.FlingTowards(exit.x, exit.y);
		GamePlay.WaitUntil(() => World.GetInstance().GetCurrentRoom() != first, 3);
		Host.Wait(1);
		return strongest;
	}

	[Fact]
	public void TheAbyssMakesHarderRoomsAsTheHeroGoesAndSavesTheScoreOnDeath()
	{
		float strongest = GoNorthInTheAbyss();
		EndlessLevel abyss = (EndlessLevel)World.GetInstance().GetCurrentLevel();
		Assert.NotNull(abyss.GetRoom(0, 1));
		// Going north must raise the highest weighted enemy value above the first room's.
		Assert.True(abyss.GetSpawnGroupForKey("enemies").GetHighestWeightedValue() > strongest);

		GamePlay.ClearRoom();
		PlayerFighter hero = Game.GetInstance().GetPlayerFighter();
		Vector3 at = hero.transform.position - World.GetInstance().GetCurrentRoom().transform.position;
		// A power 1 enemy is placed 0.6 above the hero, and the hero is flung 3 up through it
		// while the timer is cut to 0.3.
		GamePlay.Put<Fighter>(GamePlay.Enemy(0), at.x, at.y + 0.6f).SetPower(1);
		GamePlay.FlingTowards(at.x, at.y + 3);
		World.GetInstance().GetCurrentRoom().SetTimeRemaining(0.3f);
		int score = 0;
		// The score is read on each check while the hero still exists, so score holds the last
		// value before the hero became null.
		GamePlay.WaitUntil(() => { if (hero != null) score = hero.FindScore(); return hero == null; }, 3);
		Assert.True(score > 0);
		// That score must be the one saved for the endless level.
		Assert.Equal(score, SaveSystem.GetScoreAtLevel(Globals.LEVEL_INDEX_ENDLESS));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void TheAbyssReloadedStartsOverAsEasyAsAtFirst()
	{
		float strongest = GoNorthInTheAbyss();
		EndlessLevel abyss = (EndlessLevel)World.GetInstance().GetCurrentLevel();

		abyss.ReloadLevel();

		// Reloading must bring the highest value back to the first room's.
		Assert.Equal(strongest, abyss.GetSpawnGroupForKey("enemies").GetHighestWeightedValue());
	}

	[Fact]
	public void TheBossFightLevelIsOnlyOfferedWithTheProductionFlagOff()
	{
		Play.From("Landing");
		Host.Tap("TapToPlay");
		Assert.Null(GameObject.Find("BossTest"));
		Assert.Null(GameObject.Find("UnlockLevels"));
		// The flag is turned off only after the level select has shown without the test buttons.
		Globals.IS_PRODUCTION_BUILD = false;
		try
		{
			// Going to the credits and back makes the level select again with the flag off.
			Host.Tap("Credits");
			Host.Tap("Back");
			Host.Tap("BossTest");
			Assert.Equal("Game", Engine.sceneName);
			Assert.Equal(Globals.LEVEL_INDEX_BOSS_FIGHT, World.GetInstance().GetCurrentLevelIndex());
			Assert.Empty(Engine.errors);
		}
		finally
		{
			// Globals is static, so the flag is put back even when an assertion fails.
			Globals.IS_PRODUCTION_BUILD = true;
		}
	}

	[Fact]
	public void HoldingTheAbilityCornerCastsTheMagesSpellsUntilLetGo()
	{
		PlayerFighter mage = GamePlay.StartLevel1("mage");
		SpellCaster spells = mage.GetComponent<SpellCaster>();
		// Holding the button at (20, 20) for two seconds must let the spells cast and produce
		// missiles.
		Input.SetMouse(20, 20);
		Input.SetButton(0, true);
		Host.Wait(2);
		Assert.True(spells.CanAutomaticallyCastSpells());
		Assert.True(GamePlay.Count("Missile(Clone)") > 0);

		Input.SetButton(0, false);
		Host.Frames(2);
		// Two frames after release, casting stops and the mover cannot move.
		Assert.False(spells.CanAutomaticallyCastSpells());
		Assert.False(mage.GetComponent<Mover>().movementEnabled);
		Assert.Empty(Engine.errors);
	}
}
