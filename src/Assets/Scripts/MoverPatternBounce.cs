/*
 * Moves in a straight line with a vertical sine hop, shifting a Shadow opposite the hop; below
 * distanceCutoff it holds position and eases the shadow back.
 */
using UnityEngine;

public class MoverPatternBounce : MoverPatternSine {

	public float distanceCutoff = 0.005f;

	public override Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time) {
		var shadow = GetComponentInChildren(typeof(Shadow)) as Shadow;
		if(distance <= distanceCutoff) {
			if(shadow != null && shadow.shadowedTransform == transform) {
				shadow.MoveTowardsInitial(0.85f * (1 - Time.deltaTime));
			}
			return start;
		}
		Vector3 axis = new Vector3(0, 1, 0);
		// period acts as a frequency: 0.5 gives one hop cycle every 2 time units.
		Vector3 sinePos = axis * Mathf.Sin(2 * Mathf.PI * time * period) * radius;
		if(shadow != null && shadow.shadowedTransform == transform) {
			shadow.AdjustOffset(-sinePos);
		}
		return start + normal * distance + sinePos;
	}
}
