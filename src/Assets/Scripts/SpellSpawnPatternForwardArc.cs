/*
 * Like the circle pattern, but fans spawns over an arc of arc degrees starting at the activator's
 * movement heading. It keeps the full-circle layout when there is no activator or mover.
 */
using UnityEngine;

public class SpellSpawnPatternForwardArc : SpellSpawnPatternCircle
{
	public float arc = 20;
	
	public override void WillSpawnNewObject(Fighter activator, int spawnedIndex, int spawnedCount)
	{
		base.WillSpawnNewObject(activator, spawnedIndex, spawnedCount);
		
		if (activator == null) {
			return;
		}
		
		Mover activatorMover = activator.GetComponent(typeof(Mover)) as Mover;
		if (activatorMover != null) {
			float arcStart = Mathf.Atan2(activatorMover.GetMovementDirection().y,
			                             activatorMover.GetMovementDirection().x);
			
			// With a heading along +x, 3 spawns and arc 20, the angles are 0, about 6.7 and about
			// 13.3 degrees.
			spawnAngle = arcStart + (float)spawnedIndex/spawnedCount*(arc*Mathf.Deg2Rad);
			spawnNormal = new Vector3(Mathf.Cos(spawnAngle),
			                          Mathf.Sin(spawnAngle),
			                          0);
		}
	}
}
