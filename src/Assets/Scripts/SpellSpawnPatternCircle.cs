/*
 * Spreads spawns evenly around a circle of the given radius. With rotatesForwards, each spawn is
 * turned to face outward, and every mover is sent along its outward direction.
 */
using UnityEngine;

public class SpellSpawnPatternCircle : SpellSpawnPattern
{
	public float radius;
	public bool pointsMovers = true;
	public bool rotatesForwards;
	
	protected float spawnAngle;
	protected Vector3 spawnNormal;
	
	public override void WillSpawnNewObject(Fighter activator, int spawnedIndex, int spawnedCount)
	{
		// The float cast avoids integer division: index 1 of 4 gives 0.25 × 2π = π/2, so
		// spawnNormal is (0, 1, 0).
		spawnAngle = (float)spawnedIndex/spawnedCount*2*Mathf.PI;
		spawnNormal = new Vector3(Mathf.Cos(spawnAngle),
		                          Mathf.Sin(spawnAngle),
		                          0);
	}
	
	public override Vector3 GetSpawnedPosition(Fighter activator, int spawnedIndex, int spawnedCount, GameObject spawnedObject)
	{
		Vector3 pos = base.GetSpawnedPosition(activator, spawnedIndex, spawnedCount, spawnedObject);
		pos += spawnNormal*radius;
		
		return pos;
	}
	
	public override float GetSpawnedRotation(Fighter activator, int spawnedIndex, int spawnedCount, GameObject spawnedObject)
	{
		float rotation = base.GetSpawnedRotation(activator, spawnedIndex, spawnedCount, spawnedObject);		
		if (rotatesForwards == true) {
			// Adds the outward angle in degrees to the prefab's own z rotation; for example, π/2
			// adds 90.
			rotation += spawnAngle*Mathf.Rad2Deg;
		}
		
		return rotation;
	}
	
	public override void ApplyToMover(Fighter activator, Mover m)
	{
		m.SetMovementDirection(spawnNormal);
	}
}
