using UnityEngine;

/// <summary>
/// One level row. SetLevelIndex and SetIsUnlocked must be called before Start, which reads both.
/// levelIndex must fall within levelPrefabs.
/// </summary>
public class LevelSelectItem : MonoBehaviour {

	// MEMBERS
	public GameObject levelContainer;
	public SpriteRenderer levelSpriteRenderer;
    public TextMesh levelText;
	public GameObject playerContainer;
	public TextMesh playerText;
	public Sprite maleSprite;
	public Sprite femaleSprite;
    public GameObject playerSpritePrefab;
    public GameObject itemSpritePrefab;
	public GameObject deadBossSpritePrefab;

	protected int levelIndex;
	protected bool isUnlocked;

	public float playerXChange = 1f;
	public float levelXChange = -1f;

	// USAGE
	public void Start() {
		// set level sprite
		levelSpriteRenderer.sprite = World.GetInstance ().levelPrefabs [this.levelIndex].levelSelectSprite;

		// set level number text and name
		this.levelText.text = "Level " + (levelIndex + 1) + ":\n" + World.GetInstance ().levelPrefabs [this.levelIndex].GetName ();

		// grey out if locked
		if (!this.isUnlocked) {
			this.levelSpriteRenderer.color = Color.gray;
			this.levelText.color = Color.gray;
		}

		// if unlocked AND there are save file elements existing for this level, show character sprite
		if (this.isUnlocked && SaveSystem.DataExistsAtLevel (this.levelIndex)) {
			// set active and org positions
			playerContainer.SetActive (true);
			// Moves the player and level apart to the configured X offsets, 1 and -1 by default.
			Vector3 playerPos = playerContainer.transform.localPosition;
			playerPos.x = playerXChange;
			playerContainer.transform.localPosition = playerPos;

			Vector3 levelPos = levelContainer.transform.localPosition;
			levelPos.x = levelXChange;
			levelContainer.transform.localPosition = levelPos;

			// create sprites
            GameObject playerSprite = SaveSystem.CreatePlayerVisualForLevel(levelIndex, 
													playerSpritePrefab, itemSpritePrefab);
			// Reparenting keeps the world position, so the local position is reset afterwards to
			// center the sprite.
			playerSprite.transform.parent = this.playerContainer.transform;
			playerSprite.transform.localPosition = Vector3.zero;
			playerSprite.transform.localScale = Vector3.one * 1.5f;

			// load values from file
			int xp = SaveSystem.GetXPAtLevel(this.levelIndex);
			int pow = 0;
			bool isMale = SaveSystem.GetIsMaleAtLevel(this.levelIndex);

			// set text 
			this.playerText.text = "POW " + pow + "\nEXP " + xp;

			// set sprite based on gender
			(playerSprite.GetComponent<Renderer>() as SpriteRenderer).sprite = isMale ? this.maleSprite : this.femaleSprite;

			// set boss sprite rotation
			this.levelSpriteRenderer.transform.localRotation = Quaternion.Euler (0, 0, -90);

            // create boss sprite
            GameObject bossSprite = Object.Instantiate<GameObject>(deadBossSpritePrefab);
			bossSprite.transform.parent = this.levelSpriteRenderer.transform.parent;
			bossSprite.transform.localPosition = this.levelSpriteRenderer.transform.localPosition + new Vector3(0, 0, -0.1f);
		} 

		// else set boss icon back
		else {
			// Without a player shown, the level is centered at X 0.
			Vector3 pos = levelContainer.transform.localPosition;
			pos.x = 0;
			levelContainer.transform.localPosition = pos;

			// and make sure the player is disabled
			playerContainer.SetActive (false);
		}		
	}

	public void SetLevelIndex (int index) {
		this.levelIndex = index;
	}

	public void SetIsUnlocked(bool unlocked) {
		this.isUnlocked = unlocked;
	}
}
