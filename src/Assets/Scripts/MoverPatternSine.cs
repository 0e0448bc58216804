/*
 * Moves straight and weaves sideways on a sine wave perpendicular to the direction, freezing the
 * weave's phase while the owning Mover touches a wall.
 */
using UnityEngine;

public class MoverPatternSine : MonoBehaviour, MoverPattern {
	
	public float radius = 0.02f;
	public float period = 0.5f;

	protected float timeOffset;

	public virtual Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time) {
		Shadow shadow = GetComponentInChildren(typeof(Shadow)) as Shadow;
		Vector3 offset = Vector3.zero;
		// Requires a Mover on the same object.
		if(!(GetComponent(typeof(Mover)) as Mover).IsCollidingWithWall()) {
			float t = time + timeOffset;
			// Rotates (x,y) to (y,-x): moving up (0,1) weaves along (1,0).
			Vector3 normalRotated = new Vector3(normal.y, -normal.x, 0);
			offset = normalRotated * Mathf.Sin(2 * Mathf.PI * t * period) * radius;
		} else {
			// Subtracting each frame's time cancels the clock's advance, so the weave resumes at
			// the phase where it stopped.
			timeOffset -= Time.deltaTime;
		}
		if(shadow != null && shadow.shadowedTransform == transform) {
			shadow.AdjustOffset((-offset / 4).y);
		}
		return start + normal * distance + offset;
	}
}
