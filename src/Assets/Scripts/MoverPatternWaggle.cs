/*
 * Adds a horizontal sine sway to straight movement, with no shadow handling; it holds still below
 * distanceCutoff.
 */
using UnityEngine;

public class MoverPatternWaggle : MoverPatternSine {

	public float distanceCutoff = 0.005f;

	public override Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time) {
		if(distance <= distanceCutoff) {
			return start;
		}
		Vector3 axis = new Vector3(1, 0, 0);
		Vector3 sinePos = axis * Mathf.Sin(2 * Mathf.PI * time * period) * radius;
		return start + normal * distance + sinePos;
	}
}
