using UnityEngine;

/// <summary>
/// Handles display and level selection logic within the LevelSelect scene. Sets up
/// GUI elements and listens for taps on the screen.
/// </summary>
public class LevelSelectGUI : MonoBehaviour
{
	/// <summary>
	/// The level select item prefab.
	/// </summary>
	public GameObject levelSelectItemPrefab;

	/// <summary>
	/// The class select item prefab.
	/// </summary>
	public GameObject classSelectItemPrefab;

	/// <summary>
	/// The class glow prefab.
	/// </summary>
	public GameObject classGlowPrefab;

	/// <summary>
	/// The level select items.
	/// </summary>
	protected LevelSelectItem[] levelSelectItems;

	/// <summary>
	/// The class select items.
	/// </summary>
	protected GameObject[] classSelectItems;

	/// <summary>
	/// The class glow sprite.
	/// </summary>
	protected GameObject classGlow;

	/// <summary>
	/// The vertical amount of distance to move the leftmost level sprite from the top of the screen.
	/// </summary>
	public float levelSpriteYTopBuffer = 0.75f;

	/// <summary>
	/// The vertical spacing amount between each of the level sprites.
	/// </summary>
	public float levelSpriteYSpacing = 3f;

	/// <summary>
	/// The vertical amount of distance to move the leftmost class sprite from the bottom of the screen.
	/// </summary>
	public float classSpriteYBottomBuffer = 0.5f;

	/// <summary>
	/// The horizontal amount of distance to move the first class sprite from the left of the screen.
	/// </summary>
	public float classSpriteXLeftBuffer = 0.5f;
	
	/// <summary>
	/// The horizontal spacing amount between each of the class sprites.
	/// </summary>
	public float classSpriteXSpacing = 1f;

	public void Start()
	{
		// There is one item per level prefab, stacked downward from the top centre of the screen,
		// levelSpriteYSpacing apart.
		levelSelectItems = new LevelSelectItem[World.GetInstance().levelPrefabs.Length];
		Vector3 topCenterPointInWorld = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, 0f));
		topCenterPointInWorld.y -= levelSpriteYTopBuffer;
		topCenterPointInWorld.z = transform.position.z;
		for (int i = 0; i < levelSelectItems.Length; i++)
		{
			GameObject obj = Instantiate<GameObject>(levelSelectItemPrefab);
			obj.transform.parent = transform;
			obj.transform.position = topCenterPointInWorld - new Vector3(0, levelSpriteYSpacing*i, 0);
			levelSelectItems[i] = (obj.GetComponentInChildren(typeof(LevelSelectItem)) as LevelSelectItem);
			levelSelectItems[i].SetLevelIndex(i);
			levelSelectItems[i].SetIsUnlocked(LevelIsUnlocked(i));
		}

		classSelectItems = new GameObject[Game.GetInstance().playerPrefabs.Length];
		// This point is the bottom-left viewport corner. Class items run rightward from it.
		Vector3 bottomCenterPointInWorld = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
		bottomCenterPointInWorld.x += classSpriteXLeftBuffer;
		bottomCenterPointInWorld.y += classSpriteYBottomBuffer;
		bottomCenterPointInWorld.z = transform.position.z;
		for (int i = 0; i < classSelectItems.Length; i++)
		{
			GameObject obj = Instantiate<GameObject>(classSelectItemPrefab);
			obj.transform.parent = transform;
			obj.transform.position = bottomCenterPointInWorld + new Vector3(classSpriteXSpacing*i, 0, 0);
			TextMesh mesh = (obj.GetComponent(typeof(TextMesh)) as TextMesh);
			mesh.text = Game.GetInstance().playerPrefabs[i].name;
			classSelectItems[i] = obj;
		}

		classGlow = Instantiate<GameObject>(classGlowPrefab);
		classGlow.transform.parent = transform;
		classGlow.transform.localPosition = new Vector3(0, 0, 0.1f);
		TextMesh glowMesh = (classGlow.GetComponent(typeof(TextMesh)) as TextMesh);
		glowMesh.color = Color.red;

		// Restores the saved class choice, defaulting to index 0.
		SelectClassIndex(PlayerPrefs.GetInt("SelectedClassIndex", 0));
	}

	public void Update()
	{
		// find the level that was clicked on
		if (Input.GetMouseButtonUp(0))
		{
			Collider collider = Globals.MouseRaycast(Globals.LAYER_MASK_CLICKABLE);
			if (collider != null)
			{
				// level select
				for (int i = 0; i < levelSelectItems.Length; i++)
				{
					Component[] components = levelSelectItems[i].GetComponentsInChildren(typeof(Collider));
					for (int j = 0; j < components.Length; j++)
					{
						// Taps on locked levels are ignored.
						if (collider == components[j] && LevelIsUnlocked(i))
						{
							LoadLevel(i);
							// Returning here skips the class-select check and the erase-data check
							// for this tap.
							return;
						}
					}
				}
				
				// class select
				for (int i = 0; i < classSelectItems.Length; i++)
				{
					Component[] components = classSelectItems[i].GetComponentsInChildren(typeof(Collider));
					for (int j = 0; j < components.Length; j++)
					{
						if (collider == components[j])
						{
							SelectClassIndex(i);
						}
					}
				}
			}
		
			// ERASE DATA in upper left corner
			// register tap as erase button when in upper left 1/6 of screen
			if (Input.mousePosition.x <= Screen.width/6f)
			{
				// Mouse y is measured from the bottom, so this is the top sixth of the screen.
				// Together with the x check, it covers the top-left corner: on 1080×1920, x ≤ 180
				// and y ≥ 1600.
				if (Input.mousePosition.y >= 5f*Screen.height/6)
				{
					SaveSystem.EraseData();
					// Erasing and then reloading the scene rebuilds every item's locked state from
					// the cleared data.
					Application.LoadLevel(Globals.LEVEL_SELECT_SCENE);
				}
			}
		}
	}


	/// <summary>
	/// Loads the specified level, setting the World and beginning the Game instance.
	/// </summary>
	/// <param name="levelIndex">Level index.</param>
	public void LoadLevel(int levelIndex)
	{
		World.GetInstance().SetLevel(levelIndex);
		Game.GetInstance().BeginGame();
	}

	/// <summary>
	/// Gets whether or not the level at the specified index is unlocked or not.
	/// </summary>
	/// <returns><c>true</c>, if the level is unlocked, <c>false</c> otherwise.</returns>
	/// <param name="levelIndex">Level index.</param>
	protected bool LevelIsUnlocked(int levelIndex)
	{
		// Level 0 is always open. Level n opens only once saved data exists for level n−1.
		return levelIndex == 0 || SaveSystem.DataExistsAtLevel(levelIndex - 1);
	}

	/// <summary>
	/// Selects the class index.
	/// </summary>
	/// <param name="classIndex">Class index.</param>
	protected void SelectClassIndex(int classIndex)
	{
		// This only persists the index. Start reads it back on the next visit.
		PlayerPrefs.SetInt("SelectedClassIndex", classIndex);
	}
}
