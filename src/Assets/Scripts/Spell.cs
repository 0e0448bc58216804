/*
 * A consumable that, when used, spawns a random number of prefabs, each placed, scaled, rotated
 * and aimed by the SpellSpawnPattern on the same object. ConsumedByFighter picks the count, lets
 * the activator's SpellPowerIncreaser adjust it, runs the base use logic, then instantiates
 * prefabs one by one and can give each a power derived from the activator. SelectNextSpawnedPrefab
 * walks spawnedPrefabs either in order or at random. SpawnedEntityData pairs a prefab with a power
 * value.
 */
using UnityEngine;

public class SpawnedEntityData {
	public GameObject prefab;
	public int power;
	
	public SpawnedEntityData(GameObject setPrefab, int setPower) {
		prefab = setPrefab;
		power = setPower;
	}
}

public class Spell : Consumable {
	
	public GameObject[] spawnedPrefabs;
	public bool randomlySelectPrefabs;

	protected int nextSpawnIndex;
	protected SpellSpawnPattern spawnPattern;

	public int spawnCountMin = 1;
	public int spawnCountMax = 3;
	
	public bool assignActivatorPowerToSpawned;
	public bool assignActivatorNormalizedPowerToSpawned;
	public float activatorPowerMultiple = 1;
	public float activatorPowerBonusPerLevel;
	
	public override void Awake()
	{
		base.Awake();
		
		nextSpawnIndex = 0;
		// ConsumedByFighter calls spawnPattern for every spawn, so a SpellSpawnPattern component
		// is expected on this object.
		spawnPattern = GetComponent(typeof(SpellSpawnPattern)) as SpellSpawnPattern;
	}

	public override void ConsumedByFighter(Fighter activator)
	{
		SpellPowerIncreaser spellPower = null;
		if (activator != null) {
			spellPower = activator.GetComponent<SpellPowerIncreaser>();
		}
		
		// Integer Random.Range excludes its maximum, hence the +1: min 1 and max 3 give 1, 2 or 3.
		int spawnCount = Random.Range(spawnCountMin, spawnCountMax + 1);
		
		if (spellPower != null) {
			spawnCount = spellPower.GetNewSpawnCount(spawnCount);
		}
		
		// With nothing to spawn, the base call receives an empty sound list, so TryDestroy, if
		// reached, destroys at once instead of waiting on audio; the list is restored right after.
		AudioClip[] sounds = activateSounds;
		if (spawnCount <= 0) {
			activateSounds = new AudioClip[0];
		}
		
		base.ConsumedByFighter(activator);
		activateSounds = sounds;
		for (int i=0; i<spawnCount; i++) {
			GameObject newSpawn = Instantiate(SelectNextSpawnedPrefab()) as GameObject;
	
			// Apparently a Unity bug, this must happen first!
			newSpawn.transform.parent = transform.parent;
			
			// Then actual position, scale, and angle stuff
			newSpawn.transform.localPosition = transform.localPosition;
			
			// Called before the Get methods for each index, so a pattern can compute per-spawn
			// state that those methods then read.
			spawnPattern.WillSpawnNewObject(activator, i, spawnCount);
			newSpawn.transform.localPosition = spawnPattern.GetSpawnedPosition(activator, i, spawnCount, newSpawn);
			newSpawn.transform.localScale = spawnPattern.GetSpawnedScale(activator, i, spawnCount, newSpawn);
			
			float targetAngle = spawnPattern.GetSpawnedRotation(activator, i, spawnCount, newSpawn);
			newSpawn.transform.localRotation = Quaternion.Euler(0, 0, targetAngle);
			
			Mover m = newSpawn.GetComponent(typeof(Mover)) as Mover;
			if (m != null) {
				spawnPattern.ApplyToMover(activator, m);
			}
			
			Fighter f = newSpawn.GetComponent(typeof(Fighter)) as Fighter;
			if (f != null) {
				spawnPattern.ApplyToFighter(activator, f);
			}
			
			// The normalized option wins when both flags are set, and it also needs the activator
			// to carry a PlayerFighter.
			if (assignActivatorNormalizedPowerToSpawned == true) {
				if (activator != null) {
					PowerEntity pe = newSpawn.GetComponent<PowerEntity>();
					PlayerFighter pf = activator.GetComponent<PlayerFighter>();
					if (pe != null && pf != null) {
						float normPower = pf.GetNormalizedWarriorPower();
						
						// For example, normalized power 4.5 with multiple 2, at level 3 with a
						// bonus of 0.5 per level, gives 9 + (int)1.5 = 10 before any
						// SpellPowerIncreaser adjustment.
						int newPower = (int)(normPower * activatorPowerMultiple);
						newPower += (int)(activator.GetLevel() * activatorPowerBonusPerLevel);
						
						if (spellPower != null) {
							newPower = spellPower.GetNewSpawnPower(newPower);
						}
						pe.power = newPower;
					}
				}
				else {
					Debug.LogWarning("You haven't passed a Fighter into ConsumedByFighter (most likely due to a SpellCaster having no fighter attached). So I can't assign power. Recommend untoggling assignActivatorPowerToSpawned.");
				}
			}
			else if (assignActivatorPowerToSpawned == true) {
				if (activator != null) {
					PowerEntity pe = newSpawn.GetComponent<PowerEntity>();
					if (pe != null) {
						int newPower = (int)(activator.GetPower() * activatorPowerMultiple);
						newPower += (int)(activator.GetLevel() * activatorPowerBonusPerLevel);
						
						if (spellPower != null) {
							newPower = spellPower.GetNewSpawnPower(newPower);
						}
						pe.power = newPower;
					}
				}
				else {
					Debug.LogWarning("You haven't passed a Fighter into ConsumedByFighter (most likely due to a SpellCaster having no fighter attached). So I can't assign power. Recommend untoggling assignActivatorPowerToSpawned.");
				}
			}
		}
	}
	
	protected GameObject SelectNextSpawnedPrefab()
	{
		GameObject go;
		if (randomlySelectPrefabs == true){
			go = spawnedPrefabs[Random.Range(0, spawnedPrefabs.Length)];
		}
		else {
			go = spawnedPrefabs[nextSpawnIndex];
			// Wraps around: with three prefabs, the order is 0, 1, 2, 0 and so on.
			nextSpawnIndex = (nextSpawnIndex + 1) % spawnedPrefabs.Length;
		}
		
		return go;
	}
}
