/*
 * The default spawn layout keeps each spawned object's current local position, z rotation and
 * scale, and leaves movers and fighters unchanged. For each index, Spell calls WillSpawnNewObject
 * first, then the Get methods, then the Apply methods. Subclasses can therefore set per-spawn
 * state in the first call and read it in the later ones.
 */
using UnityEngine;

public class SpellSpawnPattern : MonoBehaviour
{
	public virtual void WillSpawnNewObject(Fighter activator, int spawnedIndex, int spawnedCount)
	{
	}
	
	public virtual Vector3 GetSpawnedPosition(Fighter activator, int spawnedIndex, int spawnedCount, GameObject spawnedObject)
	{
		Vector3 pos = spawnedObject.transform.localPosition;
		
		return pos;
	}
	
	public virtual float GetSpawnedRotation(Fighter activator, int spawnedIndex, int spawnedCount, GameObject spawnedObject)
	{
		float rotation = spawnedObject.transform.localRotation.eulerAngles.z;
		
		return rotation;
	}
	
	public virtual Vector3 GetSpawnedScale(Fighter activator, int spawnedIndex, int spawnedCount, GameObject spawnedObject)
	{
		Vector3 scale = spawnedObject.transform.localScale;
		
		return scale;
	}
	
	public virtual void ApplyToMover(Fighter activator, Mover m)
	{
	}
	
	public virtual void ApplyToFighter(Fighter activator, Fighter f)
	{
	}
}
