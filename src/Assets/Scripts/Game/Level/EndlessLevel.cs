/*
 * Builds an unbounded grid of rooms on demand, keyed by "x,y" strings, and keeps alive only the
 * room being entered and its four orthogonal neighbours. Moving to a coordinate creates the room
 * if it is absent: the theme and spawn groups are re-rolled, the room is built from the first
 * prefab, recorded in both the live map and the visited map, linked to its neighbours, and given
 * walls, doors and exits. Every roomCountBeforeBonusTheme-th created room switches to the bonus
 * theme and hero sprite. Enemy and gear power scale with the created-room count, and exits toward
 * visited coordinates are locked.
 */
using System.Collections;
using UnityEngine;

public class EndlessLevel : Level
{
	public LevelTheme[] possibleThemes;
	public LevelSpawnGroup[] spawnGroupsTheme0;

	public LevelSpawnGroup[] spawnGroupsTheme1;

	public LevelSpawnGroup[] spawnGroupsTheme2;

	public LevelSpawnGroup[] spawnGroupsTheme3;

	public LevelSpawnGroup[] spawnGroupsTheme4;

	public LevelTheme bonusTheme;

	public LevelSpawnGroup[] spawnGroupsBonusTheme;

	public Sprite[] bonusHeroSprites;

	public int requiredGearCountForUpgrade = 4;

	public int roomCountBeforeBonusTheme = 10;

	public int enemyPowerChangeEachRoom = 6;

	public int gearPowerChangeEachRoom = 1;

	public bool powerBasedOnRoomCount = true;

	public float powerChangeRamp = 1.25f;

	/// <summary>
	/// Live rooms by key; entries are removed when distant rooms are pruned.
	/// </summary>
	protected Hashtable roomsMap;

	/// <summary>
	/// Every coordinate created since the last DestroyRooms; unlike roomsMap it is never pruned, so
	/// it still drives exit locking after a room is gone.
	/// </summary>
	protected Hashtable visitedMap;

	/// <summary>
	/// Rooms created since the last reset; it sets both the bonus-theme cadence and the power ramp.
	/// </summary>
	protected int roomCreatedCount;

	protected Sprite regularHeroSprite;

	public override void Awake()
	{
		roomCreatedCount = 0;
		width = 0;
		height = 0;
		roomsMap = new Hashtable();
		visitedMap = new Hashtable();
		base.Awake();
		// The normal sprite is cached here so RandomizeTheme can restore it after a bonus room.
		if (Game.GetInstance().GetPlayerFighter().IsMale())
		{
			regularHeroSprite = Game.GetInstance().GetPlayerFighter().maleSprite;
		}
		else
		{
			regularHeroSprite = Game.GetInstance().GetPlayerFighter().femaleSprite;
		}
	}

	public override void ReloadLevel()
	{
		RandomizeTheme();
		DestroyRooms();
		CreateRooms();
		PlayRoomMusic(GetStartingRoomPos());
		highScoreAtStart = SaveSystem.GetScoreAtLevel(World.GetInstance().GetCurrentLevelIndex());
	}

	public override void TransitionToRoom(int x, int y)
	{
		// A missing room is built on demand, so any coordinate can be entered.
		Room room = GetRoom(x, y);
		if (room == null)
		{
			room = CreateLinkedRoom(x, y);
		}
		TransitionToRoom(room);
	}

	public override void TransitionToRoom(Room r, Exit sourceExit)
	{
		// Pruning runs first, so afterwards only rooms within Manhattan distance one of r remain.
		DestroyRoomsExceptConnecting(r);
		SetSpawnOrientationForRoom(r);
		base.TransitionToRoom(r, sourceExit);
	}

	public override void SetUpExitsForTransition(Room targetRoom, Vector2 enteredExitPos)
	{
		targetRoom.SetEnteredExitPosition(enteredExitPos);
		// Each exit is locked when its neighbouring coordinate was visited; for example, entering
		// (1,0) from (0,0) locks the west exit because (0,0) is in visitedMap.
		int x = targetRoom.GetX();
		int y = targetRoom.GetY();
		(targetRoom as EndlessRoom).SetClosedExits(HasVisitedRoom(x, y + 1), HasVisitedRoom(x, y - 1), HasVisitedRoom(x + 1, y), HasVisitedRoom(x - 1, y));
	}

	protected virtual Room CreateLinkedRoom(int x, int y)
	{
		// An existing room is not rebuilt; it is only relinked and gets fresh walls, doors and
		// exits.
		Room room = GetRoom(x, y);
		if (room == null)
		{
			// The theme is re-rolled before creation so the new room uses freshly chosen spawn
			// groups.
			RandomizeTheme();
			room = CreateRoom(GetRoomPrefab(x, y), x, y);
			SetRoom(room, x, y);
			roomCreatedCount++;
		}
		LinkRoom(room);
		room.CreateWallsAndDoors(this);
		room.LinkExits();
		return room;
	}

	protected override void CreateRooms()
	{
		// Only the origin is created here; every other room is created lazily through
		// TransitionToRoom.
		rooms = new Room[0];
		CreateLinkedRoom(0, 0);
	}

	protected override void CreateRoomParts()
	{
	}

	protected override void LinkRooms()
	{
	}

	protected override void LinkRoom(Room r)
	{
		// Links are set both ways so that neighbours point back to r; a missing neighbour leaves
		// that side null.
		Room north = GetRoom(r.GetX(), r.GetY() + 1);
		Room south = GetRoom(r.GetX(), r.GetY() - 1);
		Room east = GetRoom(r.GetX() + 1, r.GetY());
		Room west = GetRoom(r.GetX() - 1, r.GetY());
		r.north = north;
		r.south = south;
		r.east = east;
		r.west = west;
		if (north != null)
		{
			north.south = r;
		}
		if (south != null)
		{
			south.north = r;
		}
		if (east != null)
		{
			east.west = r;
		}
		if (west != null)
		{
			west.east = r;
		}
	}

	protected override void DestroyRooms()
	{
		if (roomsMap == null)
		{
			return;
		}
		foreach (string key in roomsMap.Keys)
		{
			Destroy((roomsMap[key] as Room).gameObject);
		}
		// Both maps and the counter are reset, so the next creation starts again at count zero.
		roomsMap.Clear();
		visitedMap.Clear();
		roomCreatedCount = 0;
	}

	protected override void SetupRoom(Room r, int x, int y, Vector2 valueRangeScale, bool isStartRoom)
	{
		r.Setup(this, x, y, 0f, 1f, isStartRoom ? 1f : 0f);
		if (Game.GetInstance().PlayerIsAlive())
		{
			EndlessRoom endlessRoom = r as EndlessRoom;
			// The gear power is the lowest power among the player's gear, raised by one when every
			// piece has the same power and the count reaches requiredGearCountForUpgrade; for
			// example, 2,2,2,2 with the default of 4 gives 3, and 2,3,3,3 gives 2. An empty list
			// leaves both values at -1.
			int highestGearPower = -1;
			int lowestGearPower = -1;
			ArrayList fighterGearList = Game.GetInstance().GetPlayerFighter().GetFighterGearList();
			for (int i = 0; i < fighterGearList.Count; i++)
			{
				FighterGear fighterGear = fighterGearList[i] as FighterGear;
				if (highestGearPower < 0 || fighterGear.GetPower() > highestGearPower)
				{
					highestGearPower = fighterGear.GetPower();
				}
				if (lowestGearPower < 0 || fighterGear.GetPower() < lowestGearPower)
				{
					lowestGearPower = fighterGear.GetPower();
				}
			}
			int gearPower = lowestGearPower;
			if (lowestGearPower == highestGearPower && fighterGearList.Count >= requiredGearCountForUpgrade)
			{
				gearPower = highestGearPower + 1;
			}
			if (powerBasedOnRoomCount)
			{
				// The enemy bonus is the ramped power for the previous count, truncated to an int.
				endlessRoom.SetPowerBonuses((int)GetPowerChangeForRoom(roomCreatedCount - 1), gearPower);
			}
			else
			{
				endlessRoom.SetPowerBonuses(Game.GetInstance().GetPlayerFighter().GetNormalizedWarriorPower(), gearPower);
			}
		}
	}

	protected override void SetRoom(Room r, int x, int y)
	{
		string roomKey = GetRoomKey(x, y);
		roomsMap[roomKey] = r;
		visitedMap[roomKey] = true;
	}

	public override Room GetRoom(int x, int y)
	{
		return GetRoom(GetRoomKey(x, y));
	}

	/// <summary>
	/// The Hashtable indexer returns null for a missing key, so an absent room comes back as null.
	/// </summary>
	protected virtual Room GetRoom(string key)
	{
		return roomsMap[key] as Room;
	}

	protected string GetRoomKey(int x, int y)
	{
		// For example, (3,-2) becomes "3,-2", so distinct coordinates give distinct keys.
		return x + "," + y;
	}

	protected override GameObject GetRoomPrefab(int x, int y)
	{
		return roomPrefabs[0];
	}

	protected bool HasVisitedRoom(int x, int y)
	{
		// True for any coordinate created since the last DestroyRooms, even after it was pruned.
		return visitedMap[GetRoomKey(x, y)] != null;
	}

	protected void DestroyRoomsExceptConnecting(Room room)
	{
		ArrayList destroyedKeys = new ArrayList();
		foreach (string key in roomsMap.Keys)
		{
			Room other = roomsMap[key] as Room;
			// Manhattan distance: the room at (2,0) against another at (1,1) gives 1+1=2, so that
			// other room is destroyed.
			int distance = Mathf.Abs(room.GetX() - other.GetX()) + Mathf.Abs(room.GetY() - other.GetY());
			if (distance > 1)
			{
				Destroy(other.gameObject);
				destroyedKeys.Add(key);
			}
		}
		// Keys are removed after the loop because changing a Hashtable during enumeration throws
		// an InvalidOperationException.
		for (int i = 0; i < destroyedKeys.Count; i++)
		{
			roomsMap.Remove((string)destroyedKeys[i]);
		}
	}

	protected override void InitializeSpawnGroups(bool isWaypoint)
	{
		for (int i = 0; i < spawnGroups.Length; i++)
		{
			LevelSpawnGroup levelSpawnGroup = spawnGroups[i];
			if (levelSpawnGroup.GetGroupId().Equals("enemies"))
			{
				// The width of the enemy sort window is the power gain to the next room; with the
				// defaults and a count of 1, 6·2^1.25 − 6·1 ≈ 8.27.
				float powerChange = GetPowerChangeForRoom(roomCreatedCount + 1) - GetPowerChangeForRoom(roomCreatedCount);
				levelSpawnGroup.maxSortValue = levelSpawnGroup.minSortValue + powerChange;
			}
			else if (levelSpawnGroup.GetGroupId().Equals("gear"))
			{
				int gearPower = 1;
				int gearCount = 0;
				if (Game.GetInstance().PlayerIsAlive())
				{
					ArrayList fighterGearList = Game.GetInstance().GetPlayerFighter().GetFighterGearList();
					gearCount = fighterGearList.Count;
					// With no gear the value stays at 1; otherwise 99999 is overwritten by the
					// first item.
					int lowestGearPower = fighterGearList.Count <= 0 ? 1 : 99999;
					for (int j = 0; j < fighterGearList.Count; j++)
					{
						FighterGear fighterGear = fighterGearList[j] as FighterGear;
						lowestGearPower = Mathf.Min(lowestGearPower, fighterGear.GetPower());
					}
					gearPower = lowestGearPower;
				}
				// Holding three or more pieces lifts both bounds by gearPowerChangeEachRoom, so
				// the only gear offered is exactly that power.
				if (gearCount >= 3)
				{
					gearPower += gearPowerChangeEachRoom;
				}
				levelSpawnGroup.minSortValue = gearPower;
				levelSpawnGroup.maxSortValue = gearPower;
			}
		}
		base.InitializeSpawnGroups(isWaypoint);
	}

	protected void RandomizeTheme()
	{
		// The bonus theme applies when the count is a positive multiple of the interval, for
		// example 10 or 20 with the default.
		if (roomCreatedCount > 0 && roomCreatedCount % roomCountBeforeBonusTheme == 0)
		{
			theme = bonusTheme;
			spawnGroups = spawnGroupsBonusTheme;
			(Game.GetInstance().GetPlayer().GetComponent<Renderer>() as SpriteRenderer).sprite = bonusHeroSprites[Random.Range(0, bonusHeroSprites.Length)];
		}
		else
		{
			// Random.Range with integers excludes the maximum. Only indices 0–4 map to arrays, and
			// any other index keeps the previous spawnGroups.
			int themeIndex = Random.Range(0, possibleThemes.Length);
			theme = possibleThemes[themeIndex];
			if (themeIndex == 0)
			{
				spawnGroups = spawnGroupsTheme0;
			}
			else if (themeIndex == 1)
			{
				spawnGroups = spawnGroupsTheme1;
			}
			else if (themeIndex == 2)
			{
				spawnGroups = spawnGroupsTheme2;
			}
			else if (themeIndex == 3)
			{
				spawnGroups = spawnGroupsTheme3;
			}
			else if (themeIndex == 4)
			{
				spawnGroups = spawnGroupsTheme4;
			}
			(Game.GetInstance().GetPlayer().GetComponent<Renderer>() as SpriteRenderer).sprite = regularHeroSprite;
		}
		PopulateSpawnGroupsByKey();
		InitializeSpawnGroups(false);
		// True at bonus counts and at the count just after them, for example 10 and 11; it clears
		// the sprite on every gear item.
		if ((roomCreatedCount > 0 && roomCreatedCount % roomCountBeforeBonusTheme == 0) || (roomCreatedCount - 1 > 0 && (roomCreatedCount - 1) % roomCountBeforeBonusTheme == 0))
		{
			ArrayList fighterGearList = Game.GetInstance().GetPlayerFighter().GetFighterGearList();
			for (int i = 0; i < fighterGearList.Count; i++)
			{
				FighterGear fighterGear = fighterGearList[i] as FighterGear;
				(fighterGear.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = null;
			}
		}
	}

	protected void SetSpawnOrientationForRoom(Room r)
	{
		// The first room, entered with no current room, is oriented North.
		if (currentRoom == null)
		{
			r.SetSpawnOrientation(Room.WallDirection.North);
			return;
		}
		int deltaX = r.GetX() - currentRoom.GetX();
		int deltaY = r.GetY() - currentRoom.GetY();
		r.SetSpawnOrientation(r.GetWallDirectionFromDelta(deltaX, deltaY));
	}

	protected float GetPowerChangeForRoom(int roomNumber)
	{
		if (powerBasedOnRoomCount)
		{
			// Superlinear growth: for room 4, 6·4^1.25 ≈ 33.94. When power is not based on room
			// count, it is the flat per-room value.
			return enemyPowerChangeEachRoom * Mathf.Pow(roomNumber, powerChangeRamp);
		}
		return enemyPowerChangeEachRoom;
	}
}
