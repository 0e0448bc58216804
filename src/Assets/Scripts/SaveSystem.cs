/*
 * Stores a fighter game's progress in Unity's PlayerPrefs through static methods that each build a
 * dotted string key and read or write one value. Per-level values live under keys such as
 * "player.xp.3". A waypoint copy of the same value adds the bare suffix "waypoint", giving
 * "player.xp.3waypoint". Values that span levels (coins, tech purchases, flags) live under
 * "user.<name>". Save paths pull data from a PlayerFighter and its CoinCollector, assign paths
 * push stored data back into a fighter, and gear travels as a comma-joined string of name:power
 * entries that GearSaveData turns back into prefab instances.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds no instance state: every value lives in PlayerPrefs, so all callers share one store and
/// any write is seen by the next read.
/// </summary>
public class SaveSystem
{
	/// <summary>
	/// Key segments joined with dots by the key builders below; changing any of these strings
	/// leaves data already saved under the old key unreachable.
	/// </summary>
	public const string PLAYER_KEY = "player";
	public const string XP_KEY = "xp";
	/// <summary>
	/// Shared by the per-level key "player.kills.&lt;level&gt;" and the user-wide total
	/// "user.kills".
	/// </summary>
	public const string KILL_COUNT = "kills";
	public const string NAME_KEY = "name";
	public const string MALE_KEY = "isMale";
	public const string GEAR_KEY = "gear";
	public const string CLASS_KEY = "class";
	public const string DEATH_COUNT_KEY = "deaths";
	public const string SCORE_KEY = "score";
	public const string NORMALIZED_POWER_KEY = "normalizedPower";
	public const string WAYPOINT_KEY = "waypoint";
	/// <summary>
	/// WAYPOINT_KEY serves twice: as a path segment in "player.waypoint.&lt;level&gt;.x" and as the
	/// bare suffix appended by GetWaypointKeyFromKey.
	/// </summary>
	public const string WAYPOINT_KEY_X = "x";
	public const string WAYPOINT_KEY_Y = "y";
	public const string WAYPOINT_KEY_DOOR_X = "doorX";
	public const string WAYPOINT_KEY_DOOR_Y = "doorY";

	/// <summary>
	/// Prefix for values kept across all levels rather than per level.
	/// </summary>
	public const string USER_KEY = "user";
	public const string TECH_KEY = "tech";
	public const string COIN_COUNT_KEY = "coinCount";
	public const string COIN_COUNT_ALL_TIME_KEY = "coinCountAllTime";
	public const string SELECTED_CLASS_KEY = "selectedClass";
	/// <summary>
	/// Tech ids are appended to "user.tech.", so the timer bonus lives at "user.tech.timerBonus".
	/// </summary>
	public const string TIMER_TECH_KEY = "timerBonus";
	public const string AIMER_TECH_KEY = "aimerBonus";
	public const string GOLD_TECH_KEY = "goldBonus";
	public const string MAGNET_TECH_KEY = "magnetBonus";
	public const string SPEED_TECH_KEY = "speedBonus";
	public const string BOOST_TECH_KEY = "boostBonus";
	public const string WAYPOINT_TECH_KEY = "waypointItemCount";
	public const string TUTORIAL_FINISHED_KEY = "finishedTutorial";
	public const string INITIAL_SCORE_SUBMITTED_KEY = "submittedScore";
	public const string PLAYER_NAME_PREFIX_KEY = "nameCount";
	public const string RATED_KEY = "rated";
	public const string LAST_TIME_SHOWN_RATED_KEY = "lastShownRated";
	public const string AIM_BEHIND_KEY = "aimBehind";

	public SaveSystem() {}

	//
	// level-based data
	//
	
	public static void SavePlayerStateForLevel(int levelIndex, PlayerFighter player)
	{
		// A normal save is written only when it beats the score already stored for the level.
		DoSavePlayerState(levelIndex, player, false);
	}
	
	public static void SavePlayerWaypointStateForLevel(int levelIndex, PlayerFighter player)
	{
		// Writes the waypoint copies of the player fields with no score check, then records the
		// current room's position and the exit position it was entered through.
		DoSavePlayerState(levelIndex, player, true);

		// Reads the World's current room at call time, so the stored position is wherever the
		// player is when this runs.
		Room currentRoom = World.GetInstance().GetCurrentRoom();
		SetWaypointPositionAtLevel(levelIndex, new Vector2(currentRoom.GetX(), currentRoom.GetY()));
		SetWaypointDoorPositionAtLevel(levelIndex, currentRoom.GetEnteredExitPosition());
	}

	protected static void DoSavePlayerState(int levelIndex, PlayerFighter player, bool isWaypoint)
	{
		// For a normal save, a score not higher than the stored one (0 when none) returns before
		// anything is written, including the user-wide kill total; with 120 stored, a new 120 is
		// dropped and 121 is kept. A waypoint save skips the check and never writes a score key.
		int score = player.FindScore();
		if(!isWaypoint && score <= GetScoreAtLevel(levelIndex))
		{
			return;
		}

		if(!isWaypoint)
		{
			SetScoreAtLevel(levelIndex, score, isWaypoint);
		}
		SetXPAtLevel(levelIndex, player.GetTotalGatheredExperience(), isWaypoint);
		SetKillCountAtLevel(levelIndex, player.GetKillCount(), isWaypoint);
		SetNameAtLevel(levelIndex, player.GetPlayerName(), isWaypoint);
		SetIsMaleAtLevel(levelIndex, player.IsMale(), isWaypoint);
		SetNormalizedPowerAtLevel(levelIndex, player.GetNormalizedWarriorPower(), isWaypoint);

		// Joins entries with commas, so "sword:3" and "shield:5" give "sword:3,shield:5", the
		// name:power form GearSaveData parses; an empty gear list gives the empty string, which
		// reads back as no gear.
		string gearString = string.Empty;
		ArrayList gear = player.GetGearNameAndPowerList();
		for(int i = 0; i < gear.Count; i++)
		{
			// The as-cast yields null for a non-string element, and concatenating null adds
			// nothing to the string.
			string gearSave = (gear[i] as string);
			if(i > 0)
			{
				gearString += ",";
			}
			gearString += gearSave;
		}
		SetGearStringAtLevel(levelIndex, gearString, isWaypoint);

		// global stats to track
		SetUserKillCount(GetUserKillCount() + player.GetKillCountThisRun());
	}



	/// <summary>
	/// Adds only the change since the last stored count to the all-time total: 10 stored and 25 in
	/// the collector stores 25 and adds 15, while a lower count subtracts the difference. Without a
	/// CoinCollector nothing is written.
	/// </summary>
	public static void SavePlayerCoinState(PlayerFighter player)
	{
		CoinCollector coinCollector = player.GetComponent(typeof(CoinCollector)) as CoinCollector;
		if(coinCollector != null)
		{
			int coinCount = coinCollector.GetCoinCount();
			// Read before SetCoinCount overwrites it, because the all-time delta needs the old
			// value.
			int oldCoinCount = GetCoinCount();

			SetCoinCount(coinCount);
			SetCoinCountAllTime(GetCoinCountAllTime() + (coinCount - oldCoinCount));
		}
	}

	public static void AssignPlayerStateForLevel(int levelIndex, PlayerFighter player)
	{
		DoAssignPlayerState(levelIndex, player, false);
	}

	public static void AssignPlayerWaypointStateForLevel(int levelIndex, PlayerFighter player)
	{
		DoAssignPlayerState(levelIndex, player, true);
	}

	protected static void DoAssignPlayerState(int levelIndex, PlayerFighter player, bool isWaypoint)
	{
		// Each field comes from either the normal or the waypoint key; missing keys fall back to 0
		// XP, 0 kills, an empty name and male. XP is passed to GainExperience rather than assigned
		// through a setter.
		player.GainExperience(isWaypoint ? GetXPAtLevelWaypoint(levelIndex) : GetXPAtLevel(levelIndex));
		player.SetKillCount(isWaypoint ? GetKillCountAtLevelWaypoint(levelIndex) : GetKillCountAtLevel(levelIndex));
		player.SetPlayerName(isWaypoint ? GetNameAtLevelWaypoint(levelIndex) : GetNameAtLevel(levelIndex));
		player.SetIsMale(isWaypoint ? GetIsMaleAtLevelWaypoint(levelIndex) : GetIsMaleAtLevel(levelIndex));

		// assign gear
		ArrayList gearSaveData = (isWaypoint ? GetGearSaveDataAtLevelWaypoint(levelIndex) : GetGearSaveDataAtLevel(levelIndex));
		// Each stored entry becomes a fresh gear instance the fighter picks up; entries whose
		// prefab lookup failed were already dropped by the parser.
		for(int i = 0; i < gearSaveData.Count; i++)
		{
			player.PickupFighterGear((gearSaveData[i] as GearSaveData).CreateFighterGear(), false);
		}

		CoinCollector coinCollector = player.GetComponent(typeof(CoinCollector)) as CoinCollector;
		if(coinCollector != null)
		{
			// Coins come from the user-wide count, not the level, so normal and waypoint restores
			// both get the same value.
			coinCollector.SetCoinCount(GetCoinCount());
		}
	}


	public static GameObject CreatePlayerVisualForLevel(int levelIndex, GameObject playerVisualPrefab, GameObject gearVisualPrefab)
	{
		// Builds a display-only figure from the level's normal gear list, not the waypoint copy;
		// each entry gets a child object showing the gear prefab's sprite.
		GameObject playerObj = GameObject.Instantiate(playerVisualPrefab) as GameObject;
		ArrayList gearSaveData = GetGearSaveDataAtLevel(levelIndex);
		for(int i = 0; i < gearSaveData.Count; i++)
		{
			GearSaveData gearSave = gearSaveData[i] as GearSaveData;
			SpriteRenderer gearVisual = (GameObject.Instantiate(gearVisualPrefab) as GameObject).GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
			gearVisual.sprite = (gearSave.prefab.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite;
			gearVisual.transform.parent = playerObj.transform;

			Vector3 gearVisualPos = gearVisual.transform.localPosition;
			// Local depth is the prefab's world z divided by 100, so a prefab at z 250 sits at 2.5
			// under the player, keeping the pieces in the same depth order as their prefabs.
			gearVisualPos.z = gearSave.prefab.transform.position.z / 100.0f;
			gearVisual.transform.localPosition = gearVisualPos;
		}

		return playerObj;
	}


	public static bool DataExistsAtLevel(int levelIndex)
	{
		// The XP key is the marker: every normal save that passes the score check writes it, and
		// EraseLevelData removes it.
		return PlayerPrefs.HasKey(GetXPKey(levelIndex));
	}

	//
	// counts and unlocks
	//

	public static void EraseData()
	{
		// Deletes every PlayerPrefs key, including user-wide coins, tech counts and flags, not
		// just level data.
		PlayerPrefs.DeleteAll();
	}
	
	public static void EraseLevelData()
	{
		// Falls back to 10 levels when no World instance exists.
		int numLevels = 10;
		if(World.GetInstance() != null)
		{
			numLevels = World.GetInstance().levelPrefabs.Length;
		}

		// erase data from -1 to numLevels
		for(int i = -1; i <= numLevels; i++)
		{
			// Covers indices -1 through numLevels inclusive, so 5 level prefabs clear -1 to 5,
			// seven indices. Only XP and score keys go; name, gear, kill, power and waypoint keys
			// stay in place, but DataExistsAtLevel reports false once XP is gone.
			PlayerPrefs.DeleteKey(GetXPKey(i));
            PlayerPrefs.DeleteKey(GetScoreKey(i));
		}
	}

	public static int GetMaximumUnlockedLevel()
	{
		if(World.GetInstance() != null)
		{
			// Data at the last level unlocks everything, and the result is one past the last
			// index.
			if(DataExistsAtLevel(World.GetInstance().levelPrefabs.Length - 1))
			{
				return World.GetInstance().levelPrefabs.Length;
			}

			// loop through and find the max possible unlock
			for(int i = World.GetInstance().levelPrefabs.Length - 1; i >= 0; i--)
			{
				// At index 0 an unfinished tutorial reports -1 before index -1's data is checked.
				if(i == 0 && !WasTutorialFinished())
				{
					return -1;
				}

				// unlock if previous level has data
				if(i >= 0 && DataExistsAtLevel(i - 1))
				{
					// Level i is unlocked when level i-1 has data; at i = 0 this checks index -1.
					// With 5 levels and data at 0 and 1, i=4 and i=3 fail and i=2 sees data at 1,
					// returning 2. With no data anywhere and the tutorial finished, the loop ends
					// and 0 is returned.
					return i;
				}
			}
		}

		// default to first level
		return 0;
	}

	//
	// get
	//
	
	public static int GetXPAtLevel(int levelIndex)
	{
		return PlayerPrefs.GetInt(GetXPKey(levelIndex), 0);
	}
	
	public static int GetScoreAtLevel(int levelIndex)
	{
		return PlayerPrefs.GetInt(GetScoreKey(levelIndex), 0);
	}

	public static int GetKillCountAtLevel(int levelIndex)
	{
		return PlayerPrefs.GetInt(GetKillCountKey(levelIndex), 0);
	}
	
	public static string GetNameAtLevel(int levelIndex)
	{
		return PlayerPrefs.GetString(GetNameKey(levelIndex), string.Empty);
	}
	
	public static ArrayList GetGearSaveDataAtLevel(int levelIndex)
	{
		if(PlayerPrefs.HasKey(GetGearKey(levelIndex)))
		{
			return GetGearSaveDataFromString(PlayerPrefs.GetString(GetGearKey(levelIndex)));
		}
		
		return new ArrayList();
	}

	public static bool GetIsMaleAtLevel(int levelIndex)
	{
		// A missing key reads as male, since the default is 1.
		return PlayerPrefs.GetInt(GetIsMaleKey(levelIndex), 1) == 1;
	}

	public static string GetClassAtLevel(int levelIndex)
	{
		// A missing key reads as "warrior".
		return PlayerPrefs.GetString(GetClassKey(levelIndex), "warrior");
	}

	public static int GetDeathCountAtLevel(int levelIndex)
	{
		return PlayerPrefs.GetInt(GetDeathCountKey(levelIndex), 0);
	}

	public static int GetNormalizedPowerAtLevel(int levelIndex)
	{
		// Negative indices report 0 without reading PlayerPrefs.
		if(levelIndex < 0)
			return 0;

		return PlayerPrefs.GetInt(GetNormalizedPowerKey(levelIndex), 0);
	}

	public static bool HasNormalizedPowerAtLevel(int levelIndex)
	{
		return PlayerPrefs.HasKey(GetNormalizedPowerKey(levelIndex));
	}
	
	public static int GetXPAtLevelWaypoint(int levelIndex)
	{
		// Waypoint getters read the normal key with "waypoint" appended, such as
		// "player.xp.2waypoint", and use the same defaults as the normal getters.
		return PlayerPrefs.GetInt(GetWaypointKeyFromKey(GetXPKey(levelIndex)), 0);
	}
	
	public static int GetKillCountAtLevelWaypoint(int levelIndex)
	{
		return PlayerPrefs.GetInt(GetWaypointKeyFromKey(GetKillCountKey(levelIndex)), 0);
	}
	
	public static string GetNameAtLevelWaypoint(int levelIndex)
	{
		return PlayerPrefs.GetString(GetWaypointKeyFromKey(GetNameKey(levelIndex)), string.Empty);
	}
	
	public static ArrayList GetGearSaveDataAtLevelWaypoint(int levelIndex)
	{
		if(PlayerPrefs.HasKey(GetWaypointKeyFromKey(GetGearKey(levelIndex))))
		{
			return GetGearSaveDataFromString(PlayerPrefs.GetString(GetWaypointKeyFromKey(GetGearKey(levelIndex))));
		}
		
		return new ArrayList();
	}
	
	public static bool GetIsMaleAtLevelWaypoint(int levelIndex)
	{
		return PlayerPrefs.GetInt(GetWaypointKeyFromKey(GetIsMaleKey(levelIndex)), 1) == 1;
	}
	
	public static string GetClassAtLevelWaypoint(int levelIndex)
	{
		return PlayerPrefs.GetString(GetWaypointKeyFromKey(GetClassKey(levelIndex)), "warrior");
	}
	
	public static int GetDeathCountAtLevelWaypoint(int levelIndex)
	{
		return PlayerPrefs.GetInt(GetWaypointKeyFromKey(GetDeathCountKey(levelIndex)), 0);
	}

	public static Vector2 GetWaypointPosAtLevel(int levelIndex)
	{
		// Positions are stored as whole numbers; a level with no waypoint reads as (0, 0).
		return new Vector2(PlayerPrefs.GetInt(GetWaypointXKey(levelIndex), 0), PlayerPrefs.GetInt(GetWaypointYKey(levelIndex), 0));
	}
	
	public static Vector2 GetWaypointDoorPosAtLevel(int levelIndex)
	{
		return new Vector2(PlayerPrefs.GetInt(GetWaypointDoorXKey(levelIndex), 0), PlayerPrefs.GetInt(GetWaypointDoorYKey(levelIndex), 0));
	}

	public static bool HasWaypointAtLevel(int levelIndex)
	{
		// Only the X key signals a waypoint; ClearWaypointAtLevel deletes just that key, which is
		// enough to make this false.
		return PlayerPrefs.HasKey(GetWaypointXKey(levelIndex));
	}
	
	public static int GetCoinCount()
	{
		// User-wide; per-level saves never write it, only SavePlayerCoinState and SetCoinCount do.
		return PlayerPrefs.GetInt(GetCoinCountKey(), 0);
	}
	
	public static int GetCoinCountAllTime()
	{
		return PlayerPrefs.GetInt(GetCoinCountAllTimeKey(), 0);
	}
	
	public static int GetUserKillCount()
	{
		return PlayerPrefs.GetInt(GetUserKillCountKey(), 0);
	}
	
	public static int GetTechPurchaseCount(string techId)
	{
		return PlayerPrefs.GetInt(GetTechKey(techId), 0);
	}
	
	public static string GetSelectedClass()
	{
		return PlayerPrefs.GetString(GetSelectedClassKey(), "warrior");
	}

	public static int GetTimerBonusAmount()
	{
		return PlayerPrefs.GetInt(GetTimerKey(), 0);
	}
	
	public static int GetAimerBonusAmount()
	{
		return PlayerPrefs.GetInt(GetAimerKey(), 0);
	}
	
	public static int GetGoldBonusAmount()
	{
		return PlayerPrefs.GetInt(GetGoldBonusKey(), 0);
	}
	
	public static int GetMagnetBonusAmount()
	{
		return PlayerPrefs.GetInt(GetMagnetBonusKey(), 0);
	}
	
	public static int GetSpeedBonusAmount()
	{
		return PlayerPrefs.GetInt(GetSpeedBonusKey(), 0);
	}
	
	public static int GetBoostBonusAmount()
	{
		return PlayerPrefs.GetInt(GetBoostBonusKey(), 0);
	}
	
	public static int GetWaypointItemCount()
	{
		return PlayerPrefs.GetInt(GetWaypointItemKey(), 0);
	}

	public static bool WasTutorialFinished()
	{
		// Flags are stored as 1 or 0, and any stored value other than 1 reads as false.
		return PlayerPrefs.GetInt(GetTutorialFinishedKey(), 0) == 1;
	}

	public static bool HasSubmittedInitialScore()
	{
		return PlayerPrefs.GetInt(GetHasSubmittedInitialScoreKey(), 0) == 1;
	}

	public static int GetPlayerNameCount(string name)
	{
		// The name goes into the key verbatim, so each distinct string gets its own counter.
		return PlayerPrefs.GetInt(GetPlayerNameKey(name), 0);
	}

	public static bool HasLeftRating()
	{
		return PlayerPrefs.GetInt(GetRatedKey(), 0) == 1;
	}

	public static int GetLastTimeShownRated()
	{
		return PlayerPrefs.GetInt(GetLastTimeShownRatedKey(), 0);
	}

	public static bool AimsBehind()
	{
		return PlayerPrefs.GetInt(GetAimBehindKey(), 0) == 1;
	}

	//
	// set
	//
	
	public static void SetXPAtLevel(int levelIndex, int xp, bool isWaypoint)
	{
		// Each per-level setter follows one pattern: build the normal key and, for a waypoint
		// write, append the suffix so the normal value stays untouched.
		string levelKey = GetXPKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetInt(levelKey, xp);
	}
	
	public static void SetScoreAtLevel(int levelIndex, int score, bool isWaypoint)
	{
		string levelKey = GetScoreKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetInt(levelKey, score);
	}
	
	public static void SetKillCountAtLevel(int levelIndex, int killCount, bool isWaypoint)
	{
		string levelKey = GetKillCountKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetInt(levelKey, killCount);
	}
	
	public static void SetNameAtLevel(int levelIndex, string name, bool isWaypoint)
	{
		string levelKey = GetNameKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetString(levelKey, name);
	}
	
	public static void SetGearStringAtLevel(int levelIndex, string gearString, bool isWaypoint)
	{
		string levelKey = GetGearKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetString(levelKey, gearString);
	}
	
	public static void SetIsMaleAtLevel(int levelIndex, bool isMale, bool isWaypoint)
	{
		string levelKey = GetIsMaleKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetInt(levelKey, isMale ? 1 : 0);
	}

	public static void SetClassAtLevel(int levelIndex, string classId, bool isWaypoint)
	{
		string levelKey = GetClassKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetString(levelKey, classId);
	}

	public static void SetDeathCountAtLevel(int levelIndex, int count, bool isWaypoint)
	{
		string levelKey = GetDeathCountKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetInt(levelKey, count);
	}

	public static void SetNormalizedPowerAtLevel(int levelIndex, int power, bool isWaypoint)
	{
		string levelKey = GetNormalizedPowerKey(levelIndex);
		if(isWaypoint)
		{
			levelKey = GetWaypointKeyFromKey(levelKey);
		}
		PlayerPrefs.SetInt(levelKey, power);
	}

	public static void SetWaypointPositionAtLevel(int levelIndex, Vector2 pos)
	{
		// The int cast drops the fraction toward zero, so 3.7 is stored as 3 and -3.7 as -3.
		PlayerPrefs.SetInt(GetWaypointXKey(levelIndex), (int)pos.x);
		PlayerPrefs.SetInt(GetWaypointYKey(levelIndex), (int)pos.y);
	}
	
	public static void SetWaypointDoorPositionAtLevel(int levelIndex, Vector2 pos)
	{
		PlayerPrefs.SetInt(GetWaypointDoorXKey(levelIndex), (int)pos.x);
		PlayerPrefs.SetInt(GetWaypointDoorYKey(levelIndex), (int)pos.y);
	}

	public static void ClearWaypointAtLevel(int levelIndex)
	{
		// The Y and door keys stay behind and are overwritten by the next waypoint save.
		PlayerPrefs.DeleteKey(GetWaypointXKey(levelIndex));
	}

	public static void SetCoinCount(int coinCount)
	{
		PlayerPrefs.SetInt(GetCoinCountKey(), coinCount);
	}
	
	public static void SetCoinCountAllTime(int coinCount)
	{
		PlayerPrefs.SetInt(GetCoinCountAllTimeKey(), coinCount);
	}
	
	public static void SetUserKillCount(int killCount)
	{
		PlayerPrefs.SetInt(GetUserKillCountKey(), killCount);
	}
	
	public static void SetTechPurchaseCount(string techId, int count)
	{
		PlayerPrefs.SetInt(GetTechKey(techId), count);
	}
	
	public static void SetSelectedClass(string classId)
	{
		PlayerPrefs.SetString(GetSelectedClassKey(), classId);
	}

	public static void SetTimerBonusAmount(int count)
	{
		PlayerPrefs.SetInt(GetTimerKey(), count);
	}
	
	public static void SetAimerBonusAmount(int count)
	{
		PlayerPrefs.SetInt(GetAimerKey(), count);
	}
	
	public static void SetGoldBonusAmount(int count)
	{
		PlayerPrefs.SetInt(GetGoldBonusKey(), count);
	}
	
	public static void SetMagnetBonusAmount(int count)
	{
		PlayerPrefs.SetInt(GetMagnetBonusKey(), count);
	}
	
	public static void SetSpeedBonusAmount(int count)
	{
		PlayerPrefs.SetInt(GetSpeedBonusKey(), count);
	}
	
	public static void SetBoostBonusAmount(int count)
	{
		PlayerPrefs.SetInt(GetBoostBonusKey(), count);
	}

	public static void SetWaypointItemCount(int count)
	{
		PlayerPrefs.SetInt(GetWaypointItemKey(), count);
	}

	public static void SetTutorialWasFinished(bool finished)
	{
		PlayerPrefs.SetInt(GetTutorialFinishedKey(), finished ? 1 : 0);
	}

	public static void SetHasSubmittedInitialScore(bool submitted)
	{
		PlayerPrefs.SetInt(GetHasSubmittedInitialScoreKey(), submitted ? 1 : 0);
	}

	public static void SetPlayerNameCount(string name, int count)
	{
		PlayerPrefs.SetInt(GetPlayerNameKey(name), count);
	}

	public static void SetHasLeftRating(bool leftRating)
	{
		PlayerPrefs.SetInt(GetRatedKey(), leftRating ? 1 : 0);
	}

	public static void SetLastTimeShownRated(int time)
	{
		PlayerPrefs.SetInt(GetLastTimeShownRatedKey(), time);
	}

	public static void SetAimsBehind(bool aimBehind)
	{
		PlayerPrefs.SetInt(GetAimBehindKey(), aimBehind ? 1 : 0);
	}

	//
	// keys
	//
	
	protected static string GetXPKey(int levelIndex)
	{
		// Yields, for example, "player.xp.4", and "player.xp.-1" for index -1.
		return PLAYER_KEY + "." + XP_KEY + "." + levelIndex;
	}
	
	protected static string GetScoreKey(int levelIndex)
	{
		return PLAYER_KEY + "." + SCORE_KEY + "." + levelIndex;
	}
	
	protected static string GetKillCountKey(int levelIndex)
	{
		return PLAYER_KEY + "." + KILL_COUNT + "." + levelIndex;
	}
	
	protected static string GetNameKey(int levelIndex)
	{
		return PLAYER_KEY + "." + NAME_KEY + "." + levelIndex;
	}
	
	protected static string GetGearKey(int levelIndex)
	{
		return PLAYER_KEY + "." + GEAR_KEY + "." + levelIndex;
	}
	
	protected static string GetIsMaleKey(int levelIndex)
	{
		return PLAYER_KEY + "." + MALE_KEY + "." + levelIndex;
	}

	protected static string GetClassKey(int levelIndex)
	{
		return PLAYER_KEY + "." + CLASS_KEY + "." + levelIndex;
	}

	protected static string GetDeathCountKey(int levelIndex)
	{
		return PLAYER_KEY + "." + DEATH_COUNT_KEY + "." + levelIndex;
	}

	protected static string GetNormalizedPowerKey(int levelIndex)
	{
		return PLAYER_KEY + "." + NORMALIZED_POWER_KEY + "." + levelIndex;
	}

	protected static string GetWaypointXKey(int levelIndex)
	{
		// Waypoint positions use a nested segment such as "player.waypoint.4.x", separate from the
		// suffix form used for waypoint copies.
		return PLAYER_KEY + "." + WAYPOINT_KEY + "." + levelIndex + "." + WAYPOINT_KEY_X;
	}
	
	protected static string GetWaypointYKey(int levelIndex)
	{
		return PLAYER_KEY + "." + WAYPOINT_KEY + "." + levelIndex + "." + WAYPOINT_KEY_Y;
	}
	
	protected static string GetWaypointDoorXKey(int levelIndex)
	{
		return PLAYER_KEY + "." + WAYPOINT_KEY + "." + levelIndex + "." + WAYPOINT_KEY_DOOR_X;
	}
	
	protected static string GetWaypointDoorYKey(int levelIndex)
	{
		return PLAYER_KEY + "." + WAYPOINT_KEY + "." + levelIndex + "." + WAYPOINT_KEY_DOOR_Y;
	}

	protected static string GetWaypointKeyFromKey(string key)
	{
		// No separator is added: "player.gear.4" becomes "player.gear.4waypoint".
		return key + WAYPOINT_KEY;
	}
	
	protected static string GetCoinCountKey()
	{
		return USER_KEY + "." + COIN_COUNT_KEY;
	}
	
	protected static string GetCoinCountAllTimeKey()
	{
		return USER_KEY + "." + COIN_COUNT_ALL_TIME_KEY;
	}
	
	protected static string GetUserKillCountKey()
	{
		return USER_KEY + "." + KILL_COUNT;
	}
	
	protected static string GetTechKey(string techId)
	{
		// Tech purchase counts and the bonus amounts below share this namespace, so
		// GetTechPurchaseCount("timerBonus") reads the same value as GetTimerBonusAmount.
		return USER_KEY + "." + TECH_KEY + "." + techId;
	}
	
	protected static string GetSelectedClassKey()
	{
		return USER_KEY + "." + SELECTED_CLASS_KEY;
	}

	protected static string GetTutorialFinishedKey()
	{
		return USER_KEY + "." + TUTORIAL_FINISHED_KEY;
	}

	protected static string GetTimerKey()
	{
		return GetTechKey(TIMER_TECH_KEY);
	}
	
	protected static string GetAimerKey()
	{
		return GetTechKey(AIMER_TECH_KEY);
	}
	
	protected static string GetGoldBonusKey()
	{
		return GetTechKey(GOLD_TECH_KEY);
	}
	
	protected static string GetMagnetBonusKey()
	{
		return GetTechKey(MAGNET_TECH_KEY);
	}
	
	protected static string GetSpeedBonusKey()
	{
		return GetTechKey(SPEED_TECH_KEY);
	}
	
	protected static string GetBoostBonusKey()
	{
		return GetTechKey(BOOST_TECH_KEY);
	}
	
	protected static string GetWaypointItemKey()
	{
		return GetTechKey(WAYPOINT_TECH_KEY);
	}

	protected static string GetHasSubmittedInitialScoreKey()
	{
		return USER_KEY + "." + INITIAL_SCORE_SUBMITTED_KEY;
	}

	protected static string GetPlayerNameKey(string name)
	{
		return USER_KEY + "." + PLAYER_NAME_PREFIX_KEY + "." + name;
	}

	protected static string GetRatedKey()
	{
		return USER_KEY + "." + RATED_KEY;
	}

	protected static string GetLastTimeShownRatedKey()
	{
		return USER_KEY + "." + LAST_TIME_SHOWN_RATED_KEY;
	}

	protected static string GetAimBehindKey()
	{
		return USER_KEY + "." + AIM_BEHIND_KEY;
	}
	
	//
	// helpers
	//
	
	protected static ArrayList GetGearSaveDataFromString(string gearString)
	{
		// Splits on commas and keeps only entries whose prefab was found. An empty string splits
		// into one empty entry with no colon, so the result is an empty list.
		ArrayList gearSaves = new ArrayList();

		string[] gearStrings = gearString.Split(',');
		for(int i = 0; i < gearStrings.Length; i++)
		{
			GearSaveData gearSave = new GearSaveData(gearStrings[i]);
			if(gearSave.prefab != null)
			{
				gearSaves.Add(gearSave);
			}
		}

		return gearSaves;
	}

	//
	// save data
	//
	
	public class GearSaveData
	{
		/// <summary>
		/// Stays null when the entry lacked a colon or no prefab matched the name; the parser
		/// filters those out before CreateFighterGear can be called.
		/// </summary>
		public GameObject prefab;
		public int power;

		public GearSaveData(string data)
		{
			// Expects "name:power". With fewer than two parts the fields stay null and 0, parts
			// past the second are ignored, and a non-numeric power makes int.Parse throw, ending
			// the whole list parse.
			string[] splitString = data.Split(':');
			if(splitString.Length >= 2)
			{
				prefab = ObjectManager.GetInstance().GetGearPrefabForName(splitString[0]);
				power = int.Parse(splitString[1]);
			}
		}

		public FighterGear CreateFighterGear()
		{
			// Needs a non-null prefab. The new instance gets the saved power and a CreatedObject
			// pointing back at the prefab it came from.
			GameObject gearObj = GameObject.Instantiate(prefab) as GameObject;
			FighterGear gear = gearObj.GetComponent(typeof(FighterGear)) as FighterGear;
			gear.power = power;

			CreatedObject createdObject = gearObj.AddComponent(typeof(CreatedObject)) as CreatedObject;
			createdObject.originPrefab = prefab;

			return gear;
		}
	}
}
