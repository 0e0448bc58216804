using UnityEngine;

// Kept across scenes: moves the game from one scene to the next.
public class LoadingGUI : MonoBehaviour
{
	protected static LoadingGUI instance;

	public static LoadingGUI GetInstance()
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

	public void LoadLevel(string levelName)
	{
		Application.LoadLevel(levelName);
	}
}
