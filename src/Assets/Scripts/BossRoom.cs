using UnityEngine;

public class BossRoom : PrefabRoom
{
	//
	// This protected variable is the reference to the boss.
	//
	protected GameObject boss;

	//
	// This protected variable is the boss exit.
	//
	protected BossExit exit;

	//
	// This protected variable indicates whether the boss has been killed.
	//
	protected bool hasWon;

	//
	// These protected variable indicate whether we're playing the win animation.
	//
	protected GameObject winAnim;
	protected bool allDoneWithWinAnim;
	protected float winTime;
	protected float winAnimDeployTime;

	//
	// This protected variable represents the offset value for the boss power.
	//
	protected int baseBossPower;

	//
	// These protected variables are for tracking the player's performance during this battle.
	//
	protected int initialPlayerDeathCount;

	//
	// These public variables can be modified within the Unity editor.
	//
	public Vector2 bossSpawnOffset;
	public int stopPadCount = 12;
	public Vector2 stopPadRadiusFraction = new Vector2(0.5f, 0.75f);
	public string stopPadPlacementType = "circle";
	public AudioClip victoryFanfare;
	public float winMoveToCenterTime = 0.5f;
	public float winAnimationTime = 2.25f;
	public Vector3 winCenterOffset = new Vector3(0, -0.4f, 1);
	public bool alwaysPlaceWaypoint = true;

	//
	// This method is called when the object is created.
	//
	public void Start()
	{
		// Snapshot of this level's death count when the room starts. BeginWinSequence awards the
		// achievement only if the count is unchanged, which means no death happened during the
		// battle.
		initialPlayerDeathCount = SaveSystem.GetDeathCountAtLevel(World.GetInstance().GetCurrentLevelIndex());
	}

	//
	// This method is called once per frame by the engine.
	//
	public void Update()
	{
		//
		// Check if we're populated but missing our boss (i.e. she died).
		//
		if (hasBeenPopulated && boss == null)
		{
			//
			// If we haven't celebrated yet, do so now.
			//
			if (!hasWon)
			{
				//
				// Make sure we don't play this twice.
				//
				BeginWinSequence();
			}

			//
			// Continue with the win sequence.
			//
			PlayWinSequence();
		}
	}

	//
	// This method is called when the room contents are generated.
	//
	public override void Populate(Level level)
	{
		//
		// Create all the various pickup objects and all that jazz.
		//
		base.Populate(level);

		// Expects CreateObjects, which runs inside base.Populate, to have assigned boss. The
		// waypoint step is skipped when the player or the boss lacks the needed component.
		PlayerFighter p = Game.GetInstance().player.GetComponent(typeof(PlayerFighter)) as PlayerFighter;
		if (p != null)
		{
			Boss b = boss.GetComponent(typeof(Boss)) as Boss;
			if (b != null)
			{
				// With alwaysPlaceWaypoint off, the waypoint appears only when the player's
				// normalized power at least matches the boss's main fighter.
				if (alwaysPlaceWaypoint || p.GetNormalizedWarriorPower() >= b.GetMainFighter().GetPower())
				{
					Game.GetInstance().PlaceWaypoint();
				}
			}
		}
	}

	//
	// This method links up the doors in this room.
	//
	public override void LinkExits()
	{
		//
		// Call the base class so that it happens first.
		//
		base.LinkExits();

		//
		// Update the horizontal value to align this with the other exit it corresponds to.
		//
		LinkBossExit(northExit);
		// Null exits are skipped inside LinkBossExit, so rooms with fewer than four doors still
		// link.
		LinkBossExit(southExit);
		LinkBossExit(eastExit);
		LinkBossExit(westExit);
	}

	//
	// This method is called to set the boss fighter power.
	//
	public virtual void SetBossBasePower(int power)
	{
		//
		// Store the value for later.
		//
		baseBossPower = power;
	}

	//
	// This method links a single boss exit.
	//
	protected virtual void LinkBossExit(Exit exit)
	{
		if (exit == null) { return; }

		//
		// Mark this as a boss door.
		//
		exit.SetIsBossDoor(true);

		Exit oppositeExit = GetOppositeExit(exit);
		if (oppositeExit != null)
		{
			//
			// Make it a boss door.
			//
			oppositeExit.SetIsBossDoor(true);

			//
			// Update its horizontal position to align with this exit.
			//
			Vector3 position = oppositeExit.transform.localPosition;
			// Only x is copied, so the paired door lines up with this one while keeping its own y
			// and z.
			position.x = exit.transform.localPosition.x;
			oppositeExit.transform.localPosition = position;
		}
	}

	//
	// This method creates all the objects for this room.
	//
	protected override void CreateObjects(Level level)
	{
		//
		// First, call the base to create any scenery.
		//
		base.CreateObjects(level);

		//
		// Calculate the min/max positions (in world coordinates).
		//
		Vector3 min = Globals.GetRoomMinPosition();
		Vector3 max = Globals.GetRoomMaxPosition();

		//
		// Calculate the center position and area.
		//
		Vector3 size = (max - min);
		// For example, min (-4, -3) and max (4, 3) give size (8, 6) and center (0, 0).
		Vector2 center = new Vector2(size.x / 2 + min.x, size.y / 2 + min.y);

		//
		// Calculate the boss position.
		//
		Vector3 bossPosition = new Vector3(center.x + bossSpawnOffset.x, center.y + bossSpawnOffset.y, 0);

		//
		// Create the base monster.
		//
		boss = CreateObject(level.bossPrefab, bossPosition.x, bossPosition.y).gameObject;

		//
		// Apply the base boss fighter power.
		//
		Component[] fighters = boss.GetComponentsInChildren(typeof(Fighter));
		// Every Fighter on the boss and its children gets baseBossPower added to its own power.
		// SetBossBasePower must come before objects are created; otherwise the offset is 0.
		for(int i = 0; i < fighters.Length; i++)
		{
			Fighter fighter = fighters[i] as Fighter;
			fighter.SetPower(baseBossPower + fighter.GetPower());
		}

		//
		// Create the StopPads around the boss.
		//
		LevelSpawnGroup spawnGroup = level.GetSpawnGroupForKey("stopPads");
		// Without the group the room still counts as populated, just without pads.
		if (spawnGroup == null)
		{
			Debug.LogWarning("Could not create stop pads because there is no \"stopPads\" group in this level.");
		}
		else
		{
			for (int i = 0; i < stopPadCount; i++)
			{
				//
				// Calculate a new position around the central boss position.
				//
				float percent = (float)i / stopPadCount;
				float circ = percent * (Mathf.PI * 2.0f);
				Vector2 padPosition = new Vector2(center.x, center.y);
				if (stopPadPlacementType == "square")
				{
					// Each quarter of percent maps to one side, in the order right, top, left,
					// bottom. The position along a side runs from minus half to plus half of the
					// scaled room size. With 12 pads the sides get 4, 2, 4 and 2 pads, since 0.25
					// and 0.75 fall in the earlier side.
					if (percent <= 0.25f)
					{
						padPosition.x += stopPadRadiusFraction.x * size.x / 2;
						padPosition.y += ((percent * 4) - 0.5f) * stopPadRadiusFraction.y * size.y;
					}
					else if (percent < 0.5f)
					{
						padPosition.x += (((percent - 0.25f) * 4) - 0.5f) * stopPadRadiusFraction.x * size.x;
						padPosition.y += stopPadRadiusFraction.y * size.y / 2;
					}
					else if (percent <= 0.75f)
					{
						padPosition.x -= stopPadRadiusFraction.x * size.x / 2;
						padPosition.y += (((percent - 0.5f) * 4) - 0.5f) * stopPadRadiusFraction.y * size.y;
					}
					else
					{
						padPosition.x += (((percent - 0.75f) * 4) - 0.5f) * stopPadRadiusFraction.x * size.x;
						padPosition.y -= stopPadRadiusFraction.y * size.y / 2;
					}
				}
				else
				{
					// Any placement type other than "square" uses an ellipse whose half-axes are
					// stopPadRadiusFraction times half the room size. With 12 pads, pad 3 sits
					// straight above the center at 0.75 * size.y / 2.
					padPosition += new Vector2(stopPadRadiusFraction.x * Mathf.Cos(circ) * size.x / 2, stopPadRadiusFraction.y * Mathf.Sin(circ) * size.y / 2);
				}

				//
				// Create the object.
				//
				LevelObject stopPad = InitializeCreatedObject(spawnGroup.CreateNextObject(), padPosition.x, padPosition.y);
				stopPad.gameObject.name = "StopPad " + i;
			}
		}

		//
		// We have been populated.
		//
		hasBeenPopulated = true;
	}

	//
	// This method performs the actual object creation loop.
	//
	protected override void CreateObjectsForSpawnGroup(LevelSpawnGroup spawnGroup, HeatMap heatMap, Vector2 createMin, Vector2 createMax, int rowCount, float rowSize, float countIncreaseAmount)
	{
		//
		// Create scenery as you normally would, but do NOT create enemies in the boss
		// room even if they are defined in the level.
		//
		if (spawnGroup.groupId.Equals("scenery"))
		{
			// Only the "scenery" group spawns here. Enemies and every other group are ignored, and
			// stop pads come from CreateObjects instead.
			base.CreateObjectsForSpawnGroup(spawnGroup, heatMap, createMin, createMax, rowCount, rowSize, countIncreaseAmount);
		}
	}

	//
	// This method is called to kick off the win sequence.
	//
	protected void BeginWinSequence()
	{
		//
		// We've won.
		//
		hasWon = true;

		//
		// Play the victory fanfare.
		//
		MusicController.GetInstance().PlayOnce(victoryFanfare, 0);

		//
		// Store information about the win.
		//
		winTime = Time.time;

		//
		// Disable the stop pads.
		//
		Component[] stopPads = World.GetInstance().GetCurrentEntityContainer().GetComponentsInChildren(typeof(StopPad));
		// Pads are looked up under the current entity container at the moment of the win.
		for (int i = 0; i < stopPads.Length; i++)
		{
			StopPad stopPad = stopPads[i] as StopPad;
			stopPad.SetCanStop(false);
		}

		//
		// Try to award achievements based on this win.
		//
		if (Game.GetInstance().player != null)
		{
			string ftrName = (Game.GetInstance().player.GetComponent(typeof(PlayerFighter)) as PlayerFighter).fighterName;
			// Only the "warrior" or "debug" fighters can earn the achievement.
			if (ftrName.Equals("warrior") || ftrName.Equals("debug"))
			{
				// The achievement's enum value is the level index, so negative indices are
				// excluded.
				if (World.GetInstance().GetCurrentLevelIndex() >= 0 && SaveSystem.GetDeathCountAtLevel(World.GetInstance().GetCurrentLevelIndex()) == initialPlayerDeathCount)
				{
					ScoresHandler.GetInstance().AwardAchievement((ScoresHandler.Acheivement)World.GetInstance().GetCurrentLevelIndex());
				}
			}
		}
	}

	//
	// This method is called continuously after the boss has been defeated.
	//
	protected void PlayWinSequence()
	{
		//
		// Don't play it if we there is no player (e.g. he is dead), or if we are done.
		//
		if (Game.GetInstance().player == null || allDoneWithWinAnim) { return; }

		//
		// Disable player movement while you do the win animation.
		//
		Game.GetInstance().player.movementEnabled = false;

		//
		// Check if we still need to move towards the center.
		//
		if (winAnim == null)
		{
			//
			// Calculate the destination position.
			//
			Vector3 destPosition = entityContainer.transform.position;
			// The player's own z is kept so only x and y move toward the center.
			destPosition.z = Game.GetInstance().player.transform.position.z;

			//
			// Linearly interpolate towards the desired position over the time period.
			//
			float percentOfWayThere = Mathf.Min(1.0f, (Time.time - winTime) / winMoveToCenterTime);
			Game.GetInstance().player.transform.position = Vector3.Lerp(Game.GetInstance().player.transform.position, destPosition, percentOfWayThere);

			//
			// Check if we've gotten there.
			//
			if (percentOfWayThere >= 1.0f)
			{
				//
				// Make sure we're at the center exactly.
				//
				Game.GetInstance().player.transform.position = destPosition;

				//
				// Show the fancy animations.
				//
				winAnim = (GameObject)GameObject.Instantiate(ObjectManager.GetInstance().winAnimationPrefab);
				winAnim.transform.parent = entityContainer.transform;
				winAnim.transform.position = destPosition + winCenterOffset;
				// Starts the winAnimationTime countdown checked in the else branch.
				winAnimDeployTime = Time.time;
			}
		}
		else
		{
			//
			// Check if the amount of time has elapsed.
			//
			if (Time.time - winAnimDeployTime >= winAnimationTime)
			{
				// Set before the rewards so PlayerWonLevel runs once; later calls return early.
				allDoneWithWinAnim = true;

				//
				// Give the rewards.
				//
				Game.GetInstance().PlayerWonLevel();
			}
		}
	}

	//
	// This method is called after an object is created so we can update various
	// properties (i.e. scale, etc.)
	//
	virtual protected LevelObject CreateObject(GameObject prefab, float x, float y)
	{
		// The prefab must carry a LevelObject component on its root.
		LevelObject objParent = (GameObject.Instantiate(prefab) as GameObject).GetComponent(typeof(LevelObject)) as LevelObject;
		InitializeCreatedObject(objParent, x, y);
		objParent.LinkToPrefab(prefab);
		return objParent;
	}
}
