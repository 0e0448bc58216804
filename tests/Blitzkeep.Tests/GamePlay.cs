using UnityEngine;

// Playing a level through the host: starting it from the level select, clearing a room, flinging.
public static class GamePlay
{
	public static PlayerFighter StartLevel1(string heroClass = "warrior")
	{
		// Written to the save before play starts: the tutorial as finished and the hero's class.
		Play.From("Landing", () =>
		{
			SaveSystem.SetTutorialWasFinished(true);
			SaveSystem.SetSelectedClass(heroClass);
		});
		Host.Tap("TapToPlay");
		Host.Tap("Level1");
		Host.Wait(1);
		return Game.GetInstance().GetPlayerFighter();
	}

	// Starts a level where the save says the hero reached room (x, y) from below (a boss room, a lesson).
	public static PlayerFighter StartInRoom(int levelIndex, int x, int y)
	{
		Play.From("Landing", () =>
		{
			SaveSystem.SetWaypointPositionAtLevel(levelIndex, new Vector2(x, y));
			SaveSystem.SetWaypointDoorPositionAtLevel(levelIndex, new Vector2(0, -1));
		});
		Host.Tap("TapToPlay");
		World.GetInstance().SetLevel(levelIndex);
		Game.GetInstance().BeginGame();
		Host.Wait(1.5f);
		return Game.GetInstance().GetPlayerFighter();
	}

	// A hero strong enough flings at the boss's weak spot until the boss falls and the level ends.
	public static void DefeatBoss(GameObject boss, GameObject weakSpot)
	{
		StrikeUntil(weakSpot, () => boss == null);
		// Up to six seconds for the win to leave the Game scene.
		WaitUntil(() => Engine.sceneName != "Game", 6);
	}

	// A hero strong enough flings at the boss's weak spot, again from each stop pad it lands on, until done.
	public static void StrikeUntil(GameObject weakSpot, System.Func<bool> done)
	{
		// Power 1000 makes every hit win. At most eight flings are tried, each waiting up to four
		// seconds for the hero to be able to fling.
		Game.GetInstance().GetPlayerFighter().SetPower(1000);
		for (int fling = 0; fling < 8 && !done(); fling++)
		{
			WaitUntil(() => Game.GetInstance().player.CanFling(), 4);
			// FlingTowards takes room coordinates, so the room's position is subtracted.
			Vector3 at = weakSpot.transform.position - World.GetInstance().GetCurrentRoom().transform.position;
			FlingTowards(at.x, at.y);
			WaitUntil(() => done() || Game.GetInstance().player.CanFling(), 4);
		}
	}

	/// <summary>
	/// Names must match exactly, so spawned copies are counted as "Name(Clone)".
	/// </summary>
	public static int Count(string name)
	{
		int count = 0;
		foreach (GameObject g in Engine.SceneObjects())
		{
			if (g.name == name)
			{
				count++;
			}
		}
		return count;
	}

	// Takes everything spawned out of the current room.
	public static void ClearRoom()
	{
		Transform container = World.GetInstance().GetCurrentEntityContainer();
		// The loop relies on Destroy being deferred as in Unity, so childCount and the indices
		// hold until the frame below removes the children.
		for (int i = 0; i < container.childCount; i++)
		{
			Object.Destroy(container.GetChild(i).gameObject);
		}
		Host.Frames(1);
	}

	// Puts a copy of a prefab in the current room, at a place in room coordinates.
	public static T Put<T>(GameObject prefab, float x, float y) where T : Component
	{
		GameObject thing = Object.Instantiate(prefab);
		thing.transform.parent = World.GetInstance().GetCurrentEntityContainer();
		thing.transform.localPosition = new Vector3(x, y, 0);
		Mover mover = thing.GetComponent<Mover>();
		if (mover != null)
		{
			// Movement is turned off so the copy stays where it was put.
			mover.movementEnabled = false;
		}
		return thing.GetComponent<T>();
	}

	public static GameObject Enemy(int index)
	{
		return World.GetInstance().GetCurrentLevel().spawnGroups[0].levelObjects[index].gameObject;
	}

	// Presses on the hero, drags towards the point (in room coordinates) and lets go.
	public static void FlingTowards(float x, float y)
	{
		Vector3 from = Camera.main.WorldToScreenPoint(Game.GetInstance().player.transform.position);
		Vector3 to = Camera.main.WorldToScreenPoint(World.GetInstance().GetCurrentRoom().transform.position + new Vector3(x, y, 0));
		// Only the direction counts: the drag is always 150 screen pixels from the hero, whatever
		// the distance to the point.
		Vector3 direction = (to - from).normalized;
		Host.Drag(from.x, from.y, from.x + direction.x * 150, from.y + direction.y * 150);
	}

	// Goes north through the rooms' exits to the boss room.
	public static void EnterBossRoom()
	{
		// There is no limit on rooms. Each one is cleared so nothing blocks the fling north, and
		// the loop runs until a BossRoom is current.
		while (!(World.GetInstance().GetCurrentRoom() is BossRoom))
		{
			ClearRoom();
			Room room = World.GetInstance().GetCurrentRoom();
			Vector3 exit = room.GetExitPosition(0, 1) - room.transform.position;
			FlingTowards(exit.x, exit.y);
			WaitUntil(() => World.GetInstance().GetCurrentRoom() != room, 3);
			// A second for the fade before the next room is cleared.
			Host.Wait(1);
		}
	}

	public static void WaitUntil(System.Func<bool> done, float seconds)
	{
		// Gives up silently after the given seconds, counted in frame times. done is checked
		// before each frame, so a condition already true costs no frame.
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime)
		{
			Host.Frames(1);
		}
	}
}
