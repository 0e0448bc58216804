using UnityEngine;

public class MoverPatternBounce : MoverPatternSine {

	public float distanceCutoff = 0.005f;

	public override Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time) {
		var sdw = GetComponentInChildren(typeof(Shadow)) as Shadow;
		if(distance <= distanceCutoff) {
			if(sdw != null && sdw.shadowedTransform == transform) {
				sdw.MoveTowardsInitial(0.85f * (1 - Time.deltaTime));
			}
			return start;
		}
		Vector3 axis = new Vector3(0, 1, 0);
		Vector3 sinePos = axis * Mathf.Sin(2 * Mathf.PI * time * period) * radius;
		if(sdw != null && sdw.shadowedTransform == transform) {
			sdw.AdjustOffset(-sinePos);
		}
		return start + normal * distance + sinePos;
	}
}
