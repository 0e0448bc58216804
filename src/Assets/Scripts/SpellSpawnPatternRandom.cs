/*
 * A circle pattern that gives each spawn an independent random direction between 0 and 2π instead
 * of evenly spaced ones.
 */
using UnityEngine;

public class SpellSpawnPatternRandom : SpellSpawnPatternCircle
{
	public override void WillSpawnNewObject(Fighter activator, int spawnedIndex, int spawnedCount)
	{
		spawnAngle = Random.Range(0, Mathf.PI*2.0f);
		spawnNormal = new Vector3(Mathf.Cos(spawnAngle),
		                          Mathf.Sin(spawnAngle),
		                          0);
	}
}
