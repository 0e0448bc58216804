/*
 * Picks and instantiates level objects from a fixed list of prefabs, balancing variety against a
 * sort-value ramp. Initialize must run first. When usesSortValues is set, it sorts the prefabs
 * ascending by sort value and remaps each onto minSortValue..maxSortValue through an exponent
 * ramp, keeping one LevelObjectSpawnData per prefab. CreateNextObject then narrows the candidates
 * to a value window, or picks uniformly. GetObjectIndexFromChoices favours the least-spawned
 * candidates, weighted by spawnWeight, and CreateLevelObjectAtIndex instantiates the pick, stamps
 * its remapped sort value and adds to its spawn tally.
 */
using UnityEngine;
using System.Collections;

public class LevelSpawnGroup : MonoBehaviour {
	public string groupId;

	public int spawnOrder;

	public bool usesSortValues;
	public float heatMapWeight = 1.0f;
	public float heatMapBleed = 0.5f;

	public float minCountPerRow = 1;
	public float maxCountPerRow = 2;

	public string heatMapKey = "default";

	public float valueRampExponent = 1.5f;
	public float minSortValue;
	public float maxSortValue;
	public bool forceFlatSortValueDistribution;
    
	public LevelObject[] levelObjects;

	public Vector2 minSpawnBuffer;
	public Vector2 maxSpawnBuffer;
	public bool canSpawnAnywhere;

	/// <summary>
	/// Final sort value per prefab, index-aligned with levelObjects after Initialize has sorted it;
	/// sortValueOffset is already added when usesSortValues is set.
	/// </summary>
	protected LevelObjectSpawnData[] levelObjectSpawnData;
	/// <summary>
	/// Running spawn tally per prefab index; each spawn adds 1 / spawnWeight, so a prefab with
	/// spawnWeight 2 grows by 0.5 per spawn and one with 0.5 grows by 2.
	/// </summary>
	protected float[] createdObjectWeights;
	/// <summary>
	/// Added to every remapped value in AssignWeightedValues and subtracted again during lookup, so
	/// value windows compare against offset-free values while spawned instances receive the offset
	/// ones.
	/// </summary>
	protected float sortValueOffset;
	
	//called once at the beginning of the game to pre-create objects and ensure we will spawn a nice ordering
	public void Initialize(float setSortValueOffset) {
		sortValueOffset = setSortValueOffset;
		levelObjectSpawnData = new LevelObjectSpawnData[levelObjects.Length];
		if (usesSortValues) {
			//first sort by sort value
			for (int i = 0; i < levelObjects.Length; ++i) {
				LevelObject iObj = levelObjects[i];
				for (int j = i + 1; j < levelObjects.Length; ++j) {
					LevelObject jObj = levelObjects[j];
					// Selection-style sort: after a swap iObj tracks the smallest value seen so
					// far, so slot i ends with the minimum of the remaining objects and the list
					// ends ascending, which the early break in GetObjectIndexWeightedInValueRange
					// depends on.
					if (jObj.GetSortValue() < iObj.GetSortValue()) {
						levelObjects[j] = iObj;
						levelObjects[i] = jObj;
						iObj = jObj;
					}
				}
			}

			AssignWeightedValues ();
		} else {
			for (int i = 0; i < levelObjects.Length; ++i) {
				// Without sort values the raw value is stored unchanged, with no ramp and no
				// offset.
				levelObjectSpawnData[i] = new LevelObjectSpawnData(levelObjects[i].GetSortValue ());
			}
		}
		// Allocated after the spawn data so every prefab starts with a zero tally.
		createdObjectWeights = new float[levelObjects.Length];

	}

	public string GetGroupId() {
		if (groupId.Equals(string.Empty)) {
			return this.gameObject.name;
		}

		return groupId;
	}

	//returns a random (weighted) createable level object
	public LevelObject CreateNextObject() {
		return CreateNextObject (0.0f, 1.0f);
	}
	public LevelObject CreateNextObject(float minScale, float maxScale) {
		int objectIndex = -1;
		// Scales are fractions of the sort range: with minSortValue 0, maxSortValue 100 and scales
		// 0.2..0.5 the window becomes 20..50; an empty or inverted range falls back to a uniform
		// pick.
		if (usesSortValues && maxSortValue > minSortValue) {
			float maxMinVal = maxSortValue - minSortValue;
			objectIndex = GetObjectIndexWeightedInValueRange(minScale * maxMinVal + minSortValue, maxScale * maxMinVal + minSortValue);
		} else {
			objectIndex = GetRandomObjectIndex();
		}
		if (objectIndex >= 0) {
			return CreateLevelObjectAtIndex (objectIndex);
		}
		return null;
	}

	public int GetNextCountPerRow() {
		// Stochastic rounding keeps the expected count equal to the float draw: 1.3 yields 1 with
		// probability 0.7 and 2 with probability 0.3.
		float preciseCount = Random.Range (minCountPerRow, maxCountPerRow);
		float decimalPart = preciseCount - (int) preciseCount;
		if (decimalPart > 0) {
			return (int) preciseCount + ((Random.value < decimalPart) ? 1 : 0);
		} else {
			return (int) preciseCount;
		}
	}

	public float GetHeatMapWeight() {
		return heatMapWeight;
	}
	
	public float GetHeatMapBleed() {
		return heatMapBleed;
	}

	public float GetHighestWeightedValue() {
		// Reads the last entry, which follows the ascending order Initialize produced under
		// usesSortValues.
		return levelObjectSpawnData[levelObjectSpawnData.Length - 1].weightedValue;
	}

	protected int GetRandomObjectIndex() {
		return Random.Range (0, levelObjects.Length);
	}

	protected int GetObjectIndexWeightedInValueRange(float minValue, float maxValue) {
		ArrayList choices = new ArrayList ();
		int closestIndex = levelObjects.Length - 1;
		float closestValueDistance = 10000.0f;
		// Tracks the object nearest to either window edge as a fallback; the starting distance of
		// 10000 and last index only survive if every object is farther away than that.
		for (int i = 0; i < levelObjects.Length; ++i) {
			float weightedValue = levelObjectSpawnData[i].weightedValue - sortValueOffset;
			float possibleClosestValue = Mathf.Min (Mathf.Abs (weightedValue - maxValue), Mathf.Abs (weightedValue - minValue));
			if (possibleClosestValue < closestValueDistance) {
				closestValueDistance = possibleClosestValue;
				closestIndex = i;
			}

			// The closest-value update runs before this break, so the first object past the window
			// can still become the fallback; breaking here relies on the ascending order.
			if (weightedValue > maxValue) {
				break;
			}  
			if (weightedValue >= minValue) {
				choices.Add(i);
			}
	
		}
		if (choices.Count > 0) {
			return GetObjectIndexFromChoices (choices);
		}

		//if there are no options, force some options to be included we don't end up spawning nothing!
		for (int i = 0; i < levelObjects.Length; ++i) {
			if (levelObjectSpawnData[i].weightedValue == levelObjectSpawnData[closestIndex].weightedValue) {
				choices.Add (i);
			}
		}
		return GetObjectIndexFromChoices (choices);
	}

	//actually create the object, and save the updated weights
	protected LevelObject CreateLevelObjectAtIndex(int objectIndex) {
		GameObject newObject = (GameObject) Instantiate(levelObjects[objectIndex].gameObject);
		LevelObject obj = newObject.GetComponent(typeof(LevelObject)) as LevelObject;
		// The clone receives the prefab's remapped sort value rather than keeping its own.
		levelObjectSpawnData[objectIndex].AssignTo(obj);
		obj.LinkToPrefab(levelObjects[objectIndex].gameObject);
		createdObjectWeights[objectIndex] += 1.0f / levelObjects[objectIndex].spawnWeight;

		return obj;
	}
	
	protected int GetObjectIndexFromChoices(ArrayList choiceIndices) {
		if (choiceIndices.Count <= 1) {
			return (int) choiceIndices[0];
		}

		//first find the set of choices that have the lowest created object weight
		ArrayList lowestWeightedChoices = new ArrayList();
		for (int i = 0; i < choiceIndices.Count; ++i) {
			int iChoice = (int) choiceIndices[i];
			// A choice is kept when no other choice has a strictly lower tally, so ties at the
			// minimum all survive.
			bool isLowest = true;
			for (int j = 0; j < choiceIndices.Count; ++j) {
				int jChoice = (int) choiceIndices[j];
				if (iChoice != jChoice && createdObjectWeights[iChoice] > createdObjectWeights[jChoice]) {
					isLowest = false;
					break;
				}
			}
			if (isLowest) {
				lowestWeightedChoices.Add(iChoice);
			}
		}

		float weightSum = 0;
		for (int i = 0; i < lowestWeightedChoices.Count; ++i) {
			weightSum += levelObjects[(int) lowestWeightedChoices[i]].spawnWeight;
		}
		// Weighted roulette: spawnWeights 1 and 3 sum to 4; a draw below 1 picks the first,
		// otherwise the second.
		float randomResult = Random.Range(0, weightSum);
		// Defaulting to the first choice covers a draw equal to the full sum, since the float
		// Random.Range can return its maximum.
		int index = (int) lowestWeightedChoices[0];
		weightSum = 0;
		for (int i = 0; i < lowestWeightedChoices.Count; ++i) {
			weightSum += levelObjects[(int) lowestWeightedChoices[i]].spawnWeight;
			if (randomResult < weightSum) {
				index = (int) lowestWeightedChoices[i];
				break;
			}
		}

		return index;
	}
	
	//Stuff for weighted object creation

	//go through all the objects we want to spawn and assign the sort values to them, remapping it based on our ramp
	protected void AssignWeightedValues() {
		if (levelObjects.Length <= 0) {
			return;
		}
		// Min and max come from the first and last entries, so this relies on the sort done in
		// Initialize.
		float minVal = levelObjects[0].GetSortValue ();
		float maxVal = minVal;
		if (levelObjects.Length >= 2) {
			maxVal = levelObjects [levelObjects.Length - 1].GetSortValue ();
		}

		float minValWeightedVal = GetWeightedValue (minVal);
		float maxValWeightedVal = GetWeightedValue (maxVal);
		float weightedValRange = maxValWeightedVal - minValWeightedVal;

		for (int i = 0; i < levelObjects.Length; ++i) {
			float objectVal = levelObjects[i].GetSortValue();
			if (forceFlatSortValueDistribution) {
				// A flat distribution replaces each real value with evenly spaced ones between min
				// and max: three objects over 1..4 use 1, 2.5 and 4.
				objectVal = (float) i / Mathf.Max (levelObjects.Length - 1, 1) * (maxVal - minVal) + minVal;
			}
			float weightedVal = GetWeightedValue(objectVal);
			float newSortValue = maxSortValue;
			// Trace with values 1, 2, 4, exponent 1.5 and range 0..100: ramped values are 1, 3 and
			// 8, giving 0, round(2/7*100)=29 and 100; if either range is empty every object gets
			// maxSortValue.
			if (maxSortValue > minSortValue && maxValWeightedVal > minValWeightedVal) {
				newSortValue = Mathf.Round((weightedVal - minValWeightedVal) / weightedValRange * (maxSortValue - minSortValue) + minSortValue);
			}
			levelObjectSpawnData[i] = new LevelObjectSpawnData(newSortValue + sortValueOffset);
		}
	}
	
	//remap the value using the exponent
	protected float GetWeightedValue(float value) {
		// Rounding after the power can collapse nearby inputs to one weighted value: 2^1.5 ≈ 2.83
		// becomes 3.
		return Mathf.Round (Mathf.Pow (value, valueRampExponent));
	}
	
	/// <summary>
	/// Holds the final sort value for one prefab and copies it onto each instance spawned from it.
	/// </summary>
	public class LevelObjectSpawnData {
		public float weightedValue;
		
		public LevelObjectSpawnData(float setWeightedValue) {
			weightedValue = setWeightedValue;
		}

		public void AssignTo(LevelObject obj) {
			obj.SetSortValue(weightedValue);
		}
	}
}
