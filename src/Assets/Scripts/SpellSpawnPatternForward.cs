/*
 * Spawns at the spell's position and sends movers in forcedSpawnDirection or, when that is zero,
 * in the direction the activator's mover is heading.
 */
using UnityEngine;

public class SpellSpawnPatternForward : SpellSpawnPattern
{
	public Vector3 forcedSpawnDirection = Vector3.zero;
	public bool usesZOffset;
	public float zOffsetFromActivator = -0.1f;
	
	public override Vector3 GetSpawnedPosition(Fighter activator, int spawnedIndex, int spawnedCount, GameObject spawnedObject)
	{
		Vector3 pos = base.GetSpawnedPosition(activator, spawnedIndex, spawnedCount, spawnedObject);
		if (usesZOffset) {
			// Shifts local z by the offset minus the current world z gap: with spawn z 2,
			// activator z 0 and offset -0.1, local z drops by 2.1, which puts the spawn 0.1 in
			// front of the activator when the parent is unscaled.
			float deltaZ = spawnedObject.transform.position.z - activator.transform.position.z;
			pos.z += zOffsetFromActivator - deltaZ;
		}
		
		return pos;
	}
		
	public override void ApplyToMover(Fighter activator, Mover m)
	{
		if (activator == null) {
			return;
		}
		
		if (forcedSpawnDirection != Vector3.zero) {
			m.SetMovementDirection(forcedSpawnDirection);
		}
		else {
			Mover activatorMover = activator.GetComponent(typeof(Mover)) as Mover;
			
			if (activatorMover != null) {
				m.SetMovementDirection(activatorMover.GetMovementDirection());
			}
		}
	}
}
