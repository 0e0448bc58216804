/*
 * Plays level 1 through the GamePlay helpers with host taps, drags and waits, checking the HUD,
 * flinging, fights, rooms, death, pausing, the boss room and saved progress. Most tests start from
 * Landing with StartLevel1, clear the room's spawns where they would interfere, and expect no
 * engine error. WaitUntil gives up silently at its limit, so the asserts after it are what fail.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void Level1StartsWithANamedHeroInTheFirstRoomAndTheHud()
	{
		PlayerFighter hero = GamePlay.StartLevel1();

		Assert.NotEmpty(hero.GetPlayerName());
		Room room = World.GetInstance().GetCurrentRoom();
		Assert.Equal(0, room.GetX());
		Assert.Equal(0, room.GetY());
		// The hero starts in room (0, 0), at most 5 units below the room's centre.
		Assert.InRange(hero.transform.position.y - room.transform.position.y, -5f, 0f);
		// A fresh level 1 hero shows 30 seconds, no gold, POW 2 and no experience.
		Assert.Equal("00:30", Play.Text("Time"));
		Assert.Equal("0g", Play.Text("Gold"));
		Assert.Equal("POW\n2", Play.Text("Power"));
		Assert.Equal("EXP\n0", Play.Text("Experience"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DraggingAimsAndLettingGoFlingsTheHeroWhoBouncesOffTheWalls()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		Mover mover = hero.GetComponent<Mover>();
		Vector3 start = hero.transform.position;

		// A fling down and right must already be moving the hero right when the drag returns; a
		// bounce off the side wall turns x velocity negative within 2 s.
		GamePlay.FlingTowards(2, -3);
		Assert.True(mover.movementEnabled);
		Assert.True(mover.GetVelocity().x > 0);
		Assert.True(hero.transform.position.x > start.x);

		GamePlay.WaitUntil(() => mover.GetVelocity().x < 0, 2);
		Assert.True(mover.GetVelocity().x < 0);
		Assert.InRange(hero.transform.position.x, -2.6f, 2.6f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void AnAimerStartedWhileTheGameIsPausedKeepsRunning()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		// With the pause menu open and the button held on the hero, the aimer is switched on
		// directly; passing means two frames run with no error.
		Host.Tap("Menu");
		Host.Frames(1);
		Vector3 at = Camera.main.WorldToScreenPoint(hero.transform.position);
		Input.SetMouse(at.x, at.y);
		Input.SetButton(0, true);
		GameObject.Find("Aimer").GetComponent<Aimer>().SetActive(true);
		Host.Frames(2);

		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ASwipeWhileMovingSteersAndATapAfterAWallBoosts()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		Mover mover = hero.GetComponent<Mover>();
		MoverUpdaterBooster booster = hero.GetComponent<MoverUpdaterBooster>();
		GamePlay.FlingTowards(0, 4);
		// A straight-up fling has no sideways speed, to two decimals, so the rightward velocity
		// after the horizontal swipe comes from steering.
		Assert.Equal(0, mover.GetVelocity().x, 2);

		Host.Drag(100, 500, 400, 500);
		Assert.True(mover.GetVelocity().x > 0);

		GamePlay.WaitUntil(() => !booster.IsBoosting(), 2);
		float heading = mover.GetVelocity().y;
		// The y velocity changing sign against the heading saved after the boost shows a wall
		// bounce, after which a tap must start a new boost.
		GamePlay.WaitUntil(() => mover.GetVelocity().y * heading < 0, 3);
		Host.Tap(270, 480);
		Assert.True(booster.IsBoosting());
		Assert.Empty(Engine.errors);
	}
}

public class FightTests
{
	[Fact]
	public void AWeakerEnemyHitDiesAndGivesExperienceAndAStrongerOneKillsTheHero()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		// A power-1 copy of the first spawn must die to the fling and give experience.
		Fighter slime = GamePlay.Put<Fighter>(GamePlay.Enemy(0), 0, -2.5f);
		slime.SetPower(1);
		GamePlay.FlingTowards(0, 0);
		GamePlay.WaitUntil(() => slime == null, 2);
		Assert.True(slime == null);
		Assert.True(hero.GetTotalGatheredExperience() > 0);

		GamePlay.WaitUntil(() => !hero.GetComponent<MoverUpdaterBooster>().IsBoosting(), 2);
		// Once the boost ends, a power-99 copy put at the hero's own place kills him with no
		// fling, and the game reports no live player.
		Fighter brute = GamePlay.Put<Fighter>(GamePlay.Enemy(0), hero.transform.localPosition.x, hero.transform.localPosition.y);
		brute.SetPower(99);
		GamePlay.WaitUntil(() => Game.GetInstance().player == null, 2);
		Assert.True(hero == null);
		Assert.False(Game.GetInstance().PlayerIsAlive());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void GearRaisesPowAndACoinRaisesGold()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		// Gear and a 5-gold coin lie below the room centre the hero is flung at; POW goes from 2
		// to 5.
		GamePlay.Put<FighterGear>(Prefabs.gear[1], 0, -3);
		GamePlay.Put<Coin>(World.GetInstance().GetCurrentLevel().spawnGroups[2].levelObjects[1].gameObject, 0, -2).value = 5;
		GamePlay.FlingTowards(0, 0);
		GamePlay.WaitUntil(() => hero.GetComponent<CoinCollector>().GetCoinCount() > 0, 2);
		GamePlay.WaitUntil(() => !hero.GetComponent<MoverUpdaterBooster>().IsBoosting(), 2);

		Assert.Equal(5, hero.GetComponent<CoinCollector>().GetCoinCount());
		Assert.Equal("POW\n5", Play.Text("Power"));
		Assert.Equal("5g", Play.Text("Gold"));
		Assert.Empty(Engine.errors);
	}
}

public class RoomTests
{
	[Fact]
	public void AnOpenExitLeadsToTheNeighbourRoomAfterTheFade()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		Room first = World.GetInstance().GetCurrentRoom();
		// Flinging toward the north exit moves the current room to y = 1; after the 1 s fade the
		// hero is inside it and can fling again.
		Vector3 exit = first.GetExitPosition(0, 1) - first.transform.position;
		GamePlay.FlingTowards(exit.x, exit.y);
		GamePlay.WaitUntil(() => World.GetInstance().GetCurrentRoom() != first, 3);
		Host.Wait(1);

		Room next = World.GetInstance().GetCurrentRoom();
		Assert.Equal(1, next.GetY());
		Assert.InRange(hero.transform.position.y - next.transform.position.y, -5f, 5f);
		Assert.True(Game.GetInstance().player.CanFling());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ALevelLoadsARoomAskedForByItsPlace()
	{
		GamePlay.StartLevel1();
		World.GetInstance().GetCurrentLevel().LoadRoom(0, 1);

		Assert.Equal(1, World.GetInstance().GetCurrentRoom().GetY());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void APortalSendsTheHeroToItsExitAndNotBackWithinItsDelay()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		Teleporter portal = GamePlay.Put<Teleporter>(Content.Portal().gameObject, 0, 1);
		GamePlay.FlingTowards(0, 1);
		// Right after teleporting the portal refuses; putting the hero back on it for two frames
		// must leave him there.
		GamePlay.WaitUntil(() => (hero.transform.position - portal.teleportTarget.position).magnitude < 0.5f, 1);
		Assert.False(portal.CanTeleport());

		hero.transform.position = portal.transform.position;
		Host.Frames(2);
		Assert.InRange(hero.transform.position.x - portal.transform.position.x, -0.5f, 0.5f);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void WhenTheRoomsTimeRunsOutTheDarknessKillsTheHero()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		GamePlay.FlingTowards(0, 0);
		// Setting the room's time to 0.5 s lets the darkness kill the hero within the 2 s wait and
		// be named as killer.
		World.GetInstance().GetCurrentRoom().SetTimeRemaining(0.5f);
		Host.Wait(2);

		Assert.True(hero == null);
		Assert.Equal("The Darkness", Play.Text("KillerName"));
		Assert.Empty(Engine.errors);
	}
}

public class DeathTests
{
	[Fact]
	public void TheDeathScreenNamesTheKillerAndOffersAnAdAndTheRestartCountsTheDeath()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.ClearRoom();
		GamePlay.Put<Fighter>(GamePlay.Enemy(0), 0, 3.5f).SetPower(99);
		// Play.Output collects printed lines, where the analytics stub writes each event; 97 is
		// the enemy's power 99 less the hero's starting 2.
		string died = Play.Output(() =>
		{
			GamePlay.FlingTowards(0, 3.5f);
			GamePlay.WaitUntil(() => hero == null, 3);
		});
		Assert.Contains("Analytics: playerDied {killerName=Slime, killerPowerDifference=97, level=Puddland", died);

		Host.Wait(2);
		Assert.Equal("Slime", Play.Text("KillerName"));
		Assert.Contains(Play.Text("Codger"), GameGUI.GetInstance().normalDeathMessages);
		int gold = SaveSystem.GetCoinCount();
		// The ad tap adds 100 gold but no death is counted until the restart tap brings the hero
		// back.
		Host.Tap("DeathAd");
		Assert.Equal(gold + 100, SaveSystem.GetCoinCount());
		Assert.Equal(0, SaveSystem.GetDeathCountAtLevel(0));

		Host.Tap(270, 300);
		Host.Wait(1);
		Assert.Equal(1, SaveSystem.GetDeathCountAtLevel(0));
		Assert.True(Game.GetInstance().PlayerIsAlive());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ThePauseMenuStopsTheGameUntilResumed()
	{
		GamePlay.StartLevel1();
		GamePlay.FlingTowards(0, 0);
		Host.Tap("Menu");
		Assert.True(Game.GetInstance().IsPaused());
		// While paused the room timer holds for a full second; after Resume it runs down again.
		float time = World.GetInstance().GetCurrentRoom().GetTimeRemaining();
		Host.Wait(1);
		Assert.Equal(time, World.GetInstance().GetCurrentRoom().GetTimeRemaining());

		Host.Tap("Resume");
		Assert.False(Game.GetInstance().IsPaused());
		Host.Wait(1);
		Assert.True(World.GetInstance().GetCurrentRoom().GetTimeRemaining() < time);
	}
}

public class BossTests
{
	[Fact]
	public void TheBossRoomPlacesAWaypointWhereARestartAfterADeathResumes()
	{
		GamePlay.StartLevel1();
		GamePlay.EnterBossRoom();
		// Reaching the boss room saves a waypoint; dying there by timeout and restarting puts a
		// living hero back in the boss room.
		Assert.True(SaveSystem.HasWaypointAtLevel(0));

		GamePlay.FlingTowards(0, -4);
		World.GetInstance().GetCurrentRoom().SetTimeRemaining(0.1f);
		Host.Wait(2);
		Host.Tap(270, 300);
		Host.Wait(1);

		Assert.True(Game.GetInstance().PlayerIsAlive());
		Assert.IsType<BossRoom>(World.GetInstance().GetCurrentRoom());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void DefeatingTheBossWinsTheLevelAndUnlocksTheNext()
	{
		PlayerFighter hero = GamePlay.StartLevel1();
		GamePlay.EnterBossRoom();
		GameObject boss = GameObject.Find("Crab King(Clone)");
		// The crab is held still at 1 hit point and the hero raised to power 100, then flung at up
		// to four times.
		boss.GetComponent<Mover>().movementEnabled = false;
		boss.GetComponent<Fighter>().hitPoints = 1;
		hero.SetPower(100);
		for (int fling = 0; fling < 4 && boss != null; fling++)
		{
			Vector3 bossAt = boss.transform.localPosition;
			GamePlay.FlingTowards(bossAt.x, bossAt.y);
			GamePlay.WaitUntil(() => boss == null || Game.GetInstance().player.CanFling(), 3);
		}
		Assert.True(boss == null);

		GamePlay.WaitUntil(() => Engine.sceneName != "Game", 6);
		Assert.Equal(Globals.LEVEL_SELECT_SCENE, Engine.sceneName);
		// Winning records a score, clears the waypoint and shows the next level's scroll on level
		// select.
		Assert.True(SaveSystem.GetScoreAtLevel(0) > 0);
		Assert.False(SaveSystem.HasWaypointAtLevel(0));
		Assert.True(GameObject.Find("Level2").GetComponent<LevelSelectInteractable>().scroll.activeSelf);
		Assert.Empty(Engine.errors);
	}
}

public class ProgressTests
{
	[Fact]
	public void ANewLevelStartsWithTheHeroSavedAtTheEndOfTheOneBefore()
	{
		Play.From("Landing", () =>
		{
			SaveSystem.SetTutorialWasFinished(true);
			// Level 0's saved experience, name and gear carry into level 2, which has index 1.
			SaveSystem.SetXPAtLevel(0, 20, false);
			SaveSystem.SetNameAtLevel(0, "Thorr", false);
			SaveSystem.SetGearStringAtLevel(0, "Sword:4", false);
		});
		Host.Tap("TapToPlay");
		Host.Tap("Level2");
		Host.Tap("Level2");
		Host.Wait(1);

		PlayerFighter hero = Game.GetInstance().GetPlayerFighter();
		Assert.Equal(1, World.GetInstance().GetCurrentLevelIndex());
		Assert.Equal("Thorr", hero.GetPlayerName());
		Assert.Equal(20, hero.GetTotalGatheredExperience());
		Assert.Equal(4, hero.GetFighterGearForSlot("weapon").GetPower());
		// Power 12: the base 2 shown in the HUD test, 2 * 3 more, and the sword's 4.
		Assert.Equal(2 + 2 * 3 + 4, hero.GetPower());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ARestartFromThePauseMenuForgetsTheWaypointAndStartsOver()
	{
		GamePlay.StartLevel1();
		GamePlay.EnterBossRoom();
		Host.Tap("Menu");
		Host.Tap("Restart");
		Host.Wait(1);

		Assert.False(SaveSystem.HasWaypointAtLevel(0));
		Assert.Equal(0, World.GetInstance().GetCurrentRoom().GetY());
		Assert.Equal(1, SaveSystem.GetDeathCountAtLevel(0));
		Assert.False(Game.GetInstance().IsPaused());
		Assert.Empty(Engine.errors);
	}
}
