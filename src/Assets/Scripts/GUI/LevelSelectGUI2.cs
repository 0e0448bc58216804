/*
 * Runs a scrolling level-select menu. Start plays the menu music, scrolls to the bottom of the
 * content and shows the debug buttons only outside production builds. Each frame, Update shows the
 * leaderboard button only while the player is signed in, matches a mouse release to a button by
 * the collider the raycast hit, and updates which button shows the "play next" indicator. A level
 * button needs two clicks: ClickedLevel selects it on the first and calls LoadLevel on the second.
 * A level counts as unlocked when the previous level has save data or the debug flag is set.
 */
using UnityEngine;

public class LevelSelectGUI2 : MonoBehaviour {

    // MEMBERS
    public ScrollViewGUI scrollView;
    public GameObject tutorialButton;
    public GameObject shopButton;
    public GameObject creditsButton;
    public GameObject endlessModeButton;
    public GameObject leaderboardButton;

    public GameObject bossTestButton;
    public GameObject unlockLevelsButton;

    /// <summary>
    /// Position in this array is used as the level index, both for clicks and for the indicator
    /// loop. The indicator loop reads it up to World's levelPrefabs count, so it needs at least
    /// that many entries.
    /// </summary>
    public GameObject[] levelButtons;

    public AudioClip menuMusic;

    /// <summary>
    /// Holds the one currently selected button so it can be deselected when another is picked; it
    /// is null until the first selection.
    /// </summary>
    protected LevelSelectLevelGUI selectedButton;
    /// <summary>
    /// Set only by the unlock debug button and never cleared here; while set, LevelIsUnlocked
    /// returns true for every index.
    /// </summary>
    protected bool debugAllLevelsUnlocked = false;


    // USAGE
    public void Start() {
        // set music
        MusicController.GetInstance ().Play (menuMusic);

        // scroll to bottom of scroll view
        float contentBottomY = scrollView.contentSize.y;
        scrollView.SetScrollPosition (new Vector2 (0, contentBottomY));

        // set debug button visibility
        bossTestButton.SetActive (!Globals.IS_PRODUCTION_BUILD);
        unlockLevelsButton.SetActive (!Globals.IS_PRODUCTION_BUILD);
    }

    public void Update() {
        // set whether leaderbard button is visible or not
        leaderboardButton.SetActive (Social.localUser.authenticated);

        // handle input
        if (Input.GetMouseButtonUp (0) && !scrollView.IsAccelerating ()) {
            // Clicks count only on release and while the scroll view is not still accelerating, so
            // letting go after a fling does not press a button. Only colliders on the clickable
            // layer can be hit.
            Collider collider = Globals.MouseRaycast (Globals.LAYER_MASK_CLICKABLE);
            if (collider != null) {
                // clicked credits
                if (collider == creditsButton.GetComponent<Collider>()) {
                    GoToCredits ();
                }

                else if (collider == tutorialButton.GetComponent<Collider>()) {
                    ClickedLevel (Globals.LEVEL_INDEX_TUTORIAL);
                }

                else if (collider == shopButton.GetComponent<Collider>()) {
                    ClickedLevel (Globals.LEVEL_INDEX_SHOP);
                }
                else if (collider == endlessModeButton.GetComponent<Collider>()) {
                    ClickedLevel (Globals.LEVEL_INDEX_ENDLESS);
                }

                else if (collider == bossTestButton.GetComponent<Collider>()) {
                    ClickedBossFight ();
                }

                else if (collider == leaderboardButton.GetComponent<Collider>()) {
                    ClickedLeaderboard();
                }

                else if (collider == unlockLevelsButton.GetComponent<Collider>()) {
                    ClickedLevelUnlock();
                }

                // check for clicked button
                else {
                    // A level button's colliders may sit on child objects, so every collider under
                    // each button is compared. The matching array index is used as the level
                    // index.
                    for (int i = 0; i < levelButtons.Length; i++) {
                        Component[] colliders = levelButtons[i].GetComponentsInChildren(typeof(Collider));
                        for (int j = 0; j < colliders.Length; j++) {
                            if (collider == colliders[j]) {
                                ClickedLevel (i);
                            }
                        }
                    }
                }
            }
        }

        // hook tutorial button up to indicator
        if (!SaveSystem.WasTutorialFinished () && !SaveSystem.DataExistsAtLevel (0)) {
            ((LevelSelectLevelGUI)tutorialButton.GetComponent (typeof(LevelSelectLevelGUI))).SetShouldShowIndicator (true);
        } 

        // hook up buttons to indicators
        else {
            ((LevelSelectLevelGUI)tutorialButton.GetComponent (typeof(LevelSelectLevelGUI))).SetShouldShowIndicator (false);

            // Each level's indicator is on when that level has no save data and either it is level
            // 0 or the level before it has data. Example: with data at levels 0 and 1 but not 2,
            // only button 2 shows it. In the tutorial branch these button indicators are left as
            // they were.
            for (int i = 0; i < World.GetInstance().levelPrefabs.Length; i++) {
                bool shouldShowIndicator = !SaveSystem.DataExistsAtLevel (i) && 
                    (i == 0 || SaveSystem.DataExistsAtLevel (i - 1));
                ((LevelSelectLevelGUI)levelButtons [i].GetComponent (typeof(LevelSelectLevelGUI))).SetShouldShowIndicator (shouldShowIndicator);
            }
        }
    }

    protected void GoToCredits() {
        LoadingGUI.GetInstance().LoadLevel("Credits");
    }

    // LEVEL STUFF
    protected void ClickedLevel(int levelIndex) {
        // Clicks on locked levels are ignored. The tutorial, shop and endless indices map to their
        // own buttons, and any other index goes straight into levelButtons.
        if (LevelIsUnlocked (levelIndex)) {
            GameObject button = null;
            if (levelIndex == Globals.LEVEL_INDEX_TUTORIAL) {
                button = tutorialButton;
            }

            else if (levelIndex == Globals.LEVEL_INDEX_SHOP) {
                button = shopButton;
            }

            else if (levelIndex == Globals.LEVEL_INDEX_ENDLESS) {
                button = endlessModeButton;
            }

            else {
                button = levelButtons [levelIndex];
            }
            LevelSelectLevelGUI gui = (LevelSelectLevelGUI)button.GetComponent(typeof(LevelSelectLevelGUI));

            // A button without a LevelSelectLevelGUI component does nothing when clicked.
            if (gui != null) {
                // clicked again, change level
                if (gui.IsSelected()) {
                    LoadLevel(levelIndex);
                }

                // else just change button state to selected
                else {
                    // The previous selection is cleared before the new one is set, so at most one
                    // button is selected at a time.
                    if(selectedButton != null) {
                        selectedButton.SetIsSelected(false);
                    }
                    gui.SetIsSelected(true);
                    selectedButton = gui;
                }
            }
        }
    }

    protected void ClickedBossFight() {
        // The check repeats here although Start already hides the button in production builds.
        if (Globals.IS_PRODUCTION_BUILD) {
            return;
        }

        // World is given the boss level before BeginGame starts play.
        World.GetInstance ().LoadBossFightLevel ();
        Game.GetInstance ().BeginGame ();
    }

    protected void ClickedLevelUnlock() {
        // The flag makes LevelIsUnlocked pass for every index, but only the entries in
        // levelButtons are marked unlocked on screen.
        this.debugAllLevelsUnlocked = true;

        for (int i = 0; i < levelButtons.Length; i++) {
            LevelSelectLevelGUI gui = (LevelSelectLevelGUI)levelButtons [i].GetComponent (typeof(LevelSelectLevelGUI));
            gui.SetIsUnlocked (true);
        }
    }

    protected void ClickedLeaderboard() {
        if (!Social.localUser.authenticated) {
            return;
        }

        Social.ShowLeaderboardUI ();
    }

    /// <summary>
    /// Each branch prepares World before BeginGame. The shop returns early because it loads its own
    /// scene through LoadingGUI and does not start gameplay.
    /// </summary>
    public void LoadLevel (int levelIndex) {
        if (levelIndex == Globals.LEVEL_INDEX_ENDLESS) {
            World.GetInstance ().LoadEndlessLevel ();
        }

        // load shop if necessary
        else if (levelIndex == Globals.LEVEL_INDEX_SHOP) {
            LoadingGUI.GetInstance ().LoadLevel ("Shop");
            return;
        }

        // else load tutorial or regular level
        else if (levelIndex == Globals.LEVEL_INDEX_TUTORIAL) {
            World.GetInstance ().LoadTutorialLevel ();
        } 
        else {
            World.GetInstance ().SetLevel (levelIndex);
        }

        // start game
        Game.GetInstance ().BeginGame ();
    }

    protected bool LevelIsUnlocked(int levelIndex) {
        // Indices at or below zero are always unlocked. Level N unlocks once level N-1 has save
        // data; for example, level 3 needs DataExistsAtLevel(2).
        return this.debugAllLevelsUnlocked || levelIndex <= 0 || SaveSystem.DataExistsAtLevel (levelIndex - 1);
    }
}
