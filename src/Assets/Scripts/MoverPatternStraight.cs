/*
 * Moves distance along the direction with no extra motion; time is ignored.
 */
using UnityEngine;

public class MoverPatternStraight : MonoBehaviour, MoverPattern {

	public Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time) {
		return start + normal * distance;
	}
}
