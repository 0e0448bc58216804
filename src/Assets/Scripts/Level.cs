/*
 * Builds a grid of room prefabs plus one boss room, links neighbouring rooms, and moves the player
 * between rooms with a fade to black and back. ReloadLevel destroys and recreates every room, and
 * each room gets a difficulty range based on its distance to the start and boss rooms; Initialize
 * sets up the spawn groups before it does this. A transition sets targetRoom and starts the fade.
 * Update then advances the fade, loads the target at the halfway point, waits for the GameCamera
 * to call CameraFinishedMoving, and fades back in while lerping the player toward the entry exit.
 * Outside transitions, Update counts down the current room's timer, darkens the screen as it nears
 * zero and kills every fighter when it expires.
 */
using UnityEngine;
using System.Collections;

public class Level : MonoBehaviour, GameCamera.GameCameraListener
{
    /// <summary>
    /// Grid size in rooms; the boss room sits outside this grid.
    /// </summary>
    public int width = 1;
    public int height = 1;
    public string levelName;
    public Sprite levelSelectSprite;
    public GameObject[] roomPrefabs;
    public GameObject bossRoomPrefab;
    public GameObject bossPrefab;
    /// <summary>
    /// When true, GetRoomPrefab cycles through roomPrefabs in row-major order instead of picking
    /// one at random.
    /// </summary>
    public bool useRoomPrefabsSequentially;

    /// <summary>
    /// When true, the enemies spawn group's base power comes from player power; otherwise that
    /// group starts from 0.
    /// </summary>
    public bool enemyPowerIncreasesByPreviousLevelPlayerPower = true;

    public float fadeLength = 0.6f;
    public float minRowCount = 5;
    public float maxRowCount = 5;
    /// <summary>
    /// A negative component is filled in by Awake: x becomes the middle column and y becomes row 0.
    /// </summary>
    public Vector2 startingRoomPos = new Vector2(-1, -1);
    /// <summary>
    /// A negative component is filled in by Awake: x copies the start column and y becomes height,
    /// one row above the top of the grid.
    /// </summary>
    public Vector2 bossRoomPos = new Vector2(-1, -1);

    /// <summary>
    /// Height above the room's bottom bound where the player is placed when no entry exit applies.
    /// </summary>
    public float defaultPlayerStartYOffset = 1;

    public LevelTheme theme;
    public LevelSpawnGroup[] spawnGroups;

    /// <summary>
    /// Exponent applied to each room's normalized distance in GetValueRangeScaleForLocation; at 2,
    /// values rise slowly near the start and faster near the boss.
    /// </summary>
    public float roomValueQuotientExponent = 2.0f;
    /// <summary>
    /// Weights applied to the horizontal and vertical distance from the start room when computing a
    /// room's value quotient.
    /// </summary>
    public Vector2 powerQuotientScale = new Vector2(0.5f, 1);
    /// <summary>
    /// Step from a room to the room whose quotient becomes its upper value bound; (0,1) means the
    /// room to the north.
    /// </summary>
    public Vector2 powerQuotientSingleRoomChange = new Vector2(0, 1);

    public Material normalBackgroundMaterial, spikeBackgroundMaterial;
    /// <summary>
    /// If true, the exit the player leaves through is flagged unlockedOnLeaving instead of being
    /// locked.
    /// </summary>
    public bool mayReuseExits;
    public AudioClip levelMusic;
    /// <summary>
    /// Enemy base power used when neither live player power nor a saved value from the previous
    /// level applies.
    /// </summary>
    public int defaultNormalizedPower;

    public string debugDrawHeatMapKey = string.Empty;

    /// <summary>
    /// Grid rooms stored row-major at index x + y * roomsWidth.
    /// </summary>
    protected Room[] rooms;
    protected Room bossRoom;
    
    protected int roomsWidth;
    protected int roomsHeight;

    protected Room currentRoom;
    /// <summary>
    /// Room the current fade is heading to; cleared once it has been loaded at the fade's midpoint.
    /// </summary>
    protected Room targetRoom;
    protected Room previousRoom;
    protected Vector3 playerStartPosition;
    protected Vector3 playerTargetPosition;

    protected bool isFading = false;
    /// <summary>
    /// While true, fadeTime stops advancing, so the fade-in waits for the camera move started in
    /// FinishedLoading.
    /// </summary>
    protected bool isWaitingForCamera = false;
    /// <summary>
    /// When set, the fade stops at full black and no room is loaded; TransitionToFinish sets it.
    /// </summary>
    protected bool doNotFadeIn;
    /// <summary>
    /// fadeTime drives the fader and can be held or clamped; transitionTime keeps running and
    /// drives the player's movement lerp.
    /// </summary>
    protected float fadeTime = 0;
    protected float transitionTime = 0;

    // Custom level stuff
    protected GameObject background = null;
    protected GameObject blackFader = null;
    protected GameObject darknessFader = null;
    protected GameObject createdWaypoint = null;
    /// <summary>
    /// Spawn groups keyed by GetGroupId; a later group with the same id replaces an earlier one.
    /// </summary>
    protected Hashtable spawnGroupsByKey;

    protected int highScoreAtStart;

    protected float levelStartTime;

    public virtual void Awake()
    {
        // set dimension to nomral first
        roomsWidth = width;
        roomsHeight = height;

        isFading = false;
        isWaitingForCamera = false;

        fadeTime = 0;
        transitionTime = 0;

        levelStartTime = Time.time;

        if (startingRoomPos.x < 0)
        {
            // Integer division: width 3 gives column 1, width 4 gives column 2.
            startingRoomPos.x = roomsWidth / 2;
        }
        if (startingRoomPos.y < 0)
        {
            startingRoomPos.y = 0;
        }

        if (bossRoomPos.x < 0)
        {
            // Reads startingRoomPos, so the start defaults above must be resolved first.
            bossRoomPos.x = GetStartingRoomPos().x;
        }
        if (bossRoomPos.y < 0)
        {
            // Places the boss one row past the last grid row; GetRoom and IsValidRoomCoordinate
            // accept this coordinate as a special case.
            bossRoomPos.y = roomsHeight;
        }

        background = GameGUI.GetInstance().gameBackground;
        blackFader = GameGUI.GetInstance().blackLevelFader;
        darknessFader = GameGUI.GetInstance().darknessFader;
        // Builds the key lookup here, so GetSpawnGroupForKey already works before Initialize runs.
        PopulateSpawnGroupsByKey();

        // lower fade length if player is swiping fast
        if (Game.GetInstance().player != null)
        {
            fadeLength *= 3 / Game.GetInstance().player.speed;
        }
    }

    public void Initialize(bool isWaypoint)
    {
        // Spawn groups get their base power first, because ReloadLevel reads the enemies group's
        // highest weighted value for the boss.
        InitializeSpawnGroups(isWaypoint);
        ReloadLevel();
    }

    public void Update()
    {
        if (isFading)
        {
            // Advances even while the camera holds the fade, so the player keeps moving toward the
            // target position.
            transitionTime += Time.deltaTime;

            if (Game.GetInstance().player != null)
            {
                // Player input stays blocked on every frame of the fade.
                Game.GetInstance().player.movementEnabled = false;
            }

            // fade time holdguard, only progress fade out if camera is done fading
            if (!isWaitingForCamera)
            {
                fadeTime += Time.deltaTime;
            }

            // halfway fade-out reached, room transition
            if (fadeTime >= fadeLength * 0.5f && (targetRoom != null || doNotFadeIn))
            {
                // Clamping to the midpoint keeps the fader at full black on the frame the room
                // loads. With doNotFadeIn this branch runs every frame, so the screen stays black.
                // After a normal load targetRoom is null, so later frames fall through to the
                // fade-in check below.
                fadeTime = fadeLength * 0.5f;
                FinishedFadingOut();
            }
            // fade done
            else if (fadeTime >= fadeLength)
            {
                blackFader.SetActive(false);
                // Fade-in complete: the fader is hidden, and FinishedTransition restores the walls
                // and the player's depth.
                isFading = false;

                FinishedTransition();
            }
            UpdateFaderColor();
            UpdatePlayerPositionTowardsTarget();
        }

        if (Game.GetInstance().player != null) {

            // only progress time when the player has started moving
            if (Game.GetInstance ().player.HasStartedMoving () || Game.GetInstance ().player.timerReducesBeforeMove) {
                // The room timer pauses while any transition is active.
                if (!IsTransitioning ()) {
                    currentRoom.UpdateTimeRemaining ();
                    if (currentRoom.TimeHasRunOut ()) {
                        // The IsDying check makes the timeout run once, not again on every later
                        // frame.
                        if (Game.GetInstance ().player != null && !Game.GetInstance ().GetPlayerFighter ().IsDying ()) {
                            PlayerFighter fighter = Game.GetInstance ().player.GetComponent (typeof(PlayerFighter)) as PlayerFighter;
                            fighter.Die (); // Don't use player kill here! Last hit sound is played for self kills
                            fighter.SendDeathEvent ("TIME OUT", 9999);

                            // stop showing fighter damage
                            GameGUI.GetInstance ().SetFighterKilledPlayer (null);

                            // kill all other fighters as well
                            currentRoom.KillAllFighters ();
                        }
                    } else {
                        // The darkness overlay only updates while time remains; once time runs
                        // out, the spike background takes over below.
                        UpdateDarknessOverlay (currentRoom);
                    }
                }
            }
        }

        // update background state
        ChangeBackgroundState(currentRoom.TimeHasRunOut());
    }

    /// <summary>
    /// Fades in a dark overlay during the room's last fadeOutTime seconds. With fadeOutTime 10 and
    /// 5 seconds left, t = 0.5; opacity is capped at 0.8. On the first frame it appears it snaps to
    /// that value, and after that it eases toward it at a rate of 5 per second of frame time.
    /// </summary>
    public void UpdateDarknessOverlay(Room r)
    {
        if (r.GetTimeRemaining() > r.fadeOutTime)
        {
            darknessFader.SetActive(false);
            return;
        }
        float t = 1 - (r.GetTimeRemaining()/ r.fadeOutTime);

        float newA = Mathf.Clamp(t, 0f, 0.8f);
        Color c = darknessFader.GetComponent<Renderer>().material.color;
        if (!darknessFader.activeSelf)
        {
            darknessFader.SetActive(true);
            c.a = newA;
        } else
        {
            c.a = Mathf.Lerp(c.a, newA, Time.deltaTime * 5);
        }
        darknessFader.GetComponent<Renderer>().material.color = c;
    }

    /// <summary>
    /// Falls back to the GameObject name when levelName is empty.
    /// </summary>
    public string GetName()
    {
        if (levelName.Equals(string.Empty))
        {
            return gameObject.name;
        }
        return levelName;
    }

    /// <summary>
    /// Rebuilds every room from scratch and starts the start room's music. No room is loaded or
    /// populated here; that happens through LoadRoom during a transition.
    /// </summary>
    public virtual void ReloadLevel()
    {
        DestroyRooms();
        CreateRooms();
        PlayRoomMusic(GetStartingRoomPos());

        // set highest spawn group value as the boss power
        LevelSpawnGroup group = GetSpawnGroupForKey("enemies");
        // Skipped when there is no enemies group, in which case the boss's base power is not set
        // here.
        if (group != null)
        {
            (bossRoom as BossRoom).SetBossBasePower((int)group.GetHighestWeightedValue());
        }
        // Saved score for this level from before play, exposed through GetHighScoreAtStart.
        highScoreAtStart = SaveSystem.GetScoreAtLevel(World.GetInstance().GetCurrentLevelIndex());
    }

    /// <summary>
    /// Returns the grid room at (x, y), or the boss room when the coordinates match it; any other
    /// coordinate outside the grid logs an error and returns null.
    /// </summary>
    public virtual Room GetRoom(int x, int y)
    {
        if (x < 0 || y < 0 || x >= roomsWidth || y >= roomsHeight)
        {
            // it may just be the boss room...
            if (x == bossRoom.GetX() && y == bossRoom.GetY())
            {
                return bossRoom;
            }
            // if not, it's a problem
            Debug.LogError("Invalid room coordinates: " + x + "," + y);
            return null;
        }
        return rooms[x + y * roomsWidth];
    }

    public int GetWidth()
    {
        return roomsWidth;
    }

    public int GetHeight()
    {
        return roomsHeight;
    }

    public int GetHighScoreAtStart()
    {
        return highScoreAtStart;
    }

    /// <summary>
    /// Lowest playable corner in world space: the room-local minimum, moved by the current room's
    /// position, then pushed inward by half the wall tile size on the west and south sides where a
    /// wall exists. With no current room, the room-local bounds are returned as they are.
    /// </summary>
    public Vector3 GetPlayableMinPosition()
    {
        Vector3 minInRoom = Globals.GetRoomMinPosition();
        Vector3 minPos = new Vector3(minInRoom.x, minInRoom.y, minInRoom.z);
        if (currentRoom == null)
        {
            return minPos;
        }

        // Apply offset
        minPos += currentRoom.transform.position;

        // Adjust to exit tiles
        GameObject westWall = currentRoom.GetWall(-1, 0);
        GameObject southWall = currentRoom.GetWall(0, -1);
        if (westWall != null)
        {
            minPos.x += ((westWall.GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize.x / 2);
        }
        if (southWall != null)
        {
            minPos.y += ((southWall.GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize.y / 2);
        }
        return minPos;
    }

    /// <summary>
    /// Upper counterpart of GetPlayableMinPosition. The top edge is first lowered by the HUD
    /// height, and that applies even with no current room.
    /// </summary>
    public Vector3 GetPlayableMaxPosition()
    {
        Vector3 maxInRoom = Globals.GetRoomMaxPosition();
        Vector3 maxPos = new Vector3(maxInRoom.x, maxInRoom.y, maxInRoom.z);

        // no room exists for camera preview, return normal bounds
        maxPos -= new Vector3(0, Globals.GetHUDHeight(), 0);
        if (currentRoom == null)
        {
            return maxPos;
        }

        // Apply offset
        maxPos += currentRoom.transform.position;

        // Adjust to exit tiles
        GameObject eastWall = currentRoom.GetWall(1, 0);
        GameObject northWall = currentRoom.GetWall(0, 1);
        if (eastWall != null)
        {
            maxPos.x -= ((eastWall.GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize.x / 2);
        }
        if (northWall != null)
        {
            maxPos.y -= ((northWall.GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize.y / 2);
        }
        return maxPos;
    }

    public void LoadRoom(int x, int y)
    {
        LoadRoom(GetRoom(x, y));
    }

    /// <summary>
    /// Makes the given room current. It populates the new room before depopulating the previous
    /// one, then starts the camera move and the room's music.
    /// </summary>
    public void LoadRoom(Room targetRoom)
    {
        currentRoom = targetRoom;
        currentRoom.Populate(this);

        if (previousRoom != null)
        {
            previousRoom.Depopulate();
        }
        FinishedLoading();

        // Set room to previous to check for future transitions.
        previousRoom = currentRoom;

        PlayRoomMusic(targetRoom);
    }

    public void TransitionToFirstRoom()
    {
        TransitionToFirstRoom(GetStartingRoomPos(), new Vector2(0, 0));
    }

    /// <summary>
    /// Enters the first room with no previous room. A non-zero exitPos picks that exit of the room,
    /// locks it and uses it to place the player. fadeTime starts at the midpoint, so the next
    /// Update loads the room at once behind a black screen; transitionTime starts a quarter of the
    /// way through the fade.
    /// </summary>
    public void TransitionToFirstRoom(Vector2 pos, Vector2 exitPos)
    {
        previousRoom = null;

        Room first = this.GetRoom ((int)pos.x, (int)pos.y);
        Exit sourceExit = null;
        if (exitPos.x != 0 || exitPos.y != 0)
        {
            sourceExit = first.GetExit ((int)exitPos.x, (int)exitPos.y);
            if(sourceExit != null)
                sourceExit.isLocked = true;
        }
        TransitionToRoom (first, sourceExit);
        fadeTime = fadeLength * 0.5f;
        transitionTime = fadeTime * 0.5f;
    }

    /// <summary>
    /// Fades to black with no target room; doNotFadeIn keeps the screen black, and nothing is
    /// loaded.
    /// </summary>
    public void TransitionToFinish()
    {
        targetRoom = null;
        PlayFadeTransition(true);
    }

    public virtual void TransitionToRoom(int x, int y)
    {
        TransitionToRoom(GetRoom(x, y));
    }

    public void TransitionToRoom(Room r)
    {
        TransitionToRoom(r, null);
    }

    /// <summary>
    /// Starts a transition into r: the player stops fighting, its end position is computed, and
    /// when coming from another room the target's exits are prepared. dir is previous minus target:
    /// moving north from (1,0) to (1,1) gives (0,-1), the direction of the exit the player enters
    /// through.
    /// </summary>
    public virtual void TransitionToRoom(Room r, Exit sourceExit)
    {
        targetRoom = r;
        ChangeBackgroundState(targetRoom.TimeHasRunOut());

        Game.GetInstance().player.MoveToNewRoom();
        (Game.GetInstance().player.GetComponent(typeof(Fighter)) as Fighter).canFight = false;

        FindPlayerTargetPosition(sourceExit);

        if (previousRoom != null)
        {
            Vector2 dir = new Vector2(previousRoom.GetX() - targetRoom.GetX(), previousRoom.GetY() - targetRoom.GetY());
            SetUpExitsForTransition(targetRoom, dir);
        }

        PlayFadeTransition(false);
    }

    /// <summary>
    /// Records which exit the player came through and opens every other exit of the target room.
    /// </summary>
    public virtual void SetUpExitsForTransition(Room targetRoom, Vector2 enteredExitPos)
    {
        targetRoom.SetEnteredExitPosition(enteredExitPos);
        targetRoom.HackOpenAllExitsExcept(enteredExitPos);
    }

    /// <summary>
    /// GameCamera callback, registered in FinishedLoading; clearing isWaitingForCamera lets the
    /// fade-in continue.
    /// </summary>
    public void CameraFinishedMoving()
    {
        isWaitingForCamera = false;
        ShakeCam cam = Camera.main.GetComponent(typeof(ShakeCam)) as ShakeCam;
        if(cam != null)
            cam.SetCanShake(true);
    }

    public Room GetCurrentRoom()
    {
        return currentRoom;
    }

    // This returns the list in spawn order. Returns a new list so the original one isn't changed.
    public System.Collections.ArrayList GetSpawnGroupKeys()
    {
        // Insertion sort by spawnOrder over the hashtable keys. The comparison is strict, so a key
        // with the same order as one already placed goes after it, and ties follow the hashtable's
        // enumeration order.
        System.Collections.ArrayList orderedList = new System.Collections.ArrayList ();

        foreach(string groupName in spawnGroupsByKey.Keys)
        {
            bool groupAdded = false;
            for (int i = 0; i < orderedList.Count; ++i)
            {
                int newSpawnOrder = GetSpawnGroupForKey(groupName).spawnOrder;
                int existingSpawnOrder = GetSpawnGroupForKey((string)orderedList[i]).spawnOrder;
                if (newSpawnOrder < existingSpawnOrder)
                {
                    orderedList.Insert(i, groupName);
                    groupAdded = true;
                    break;
                }
            }

            if(!groupAdded)
                orderedList.Add(groupName);
        }

        return orderedList;
    }

    public LevelSpawnGroup GetSpawnGroupForKey(string spawnGroupKey)
    {
        // An unknown key yields null, because Hashtable's indexer returns null for missing keys.
        return spawnGroupsByKey[spawnGroupKey] as LevelSpawnGroup;
    }

    public int GetRowCount()
    {
        // The float Random.Range includes both ends, so min 4 and max 6 round to 4, 5 or 6.
        return (int) Mathf.Round(Random.Range(minRowCount, maxRowCount));
    }

    public bool IsTransitioning()
    {
        // True during a fade, and also while a target room is set but not yet loaded.
        return isFading || targetRoom != null;
    }

    /// <summary>
    /// Places a single waypoint under the current room's wall container, replacing any earlier one;
    /// nothing is created when there is no current room.
    /// </summary>
    public void AddWaypointToPosition(Vector3 pos)
    {
        ClearWaypoint();
        Room r = GetCurrentRoom();
        if (r != null)
        {
			GameObject waypoint = Instantiate(ObjectManager.GetInstance().waypointPrefab);
			waypoint.transform.parent = r.wallContainer.transform;
            waypoint.transform.position = pos;
            createdWaypoint = waypoint;
        }
    }

    public void ClearWaypoint()
    {
        if (createdWaypoint != null)
        {
            Destroy(createdWaypoint);
        }
    }

    public bool IsValidRoomCoordinate(Vector2 pos)
    {
        // The boss room lies outside the grid, so its coordinate is accepted explicitly.
        if (pos.x == GetBossRoomPos().x && pos.y == GetBossRoomPos().y)
            return true;
        
        return pos.x >= 0 && pos.x < GetWidth() && pos.y >= 0 && pos.y < GetHeight();
    }

    public float GetTime()
    {
        // Seconds since Awake ran.
        return Time.time - levelStartTime;
    }

    
    
    /*
     * Protected
     */

    protected void ChangeBackgroundState(bool spikes)
    {
        // Spike material when the timer has run out, normal material otherwise; the assignment is
        // skipped if the renderer already shows the chosen material.
        Material material = spikes ? spikeBackgroundMaterial : normalBackgroundMaterial;
        if (background.GetComponent<Renderer>().sharedMaterial != material)
        {
            background.GetComponent<Renderer>().material = material;
        }
    }
    
    /// <summary>
    /// Called by Update at the fade midpoint. It loads the pending room and clears targetRoom,
    /// which ends the pending-room half of IsTransitioning; with doNotFadeIn it does nothing.
    /// </summary>
    protected void FinishedFadingOut()
    {
        if (doNotFadeIn)
        {
            return;
        }

        if (targetRoom != null)
        {
            LoadRoom(targetRoom);
        }
        targetRoom = null;
    }

    protected void FinishedLoading()
    {
        Vector3 pos = currentRoom.transform.position;
        // Keeps the camera's own z, so only x and y follow the room.
        pos.z = Camera.main.transform.position.z;

        // Shaking is turned off for the camera move and turned back on in CameraFinishedMoving.
        ShakeCam cam = Camera.main.GetComponent (typeof(ShakeCam)) as ShakeCam;
        if (cam != null)
            cam.SetCanShake (false);
        
        GameCamera gameCam = Camera.main.GetComponent(typeof(GameCamera)) as GameCamera;
        if (gameCam != null)
        {
            gameCam.SetListener (this);
            isWaitingForCamera = true;
            // The second argument is false for the first room, when there is no previousRoom.
            // Without a GameCamera the camera jumps straight there and the fade never waits.
            gameCam.MoveTo(pos, previousRoom != null);
        } else
        {
            Camera.main.transform.position = pos;
        }

        UpdateDarknessOverlay(currentRoom);
    }

    /// <summary>
    /// Undoes PlayFadeTransition's setup: the walls return to their normal place and the player's z
    /// goes from -10 back to 0.
    /// </summary>
    protected void FinishedTransition()
    {
        if (currentRoom != null)
        {
            currentRoom.MoveWallsForTransition(false);
            Vector3 pos = Game.GetInstance().player.transform.localPosition;
            pos.z = 0;
            Game.GetInstance().player.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Destroys all grid rooms and the boss room; does nothing before the first CreateRooms.
    /// </summary>
    protected virtual void DestroyRooms()
    {
        if (rooms == null)
        {
            return;
        }

        for (int i = 0; i < rooms.Length; ++i)
        {
            Object.Destroy(rooms[i].gameObject);
            rooms[i] = null;
        }

        if (bossRoom != null)
        {
            Object.Destroy(bossRoom.gameObject);
            bossRoom = null;
        }
    }

    /// <summary>
    /// Order matters here: all rooms, the boss included, exist before LinkRooms assigns neighbours,
    /// and linking finishes before CreateRoomParts builds walls and exits.
    /// </summary>
    protected virtual void CreateRooms()
    {
        rooms = new Room[roomsWidth * roomsHeight];

        for (int i = 0; i < roomsWidth; ++i)
        {
            for (int j = 0; j < roomsHeight; ++j)
            {
                // The loops run column by column, but SetRoom stores each room at its row-major
                // index.
                SetRoom(CreateRoom(GetRoomPrefab(i, j), i, j), i, j);
            }
        }

        // create boss room
        this.bossRoom = CreateRoom(bossRoomPrefab, (int)GetBossRoomPos().x, (int)GetBossRoomPos().y) as BossRoom;

        LinkRooms();
        CreateRoomParts();
    }

    // Setup methods

    protected Room CreateRoom(GameObject prefab, int x, int y)
    {
        // Room spacing is the room size plus half the east wall's width and half the north wall's
        // height, so room (x, y) sits at x and y multiples of that spacing.
        Vector3 wallSize = Globals.GetRoomSize();

        // Get new offset
        wallSize += new Vector3(theme.GetEastWallPrefab().transform.localScale.x/2, theme.GetNorthWallPrefab().transform.localScale.y/2, 0);

        Vector3 offset = new Vector3(x * wallSize.x, y * wallSize.y, 0);

        GameObject instance = (GameObject) Object.Instantiate(prefab);
        instance.transform.position = offset;
        instance.transform.parent = transform;

        Room r = instance.GetComponent(typeof(Room)) as Room;

        Vector2 startRoomPos = GetStartingRoomPos();
        // Only the start room gets 1 as the last Setup argument.
        bool isStartRoom = x == startRoomPos.x && y == startRoomPos.y;

        // set power quotient of the room
        Vector2 quotientRange = GetValueRangeScaleForLocation(x, y);
        SetupRoom (r, x, y, quotientRange, isStartRoom);

        return r;
    }

    protected virtual void SetupRoom(Room r, int x, int y, Vector2 valueRangeScale, bool isStartRoom)
    {
        r.Setup(this, x, y, valueRangeScale.x, valueRangeScale.y, isStartRoom ? 1 : 0);
    } 

    protected virtual void LinkRooms()
    {
        for (int i = 0; i < roomsWidth; ++i)
        {
            for (int j = 0; j < roomsHeight; ++j)
            {
                Room r = GetRoom(i, j);
                LinkRoom(r);
            }
        }

        // The boss is linked only to the room directly below it, in both directions.
        Room lastNormalRoom = GetRoom(bossRoom.GetX(), bossRoom.GetY() - 1);
        bossRoom.south = lastNormalRoom;
        lastNormalRoom.north = bossRoom;
    }

    /// <summary>
    /// Links a room to its four grid neighbours; a room on the edge leaves the side facing out of
    /// the grid unset.
    /// </summary>
    protected virtual void LinkRoom(Room r)
    {
        int x = r.GetX();
        int y = r.GetY();

        if (x > 0)
        {
            r.west = GetRoom(x - 1, y);
        }
        if (x < roomsWidth - 1)
        {
            r.east = GetRoom(x + 1, y);
        }
        if (y > 0)
        {
            r.south = GetRoom(x, y - 1);
        }
        if (y < roomsHeight - 1)
        {
            r.north = GetRoom(x, y + 1);
        }
    }

    /// <summary>
    /// Every room gets walls and doors before any LinkExits call, and in each pass the boss room is
    /// handled after the grid.
    /// </summary>
    protected virtual void CreateRoomParts()
    {
        for (int i = 0; i < roomsWidth; ++i)
        {
            for (int j = 0; j < roomsHeight; ++j)
            {
                Room r = GetRoom(i, j);
                r.CreateWallsAndDoors(this);
            }
        }
        bossRoom.CreateWallsAndDoors(this);

        for (int i = 0; i < roomsWidth; ++i)
        {
            for (int j = 0; j < roomsHeight; ++j)
            {
                Room r = GetRoom(i, j);
                // Don't call this for the boss straight up
                r.LinkExits();
            }
        }

        bossRoom.LinkExits();
    }

    /// <summary>
    /// Distance-based value of a room: the weighted horizontal and vertical distance from the
    /// start, plus how far up the column toward the boss the row lies. With start (1,0), boss (1,3)
    /// and scale (0.5, 1), room (1,1) gets dx 0, dy 1 and buffer max(0, 3 - 2) = 1, for a total of
    /// 2; the boss gets 6.
    /// </summary>
    protected float GetValueQuotientForLocation(int x, int y)
    {
        Vector2 startPosition = GetStartingRoomPos ();
        Vector2 bossPosition = GetBossRoomPos ();
        // the value of a room is calculate combining the distance from the starting 
        // position and the general row length
        // this makes it impossible to run "around the levels" after the first run

        // distance from start
        float dx = Mathf.Abs (x - startPosition.x) * powerQuotientScale.x;
        float dy = Mathf.Abs (y - startPosition.y) * powerQuotientScale.y;

        // distance to boss, subtract from value to avoid big power change when you're near the boss
        float bossDistanceBuffer = Mathf.Max ( 0, Mathf.Abs (bossPosition.y - startPosition.y) - Mathf.Abs (y - bossPosition.y) );
        
        float quo = dx + dy + bossDistanceBuffer;

        return quo;
    }

    protected float GetMinValueQuotient()
    {
        Vector2 startPosition = GetStartingRoomPos ();
        return GetValueQuotientForLocation ((int)startPosition.x, (int)startPosition.y);
    }

    protected float GetMaxValueQuotient()
    {
        Vector2 bossPosition = GetBossRoomPos ();
        return GetValueQuotientForLocation ((int)bossPosition.x, (int)bossPosition.y);
    }

    /// <summary>
    /// Returns the room's normalized value (x) and that of the room one
    /// powerQuotientSingleRoomChange step further (y), both raised to roomValueQuotientExponent.
    /// Using the GetValueQuotientForLocation example (min 0, max 6), room (1,1) gives 2/6 and 4/6,
    /// which square to about 0.11 and 0.44. When min and max are equal, the result is (0, 1).
    /// </summary>
    protected Vector2 GetValueRangeScaleForLocation(int x, int y)
    {
        float curVal = GetValueQuotientForLocation(x, y);
        float nextVal = GetValueQuotientForLocation(x + (int)powerQuotientSingleRoomChange.x, 
                                                    y + (int)powerQuotientSingleRoomChange.y);

        float maxVal = GetMaxValueQuotient();
        float minVal = GetMinValueQuotient();

        // same, no difference
        float range = maxVal - minVal;

        float curQuo = 0;
        float nextQuo = 1;
        if (range > 0)
        {
            curQuo = (curVal - minVal) / range + minVal;
            nextQuo = (nextVal - minVal) / range + minVal;

            curQuo = Mathf.Pow(curQuo, roomValueQuotientExponent);
            nextQuo = Mathf.Pow(nextQuo, roomValueQuotientExponent);
        }

        // make start room value 0
        if (x == GetStartingRoomPos().x && y == GetStartingRoomPos().y)
        {
            curQuo = 0;
        }

        // make boss room value 1
        if (x == GetBossRoomPos().x && y == GetBossRoomPos().y - 1)
        {
            // The room matched here is the one directly below the boss, whose next room is the
            // boss itself.
            nextQuo = 1;
        }

        return new Vector2(curQuo, nextQuo);
    }

    protected virtual void SetRoom(Room r, int x, int y)
    {
        rooms[x + y * roomsWidth] = r;
    }

    /// <summary>
    /// Resets both timers and shows the fader. With a target room, the walls are moved for passage
    /// and the player is pushed to z -10 until FinishedTransition restores it.
    /// </summary>
    protected void PlayFadeTransition(bool noFadeIn)
    {
        isFading = true;
        isWaitingForCamera = false;
        doNotFadeIn = noFadeIn;
        blackFader.SetActive(true);
        fadeTime = 0;
        transitionTime = 0;
        UpdateFaderColor();

        // Allow exits on both sides
        if (targetRoom != null)
        {
            targetRoom.MoveWallsForTransition(true);
            Vector3 pos = Game.GetInstance().player.transform.localPosition;
            pos.z = -10;
            Game.GetInstance().player.transform.localPosition = pos;
        }
    }

    protected void UpdateFaderColor()
    {
        // Alpha rises from 0 to 1 over the first half of the fade and falls back over the second;
        // with fadeLength 0.6, fadeTime 0.15 and 0.45 both give 0.5.
        float newA = fadeTime >= fadeLength * 0.5f ? (fadeLength-fadeTime) / (fadeLength * 0.5f) : fadeTime / (fadeLength * 0.5f);
            
        Color c = blackFader.GetComponent<Renderer> ().material.color;
        c.a = newA;
        if (doNotFadeIn && fadeTime >= fadeLength * 0.5f)
        {
            c.a = 1;
        }
        blackFader.GetComponent<Renderer> ().material.color = c;

        if (currentRoom != null)
        {
            // Room objects fade opposite to the fader, so they are invisible at full black.
            currentRoom.FadeAllObjectsTo (1 - newA);
        }
    }

    /// <summary>
    /// Room-local position: x 0, and defaultPlayerStartYOffset above the room's bottom bound.
    /// </summary>
    protected Vector2 GetPlayerDefaultStartPosition()
    {
        return new Vector2 (0, Globals.GetRoomMinPosition ().y + defaultPlayerStartYOffset);
    }

    protected void FindPlayerTargetPosition(Exit sourceExit)
    {

        // With doNotFadeIn the player stays where it is.
        playerStartPosition = Game.GetInstance().player.transform.position;

        // available screen space without the exit walls
        if (doNotFadeIn)
        {
            playerTargetPosition = playerStartPosition;
            return;
        }

        Vector2 startPosition = GetPlayerDefaultStartPosition ();
        Vector3 playerEndPosition = 
            targetRoom.transform.position + 
                new Vector3 (startPosition.x, startPosition.y, playerStartPosition.z);

        if (previousRoom != null)
        {
            // The exit on the previous room facing the target is the one the player just used.
            Exit exitLeaving = previousRoom.GetExit(targetRoom.GetX() - previousRoom.GetX(), targetRoom.GetY() - previousRoom.GetY());
            if (exitLeaving != null)
                if (mayReuseExits) exitLeaving.unlockedOnLeaving = true;
                else exitLeaving.isLocked = true;


            Exit exitEntering = targetRoom.GetExit(previousRoom.GetX() - targetRoom.GetX(), previousRoom.GetY() - targetRoom.GetY());
            if (exitEntering != null)
            {
                exitEntering.isLocked = true;
                playerEndPosition = new Vector3 (exitEntering.transform.position.x, exitEntering.transform.position.y, playerStartPosition.z);
                // Shifts the player half an exit width inward from the exit, in the direction of
                // travel.
                playerEndPosition.x += (targetRoom.GetX () - previousRoom.GetX ()) * exitEntering.transform.localScale.x / 2;
                // Vertical inset is the exit height divided by 1.75 when moving south and by 1.25
                // otherwise; moving north through an exit of height 2 gives +1.6.
                float divider = targetRoom.GetY() - previousRoom.GetY() < 0 ? 1.75f : 1.25f;

                playerEndPosition.y += (targetRoom.GetY () - previousRoom.GetY ()) * exitEntering.transform.localScale.y / divider;
            }
        } else
        {
            // First room, find position based on exit used
            if (sourceExit != null)
            {
                playerEndPosition = new Vector3 (sourceExit.transform.position.x, sourceExit.transform.position.y, playerStartPosition.z);

                playerEndPosition.x += (targetRoom.GetX () - sourceExit.destinationX) * sourceExit.transform.localScale.x / 2;

                float divider = targetRoom.GetY() - sourceExit.destinationY < 0 ? 1.75f : 1.25f;
                playerEndPosition.y += (targetRoom.GetY () - sourceExit.destinationY) * sourceExit.transform.localScale.y / divider;
            }
            // For the first room the player is moved at once and start equals end, so the lerp in
            // Update leaves it in place.
            playerStartPosition = playerEndPosition;
            Game.GetInstance().player.MoveTo(playerEndPosition);
        }

        playerTargetPosition = playerEndPosition;
    }

    protected void UpdatePlayerPositionTowardsTarget()
    {
        if (Game.GetInstance().player != null)
        {
            // Progress is transitionTime / fadeLength, capped at 1; with fadeLength 0.6 and
            // transitionTime 0.3, the player is halfway.
            Game.GetInstance().player.MoveTo(Vector3.Lerp(playerStartPosition, playerTargetPosition, Mathf.Min(1, transitionTime / fadeLength)));
        }
    }

    protected Vector2 GetStartingRoomPos()
    {
        return startingRoomPos;
    }

    protected Vector2 GetBossRoomPos()
    {
        return bossRoomPos;
    }

    /// <summary>
    /// Manhattan distance in rooms; start (1,0) and boss (1,3) give 3.
    /// </summary>
    protected float GetDistanceFromStartToBoss()
    {
        Vector2 dif = GetStartingRoomPos() - GetBossRoomPos();
        return Mathf.Abs(dif.x) + Mathf.Abs(dif.y);
    }

    protected void PopulateSpawnGroupsByKey()
    {
        spawnGroupsByKey = new Hashtable();
        for (int i = 0; i < spawnGroups.Length; ++i)
        {
            spawnGroupsByKey[spawnGroups[i].GetGroupId()] = spawnGroups[i];
        }
    }

    // This has to be virtual to for levels that are just subsets of larger levels to apply their modifications at the right time
    protected virtual void InitializeSpawnGroups(bool isWaypoint)
    {
        for (int i = 0; i < spawnGroups.Length; ++i)
        {
            float basePower = 0;
            // Only the enemies group gets a non-zero base power. Live player power is used unless
            // this is a waypoint visit and a saved value exists; otherwise the saved power of the
            // previous level is used, and then defaultNormalizedPower. levelHasPower is also true
            // at level index 0 or below.
            if (enemyPowerIncreasesByPreviousLevelPlayerPower && spawnGroups[i].GetGroupId().Equals("enemies"))
            {
                // if there's a saved value for the last level, take that, else take the current fighter power
                bool levelHasPower = World.GetInstance().GetCurrentLevelIndex() <= 0 || SaveSystem.HasNormalizedPowerAtLevel(World.GetInstance().GetCurrentLevelIndex() - 1);
                // it has been visited and is only a waypoint, don't count current stats as fair
                
				if((!isWaypoint || !levelHasPower) && Game.GetInstance().player != null)
                {
                    basePower += (Game.GetInstance().player.GetComponent(typeof(PlayerFighter)) as PlayerFighter).GetNormalizedWarriorPower();
                } else if(levelHasPower)
                {
                    basePower += SaveSystem.GetNormalizedPowerAtLevel(World.GetInstance().GetCurrentLevelIndex() - 1);
                } else
                {
                    basePower += defaultNormalizedPower;
                }
            }

            spawnGroups[i].Initialize(basePower);
        }
    }

	protected virtual GameObject GetRoomPrefab(int x, int y)
    {

        if (useRoomPrefabsSequentially)
        {
            // Row-major position: with width 3 and 2 prefabs, room (1,1) gives 4 % 2 = 0.
            int count = y * GetWidth () + x;
            return roomPrefabs[count % roomPrefabs.Length];
        }
        // default is random
        return roomPrefabs[Random.Range(0, roomPrefabs.Length)];
    }

    protected void PlayRoomMusic(Vector2 pos)
    {
        PlayRoomMusic (GetRoom ((int)pos.x, (int)pos.y));
    }

    protected void PlayRoomMusic(Room r)
    {
        // Music priority is the room's clip, then the theme's, then the level's; if none is set,
        // music stops.
        if (r.roomMusic)
            MusicController.GetInstance ().Play (r.roomMusic);
        else if (theme.music)
            MusicController.GetInstance ().Play (theme.music);
        else if (levelMusic)
            MusicController.GetInstance ().Play (levelMusic);
        else
            MusicController.GetInstance ().Stop ();
    }
}
