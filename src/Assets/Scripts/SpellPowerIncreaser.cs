using UnityEngine;

// On a fighter: the spells it sets off make more, and stronger, things.
public class SpellPowerIncreaser : MonoBehaviour
{
	public int spawnCountBonus = 1;
	public float spawnPowerMultiple = 1.5f;

	public int GetNewSpawnCount(int spawnCount)
	{
		return spawnCount + spawnCountBonus;
	}

	public int GetNewSpawnPower(int power)
	{
		// The result is truncated, so 95 at 1.5 gives 142.
		return (int)(power * spawnPowerMultiple);
	}
}
