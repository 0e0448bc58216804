using UnityEngine;

// The player's marker on the level select: it stands on a stop of the path and walks along the
// path, stop by stop, to the stop it is sent to.
public class LevelSelectPathMover : MonoBehaviour
{
	public LevelSelectMovementPathNode[] path;
	public float moveSpeed = 3;

	protected int currentIndex = -1;
	protected int targetIndex = -1;

	public void SetCurrentNode(LevelSelectMovementPathNode node)
	{
		currentIndex = System.Array.IndexOf(path, node);
		if (currentIndex >= 0)
		{
			transform.position = GetStandingPosition(node);
		}
	}

	public void SetTargetNode(LevelSelectMovementPathNode node)
	{
		targetIndex = System.Array.IndexOf(path, node);
	}

	public void Update()
	{
		if (currentIndex < 0 || targetIndex < 0)
		{
			return;
		}

		int nextIndex = currentIndex == targetIndex ? currentIndex : currentIndex + (targetIndex > currentIndex ? 1 : -1);
		Vector3 goal = GetStandingPosition(path[nextIndex]);
		Vector3 toGoal = goal - transform.position;
		float step = moveSpeed * Time.deltaTime;

		if (toGoal.magnitude <= step)
		{
			transform.position = goal;
			currentIndex = nextIndex;
		}
		else
		{
			transform.position += toGoal.normalized * step;
		}
	}

	protected Vector3 GetStandingPosition(LevelSelectMovementPathNode node)
	{
		Vector3 pos = node.transform.position;
		pos.z = transform.position.z;
		return pos;
	}
}
