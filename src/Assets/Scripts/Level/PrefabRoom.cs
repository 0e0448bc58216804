/*
 * Adapts a hand-built room prefab to the procedural room pipeline, where procedural walls, exits
 * and group spawning are each optional. When walls or exits are generated, a generated exit is
 * swapped for the exit authored in the prefab on that side, keeping the generated destination.
 * Walls and exits are then tagged with a name suffix. The later repositioning pass stretches the
 * remaining authored children from the spawnedMin..spawnedMax area to the current playable region
 * and skips anything tagged.
 */
using UnityEngine;

public class PrefabRoom : Room {
	public const string NO_REPOSITION_NAME = "-NoReposition";

	public bool procedurallySpawnWalls = true;
	public bool procedurallySpawnGroups;
	public bool procedurallySpawnExits = true;
	public bool repositionsElementsForOtherScreenSizes = true;
	public Exit prefabNorthExit;
	public Exit prefabSouthExit;
	public Exit prefabEastExit;
	public Exit prefabWestExit;
	public Vector2 spawnedMin = new Vector2(0, 0);
	public Vector2 spawnedMax = new Vector2(1, 1);
	
	public override void Awake() {
		base.Awake ();
		name = "Prefab" + name;
	}
	
	public override void CreateWallsAndDoors (Level level)
	{
		if (procedurallySpawnWalls || procedurallySpawnExits) {
			base.CreateWallsAndDoors(level);
			//make sure the walls have been created before we replace them with some other stuff
			if (northWall != null) {
				northWall.gameObject.name += NO_REPOSITION_NAME;
			}
			if (southWall != null) {
				southWall.gameObject.name += NO_REPOSITION_NAME;
			}
			if (eastWall != null) {
				eastWall.gameObject.name += NO_REPOSITION_NAME;
			}
			if (westWall != null) {
				westWall.gameObject.name += NO_REPOSITION_NAME;
			}

			// An authored exit is adopted only when the base pass produced an exit for that side;
			// it inherits that exit's destination, and the generated one is destroyed and replaced
			// in both the exits list and the side field.
			if (prefabNorthExit != null && northExit != null) {
				prefabNorthExit.destinationX = northExit.destinationX;
				prefabNorthExit.destinationY = northExit.destinationY;
				Destroy(northExit.gameObject);
				exits.Remove(northExit);
				exits.Add(prefabNorthExit);
				northExit = prefabNorthExit;
			}
			if (prefabSouthExit != null && southExit != null) {
				prefabSouthExit.destinationX = southExit.destinationX;
				prefabSouthExit.destinationY = southExit.destinationY;
				Destroy(southExit.gameObject);
				exits.Remove(southExit);
				exits.Add(prefabSouthExit);
				southExit = prefabSouthExit;
			}
			if (prefabEastExit != null && eastExit != null) {
				prefabEastExit.destinationX = eastExit.destinationX;
				prefabEastExit.destinationY = eastExit.destinationY;
				Destroy(eastExit.gameObject);
				exits.Remove(eastExit);
				exits.Add(prefabEastExit);
				eastExit = prefabEastExit;
			}
			if (prefabWestExit != null && westExit != null) {
				prefabWestExit.destinationX = westExit.destinationX;
				prefabWestExit.destinationY = westExit.destinationY;
				Destroy(westExit.gameObject);
				exits.Remove(westExit);
				exits.Add(prefabWestExit);
				westExit = prefabWestExit;
			}

			//add no reposition to our exits so other people know we don't need to worry about them
			for (int i = 0; i < exits.Count; ++i) {
				Exit exit = exits[i] as Exit;
				exit.gameObject.name = exit.gameObject.name + NO_REPOSITION_NAME;
			}
		}
	}

	protected override bool ShouldCreateWalls() {
		return procedurallySpawnWalls;
	}

	protected override bool ShouldCreateExits() {
		return procedurallySpawnExits;
	}

	protected override void CreateObjects(Level level) {
		// Repositioning runs first, so anything base.CreateObjects adds afterwards is not remapped
		// by this pass.
		if (repositionsElementsForOtherScreenSizes) {
			RepositionElements ();
		}

		if (procedurallySpawnGroups) {
			base.CreateObjects(level);
		}	
	}

	protected virtual void RepositionElements() {
		//go through all the children and reposition them to be based on our current player region instead of the 16:9 minimum region
		Vector2 spawnedSize = spawnedMax - spawnedMin;
		// The playable bounds are made room-relative by subtracting the room position, matching
		// the localPosition space of the children.
		Vector2 targetMin = (Vector2) (World.GetInstance().GetPlayableMinPosition() - transform.position);
		Vector2 targetMax = (Vector2) (World.GetInstance().GetPlayableMaxPosition() - transform.position);
		Vector2 targetSize = targetMax - targetMin;

		for (int i = 0; i < entityContainer.childCount; ++i) {
			RepositionElement(entityContainer.GetChild (i), spawnedSize, targetMin, targetSize);
		}
		
		for (int i = 0; i < wallContainer.childCount; ++i) {
			RepositionElement(wallContainer.GetChild (i), spawnedSize, targetMin, targetSize);
		}
	}

	protected virtual void RepositionElement(Transform child, Vector2 spawnedSize, Vector2 targetMin, Vector2 targetSize) { 
		if (child.gameObject.name.Contains (NO_REPOSITION_NAME)) {
			return;
		}
		// Trace: with spawned area 0..1 and target -8..8, a child at local x 0.25 normalizes to
		// 0.25 and moves to -8 + 0.25 * 16 = -4; z is kept.
		Vector2 normalizedPos = new Vector2((child.localPosition.x - spawnedMin.x) / spawnedSize.x, (child.localPosition.y - spawnedMin.y) / spawnedSize.y);
		child.localPosition = new Vector3(normalizedPos.x * targetSize.x + targetMin.x, normalizedPos.y * targetSize.y + targetMin.y, child.localPosition.z);
		
		TiledSprite sprite = child.GetComponent(typeof(TiledSprite)) as TiledSprite;
		if (sprite != null) {
			Vector3 scale = sprite.transform.localScale;
			// Only the x scale is stretched, by target width over spawned width, before the sprite
			// renormalizes.
			scale.x *= (targetSize.x / spawnedSize.x);
			sprite.transform.localScale = scale;
			sprite.NormalizeScale();
		}
	}
}
