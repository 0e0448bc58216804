/*
 * Room variant for endless levels: it stores the enemy and gear power bonuses the level sets on
 * it, lets the level lock each side's exit, falls back to fixed direction offsets for exits with
 * no linked room, and damps sine movement on the objects it spawns.
 */
using UnityEngine;

public class EndlessRoom : Room
{
	protected int enemyPowerBonus;

	protected int gearPowerBonus;

	public void SetPowerBonuses(int enemies, int gear)
	{
		enemyPowerBonus = enemies;
		gearPowerBonus = gear;
	}

	public virtual void DestroyExistingWallsAndDoors()
	{
		DestroyExistingWallsAndDoors(0, 0);
	}

	public virtual void DestroyExistingWallsAndDoors(int ignoredX, int ignoredY)
	{
		GameObject ignoredWall = null;
		Exit ignoredExit = null;
		// (0,0) means nothing is spared; any other pair spares the wall and exit in that
		// direction.
		if (ignoredX != 0 || ignoredY != 0)
		{
			ignoredWall = GetWall(ignoredX, ignoredY);
			ignoredExit = GetExit(ignoredX, ignoredY);
		}
		// Destroy is deferred to the end of the frame, so child indices stay valid while the loop
		// runs.
		for (int i = 0; i < wallContainer.childCount; i++)
		{
			Transform child = wallContainer.GetChild(i);
			if (child.gameObject != ignoredWall && (ignoredExit == null || child.GetComponent(typeof(Exit)) != ignoredExit))
			{
				Destroy(child.gameObject);
			}
		}
	}

	public override void LinkExits()
	{
		base.LinkExits();
		LinkExit(northExit, true);
		LinkExit(eastExit, false);
	}

	public virtual void SetClosedExits(bool northClosed, bool southClosed, bool eastClosed, bool westClosed)
	{
		westExit.isLocked = westClosed;
		eastExit.isLocked = eastClosed;
		southExit.isLocked = southClosed;
		northExit.isLocked = northClosed;
	}

	protected override Vector2 FindExitDestinationDelta(WallDirection direction, Room link)
	{
		if (link != null)
		{
			return base.FindExitDestinationDelta(direction, link);
		}
		// With no linked room, the exit destination uses a fixed per-direction offset, and an
		// out-of-range direction gives zero.
		if ((int)direction >= 0 && (int)direction < directionDeltas.Length)
		{
			return directionDeltas[(int)direction];
		}
		return new Vector2(0f, 0f);
	}

	protected override LevelObject InitializeCreatedObject(LevelObject obj, Vector2 pos2d)
	{
		LevelObject levelObject = base.InitializeCreatedObject(obj, pos2d);
		if (levelObject != null)
		{
			MoverPatternSine moverPatternSine = levelObject.GetComponent(typeof(MoverPatternSine)) as MoverPatternSine;
			if (moverPatternSine != null)
			{
				// Radius is limited to ±0.005 whatever the prefab sets.
				moverPatternSine.radius = Mathf.Clamp(moverPatternSine.radius, -0.005f, 0.005f);
			}
		}
		return levelObject;
	}
}
