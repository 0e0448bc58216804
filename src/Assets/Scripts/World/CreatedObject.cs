/*
 * A component whose only content is the public originPrefab GameObject field; it has no behavior
 * of its own.
 */
using UnityEngine;

public class CreatedObject : MonoBehaviour {

	public GameObject originPrefab;

}
