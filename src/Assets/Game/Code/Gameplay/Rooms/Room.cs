/*
 * Builds one room of a grid world from a level theme: walls with gutters, exits, corners, floors
 * and a top gutter. It also spawns level objects in rows steered by heat maps, and can suspend
 * those objects and rebuild them later. Awake makes the containers and starts the timer. Setup
 * must then run, because it fills the per-direction tables that CreateWallsAndDoors reads.
 * CreateWallsAndDoors must run before Populate or Depopulate, since both walk the exits list it
 * creates. LinkExits needs the neighbouring rooms' exits to exist. The first Populate spawns fresh
 * objects; after a Depopulate, later calls rebuild from the suspended records.
 */
using UnityEngine;
using System;
using System.Collections;

public class Room : MonoBehaviour
{
	/// <summary>
	/// Values 0 to 3 index every per-direction array. Count equals 4, the fixed size those arrays
	/// are given in InitializeWallConstants.
	/// </summary>
	public enum WallDirection
	{
		North,
		East,
		South,
		West,
		Count,
	};
	
	public float timeLimit = 30.0f; // maximum time to give the level
	public float timerBonusMultiple = 1.0f; // timer amount earned can be multiplied
	public float fadeOutTime = 10.0f; // the amount of time for this level's assets to fade out when game over is triggered
	public float gridSize = 0.5f; // objects can only spawn in a grid, this is the size of the grid
	public Vector2 wallCreateBuffer = new Vector2(0.5f, 0.5f); // add this buffer between the exact boundaries and the walls.  so if the boundaries are 10, -10, then the walls will be inset like 9.5, -9.5 and the objects within 9.0, -9.0

	// set these links in inspector
	public Room north;
	public Room south;
	public Room west;
	public Room east;

	// display heirarchy
	public Transform wallContainer;
	public Transform entityContainer;
	public Transform floorContainer;
	
	// audio
	public AudioClip[] spikeSounds;
	public AudioClip roomMusic;

	/// <summary>
	/// Grid coordinates set by Setup. They are added to link deltas to give exit destinations and
	/// appear in exit object names.
	/// </summary>
	protected int x;
	protected int y;
	/// <summary>
	/// Set true only at the end of CreateObjects and never reset here, so every Populate after the
	/// first one restores instead of spawning.
	/// </summary>
	protected bool hasBeenPopulated;

	/// <summary>
	/// Set in Awake to timeLimit plus the saved bonus times timerBonusMultiple. For example, 30 +
	/// 10 * 1.0 = 40. The initial value is kept so GetTimeRemainingFraction can divide by it.
	/// </summary>
	protected float timeRemaining;
	protected float initialTimeRemaining;
	protected float valueScaleMin; // 0-1, used to control for distribution of value + power traits
	protected float valueScaleMax; // 0-1, used ""

	protected float createExtraYBuffer; // objects will be created within an area defined by boundaries + walls + this buffer

	// calculated when walls and exits are created
	protected Exit northExit;
	protected Exit southExit;
	protected Exit eastExit;
	protected Exit westExit;
	protected Vector2 enteredExitPosition;
	protected ArrayList exits;
	protected GameObject northWall;
	protected GameObject southWall;
	protected GameObject eastWall;
	protected GameObject westWall;

	// calculated once wall constants are initialized
	protected GameObject[] wallPrefabs;
	protected GameObject[] exitPrefabs;
	protected GameObject[] gutterPrefabs;
	protected Room[] links;
	protected Vector3[] wallPositions;
	protected Vector3[] gutterOffsets;
	protected float[] wallRotations;
	protected Vector3[] wallScales;
	protected Vector2[] directionDeltas;

	/// <summary>
	/// East or West lays spawn bands along x and rotates mover directions. West or South reverses
	/// the value ramp.
	/// </summary>
	protected WallDirection spawnOrientation = WallDirection.North;
	protected ArrayList suspendedObjects;

	#region Init Objects

	/// <summary>
	/// Shared by all Room instances and incremented on each Awake, so rooms are named Room0, Room1
	/// and so on in creation order.
	/// </summary>
	protected static int roomCount = 0;
	/// <summary>
	/// The timer is fixed here, so changing timeLimit or the saved bonus after Awake has no effect
	/// on this room. Containers are created only if none were assigned in the inspector.
	/// </summary>
	public virtual void Awake()
	{
		suspendedObjects = new ArrayList ();
		hasBeenPopulated = false;
		timeRemaining = timeLimit + SaveSystem.GetTimerBonusAmount() * timerBonusMultiple;
		initialTimeRemaining = timeRemaining;
		gameObject.name = "Room" + roomCount;
		roomCount++;
		if (wallContainer == null) 
		{
			wallContainer = CreateContainerObject("Wall Container");
		}
		if (entityContainer == null) 
		{
			entityContainer = CreateContainerObject("Entity Container");
		}
		if (floorContainer == null) 
		{
			floorContainer = CreateContainerObject("Floor Container");
		}
	}
	
	/// <summary>
	/// The new object is parented to the room at local origin, so its children are positioned in
	/// room-local space.
	/// </summary>
	protected virtual Transform CreateContainerObject(string name) 
	{
		GameObject obj = new GameObject();
		obj.name = name;
		obj.transform.parent = this.transform;
		obj.transform.localPosition = Vector3.zero;
		return obj.transform;
	}
	
	#endregion
	
	#region Setup
	
	/// <summary>
	/// Must run before CreateWallsAndDoors, which reads the tables filled by
	/// InitializeWallConstants.
	/// </summary>
	public virtual void Setup(Level level, int newX, int newY, float minValueScale, float maxValueScale, float extraYBuffer)
	{
		x = newX;
		y = newY;

		valueScaleMin = minValueScale;
		valueScaleMax = maxValueScale;

		createExtraYBuffer = extraYBuffer;
		
		InitializeWallConstants(level);
	}
	
	/// <summary>
	/// Wall thickness is the y of the east wall prefab's TiledSprite tiledSize. Playable bounds
	/// become room-local by subtracting the current room's position. For example, a max of (30,8)
	/// with the current room at (20,0) becomes (10,8).
	/// </summary>
	protected virtual void InitializeWallConstants(Level level)
	{
		float wallWidth = (level.theme.GetEastWallPrefab().GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize.y;
		
		// get the most recent playable area boundaries
		Vector3 boundaryMin = level.GetPlayableMinPosition();
		Vector3 boundaryMax = level.GetPlayableMaxPosition();
		// get room positions!
		if (World.GetInstance().GetCurrentRoom() != null)
		{
			boundaryMin -= World.GetInstance().GetCurrentRoom().transform.position;
			boundaryMax -= World.GetInstance().GetCurrentRoom().transform.position;
		}
		
		Vector3 roomMax = Globals.GetRoomMaxPosition();
		// The height of the strip between the top of the playable area and the top of the room.
		// For example, roomMax.y 10 and boundaryMax.y 8 give 2, so the east and west walls are
		// centred at y -1.
		float gutterHeight = roomMax.y - boundaryMax.y;
		
		wallPrefabs = new GameObject[4];
		exitPrefabs = new GameObject[4];
		gutterPrefabs = new GameObject[4];
		links = new Room[4];
		wallPositions = new Vector3[4];
		gutterOffsets = new Vector3[4];
		wallRotations = new float[4];
		wallScales = new Vector3[4];
		directionDeltas = new Vector2[4];
		
		wallPrefabs[(int)WallDirection.North] = level.theme.GetNorthWallPrefab();
		wallPrefabs[(int)WallDirection.South] = level.theme.GetSouthWallPrefab();
		wallPrefabs[(int)WallDirection.East] = level.theme.GetEastWallPrefab();
		wallPrefabs[(int)WallDirection.West] = level.theme.GetWestWallPrefab();
		
		exitPrefabs[(int)WallDirection.North] = level.theme.GetNorthExitPrefab();
		exitPrefabs[(int)WallDirection.South] = level.theme.GetSouthExitPrefab();
		exitPrefabs[(int)WallDirection.East] = level.theme.GetEastExitPrefab();
		exitPrefabs[(int)WallDirection.West] = level.theme.GetWestExitPrefab();
		
		for (int i = 0; i < 4; i++)
		{
			gutterPrefabs[i] = level.theme.GetGutterPrefab();
		}
		
		links[(int)WallDirection.North] = north;
		links[(int)WallDirection.South] = south;
		links[(int)WallDirection.East] = east;
		links[(int)WallDirection.West] = west;
		
		// Each wall is inset by half its thickness so its outer edge lies on the boundary. With
		// boundaryMax.y 8 and thickness 1, the north wall is centred at y 7.5.
		wallPositions[(int)WallDirection.North] = new Vector3(0, boundaryMax.y - wallWidth / 2, 0);
		wallPositions[(int)WallDirection.South] = new Vector3(0, boundaryMin.y + wallWidth / 2, 0);
		wallPositions[(int)WallDirection.East] = new Vector3(boundaryMax.x - wallWidth / 2, -gutterHeight / 2, 0);
		wallPositions[(int)WallDirection.West] = new Vector3(boundaryMin.x + wallWidth / 2, -gutterHeight / 2, 0);
		
		// Each gutter sits one wall thickness outward from its wall and 0.2 further along z.
		gutterOffsets[(int)WallDirection.North] = new Vector3(0, wallWidth, 0.2f);
		gutterOffsets[(int)WallDirection.South] = new Vector3(0, -wallWidth, 0.2f);
		gutterOffsets[(int)WallDirection.East] = new Vector3(wallWidth, 0, 0.2f);
		gutterOffsets[(int)WallDirection.West] = new Vector3(-wallWidth, 0, 0.2f);
		
		wallRotations[(int)WallDirection.North] = 0;
		wallRotations[(int)WallDirection.South] = 0;
		wallRotations[(int)WallDirection.East] = -90;
		wallRotations[(int)WallDirection.West] = 90;
		
		// x is the length along the wall and y is the thickness. East and west use the vertical
		// span; CreateWallAndDoor swaps the two for rotated walls.
		wallScales[(int)WallDirection.North] = new Vector3(boundaryMax.x - boundaryMin.x, wallWidth, 1);
		wallScales[(int)WallDirection.South] = wallScales[(int)WallDirection.North];
		wallScales[(int)WallDirection.East] = new Vector3(boundaryMax.y - boundaryMin.y, wallWidth, 1);
		wallScales[(int)WallDirection.West] = wallScales[(int)WallDirection.East];
		
		// Unit grid steps, with north as +y and east as +x.
		directionDeltas[(int)WallDirection.North] = new Vector2(0, 1);
		directionDeltas[(int)WallDirection.South] = new Vector2(0, -1);
		directionDeltas[(int)WallDirection.East] = new Vector2(1, 0);
		directionDeltas[(int)WallDirection.West] = new Vector2(-1, 0);
	}
	
	public int GetX()
	{
		return x;
	}
	
	public int GetY()
	{
		return y;
	}
	
	#endregion
	
	#region Populate
	
	/// <summary>
	/// Exits are moved 0.1 toward negative z here and back by 0.1 in Depopulate, so each Populate
	/// must be paired with one Depopulate to keep exit depth stable. The floor, hidden by
	/// CreateFloors, is shown again.
	/// </summary>
	public virtual void Populate(Level level)
	{
		if (hasBeenPopulated)
		{
			Restore();
		}
		else
		{
			CreateObjects(level);
		}

		for (int i = 0; i < exits.Count; i++)
		{
			Exit e = exits[i] as Exit;
			if (e != null)
			{
				Vector3 pos = e.transform.localPosition;
				pos.z -= .1f;
				e.transform.localPosition = pos;
			}
		}

		floorContainer.gameObject.SetActive(true);
	}

	/// <summary>
	/// Each direct child with a CreatedObject is recorded, except gear the player dropped. Every
	/// child is destroyed whether recorded or not. Destroy is deferred to the end of the frame, so
	/// childCount stays fixed and indexing by i visits every child.
	/// </summary>
	public virtual void Depopulate()
	{
		suspendedObjects.Clear();
		
		for (int i = 0; i < entityContainer.childCount; i++)
		{
			Transform child = entityContainer.GetChild(i);
			CreatedObject createdObject = child.GetComponent(typeof(CreatedObject)) as CreatedObject;
			if (createdObject != null && child.gameObject != null)
			{
				FighterGear gear = child.GetComponent(typeof(FighterGear)) as FighterGear;
				if (gear == null || !gear.WasPlayerDropped())
				{
					LevelObject levelObject = child.GetComponent(typeof(LevelObject)) as LevelObject;
					// Objects without a LevelObject are stored with a sort value of 0.
					float sortValue = 0;
					if (levelObject != null)
					{
						sortValue = levelObject.GetSortValue();
					}
					suspendedObjects.Add (new SuspendedObject(createdObject.originPrefab, child.localPosition, child.localRotation, sortValue));
				}
			}
			Destroy(child.gameObject);
		}

		for (int i = 0; i < exits.Count; i++)
		{
			Exit e = exits[i] as Exit;
			if (e != null)
			{
				Vector3 pos = e.transform.localPosition;
				pos.z += .1f;
				e.transform.localPosition = pos;
			}
		}
		
		floorContainer.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Position and rotation are local to entityContainer, and Restore reapplies them there.
	/// </summary>
	class SuspendedObject
	{
		public GameObject prefab;
		public Vector3 position;
		public Quaternion rotation;
		public float sortValue;
		
		public SuspendedObject(GameObject setPrefab, Vector3 pos, Quaternion rot, float v)
		{
			prefab = setPrefab;
			position = pos;
			rotation = rot;
			sortValue = v;
		}
	}
	
	/// <summary>
	/// x is tested before y, so a diagonal such as (1,1) returns the east wall, and (0,0) returns
	/// null. A wall is also null when ShouldCreateWalls returned false.
	/// </summary>
	public GameObject GetWall(int x, int y)
	{
		if (x < 0)
		{
			return westWall;
		} 
		else if (x > 0)
		{
			return eastWall;
		} 
		else if (y < 0)
		{
			return southWall;
		}
		else if (y > 0)
		{
			return northWall;
		}
		return null;
	}
	
	/// <summary>
	/// Uses the same order as GetWall: x wins over y, and (0,0) gives null.
	/// </summary>
	public Exit GetExit(int x, int y)
	{
		if (x < 0)
		{
			return westExit;
		} 
		else if (x > 0)
		{
			return eastExit;
		} 
		else if (y < 0)
		{
			return southExit;
		}
		else if (y > 0)
		{
			return northExit;
		}
		return null;
	}
	
	/// <summary>
	/// Returns a world position. Vector3.zero on a missing exit cannot be told apart from a real
	/// exit at the origin.
	/// </summary>
	public Vector3 GetExitPosition(int x, int y)
	{
		Exit e = GetExit(x, y);
		if (e != null)
		{
			return e.transform.position;
		}
		return Vector3.zero;
	}

	public Vector2 GetEnteredExitPosition()
	{
		return enteredExitPosition;
	}

	public void SetEnteredExitPosition(Vector2 pos)
	{
		enteredExitPosition = pos;
	}

	/// <summary>
	/// Unlocks every exit except the one on the side pos points to, and never locks anything. For
	/// pos (1,0), west, south and north are unlocked and east is left as it was; for pos (0,0), all
	/// four are unlocked.
	/// </summary>
	public virtual void HackOpenAllExitsExcept(Vector2 pos)
	{
		if (westExit && pos.x >= 0)
		{
			westExit.isLocked = false;
		}
		if (eastExit && pos.x <= 0)
		{
			eastExit.isLocked = false;
		}
		if (southExit && pos.y >= 0)
		{
			southExit.isLocked = false;
		}
		if (northExit && pos.y <= 0 )
		{
			northExit.isLocked = false;
		}
	}
	
	/// <summary>
	/// Same order as GetWall, but (0,0) falls back to North instead of null.
	/// </summary>
	public WallDirection GetWallDirectionFromDelta(int x, int y)
	{
		if (x < 0)
		{
			return WallDirection.West;
		}
		else if (x > 0)
		{
			return WallDirection.East;
		}
		else if (y < 0)
		{
			return WallDirection.South;
		}
		else if (y > 0)
		{
			return WallDirection.North;
		}
		return WallDirection.North;
	}
	
	/// <summary>
	/// Subtracts one frame's delta per call and is not clamped, so the value can go below zero.
	/// </summary>
	public void UpdateTimeRemaining()
	{
		timeRemaining -= Time.deltaTime;
	}
	
	public bool TimeHasRunOut()
	{
		return timeRemaining <= 0;
	}
	
	/// <summary>
	/// 1 at the start, 0 at timeout, and negative after that. If initialTimeRemaining is 0, float
	/// division gives NaN or infinity.
	/// </summary>
	public float GetTimeRemainingFraction()
	{
		return timeRemaining / initialTimeRemaining;
	}
	
	public float GetTimeRemaining()
	{
		return timeRemaining;
	}
	
	/// <summary>
	/// initialTimeRemaining is left unchanged, so setting more than the initial amount makes the
	/// fraction exceed 1.
	/// </summary>
	public void SetTimeRemaining(float amount)
	{
		timeRemaining = amount;
	}
	
	/// <summary>
	/// Only direct children of entityContainer are checked. The spike clips are handed to
	/// Globals.PlaySound with this room's AudioSource.
	/// </summary>
	public void KillAllFighters()
	{
		for (int i = 0; i < entityContainer.childCount; i++)
		{
			Transform child = entityContainer.GetChild(i);
			Fighter fighter = child.GetComponent(typeof(Fighter)) as Fighter;
			if (fighter != null)
			{
				fighter.Die(false);
			}
		}
		
		Globals.PlaySound(this.GetComponent<AudioSource>(), spikeSounds);
	}
	
	/// <summary>
	/// Sets alpha at once, with no tween, on every SpriteRenderer under each active direct child.
	/// Inactive children keep their current alpha.
	/// </summary>
	public void FadeAllObjectsTo(float amount)
	{
		for (int i = 0; i < entityContainer.childCount; i++)
		{
			Transform child = entityContainer.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				Component[] components = child.GetComponentsInChildren(typeof(SpriteRenderer));
				for (int j = 0; j < components.Length; j++)
				{
					SpriteRenderer renderer = components[j] as SpriteRenderer;
					Color color = renderer.color;
					color.a = amount;
					renderer.color = color;
				}
			}
		}
	}
	
	/// <summary>
	/// The wall container's z is placed relative to the entity container. With entity z 0, moving
	/// up gives -8 and otherwise 1.
	/// </summary>
	public void MoveWallsForTransition(bool moveUp)
	{
		float moveDirection = moveUp ? -8 : 1;
		float z = entityContainer.transform.localPosition.z + moveDirection;
		Vector3 pos = wallContainer.transform.localPosition;
		pos.z = z;
		wallContainer.transform.localPosition = pos;
	}
	
	public void SetSpawnOrientation(WallDirection direction)
	{
		spawnOrientation = direction;
	}
	
	/// <summary>
	/// A fresh CreatedObject is added with originPrefab so the next Depopulate can record the
	/// object again. The list is cleared so a later restore cannot duplicate objects.
	/// </summary>
	protected void Restore() 
	{
		for (int i = 0; i < suspendedObjects.Count; i++)
		{
			SuspendedObject obj = suspendedObjects[i] as SuspendedObject;
			GameObject newObj = (GameObject)Instantiate(obj.prefab);
			newObj.transform.parent = entityContainer.transform;
			newObj.transform.localPosition = obj.position;
			newObj.transform.localRotation = obj.rotation;
			
			// restore created object MonoBehaviour
			
			CreatedObject createdObject = newObj.AddComponent(typeof(CreatedObject)) as CreatedObject;
			createdObject.originPrefab = obj.prefab;

			LevelObject lObj = newObj.GetComponent(typeof(LevelObject)) as LevelObject;
			if (lObj != null)
			{
				lObj.SetSortValue(obj.sortValue);
			}
		}
		
		suspendedObjects.Clear();
	}
	
	/// <summary>
	/// Wall thickness and bounds are recomputed the same way as in InitializeWallConstants, and
	/// links are refreshed so neighbours assigned after Setup still get exits. Walls and exits are
	/// built first because the south collider change and the corners need them.
	/// </summary>
	public virtual void CreateWallsAndDoors(Level level) 
	{
		exits = new ArrayList();
		
		float wallWidth = (level.theme.GetEastWallPrefab().GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize.y;
		
		// get the most recent playable area boundaries
		Vector3 boundaryMin = level.GetPlayableMinPosition();
		Vector3 boundaryMax = level.GetPlayableMaxPosition();
		// get room positions!
		if (World.GetInstance().GetCurrentRoom() != null)
		{
			boundaryMin -= World.GetInstance().GetCurrentRoom().transform.position;
			boundaryMax -= World.GetInstance().GetCurrentRoom().transform.position;
		}

		Vector3 roomMax = Globals.GetRoomMaxPosition();
		float gutterHeight = roomMax.y - boundaryMax.y;
		
		links[(int)WallDirection.North] = north;
		links[(int)WallDirection.South] = south;
		links[(int)WallDirection.East] = east;
		links[(int)WallDirection.West] = west;
		
		northWall = CreateWallAndDoor(WallDirection.North);
		southWall = CreateWallAndDoor(WallDirection.South);
		eastWall = CreateWallAndDoor(WallDirection.East);
		westWall = CreateWallAndDoor(WallDirection.West);
		
		CreateCorners(level, boundaryMin, boundaryMax, wallWidth);
		CreateFloors(level, boundaryMin, boundaryMax, wallWidth);
		
		// south door is pulled down so that little head a parts don't show
		if (southExit != null && level.theme.GetSouthExitPrefab() == ObjectManager.GetInstance().doorPrefab)
		{
			// Each call to CreateWallsAndDoors builds a new south exit, so the sign flip is
			// applied once per instance.
			BoxCollider2D col = southExit.GetComponent<Collider2D>() as BoxCollider2D;
			col.offset = new Vector2(col.offset.x, col.offset.y * -1);
		}
		
		// Added only when the room reaches above the playable area. It is centred at half the
		// playable height, z 1, and is three wall thicknesses wider than the playable width: width
		// 20 and thickness 1 give 23.
		if (gutterHeight > 0)
		{
			GameObject gutter = (GameObject)Instantiate(level.theme.GetGutterPrefab());
			gutter.transform.parent = wallContainer;
			gutter.transform.localPosition = new Vector3(0, (boundaryMax.y - boundaryMin.y)/2, 1);
			(gutter.GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize = new Vector2(boundaryMax.x - boundaryMin.x + 3 * wallWidth, gutterHeight);
		}
	}
	
	/// <summary>
	/// Returns the wall, or null when ShouldCreateWalls is false; the exit may still be created
	/// without it. Rotated walls swap the scale, so an east scale of (16,1) becomes a size of
	/// (1,16) for both the sprite and the collider.
	/// </summary>
	protected virtual GameObject CreateWallAndDoor(WallDirection direction)
	{
		GameObject wallObj = null;
		GameObject doorWallPrefab = wallPrefabs[(int)direction];
		GameObject doorPrefab = exitPrefabs[(int)direction];
		GameObject gutterPrefab = gutterPrefabs[(int)direction];
		Room linkRoom = links[(int)direction];
		
		Vector3 wallPos = wallPositions[(int)direction];
		Vector3 gutterOffset = gutterOffsets[(int)direction];
		float wallRotation = wallRotations[(int)direction];
		Vector3 wallScale = wallScales[(int)direction];
		
		if (ShouldCreateWalls())
		{
			wallObj = (GameObject)Instantiate(doorWallPrefab);
			wallObj.transform.parent = wallContainer;
			wallObj.transform.localPosition = wallPos;
			Vector2 size = wallRotation == 0 ? new Vector2(wallScale.x, wallScale.y) : new Vector2(wallScale.y, wallScale.x);
			(wallObj.GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize = size;
			(wallObj.GetComponent(typeof(BoxCollider2D)) as BoxCollider2D).size = size;
			
			GameObject gutter = (GameObject)Instantiate(gutterPrefab);
			gutter.transform.parent = wallObj.transform;
			gutter.transform.localPosition = gutterOffset;
			(gutter.GetComponent(typeof(TiledSprite)) as TiledSprite).tiledSize = size;
		}

		// The delta is zero when there is no link or when the linked room has the same
		// coordinates, and then no exit is made.
		Vector2 delta = FindExitDestinationDelta(direction, linkRoom);
		if (ShouldCreateExits())
		{
			// only create Door/Exit if room would be transitionable!
			if (delta.x != 0 || delta.y != 0)
			{
				GameObject doorObj = (GameObject)Instantiate(doorPrefab);
				doorObj.transform.parent = wallContainer;
				// The door is placed 0.5 nearer negative z than its wall.
				doorObj.transform.localPosition = new Vector3(wallPos.x, wallPos.y, wallPos.z-.5f);
				doorObj.name = "(" + x + "," + y + ") " + direction + "Exit";
				// Only the shared default door is rotated to match its wall; themed exit prefabs
				// keep their own rotation.
				if (doorPrefab == ObjectManager.GetInstance().doorPrefab)
				{
					doorObj.transform.rotation = Quaternion.Euler(0, 0, wallRotation);
				}
				Exit exit = doorObj.GetComponent(typeof(Exit)) as Exit;
				if (exit != null)
				{
					// The destination is the linked room's coordinates. A room at (2,3) linked
					// north to (2,4) has delta (0,1) and destination (2,4).
					exit.destinationX = (int)(x + delta.x);
					exit.destinationY = (int)(y + delta.y);
					exits.Add(exit);
					
					if (direction == WallDirection.North)
					{
						northExit = exit;
					} 
					else if (direction == WallDirection.South)
					{
						southExit = exit;
					} 
					else if (direction == WallDirection.East)
					{
						eastExit = exit;
					}
					else if (direction == WallDirection.West)
					{
						westExit = exit;
					}
					
					PositionExit(exit, direction, linkRoom, wallScale);
				}
			}
		}
		return wallObj;
	}
	
	/// <summary>
	/// The base version gives the coordinate difference to the linked room, or zero without one.
	/// </summary>
	protected virtual Vector2 FindExitDestinationDelta(WallDirection direction, Room link)
	{
        if (link == null)
        {
            return new Vector2(0, 0);
        }

		return new Vector2(link.x - x, link.y - y);
	}
	
	/// <summary>
	/// Only north and east exits are shifted at random, within a quarter of the wall length either
	/// way: a length of 16 gives a range of -4 to 4. South and west stay centred until LinkExits
	/// aligns them.
	/// </summary>
	protected virtual void PositionExit(Exit exit, WallDirection direction, Room link, Vector3 scale)
	{
		if (direction == WallDirection.North)
		{
			Vector3 pos = exit.transform.localPosition;
			pos.x += UnityEngine.Random.Range(-1 * scale.x / 4, scale.x / 4);
			exit.transform.localPosition = pos;
		}
		else if (direction == WallDirection.East)
		{
			Vector3 pos = exit.transform.localPosition;
			pos.y += UnityEngine.Random.Range(-1 * scale.x / 4, scale.x / 4);
			exit.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Each corner is optional. It sits half a wall thickness inside both edges at z -0.1.
	/// </summary>
	protected virtual void CreateCorners(Level level, Vector3 wallMin, Vector3 wallMax, float wallWidth)
	{
		if (level.theme.northEastCornerPrefab != null)
		{
			GameObject corner = (GameObject)Instantiate(level.theme.northEastCornerPrefab);
			corner.transform.parent = wallContainer;
			corner.transform.localPosition = new Vector3(wallMax.x - wallWidth / 2, wallMax.y - wallWidth / 2, -.1f);
		}
		if (level.theme.northWestCornerPrefab != null)
		{
			GameObject corner = (GameObject)Instantiate(level.theme.northWestCornerPrefab);
			corner.transform.parent = wallContainer;
			corner.transform.localPosition = new Vector3(wallMin.x + wallWidth / 2, wallMax.y - wallWidth / 2, -.1f);
		}
		if (level.theme.southEastCornerPrefab != null)
		{
			GameObject corner = (GameObject)Instantiate(level.theme.southEastCornerPrefab);
			corner.transform.parent = wallContainer;
			corner.transform.localPosition = new Vector3(wallMax.x - wallWidth / 2, wallMin.y + wallWidth / 2, -.1f);
		}
		if (level.theme.southWestCornerPrefab != null)
		{
			GameObject corner = (GameObject)Instantiate(level.theme.southWestCornerPrefab);
			corner.transform.parent = wallContainer;
			corner.transform.localPosition = new Vector3(wallMin.x + wallWidth / 2, wallMin.y + wallWidth / 2, -.1f);
		}
	}
	
	/// <summary>
	/// The background goes at z 10.5 and the foreground at 10.25. The container is hidden until
	/// Populate shows it.
	/// </summary>
	protected virtual void CreateFloors(Level level, Vector3 wallMin, Vector3 wallMax, float wallWidth)
	{
		if (level.theme.floorBackgroundPrefab != null)
		{
			GameObject background = (GameObject)Instantiate(level.theme.floorBackgroundPrefab);
			background.transform.parent = floorContainer;
			background.transform.localPosition = new Vector3(0, 0, 10.5f);
		}
		if (level.theme.floorForegroundPrefab != null)
		{
			GameObject foreground = (GameObject)Instantiate(level.theme.floorForegroundPrefab);
			foreground.transform.parent = floorContainer;
			foreground.transform.localPosition = new Vector3(0, 0, 10.25f);
		}
		
		floorContainer.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The south exit's x is copied from the south neighbour's north exit, and the west exit's y
	/// from the west neighbour's east exit. This matches the random offsets made by PositionExit,
	/// and only works once the neighbours have built their exits.
	/// </summary>
	public virtual void LinkExits()
	{
		// rooms are aligned with the opposite door in the link exits
		LinkExit(southExit, true);
		LinkExit(westExit, false);
	}
	
	public virtual bool ContainsExit(Exit e)
	{
		if (e == null) return false;
		return e == northExit || e == southExit || e == eastExit || e == westExit;
	}
	
	/// <summary>
	/// Returns without change when this room has no such exit or the neighbour has no facing exit.
	/// </summary>
	protected virtual void LinkExit(Exit exit, bool isXChange)
	{
		if (exit == null) return;
		Exit oppositeExit = GetOppositeExit(exit);
		if (oppositeExit == null) return;
		
		Vector3 pos = exit.transform.localPosition;
		if (isXChange)
		{
			pos.x = oppositeExit.transform.localPosition.x;
		}
		else 
		{
			pos.y = oppositeExit.transform.localPosition.y;
		}
		exit.transform.localPosition = pos;
	}
	
	/// <summary>
	/// The neighbour is asked for the exit facing back, so the south neighbour's (0,1) gives its
	/// north exit.
	/// </summary>
	protected virtual Exit GetOppositeExit(Exit exit)
	{
		if (exit == northExit && north != null) 
		{
			return north.GetExit(0, -1);
		}
		else if (exit == southExit && south != null)
		{
			return south.GetExit(0, 1);
		}
		else if (exit == eastExit && east != null)
		{
			return east.GetExit(-1, 0);
		}
		else if (exit == westExit && west != null)
		{
			return west.GetExit(1, 0);
		}
		return null;
	}
	
	/// <summary>
	/// Base rooms always build exits and walls; subclasses override these hooks to skip either.
	/// </summary>
	protected virtual bool ShouldCreateExits()
	{
		return true;
	}
	
	protected virtual bool ShouldCreateWalls()
	{
		return true;
	}
	
	#endregion
	
	#region Create Objects
	
	/// <summary>
	/// The spawn area is the World playable bounds inset by wallCreateBuffer, with the bottom
	/// raised by createExtraYBuffer, made local by subtracting this room's position. East or West
	/// orientation uses rows-1 bands, at least 1, and scales per-row counts up: 5 rows give 4 bands
	/// and a factor of 1.25.
	/// </summary>
	protected virtual void CreateObjects(Level level) 
	{
		Vector3 wallSize = new Vector3(wallCreateBuffer.x, wallCreateBuffer.y, 0);
		
		Vector2 createMin = (Vector2)((World.GetInstance().GetPlayableMinPosition() + wallSize + new Vector3(0, createExtraYBuffer,0)) - transform.position);
		Vector2 createMax = (Vector2)(World.GetInstance().GetPlayableMaxPosition() - wallSize - transform.position);
		
		int rows = level.GetRowCount();
		float rowCountAdjustmentAmount = 1f;
		
		int adjustedRowCount = rows;
		if (spawnOrientation == WallDirection.East || spawnOrientation == WallDirection.West)
		{
			adjustedRowCount = Mathf.Max(rows - 1, 1);
			rowCountAdjustmentAmount = (float)rows / adjustedRowCount;
		}

		float rowSize = (createMax.y - createMin.y) / adjustedRowCount;
		if (spawnOrientation == WallDirection.East || spawnOrientation == WallDirection.West)
		{
			rowSize = (createMax.x - createMin.x) / adjustedRowCount;
		}
		
		Vector2 heatMapMin = new Vector2(createMin.x, createMin.y);
		Vector2 heatMapMax = new Vector2(createMax.x, createMax.y);
		
		// Groups with the same heatMapKey share one map, so they avoid each other's placements.
		Hashtable heatMaps = new Hashtable();
		
		ArrayList groupKeys = level.GetSpawnGroupKeys();
		for (int i = 0; i < groupKeys.Count; i++)
		{
			string key = (string)groupKeys[i];
			LevelSpawnGroup group = level.GetSpawnGroupForKey(key);
			HeatMap heatMap = GetHeatMapForKey(heatMaps, group.heatMapKey, heatMapMin, heatMapMax, level);
			CreateObjectsForSpawnGroup(group, heatMap, createMin, createMax, adjustedRowCount, rowSize, rowCountAdjustmentAmount);
		}
		
		// Drawing the debug key can create a map no group uses, with exits already filled.
		if (!level.debugDrawHeatMapKey.Equals(string.Empty))
		{
			HeatMap heatMap = GetHeatMapForKey(heatMaps, level.debugDrawHeatMapKey, heatMapMin, heatMapMax, level);
			heatMap.DebugDraw(ObjectManager.GetInstance().whiteSpritePrefab, this.transform, -5f);
		}

		hasBeenPopulated = true;
	}
	
	/// <summary>
	/// Each band gets its own count and value range. The range follows a power curve: with 4 bands,
	/// exponent 2 and values 0 to 1, band 1 covers 0.0625 to 0.25. West and South invert it to
	/// 0.9375 to 0.75, so minScale exceeds maxScale.
	/// </summary>
	protected virtual void CreateObjectsForSpawnGroup(LevelSpawnGroup spawnGroup, HeatMap heatMap, Vector2 createMin, Vector2 createMax, int adjustedRowCount, float rowSize, float countIncreaseAmount)
	{
		for (int i = 0; i < adjustedRowCount; i++)
		{
			Vector2 min = createMin;
			Vector2 max = createMax;
			if (spawnOrientation == WallDirection.East || spawnOrientation == WallDirection.West)
			{
				min.x = createMin.x + rowSize * i;
				max.x = createMin.x + rowSize * (i + 1);
			}
			else
			{
				min.y = createMin.y + rowSize * i;
				max.y = createMin.y + rowSize * (i + 1);
			}
			
			// GetNextCountPerRow is called once per band per group, then scaled and rounded: 4 at
			// a factor of 1.25 becomes 5.
			int countPerRow = spawnGroup.GetNextCountPerRow();
			countPerRow = (int)Mathf.Round(countIncreaseAmount * countPerRow);
			
			float weight = spawnGroup.GetHeatMapWeight();
			float bleed = spawnGroup.GetHeatMapBleed();
			
			float valueRange = valueScaleMax - valueScaleMin;
			float min01 = Mathf.Pow((float)i / adjustedRowCount, spawnGroup.valueRampExponent);
			float max01 = Mathf.Pow((float)(i + 1) / adjustedRowCount, spawnGroup.valueRampExponent);
			
			float minScale = min01 * valueRange + valueScaleMin;
			float maxScale = max01 * valueRange + valueScaleMin;
			
			if (spawnOrientation == WallDirection.West || spawnOrientation == WallDirection.South)
			{
				minScale = (1 - min01) * valueRange + valueScaleMin;
				maxScale = (1 - max01) * valueRange + valueScaleMin;
			}
			
			for (int j = 0; j < countPerRow; j++)
			{
				// A random point is picked inside the band less the group's buffers.
				// canSpawnAnywhere drops those limits from the open-space search.
				Vector2 minBuffer = min + spawnGroup.minSpawnBuffer;
				Vector2 maxBuffer = max - spawnGroup.maxSpawnBuffer;
				Vector2 pos = new Vector2(UnityEngine.Random.Range(minBuffer.x, maxBuffer.x), UnityEngine.Random.Range(minBuffer.y, maxBuffer.y));
				Vector2 open = pos;
				if (spawnGroup.canSpawnAnywhere)
				{
					open = heatMap.FindOpenSpace(pos);
				}
				else 
				{
					open = heatMap.FindOpenSpace(pos, minBuffer, maxBuffer);
				}
				
				LevelObject newObj = InitializeCreatedObject(spawnGroup.CreateNextObject(minScale, maxScale), open);
				
				// Each placement is written to the map so later objects in any group sharing this
				// map are steered away, using the object's extra weight and bleed.
				heatMap.FillSpace(open, weight + newObj.additionalHeatMapWeight, bleed + newObj.additionalHeatMapBleed);
			}
		}
	}
	
	/// <summary>
	/// Maps are created lazily, since the Hashtable returns null for a missing key. Each new map
	/// starts with weight 100 and bleed 0.75 at every existing exit, so exits must be built before
	/// CreateObjects.
	/// </summary>
	protected virtual HeatMap GetHeatMapForKey(Hashtable heatMaps, string key, Vector3 minPos, Vector3 maxPos, Level level)
	{
		if (heatMaps[key] == null)
		{
			HeatMap map = new HeatMap(minPos, maxPos, gridSize, new Vector2(1000f, 8f), level.debugDrawHeatMapKey.Equals(key));
			heatMaps[key] = map;
			
			// start every entire heat map as spawn-free at the exits
			if (northExit != null) 
			{
				map.FillSpace(northExit.transform.localPosition, 100, 0.75f);
			}
			if (southExit != null)
			{
				map.FillSpace(southExit.transform.localPosition, 100, 0.75f);
			}
			if (eastExit != null)
			{
				map.FillSpace(eastExit.transform.localPosition, 100, 0.75f);
			}
			if (westExit != null)
			{
				map.FillSpace(westExit.transform.localPosition, 100, 0.75f);
			}
		}
		return heatMaps[key] as HeatMap;
	}
	
	protected virtual LevelObject InitializeCreatedObject(LevelObject obj, float x, float y)
	{
		return InitializeCreatedObject(obj, new Vector2(x, y));
	}
	
	/// <summary>
	/// Throws on a null object. z is the prefab's z plus y/1000, so y 4 adds 0.004; doNotZSort
	/// keeps the prefab z. The object is parented before its localPosition is set, so the position
	/// is relative to entityContainer. In East or West orientation the mover direction is turned 90
	/// degrees, so (1,0,0) becomes (0,1,0).
	/// </summary>
	protected virtual LevelObject InitializeCreatedObject(LevelObject obj, Vector2 pos2d)
	{
		if (obj == null)
		{
			throw new ArgumentNullException("An object you tried to create has no LevelObject attached! Was it a boss?");
		}
		Vector3 pos = new Vector3(pos2d.x, pos2d.y, obj.transform.localPosition.z + pos2d.y / 1000);
		
		obj.transform.parent = entityContainer.transform;
		
		// some objects DONT Z-sort...
		if (obj.doNotZSort)
		{
			pos.z = obj.transform.localPosition.z;
		}
		
		obj.transform.localPosition = pos;
		
		// flip move directions if I'm going up/down
		if (spawnOrientation == WallDirection.East || spawnOrientation == WallDirection.West)
		{
			Mover mover = obj.GetComponent(typeof(Mover)) as Mover;
			if (mover != null)
			{
				mover.SetMovementDirection(new Vector3(-mover.GetMovementDirection().y, mover.GetMovementDirection().x, mover.GetMovementDirection().z));
			}
		}
		
		LevelObject created = obj.GetComponent(typeof(LevelObject)) as LevelObject;
		
		return created;
	}

	/// <summary>
	/// The base room creates no power entity and returns null; subclasses override this.
	/// </summary>
	protected virtual GameObject CreatePowerEntity(SpawnedEntityData spawnData, Vector2 pos2d)
	{
		return null;
	}
	
	/// <summary>
	/// Sets power on a Fighter, a FighterGear or both when present; an object with neither is left
	/// unchanged.
	/// </summary>
	protected virtual void SetEntityPower(GameObject obj, int power)
	{
		Fighter fighter = obj.GetComponent(typeof(Fighter)) as Fighter;
		if (fighter != null)
		{
			fighter.power = power;
		}
		FighterGear gear = obj.GetComponent(typeof(FighterGear)) as FighterGear;
		if (gear != null)
		{
			gear.power = power;
		}
	}
	#endregion
}
