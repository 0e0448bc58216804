/*
 * Builds a LevelSpawnGroup of five PowerEntity prefabs. It checks that the objects it creates,
 * alone or through a room, keep their weighted power inside the value range asked.
 */
using UnityEngine;
using Xunit;

public class LevelSpawnGroupTests
{
	// A group of five objects worth 1 to 5, whose values are spread from 0 to 100.
	static LevelSpawnGroup PowerGroup()
	{
		Engine.Reset();
		LevelSpawnGroup group = null;
		Engine.Build(() =>
		{
			group = new GameObject("enemies").AddComponent<LevelSpawnGroup>();
			group.usesSortValues = true;
			group.valueRampExponent = 1;
			group.minSortValue = 0;
			group.maxSortValue = 100;
			group.levelObjects = new LevelObject[5];
			for (int i = 0; i < 5; i++)
			{
				// Index i holds power 5 - i, so index 0 is "power5" and index 4 is "power1".
				PowerEntity entity = Engine.Prefab("power" + (5 - i)).AddComponent<PowerEntity>();
				entity.power = 5 - i;
				group.levelObjects[i] = entity;
			}
		});
		// Initialize runs only after the build has returned and every prefab exists.
		group.Initialize(0);
		return group;
	}

	[Fact]
	public void CreateNextObjectPicksObjectsWhoseWeightedValueLiesInTheRangeAsked()
	{
		LevelSpawnGroup group = PowerGroup();

		for (int i = 0; i < 10; i++)
		{
			PowerEntity created = (PowerEntity)group.CreateNextObject(0.5f, 0.8f);
			Assert.InRange(created.GetPower(), 50, 80);
			// The expected prefab follows from the power: 50 gives 50 / 25 + 1 = 3, so "power3",
			// and 75 gives "power4".
			Assert.Equal(created.GetComponent<CreatedObject>().originPrefab.name, "power" + (created.GetPower() / 25 + 1));
		}
	}

	// A room entered from the east spawns its rows from west to east.
	class RoomEnteredFromTheEast : Room
	{
		public void Spawn(LevelSpawnGroup group, float minValueScale, float maxValueScale)
		{
			// The scales are set before CreateObjectsForSpawnGroup, which is handed a fresh 4 by 4
			// heat map with 0.5 cells.
			valueScaleMin = minValueScale;
			valueScaleMax = maxValueScale;
			SetSpawnOrientation(WallDirection.West);
			CreateObjectsForSpawnGroup(group, new HeatMap(new Vector2(0, 0), new Vector2(4, 4), 0.5f, new Vector2(1000, 8), false), new Vector2(0, 0), new Vector2(4, 4), 2, 2, 1);
		}
	}

	[Fact]
	public void ARoomSpawnedFromItsWestSideKeepsItsObjectsWithinItsValueRange()
	{
		LevelSpawnGroup group = PowerGroup();
		// With exactly two objects per row, the room is expected to hold four. Each must have
		// power from 50 to 100, matching the 0.5 to 1 value scale passed.
		group.minCountPerRow = group.maxCountPerRow = 2;
		RoomEnteredFromTheEast room = null;
		Engine.Build(() => room = new GameObject("room").AddComponent<RoomEnteredFromTheEast>());

		room.Spawn(group, 0.5f, 1);

		Assert.Equal(4, room.entityContainer.childCount);
		for (int i = 0; i < room.entityContainer.childCount; i++)
		{
			Assert.InRange(room.entityContainer.GetChild(i).GetComponent<PowerEntity>().GetPower(), 50, 100);
		}
	}
}
