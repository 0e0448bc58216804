/*
 * One persistent instance, since later copies destroy themselves, remembers the selected level
 * index and the Level instantiated for it. SetLevel and the three Load shortcuts only record the
 * index and start fresh session data. Nothing is built until CreateCurrentLevel, which replaces
 * any previous level. The lookup helpers give null, or the Globals room bounds, while no level
 * exists yet.
 */
using UnityEngine;
using System.Collections.Generic;

// Kept across scenes: the levels, which one is being played, and the level made from it.
public class World : MonoBehaviour
{
	public Level[] levelPrefabs;
	public Level tutorialLevelPrefab;
	public Level endlessLevelPrefab;
	public Level bossFightLevelPrefab;

	protected static World instance;

	protected int currentLevelIndex;
	protected Level currentLevel;
	protected LevelSessionData levelSessionData = new LevelSessionData();

	public static World GetInstance()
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
	}

	public Level GetLevelPrefab(int index)
	{
		// The special indices are checked before the array, so those three constants pick their
		// own prefabs. Any other index goes to levelPrefabs and must lie inside it, or the
		// indexing throws.
		if (index == Globals.LEVEL_INDEX_TUTORIAL)
		{
			return tutorialLevelPrefab;
		}
		if (index == Globals.LEVEL_INDEX_ENDLESS)
		{
			return endlessLevelPrefab;
		}
		if (index == Globals.LEVEL_INDEX_BOSS_FIGHT)
		{
			return bossFightLevelPrefab;
		}
		return levelPrefabs[index];
	}

	public void SetLevel(int levelIndex)
	{
		currentLevelIndex = levelIndex;
		// Each selection starts new session data, so figures from an earlier attempt do not carry
		// over. Callers holding the old object keep the old figures.
		levelSessionData = new LevelSessionData();
	}

	public void LoadTutorialLevel()
	{
		SetLevel(Globals.LEVEL_INDEX_TUTORIAL);
	}

	public void LoadEndlessLevel()
	{
		SetLevel(Globals.LEVEL_INDEX_ENDLESS);
	}

	public void LoadBossFightLevel()
	{
		SetLevel(Globals.LEVEL_INDEX_BOSS_FIGHT);
	}

	// Makes the level that was set from its prefab, in place of the one played before.
	public Level CreateCurrentLevel()
	{
		if (currentLevel != null)
		{
			// Destroy only takes effect at the end of the frame, so deactivating first hides the
			// old level and its contents at once.
			currentLevel.gameObject.SetActive(false);
			Destroy(currentLevel.gameObject);
		}
		currentLevel = Instantiate(GetLevelPrefab(currentLevelIndex));
		return currentLevel;
	}

	public Level GetCurrentLevel()
	{
		return currentLevel;
	}

	public int GetCurrentLevelIndex()
	{
		return currentLevelIndex;
	}

	public Room GetCurrentRoom()
	{
		return currentLevel == null ? null : currentLevel.GetCurrentRoom();
	}

	public Transform GetCurrentEntityContainer()
	{
		Room room = GetCurrentRoom();
		return room == null ? null : room.entityContainer;
	}

	public Vector3 GetPlayableMinPosition()
	{
		return currentLevel == null ? Globals.GetRoomMinPosition() : currentLevel.GetPlayableMinPosition();
	}

	public Vector3 GetPlayableMaxPosition()
	{
		return currentLevel == null ? Globals.GetRoomMaxPosition() : currentLevel.GetPlayableMaxPosition();
	}

	public void TransitionToRoom(int x, int y)
	{
		// This needs a level already made by CreateCurrentLevel, since currentLevel is used
		// without a null check. The analytics room is sent as text, so x 2 and y 3 give "2,3".
		currentLevel.TransitionToRoom(x, y);

		Dictionary<string, object> data = new Dictionary<string, object>();
		data[BKAnalytics.DataName.ROOM_POSITION] = x + "," + y;
		BKAnalytics.SendGameplayEvent(BKAnalytics.EventName.CHANGED_ROOMS, data);
	}

	public void TransitionToFinish()
	{
		currentLevel.TransitionToFinish();
	}

	public LevelSessionData GetLevelSessionData()
	{
		return levelSessionData;
	}
}
