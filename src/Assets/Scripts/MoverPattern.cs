using UnityEngine;

// The path a Mover follows: where it goes from start, heading along normal for distance, at time.
public interface MoverPattern
{
	Vector3 GetNewPosition(Vector3 start, Vector3 normal, float distance, float time);
}
