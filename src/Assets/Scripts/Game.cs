using UnityEngine;
using System.Collections.Generic;

// Kept across scenes: runs a play session of the level World was set to. It makes the player of
// the chosen class, aims and flings them, pauses, restarts after a death (at the waypoint if one
// was placed) and closes the level when it is won.
public class Game : MonoBehaviour
{
	public GameObject[] playerPrefabs;
	public string gameSceneName = "Game";
	public float restartDelay = 0.3f;
	public float deathInputDelay = 1.0f;

	public PlayerMover player;

	protected static Game instance;

	protected Aimer aimer;
	protected bool isStartingLevel;
	protected bool hasReportedStart;
	protected bool canAcceptInput = true;
	protected bool isAiming;
	protected bool isRestarting;
	protected bool wasManualRestart;
	protected bool isWinning;
	protected float restartTime;
	protected float deathTime = -1;

	public static Game GetInstance()
	{
		return instance;
	}

	public void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
		Globals.Initialize();
	}

	// Opens the game scene for the level World was set to.
	public void BeginGame()
	{
		isStartingLevel = true;
		LoadingGUI.GetInstance().LoadLevel(gameSceneName);
	}

	public void OnLevelWasLoaded(int level)
	{
		if (isStartingLevel)
		{
			isStartingLevel = false;
			hasReportedStart = false;
			StartLevel();
		}
	}

	public void Update()
	{
		if (World.GetInstance().GetCurrentLevel() == null)
		{
			return;
		}

		// the player's class is known once the player has started
		if (!hasReportedStart)
		{
			hasReportedStart = true;
			BKAnalytics.SendGameplayEvent(BKAnalytics.EventName.LEVEL_START, true);
		}

		if (isRestarting)
		{
			restartTime -= Time.deltaTime;
			if (restartTime <= 0)
			{
				StartLevel();
			}
		}
		else if (!PlayerIsAlive())
		{
			UpdateDeathInput();
		}
		else
		{
			UpdateAiming();
		}
	}

	public PlayerMover GetPlayer()
	{
		return player;
	}

	public PlayerFighter GetPlayerFighter()
	{
		return player == null ? null : player.GetComponent<PlayerFighter>();
	}

	public bool PlayerIsAlive()
	{
		return player != null && !GetPlayerFighter().IsDying();
	}

	public Aimer GetAimer()
	{
		return aimer;
	}

	// The pointer's screen position, kept on the screen.
	public Vector3 GetBoundedMousePosition()
	{
		Vector3 pos = Input.mousePosition;
		pos.x = Mathf.Clamp(pos.x, 0, Screen.width);
		pos.y = Mathf.Clamp(pos.y, 0, Screen.height);
		return pos;
	}

	public void ResetAiming()
	{
		isAiming = false;
		if (aimer != null)
		{
			aimer.ResetAimer();
			aimer.SetActive(false);
		}
	}

	public void FlingPlayer(Vector3 direction)
	{
		if (!PlayerIsAlive() || direction.sqrMagnitude <= 0)
		{
			return;
		}

		player.Fling(direction);
		GetPlayerFighter().canFight = true;
		ResetAiming();
	}

	public void SetCanAcceptInput(bool canAccept)
	{
		canAcceptInput = canAccept;
		if (!canAccept)
		{
			ResetAiming();
		}
	}

	public void SetGameIsPaused(bool paused)
	{
		Time.timeScale = paused ? 0 : 1;
	}

	public bool IsPaused()
	{
		return Time.timeScale == 0;
	}

	// A hero who is dying (say the darkness took the boss too) does not win.
	public void PlayerWonLevel()
	{
		if (isWinning || !PlayerIsAlive())
		{
			return;
		}
		isWinning = true;

		int levelIndex = World.GetInstance().GetCurrentLevelIndex();
		PlayerFighter fighter = GetPlayerFighter();
		SaveSystem.SavePlayerStateForLevel(levelIndex, fighter);
		fighter.SaveProgress();
		SaveSystem.ClearWaypointAtLevel(levelIndex);
		if (levelIndex == Globals.LEVEL_INDEX_TUTORIAL)
		{
			SaveSystem.SetTutorialWasFinished(true);
		}
		else if (levelIndex >= 0)
		{
			ScoresHandler.GetInstance().SendHighScore(levelIndex, SaveSystem.GetScoreAtLevel(levelIndex));
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		data[BKAnalytics.DataName.SCORE] = fighter.FindScore();
		BKAnalytics.SendGameplayEvent(BKAnalytics.EventName.PLAYER_WON, data, true);

		LoadingGUI.GetInstance().LoadLevel(Globals.LEVEL_SELECT_SCENE);
	}

	// Counts a death and starts the level again shortly (from the start if manual).
	public void PlayerLostLevel(bool manualRestart)
	{
		if (isRestarting)
		{
			return;
		}
		isRestarting = true;
		wasManualRestart = manualRestart;
		restartTime = restartDelay;
		Time.timeScale = 1;

		int levelIndex = World.GetInstance().GetCurrentLevelIndex();
		SaveSystem.SetDeathCountAtLevel(levelIndex, SaveSystem.GetDeathCountAtLevel(levelIndex) + 1, false);
		World.GetInstance().GetLevelSessionData().AddStart();

		Dictionary<string, object> data = new Dictionary<string, object>();
		data["manual"] = manualRestart;
		BKAnalytics.SendGameplayEvent(BKAnalytics.EventName.PLAYER_RESTARTED, data, true);
	}

	public bool IsRestarting()
	{
		return isRestarting;
	}

	public bool WasManualRestart()
	{
		return wasManualRestart;
	}

	public bool IsWinning()
	{
		return isWinning;
	}

	// Saves the player as they are now; a restart after a death begins here.
	public void PlaceWaypoint()
	{
		if (!PlayerIsAlive())
		{
			return;
		}

		SaveSystem.SavePlayerWaypointStateForLevel(World.GetInstance().GetCurrentLevelIndex(), GetPlayerFighter());
		World.GetInstance().GetCurrentLevel().AddWaypointToPosition(player.transform.position);
	}

	public void ClearWaypoint()
	{
		SaveSystem.ClearWaypointAtLevel(World.GetInstance().GetCurrentLevelIndex());
		World.GetInstance().GetCurrentLevel().ClearWaypoint();
	}

	protected void StartLevel()
	{
		isRestarting = false;
		isWinning = false;
		isAiming = false;
		canAcceptInput = true;
		deathTime = -1;
		Time.timeScale = 1;
		aimer = GameObject.Find("Aimer").GetComponent<Aimer>();

		if (player != null)
		{
			player.gameObject.SetActive(false);
			Destroy(player.gameObject);
		}
		player = CreatePlayer();
		PlayerFighter fighter = GetPlayerFighter();

		int levelIndex = World.GetInstance().GetCurrentLevelIndex();
		bool atWaypoint = SaveSystem.HasWaypointAtLevel(levelIndex);
		Level level = World.GetInstance().CreateCurrentLevel();

		if (atWaypoint)
		{
			SaveSystem.AssignPlayerWaypointStateForLevel(levelIndex, fighter);
		}
		else if (levelIndex > 0 && SaveSystem.DataExistsAtLevel(levelIndex - 1))
		{
			SaveSystem.AssignPlayerStateForLevel(levelIndex - 1, fighter);
		}
		else
		{
			fighter.SetPlayerName(PlayerNameGenerator.GetRandomPlayerName(fighter));
		}

		level.Initialize(atWaypoint);
		if (atWaypoint)
		{
			level.TransitionToFirstRoom(SaveSystem.GetWaypointPosAtLevel(levelIndex), SaveSystem.GetWaypointDoorPosAtLevel(levelIndex));
		}
		else
		{
			level.TransitionToFirstRoom();
		}
	}

	protected PlayerMover CreatePlayer()
	{
		GameObject prefab = playerPrefabs[0];
		for (int i = 0; i < playerPrefabs.Length; i++)
		{
			if (playerPrefabs[i].name == SaveSystem.GetSelectedClass())
			{
				prefab = playerPrefabs[i];
			}
		}
		return Instantiate(prefab).GetComponent<PlayerMover>();
	}

	// While the player stands still: press to aim, release to fling.
	protected void UpdateAiming()
	{
		if (!canAcceptInput || IsPaused())
		{
			return;
		}

		if (Input.GetMouseButtonDown(0) && player.CanFling() && Globals.MouseRaycast(Globals.LAYER_MASK_CLICKABLE) == null && !IsOnAbilityCorner())
		{
			isAiming = true;
			aimer.SetActive(true);
		}
		else if (isAiming && Input.GetMouseButtonUp(0))
		{
			isAiming = false;
			if (player.CanFling())
			{
				FlingPlayer(aimer.GetThrowDirection());
			}
			aimer.SetActive(false);
		}
	}

	// The bottom-left corner that PlayerFighter gives to a class's ability, if it has one.
	protected bool IsOnAbilityCorner()
	{
		return GetPlayerFighter().GetComponent(typeof(PlayerFighter.Ability)) != null && Input.mousePosition.x <= 50 && Input.mousePosition.y <= 50;
	}

	// On the death screen a tap restarts the level, or shows the ad if it was on the ad button.
	protected void UpdateDeathInput()
	{
		if (deathTime < 0)
		{
			deathTime = Time.time;
		}

		if (player == null && Time.time - deathTime >= deathInputDelay && Input.GetMouseButtonUp(0))
		{
			GameObject adButton = GameGUI.GetInstance().adButton;
			if (adButton.activeSelf && Globals.MouseRaycast(Globals.LAYER_MASK_CLICKABLE) == adButton.GetComponent<Collider>())
			{
				GameGUI.GetInstance().ShowAd();
			}
			else
			{
				PlayerLostLevel(false);
			}
		}
	}
}
