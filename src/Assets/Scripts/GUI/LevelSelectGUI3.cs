/*
 * Runs a map-style level select that is placed according to save progress. Start saves the default
 * shopkeeper sprite and voice clip, then sets up the scroll position, shadow texture, clouds,
 * interactables, player marker, dialogue text and rating popup. GetMaximumUnlockedLevel drives
 * most of these. Every frame, Update recomputes how far the view may scroll, eases the clouds
 * toward the reached level and routes mouse releases to buttons or interactables. An interactable
 * is selected on the first click, which moves the player marker and sets the dialogue; a second
 * click loads its level.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LevelSelectGUI3 : MonoBehaviour {
	// MEMBERS
	public float cloudMoveSpeed = 1.0f;

	public ScrollViewGUI scrollView;
	public LevelSelectInteractable tutorialButton;
	public LevelSelectInteractable shopButton;
	public GameObject creditsButton;
	public LevelSelectInteractable endlessModeButton;
	public GameObject leaderboardButton;
	public GameObject leaderboardCover;
	public GameObject galdaBexButton;
	public GameObject twitterButton;
    public GameObject facebookButton;
	public GameObject optionsButton;

	public GameObject bossTestButton;
	public GameObject unlockLevelsButton;

	public GameObject shadowQuad;
	public Camera shadowCam;

	public BottomBanner bottomBanner;

	public GameObject clouds;

	public TalkyText talkyText;
	public SpriteRenderer shopkeeperIcon;

	public AudioClip menuMusic;

	/// <summary>
	/// Both arrays are indexed by the highest unlocked level, clamped to zero or more. Past the end
	/// of minYsPerLevel the view can scroll over the whole content, and past the end of
	/// cloudYsPerLevel the clouds stay where they are.
	/// </summary>
	public float[] minYsPerLevel;
	public float[] cloudYsPerLevel;

	public LevelSelectPathMover playerPathMover;
	public Sprite[] shopkeeperIcons;
	public AudioClip[] shopkeeperGrunts;

	/// <summary>
	/// A render texture at screen pixel size, created in SetupShadowQuad. shadowCam draws into it
	/// and the shadow quad displays it.
	/// </summary>
	protected RenderTexture shadowTexture;
	protected bool debugAllLevelsUnlocked = false;
	/// <summary>
	/// Stored once in InitializeClouds. Even levels place the clouds at this x and odd levels at
	/// its negation.
	/// </summary>
	protected float initialCloudX;
	/// <summary>
	/// Filled from the scroll view's children in InitializeInteractables. Input handling and the
	/// path-node lookup read it, so both rely on Start having run.
	/// </summary>
	protected LevelSelectInteractable[] interactables;
	protected LevelSelectInteractable selectedInteractable;

	/// <summary>
	/// Start saves these defaults so ResetTalkyIcon can restore them after a shop or bridge
	/// selection swaps the icon and voice.
	/// </summary>
	protected Sprite mainTalkySprite;
	protected AudioClip mainTalkyClip;


	// USAGE
	public void Start() {
		// set music
		MusicController.GetInstance ().Play (menuMusic);
		bottomBanner.gameObject.SetActive (true);
		mainTalkySprite = shopkeeperIcon.sprite;
		mainTalkyClip = talkyText.initialSound;

		// perform initial setup
		this.PositionScrollView ();
		// This setup order matters. InitializeInteractables has to fill the array before
		// InitializePlayerSprite looks up path nodes.
		this.SetupShadowQuad ();
		this.InitializeClouds ();
		this.InitializeInteractables ();
		this.InitializePlayerSprite ();
		// This runs after the forced selection in InitializeInteractables, so its text replaces
		// whatever that selection set.
		this.InitializeTalkyText (true);
		this.TryRatingPopup ();

		// set leaderboard cover visibility
		leaderboardCover.SetActive (!Social.localUser.authenticated);

		// set debug button visibility
		bossTestButton.SetActive (!Globals.IS_PRODUCTION_BUILD);
		unlockLevelsButton.SetActive (!Globals.IS_PRODUCTION_BUILD);
	}

	public void Update() {
		// This runs every frame because the highest unlocked level can change while the menu is
		// open, for example after the debug unlock.
		this.ClampScrolling ();

		// determine which level the character is at (her max level) and position elements there
		this.PositionClouds (Mathf.Max (this.GetMaximumUnlockedLevel (), 0), true);

		// handle input
		this.DoInput ();
	}


	// LOGIC
	protected void PositionScrollView() {
		// The content height is the fallback when the reached level has no entry in minYsPerLevel.
		float contentBottomY = scrollView.contentSize.y;
		// Clamping first sets the minimum scroll position before the view is moved.
		ClampScrolling ();

		// scroll to position that corresponds to max level
		int maxLevel = Mathf.Max (this.GetMaximumUnlockedLevel (), 0);

		if (maxLevel < minYsPerLevel.Length) {
			contentBottomY = minYsPerLevel [maxLevel];
		}

		// set loc
		scrollView.SetScrollPosition (new Vector2 (0, contentBottomY));
	}

	protected void SetupShadowQuad() {
		this.shadowQuad.SetActive (true);
		Vector3 screenSize = Globals.GetScreenSize ();
		this.shadowQuad.transform.localScale = new Vector3 (screenSize.x, screenSize.y, 1);

		// 16 is the depth buffer bit count.
		this.shadowTexture = new RenderTexture (Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
		this.shadowCam.targetTexture = shadowTexture;

		this.shadowQuad.GetComponent<Renderer> ().material.mainTexture = shadowTexture;
	}

	protected bool LevelIsUnlocked(int levelIndex) {
		return this.debugAllLevelsUnlocked || levelIndex <= 0 || SaveSystem.DataExistsAtLevel (levelIndex - 1);
	}

	/// <summary>
	/// With the debug flag set this returns levelPrefabs.Length, one past the last level index.
	/// Otherwise it returns SaveSystem's value, which callers here clamp to zero or handle when
	/// negative.
	/// </summary>
	protected int GetMaximumUnlockedLevel() {
		// if debug, return max level
		if (debugAllLevelsUnlocked) {
			return World.GetInstance ().levelPrefabs.Length;
		}

		// else return max level
		return SaveSystem.GetMaximumUnlockedLevel ();
	}

	// during gameplay, positions the visuals
	protected void ClampScrolling() { 
		// scroll to position that corresponds to max level
		int maxLevel = Mathf.Max (this.GetMaximumUnlockedLevel (), 0);

		if (maxLevel < minYsPerLevel.Length) {
			Vector2 minScrollPos = scrollView.GetMinScrollPosition ();
			float maxLevelY = minYsPerLevel [maxLevel];
			float cameraAspectRatio = Camera.main.aspect;
			float standardAspectRatio = 0.5625f;

			// The per-level values are scaled by camera aspect over 0.5625. For example, aspect
			// 0.75 gives a factor of about 1.333, so 300 becomes 400; the result is then clamped
			// to plus or minus the maximum scroll y.
			maxLevelY *= cameraAspectRatio / standardAspectRatio;

			minScrollPos.y = Mathf.Clamp (maxLevelY, 
                -scrollView.GetMaxScrollPosition ().y, scrollView.GetMaxScrollPosition ().y);
			scrollView.SetMinScrollPosition (minScrollPos);
		} else {
			// When the level is past the table, the minimum is the negated maximum, which allows
			// the full scroll range.
			scrollView.SetMinScrollPosition (-scrollView.GetMaxScrollPosition ());
		}
	}

	protected void InitializeClouds() {
		this.initialCloudX = this.clouds.transform.localPosition.x;

		int maxLevel = this.GetMaximumUnlockedLevel ();
		// If the reached level has no deaths yet, the clouds start one level back, but not below
		// 0, so Update can animate them forward. For example, max level 3 with zero deaths starts
		// the clouds at level 2.
		if (IsFirstTimeOnLevel(maxLevel)) {
			maxLevel = Mathf.Max (0, maxLevel - 1);
		}

		PositionClouds (maxLevel, false);
	}

	protected void InitializeInteractables() {
		this.selectedInteractable = null;

		this.interactables = this.scrollView.GetComponentsInChildren<LevelSelectInteractable> ();
		int maxLevel = this.GetMaximumUnlockedLevel ();
		for (int i = 0; i < this.interactables.Length; i++) {
			// Each interactable is numbered by its position in the array. The one whose levelIndex
			// equals the max level gets a forced click, which only selects it because it is not
			// selected yet. If several match, the last one ends up selected.
			interactables [i].SetInteractableIndex(i);

			// select the one that should be selected
			if (interactables [i].levelIndex == maxLevel) {
                ClickedLevel(interactables [i], true);
			}
		}
	}

	protected void InitializePlayerSprite() {
		int maxLevel = this.GetMaximumUnlockedLevel ();
		LevelSelectMovementPathNode pathNode = this.GetPathNodeFromLevelIndex (maxLevel);
		// The player walks toward the node of the reached level. On a first visit it starts one
		// level back, but not below LEVEL_INDEX_SHOP, so the walk is visible. A missing node comes
		// through as null.
		this.playerPathMover.SetTargetNode (pathNode);

		if (this.IsFirstTimeOnLevel (maxLevel)) {
			this.playerPathMover.SetCurrentNode (this.GetPathNodeFromLevelIndex (Mathf.Max (maxLevel - 1, Globals.LEVEL_INDEX_SHOP)));
		} else {
			this.playerPathMover.SetCurrentNode (pathNode);
		}
	}

	protected void InitializeTalkyText(bool playSound) {
		this.ResetTalkyIcon ();

		int maxLevel = this.GetMaximumUnlockedLevel ();

		// beat first level
		if (maxLevel < 0 && !SaveSystem.WasTutorialFinished ()) {
			this.talkyText.SetText (Strings.Get ("levelSelect/intro"), playSound);
		} else {
			this.talkyText.SetText (Strings.Get ("levelSelect/textLevel" + maxLevel), playSound);
		}
	}

	protected void TryRatingPopup() {
		int maxLevel = this.GetMaximumUnlockedLevel ();
		int currentTime = (int)(System.DateTime.Now.Ticks / 1000000000F); // in 100-second units: a day is 864
		int timeSinceLastViewingRatingPopup = currentTime - SaveSystem.GetLastTimeShownRated ();

		// open rating popup if played enough, we never have rated and it's been long enough
		if (maxLevel >= 2 && !SaveSystem.HasLeftRating () && timeSinceLastViewingRatingPopup >= 864 &&
		    !Application.isEditor) {
			string message = "Please rate it in the Google Play store!";
			// The store build flag picks both the message text and the app link.
			if (Globals.IS_AMAZON_STORE_BUILD) {
				message = "Please rate it in the Amazon App Store!";
			}

			message += "\nAnd leave us some feedback so we can improve it further!";
			MobileNativeRateUs rateUsPopup = new MobileNativeRateUs ("Like BlitzKeep?", message);

            // set url 
            if (Globals.IS_AMAZON_STORE_BUILD) {
                rateUsPopup.SetAndroidAppUrl ("http://www.amazon.com/GaldaBex-BlitzKeep/dp/B00TXKDYBA");
            } else {
                rateUsPopup.SetAndroidAppUrl ("https://play.google.com/store/apps/details?id=com.brilerel.blitzkeep");
            }

			// The close handler is attached before Start so the result is not missed.
			rateUsPopup.OnComplete += OnRatePopUpClose;
			rateUsPopup.Start ();

			// update last time shown val
			SaveSystem.SetLastTimeShownRated (currentTime);
		}
	}

	protected void OnRatePopUpClose(MNDialogResult result) {
		// Any other result leaves the rating flag unset, so the popup can return later.
		if (result == MNDialogResult.RATED || result == MNDialogResult.DECLINED) {
			SaveSystem.SetHasLeftRating (true);
		}
	}

	protected void ResetTalkyIcon() {
		this.shopkeeperIcon.sprite = this.mainTalkySprite;
		this.talkyText.initialSound = this.mainTalkyClip;
	}

	protected void PositionClouds(int maxLevel, bool animate) {
		// go low enough to beat first level
		maxLevel = Mathf.Max (maxLevel, 0);

		// calculate target clouds position
		if (maxLevel < this.cloudYsPerLevel.Length) {
			Vector3 targetPos = this.clouds.transform.localPosition;
			targetPos.y = this.cloudYsPerLevel [maxLevel];
			// The side alternates with the level parity. For example, level 3 puts the clouds at
			// -initialCloudX with x scale -1.
			targetPos.x = maxLevel % 2 == 0 ? this.initialCloudX : -this.initialCloudX;

			// either lerp if it will result in movement or just set if not
			if (animate && IsFirstTimeOnLevel (maxLevel)) {
				// Each frame moves a fraction of the remaining distance, deltaTime times
				// cloudMoveSpeed. This happens only on a first visit; once the level has a death,
				// the clouds snap into place.
				this.clouds.transform.localPosition = Vector3.Lerp (this.clouds.transform.localPosition, targetPos, Time.deltaTime * this.cloudMoveSpeed);
			} else {
				this.clouds.transform.localPosition = targetPos;
			}

			// flip horizontally if it matches odd level number
			Vector3 scale = this.clouds.transform.localScale;
			scale.x = maxLevel % 2 == 0 ? 1 : -1;
			this.clouds.transform.localScale = scale;
		}
	}

	protected bool IsFirstTimeOnLevel(int levelIndex) {
		// A level is new until its death count goes above zero.
		return SaveSystem.GetDeathCountAtLevel (levelIndex) <= 0;
	}

	protected void DoInput() {
		// handle input
		if (Input.GetMouseButtonUp (0) && !scrollView.IsAccelerating ()) {
			Collider collider = Globals.MouseRaycast (Globals.LAYER_MASK_CLICKABLE);
			if (collider != null) {
				// clicked credits
				if (collider == creditsButton.GetComponent<Collider>()) {
					GoToCredits ();
				}

				else if (collider == bossTestButton.GetComponent<Collider>()) {
					ClickedBossFight ();
				}

				else if (collider == leaderboardButton.GetComponent<Collider>()) {
					ClickedLeaderboard ();
				}

				else if (collider == unlockLevelsButton.GetComponent<Collider>()) {
					ClickedLevelUnlock ();
				}

				else if (collider == galdaBexButton.GetComponent<Collider>()) {
                    Application.OpenURL ("http://galdabex.example");
				}

				else if (collider == twitterButton.GetComponent<Collider>()) {
					Application.OpenURL ("http://twitter.com/galdabex");
				}

                else if (collider == facebookButton.GetComponent<Collider>()) {
                    Application.OpenURL("http://facebook.com/galdabexllc");
                }

				else if (collider == optionsButton.GetComponent<Collider>()) {
					ClickedOptions ();
				}

				// check for clicked button
				else {
					// Only each interactable's own collider is checked, not its children, and
					// scanning goes on after a match.
					for (int i = 0; i < interactables.Length; i++) {
						if (collider == interactables [i].GetComponent<Collider> ()) {
							ClickedLevel (interactables [i], false);
						}
					}
				}
			}
		}
	}

	protected void GoToCredits() {
		LoadingGUI.GetInstance().LoadLevel("Credits");
	}

	// LEVEL STUFF
	protected void ClickedLevel(LevelSelectInteractable interactable, bool forced) {
		if (LevelIsUnlocked (interactable.levelIndex)) {
			if (interactable.IsSelected ()) {
				// Indices at or past the level prefab count can be selected but never load.
				if (interactable.levelIndex < World.GetInstance ().levelPrefabs.Length) {
					LoadLevel (interactable.levelIndex, interactable.extraIndex);
				}
			} else {
				if (selectedInteractable != null) {
					selectedInteractable.SetSelected (false);
				}
				// The forced flag is passed through, which is how the startup selection in
				// InitializeInteractables forces its state.
				interactable.SetSelected (true, true, forced);
				selectedInteractable = interactable;
				this.playerPathMover.SetTargetNode (interactable.GetComponent<LevelSelectMovementPathNode> ());

				// set text based on which level was selected
				if (interactable.levelIndex == Globals.LEVEL_INDEX_TUTORIAL) {
					this.ResetTalkyIcon ();

					// if beat first or second level, set text to say that
					if (SaveSystem.WasTutorialFinished () || LevelIsUnlocked(1)) {
						this.talkyText.SetText (Strings.Get ("levelSelect/beatenTextLevel-1"), true);
					} else {
						this.talkyText.SetText (Strings.Get ("levelSelect/intro"), true);
					}
				}

				else if (interactable.levelIndex == Globals.LEVEL_INDEX_SHOP) {
					// extraIndex picks the icon, the grunt sound and the text key, so both arrays
					// need an entry for every shop's extraIndex.
					this.shopkeeperIcon.sprite = shopkeeperIcons [interactable.extraIndex];
					talkyText.initialSound = shopkeeperGrunts[interactable.extraIndex];
					talkyText.SetText(Strings.Get("levelSelect/selectShop" + interactable.extraIndex), true);

				} else if (interactable.levelIndex >= World.GetInstance().levelPrefabs.Length) {
					// Bridge levels, at or past the level prefab count, use the last icon and
					// grunt in each array.
					this.shopkeeperIcon.sprite = shopkeeperIcons [shopkeeperIcons.Length - 1];
					talkyText.initialSound = shopkeeperGrunts [shopkeeperGrunts.Length - 1];
					talkyText.SetText(Strings.Get("levelSelect/selectBridgeLevel"));

				} else if (interactable.levelIndex >= 0 && LevelIsUnlocked (interactable.levelIndex + 1)) {
					this.ResetTalkyIcon ();
					this.talkyText.SetText (Strings.Get("levelSelect/selectBeatenLevel") + 
						SaveSystem.GetScoreAtLevel(interactable.levelIndex) + "\n" + 
						Strings.Get("levelSelect/beatenTextLevel" + interactable.levelIndex), false);
				} else if (interactable.levelIndex == Globals.LEVEL_INDEX_ENDLESS) {
					this.ResetTalkyIcon ();
					this.talkyText.SetText (Strings.Get("levelSelect/selectBeatenLevel") + 
						SaveSystem.GetScoreAtLevel(interactable.levelIndex) + "\n" + 
						Strings.Get("levelSelect/selectAbyssLevel"), false);
				} else {
					// Any other unlocked level falls back to the default text for the highest
					// unlocked level, played silently.
					this.InitializeTalkyText (false);
				}
			}
		}
	}

	protected void ClickedBossFight() {
		if (Globals.IS_PRODUCTION_BUILD) {
			return;
		}

		World.GetInstance().LoadBossFightLevel();
		Game.GetInstance ().BeginGame ();
	}

	protected void ClickedLevelUnlock() {
		if (Globals.IS_PRODUCTION_BUILD) {
			return;
		}

		// With this set, GetMaximumUnlockedLevel returns the prefab count, so the next Update lets
		// the view scroll over the whole content and moves the clouds.
		this.debugAllLevelsUnlocked = true;

		for (int i = 0; i < this.interactables.Length; i++) {
			// The one-argument SetUnlocked plays the unlock effect only on interactables whose
			// state actually changes.
			interactables [i].SetUnlocked (true);
		}
	}

	protected void ClickedLeaderboard() {
		if (!Social.localUser.authenticated) {
			return;
		}

		Social.ShowLeaderboardUI ();
	}

	protected void ClickedOptions() {
		LoadingGUI.GetInstance ().LoadLevel ("Options");
	}

	protected void LoadLevel (int levelIndex, int extraIndex) {
		// load endless
		if (levelIndex == Globals.LEVEL_INDEX_ENDLESS) {
			World.GetInstance ().LoadEndlessLevel ();
		}

		// load shop if necessary
		else if (levelIndex == Globals.LEVEL_INDEX_SHOP) {
			// The shop scene reads this static index to choose which shop to show. The method
			// returns before BeginGame because the shop is a separate scene.
			Shop.shopToLoadIndex = extraIndex;
			LoadingGUI.GetInstance ().LoadLevel ("Shop");

			return;

			// else set level and load as normal
		} else {
			// load tutorial if necessary
			if (levelIndex == Globals.LEVEL_INDEX_TUTORIAL) {
				World.GetInstance ().LoadTutorialLevel ();
			} else {
				World.GetInstance ().SetLevel (levelIndex);
			}
		}

		// start game
		Game.GetInstance ().BeginGame ();
	}

	protected int GetPointIndexFromLevelIndex(int levelIndex) {
		// Adds 2 to the level index, so level 0 maps to point 2.
		return levelIndex + 2;
	}

	protected LevelSelectMovementPathNode GetPathNodeFromLevelIndex(int levelIndex) {
		// Returns the path node of the first interactable with a matching level index. If none
		// matches, it logs a warning and returns null, which is passed on to the path mover as it
		// is.
		for (int i = 0; i < this.interactables.Length; i++) {
			if (this.interactables [i].levelIndex == levelIndex) {
				return this.interactables [i].GetComponent<LevelSelectMovementPathNode> ();
			}
		}

		Debug.LogWarning ("Couldn't find path node for levelIndex: " + levelIndex);
		return null;
	}
}
