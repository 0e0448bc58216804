/*
 * Moves on a circle or ellipse and ignores direction and distance; the offset is (cos, sin) times
 * radius and componentMultiples, added to start or to the captured local position.
 */
using UnityEngine;

public class MoverPatternOrbit : MonoBehaviour, MoverPattern {

	public float radius = 0.02f;
	public float period = 0.5f;
	public Vector2 componentMultiples = new Vector2(1, 1);
	public bool fixedAroundStartingPosition;

	protected Vector3 startingPos;

	protected bool hasCustomTime;
	protected float customTime;

	public void Start() {
		startingPos = transform.localPosition;
	}

	public virtual Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time) {
		float usingTime = hasCustomTime ? customTime : time;
		// Period 0.5 at time 1 gives angle π, so the offset is (-radius, 0).
		float sinInput = 2 * Mathf.PI * usingTime * period;
		Vector3 orbit = new Vector3(Mathf.Cos(sinInput) * radius * componentMultiples.x, Mathf.Sin(sinInput) * radius * componentMultiples.y, 0);
		
		return fixedAroundStartingPosition ? startingPos + orbit : start + orbit;
	}

	/// <summary>
	/// Once set, the time argument is ignored on every later call.
	/// </summary>
	public virtual void SetCustomTime(float t) {
		hasCustomTime = true;
		customTime = t;
	}

	public virtual void SetStartPosition(Vector3 pos) {
		startingPos = pos;
	}
}
