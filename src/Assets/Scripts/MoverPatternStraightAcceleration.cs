/*
 * Scales each step's distance from initialSpeedMultiple to maximumSpeedMultiple over speedLerpTime
 * seconds on a power curve, restarting the ramp on a zero distance or when the owning Mover is
 * disabled.
 */
using UnityEngine;

public class MoverPatternStraightAcceleration : MonoBehaviour, MoverPattern {

	protected float lerpTime;
	public float initialSpeedMultiple = 0.1f;
	public float maximumSpeedMultiple = 1;
	public float speedLerpTime = 1;
	public float rampExponent = 1.5f;

	public Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time) {
		if(distance <= 0) {
			lerpTime = 0;
			return start;
		}
		// At lerpTime 0.5, speedLerpTime 1 and exponent 1.5 the ratio is 0.354, so the multiple is
		// 0.418.
		float lerpRatio = Mathf.Pow(Mathf.Min(lerpTime / speedLerpTime, 1), rampExponent);
		float usingMultiple = Mathf.Lerp(initialSpeedMultiple, maximumSpeedMultiple, lerpRatio);
		distance *= usingMultiple;

		// Advanced after use, so the first step uses initialSpeedMultiple.
		lerpTime += Time.deltaTime;

		return start + normal * distance;
	}

	public void Update() {
		Mover m = GetComponent<Mover>();
		if(m != null && !m.movementEnabled) {
			lerpTime = 0;
		}
	}
}
