/*
 * Base for generated level objects, holding spawn and heat-map weights. The sort value hooks do
 * nothing here. LinkToPrefab records the source prefab in a CreatedObject, adding one if needed.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour {
	public float spawnWeight = 1;
	public float additionalHeatMapWeight = 0;
	public float additionalHeatMapBleed = 0;
	public bool doNotZSort = false;
	
	public virtual float GetSortValue() {
		return 0;
	}
	public virtual void SetSortValue(float v) {
	}
	
	public virtual void LinkToPrefab(GameObject prefab) {
		CreatedObject c = GetComponent(typeof(CreatedObject)) as CreatedObject;
		if(c == null) {
			c = gameObject.AddComponent(typeof(CreatedObject)) as CreatedObject;
		}
		
		c.originPrefab = prefab;
	}
}
