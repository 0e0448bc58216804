using UnityEngine;
using Xunit;

public class LevelSpawnGroupTests
{
	[Fact]
	public void CreateNextObjectPicksObjectsWhoseWeightedValueLiesInTheRangeAsked()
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
				PowerEntity entity = Engine.Prefab("power" + (5 - i)).AddComponent<PowerEntity>();
				entity.power = 5 - i;
				group.levelObjects[i] = entity;
			}
		});
		group.Initialize(0);

		for (int i = 0; i < 10; i++)
		{
			PowerEntity created = (PowerEntity)group.CreateNextObject(0.5f, 0.8f);
			Assert.InRange(created.GetPower(), 50, 80);
			Assert.Equal(created.GetComponent<CreatedObject>().originPrefab.name, "power" + (created.GetPower() / 25 + 1));
		}
	}
}
