/*
 * One scene object holds the prefabs and registers itself in Awake, so any script can reach them
 * through GetInstance. Effects made from them are parented to the current room's entity container,
 * which World supplies.
 */
using UnityEngine;

// The game scene's shared prefabs: room parts, effects, explosions and the gear a save names.
public class ObjectManager : MonoBehaviour
{
	public GameObject wallPrefab;
	public GameObject doorPrefab;
	public GameObject gutterPrefab;
	public GameObject waypointPrefab;
	public GameObject whiteSpritePrefab;
	public GameObject oneTimeAudioPrefab;
	public GameObject fighterStrongerPrefab;
	public GameObject upgradeGearPrefab;
	public GameObject gainPowEffectPrefab;
	public GameObject gainXPEffectPrefab;
	public GameObject levelUpEffectPrefab;
	public GameObject highScoreEffectPrefab;
	public GameObject playerNameEffectPrefab;
	public GameObject winAnimationPrefab;
	public GameObject[] explosionPrefabs;
	public GameObject[] gearPrefabs;

	protected static ObjectManager instance;

	public static ObjectManager GetInstance()
	{
		return instance;
	}

	public void Awake()
	{
		// The last ObjectManager to wake replaces any earlier one; before any Awake, GetInstance
		// gives null.
		instance = this;
	}

	// An effect at a world position in the current room (it leaves with the room).
	public GameObject CreateBonusEffect(GameObject prefab, Vector3 position)
	{
		GameObject effect = Instantiate(prefab);
		effect.transform.parent = World.GetInstance().GetCurrentEntityContainer();
		effect.transform.position = position;
		return effect;
	}

	public GameObject CreateBonusEffect(GameObject prefab, Vector3 position, string text)
	{
		// The prefab needs a TextMesh on itself or on a child; the first one found takes the text.
		GameObject effect = CreateBonusEffect(prefab, position);
		(effect.GetComponentInChildren(typeof(TextMesh)) as TextMesh).text = text;
		return effect;
	}

	public GameObject GetGearPrefabForName(string name)
	{
		for (int i = 0; i < gearPrefabs.Length; i++)
		{
			// The match is exact on the prefab's object name and the first hit wins; no match
			// gives null.
			if (gearPrefabs[i].name == name)
			{
				return gearPrefabs[i];
			}
		}
		return null;
	}

	public GameObject GetRandomExplosionPrefab()
	{
		// The int overload of Random.Range excludes its max, so each index from 0 to Length - 1
		// can come.
		return explosionPrefabs[Random.Range(0, explosionPrefabs.Length)];
	}
}
