/*
 * Reports the player's scores and achievements to the active social platform, and backfills
 * lifetime totals from saved progress. Awake keeps a single persistent instance and fills keyMap,
 * which turns each prefixed internal key into the ID used by the current build. Start derives any
 * missing lifetime kill and coin totals, activates GameCircle or Google Play Games, and
 * authenticates. On success, ProcessAuthentication pushes every stored leaderboard value. Every
 * report passes through ReportScore or AwardAchievement, which add the shared prefix, look the key
 * up with GetKeyForPlatform, and skip in the editor or when the key has no mapping.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms.GameCenter;

using GooglePlayGames;

public class ScoresHandler : MonoBehaviour {

	/// <summary>
	/// Each value's position indexes leaderboardKeys, so this order must match that array:
	/// KillCount is 2 and becomes "killcount".
	/// </summary>
	public enum Leaderboard { LevelScore, EposideScore, KillCount, GoldCollected, DeathCount }
	/// <summary>
	/// Each value's position indexes achievementKeys, so PuddlandPerfect (0) becomes
	/// "level1perfect"; keep both in the same order.
	/// </summary>
	public enum Acheivement { PuddlandPerfect, ArcheologiaPerfect, SpookanePerfect, AmphibiaPerfect, ImpopolisPerfect }
	/// <summary>
	/// Levels above this number report to a leaderboard numbered one higher than the level; see
	/// SendHighScore.
	/// </summary>
	public const int ENDLESS_HIGH_SCORE_INDEX = 5;

	/// <summary>
	/// Set by the first Awake to run; GetInstance returns null before that.
	/// </summary>
	protected static ScoresHandler instance;
	/// <summary>
	/// Maps prefixed internal keys to platform IDs and is rebuilt only by the instance that
	/// survives Awake; an absent key reads as null, which the report methods treat as "do not
	/// report".
	/// </summary>
	protected static Hashtable keyMap;

	/// <summary>
	/// Suffixes appended to the shared prefix, indexed by the Acheivement value.
	/// </summary>
	protected static string[] achievementKeys = { "level1perfect", "level2perfect", "level3perfect", "level4perfect", "level5perfect" };
	/// <summary>
	/// Indexed by the Leaderboard value; SendHighScore and SendEpisodeHighScore also append a
	/// number to entries 0 and 1, so "level" + 3 becomes "level3".
	/// </summary>
	protected static string[] leaderboardKeys = { "level", "episode", "killcount", "gold", "deaths" };

	public static ScoresHandler GetInstance() {
		return instance;
	}

	/// <summary>
	/// A duplicate handler destroys its whole GameObject and returns before touching keyMap, so the
	/// first instance and its map stay in place.
	/// </summary>
	public void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}

		instance = this;

		// Keeps the instance, and so GetInstance, valid across scene loads.
		DontDestroyOnLoad(gameObject);

		keyMap = new Hashtable();

		// Both branches fill the same fifteen keys; only the IDs they map to differ.
		if (Globals.IS_AMAZON_STORE_BUILD) {

			keyMap["com.galdabex.blitzkeep.episode1"] = "com_galdabex_blitzkeep_episode1";
			keyMap["com.galdabex.blitzkeep.level0"] = "com_galdabex_blitzkeep_level0";
			keyMap["com.galdabex.blitzkeep.level1"] = "com_galdabex_blitzkeep_level1";
			keyMap["com.galdabex.blitzkeep.level2"] = "com_galdabex_blitzkeep_level2";
			keyMap["com.galdabex.blitzkeep.level3"] = "com_galdabex_blitzkeep_level3";
			keyMap["com.galdabex.blitzkeep.level4"] = "com_galdabex_blitzkeep_level4";
			keyMap["com.galdabex.blitzkeep.level5"] = "com_galdabex_blitzkeep_level5";
			keyMap["com.galdabex.blitzkeep.killcount"] = "com_galdabex_blitzkeep_killcount";
			keyMap["com.galdabex.blitzkeep.gold"] = "com_galdabex_blitzkeep_gold";
			keyMap["com.galdabex.blitzkeep.deaths"] = "com_galdabex_blitzkeep_deaths";
			keyMap["com.galdabex.blitzkeep.level1perfect"] = "com_galdabex_blitzkeep_level1perfect";
			keyMap["com.galdabex.blitzkeep.level2perfect"] = "com_galdabex_blitzkeep_level2perfect";
			keyMap["com.galdabex.blitzkeep.level3perfect"] = "com_galdabex_blitzkeep_level3perfect";
			keyMap["com.galdabex.blitzkeep.level4perfect"] = "com_galdabex_blitzkeep_level4perfect";
			keyMap["com.galdabex.blitzkeep.level5perfect"] = "com_galdabex_blitzkeep_level5perfect";

		} else {
			
			keyMap["com.galdabex.blitzkeep.episode1"] = "YOUR_PLAY_GAMES_ID_EPISODE1";
			keyMap["com.galdabex.blitzkeep.level0"] = "YOUR_PLAY_GAMES_ID_LEVEL0";
			keyMap["com.galdabex.blitzkeep.level1"] = "YOUR_PLAY_GAMES_ID_LEVEL1";
			keyMap["com.galdabex.blitzkeep.level2"] = "YOUR_PLAY_GAMES_ID_LEVEL2";
			keyMap["com.galdabex.blitzkeep.level3"] = "YOUR_PLAY_GAMES_ID_LEVEL3";
			keyMap["com.galdabex.blitzkeep.level4"] = "YOUR_PLAY_GAMES_ID_LEVEL4";
			keyMap["com.galdabex.blitzkeep.level5"] = "YOUR_PLAY_GAMES_ID_LEVEL5";
			keyMap["com.galdabex.blitzkeep.killcount"] = "YOUR_PLAY_GAMES_ID_KILLCOUNT";
			keyMap["com.galdabex.blitzkeep.gold"] = "YOUR_PLAY_GAMES_ID_GOLD";
			keyMap["com.galdabex.blitzkeep.deaths"] = "YOUR_PLAY_GAMES_ID_DEATHS";
			keyMap["com.galdabex.blitzkeep.level1perfect"] = "YOUR_PLAY_GAMES_ID_LEVEL1PERFECT";
			keyMap["com.galdabex.blitzkeep.level2perfect"] = "YOUR_PLAY_GAMES_ID_LEVEL2PERFECT";
			keyMap["com.galdabex.blitzkeep.level3perfect"] = "YOUR_PLAY_GAMES_ID_LEVEL3PERFECT";
			keyMap["com.galdabex.blitzkeep.level4perfect"] = "YOUR_PLAY_GAMES_ID_LEVEL4PERFECT";
			keyMap["com.galdabex.blitzkeep.level5perfect"] = "YOUR_PLAY_GAMES_ID_LEVEL5PERFECT";

			// Outside the IS_AMAZON_STORE_BUILD branch, any GameCircleManager on this object is
			// destroyed, and Start activates Google Play Games instead.
			GameCircleManager gameCircleManager = GetComponent(typeof(GameCircleManager)) as GameCircleManager;
			
			if (gameCircleManager != null) {
				Destroy(gameCircleManager);
			}

		}

	}

	/**** Leaderboard ****/
	public void SendHighScore(int levelNumber, int score) {

		// Example: levels 0 to 5 keep their number; level 6 reports as "level7" because numbers
		// above ENDLESS_HIGH_SCORE_INDEX are shifted by one.
		int levelIndex = levelNumber;

		// For the endless shop screen, increment by 1
		if (levelNumber > ENDLESS_HIGH_SCORE_INDEX) {
			levelIndex += 1;
		}

		// keyMap holds only level0 to level5, so any other level key is logged as missing and
		// dropped by ReportScore.
		ReportScore(leaderboardKeys[0] + levelIndex, score);

	}

	public void SendEpisodeHighScore(int episodeNumber, int score) {
		// Episodes are zero-based here but one-based in the key: episode 0 reports to "episode1".
		ReportScore(leaderboardKeys[1] + (episodeNumber + 1), score);
	}

	public void SendMaxStoredEpisodeHighScores() {

		// Uses 10 levels when no World instance exists; otherwise it uses the number of level
		// prefabs.
		int levels = 10;

		if (World.GetInstance() != null) {
			levels = World.GetInstance().levelPrefabs.Length;
		}

		// Stays -1 when level 0 has no data, and then no episode score is sent.
		int maxScoreLastAvailable = -1;

		// Walks the levels in order and stops at the first one without saved data, so only the
		// unbroken run from level 0 is reported. Example: scores of 100, 250 and 400 on levels 0
		// to 2 send three level scores, then 400 as the episode score. That is the last level's
		// score, not the largest.
		for (int i = 0; i < levels; ++i) {
			
			if (SaveSystem.DataExistsAtLevel(i)) {
				
				int scoreAtLevel = SaveSystem.GetScoreAtLevel(i);

				SendHighScore(i, scoreAtLevel);

				maxScoreLastAvailable = scoreAtLevel;

			}
			else {
				// Once there isn't data for this level, that means the player hasn't completed it yet; do not attempt to retrieve any further data
				break;
			}

		}

		if (maxScoreLastAvailable >= 0) {
			// Always reports episode index 0, which is the "episode1" leaderboard.
			SendEpisodeHighScore(0, maxScoreLastAvailable);
		}

	}

	public void SendKillCount(int killCount) {
		ReportScore(Leaderboard.KillCount, killCount);
	}

	public void SendGoldCollected(int goldCount) {
		ReportScore(Leaderboard.GoldCollected, goldCount);
	}

	/**** Achievements ****/
	public void AwardAchievement(Acheivement achievement) {
		// The full-completion form, reported as 100 percent.
		AwardAchievement(achievement, 100f);
	}

	public void AwardAchievement(Acheivement achievement, float completionPercentage) {
		
		// In the editor nothing is sent or logged.
		if (Application.isEditor) {
			return;
		}
		
		// Builds the key from the enum position: ArcheologiaPerfect (1) gives a key ending in
		// "level2perfect", which is then swapped for the platform ID.
		string key = "com.galdabex.blitzkeep." + achievementKeys[(int)achievement];
		key = GetKeyForPlatform(key);
		
		// GetKeyForPlatform has already warned about an unmapped key; skip rather than report a
		// null ID.
		if (key == null) {
			return;
		}

		Debug.Log("Reporting leaderboard: " + key + " -> " + completionPercentage);

		// The callback runs when the platform answers and only logs the outcome; a failed report
		// is not retried.
		Social.ReportProgress(key, completionPercentage, (bool result) => {

			if (result) {
				Debug.Log("Successfully reported achievement progress");
			}
			else {
				Debug.Log("Failed to report achievement");
			}

		});

	}

	public void SendTotalDeathCount() {

		// Unlike SendMaxStoredEpisodeHighScores, this loop does not stop at a level without data;
		// it sums deaths from every level that has some. Example: levels with 3 deaths, no data
		// and 5 deaths give 8.
		int levels = 10;

		if (World.GetInstance() != null) {
			levels = World.GetInstance().levelPrefabs.Length;
		}

		int totalDeathCount = 0;

		for (int i = 0; i < levels; ++i) {

			if (SaveSystem.DataExistsAtLevel(i)) {
				
				totalDeathCount += SaveSystem.GetDeathCountAtLevel(i);

			}

		}

		ReportScore(Leaderboard.DeathCount, totalDeathCount);

	}

	/**** Generic ****/

	public void ReportScore(Leaderboard leaderboard, int score) {
		// Uses the enum as an index into leaderboardKeys, so LevelScore would send the bare
		// "level" key with no number.
		ReportScore(leaderboardKeys[(int)leaderboard], score);
	}

	public void ReportScore(string leaderboardKey, int score) {

		// Same editor guard, prefixing and lookup as AwardAchievement. Note that
		// Social.ReportScore takes the score first and the ID second.
		if (Application.isEditor) {
			return;
		}

		string key = "com.galdabex.blitzkeep." + leaderboardKey;
		key = GetKeyForPlatform(key);

		if (key == null) {
			return;
		}

		Debug.Log("Reporting: " + key + " -> " + score);

		Social.ReportScore(score, key, (bool success) => {

			Debug.Log(success ? "Reported score successfully" : "Failed to report score");

		});

	}
	
	public void Start() {

		int levels = 10;
		
		if (World.GetInstance() != null) {
			levels = World.GetInstance().levelPrefabs.Length;
		}
		
		// Backfills the lifetime kill count only when none is stored (zero or less). Each
		// contiguous level from 0 adds its kills plus a quarter of kills times deaths, truncated:
		// 20 kills and 3 deaths add 20 + (int)15 = 35.
		if (SaveSystem.GetUserKillCount() <= 0) {
			
			int totalKillCount = 0;
			
			for (int i = 0; i < levels; ++i) {
				
				// Note: I'm choosing DataExistsAtLevel here instead of new SaveSystem.GetLevelStats(),
				//       which checks for if the level has been unlocked, b/c it is possible that a player
				//       could have a level unlocked but not unplayed.
				//       In that case, they wouldn't have a killcount saved for that level.
				if (SaveSystem.DataExistsAtLevel(i) ) {
					
					int killCount = SaveSystem.GetKillCountAtLevel(i);
					
					totalKillCount += killCount;
					totalKillCount += (int)(killCount * SaveSystem.GetDeathCountAtLevel(i) * 0.25f);
					
				}
				else {
					// Once there isn't data for this level, that means the player hasn't unlocked it yet; do not attempt to retrieve any further kill counts
					break;
				}
				
			}
			
			SaveSystem.SetUserKillCount(totalKillCount);
			
		}
		
		// Backfills lifetime coins only when none are stored: the current balance plus each tech's
		// purchase count times its cost. Example: 40 coins on hand, 2 mage purchases and 1 ninja
		// purchase give 40 + 400 + 500 = 940.
		if (SaveSystem.GetCoinCountAllTime() <= 0) {
			
			int totalCoins = SaveSystem.GetCoinCount();  // So far (Jan. 1, 2014), the player can only get these coins with golden shovels, so this is what they have.
			
			// techKeys and techCosts are parallel arrays, so each cost must stay at the same index
			// as its key.
			string[] techKeys = { "aimerBonus", "timerBonus", "geneticist", "mage", "necromancer", "ninja", "rogue", "tank", "warrior" };
			int[] techCosts = { 25, 25, 1000, 200, 300, 500, 100, 750, 0 };
			
			for (int i = 0; i < techKeys.Length; ++i) {
				totalCoins += SaveSystem.GetTechPurchaseCount(techKeys[i]) * techCosts[i];
			}
			
			SaveSystem.SetCoinCountAllTime(totalCoins);
			
		}

		// The backfills above also run in the editor; platform activation and authentication do
		// not.
		if (Application.isEditor) {
			return;
		}

		// The backend must be chosen before Authenticate, because Social.localUser and every later
		// Social call go to whatever Social.Active is at that moment.
		if (Globals.IS_AMAZON_STORE_BUILD) {
			
			Social.Active = GameCircleSocial.Instance;
			
		} else {

			// Verbose Play Games logging is on only in non-production builds.
			PlayGamesPlatform.DebugLogEnabled = !Globals.IS_PRODUCTION_BUILD;
			PlayGamesPlatform.Activate();

		}

		Social.localUser.Authenticate(ProcessAuthentication);

		// Turns on Game Center's standard banner for completed achievements; this runs on every
		// non-editor start, whichever backend was activated.
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

	}

	public void ProcessAuthentication (bool success) {

		// A successful sign-in re-sends every stored leaderboard value: level and episode scores,
		// lifetime kills, lifetime coins, then total deaths. A failed sign-in is only logged and
		// not retried.
		if (success) {
			
			Debug.Log ("Successfully authenticated Social.localUser");
			
			SendMaxStoredEpisodeHighScores();
			
			SendKillCount(SaveSystem.GetUserKillCount());
			
			// Gold. It's been a long journey
			SendGoldCollected(SaveSystem.GetCoinCountAllTime());
			
			// And let's finish this off with a final report of the # of deaths
			SendTotalDeathCount();
			
		} else {

			Debug.Log ("Failed to authenticate");

		}

	}

	protected string GetKeyForPlatform(string iosKey) {

		// Hashtable indexing returns null for an absent key instead of throwing, so an unmapped
		// key logs a warning and yields null, which both report methods skip.
		if (keyMap[iosKey] == null) {
			Debug.LogWarning("There is no key in the keymap for: " + iosKey + "!");
		}

		return (string)keyMap[iosKey];

	}
}
