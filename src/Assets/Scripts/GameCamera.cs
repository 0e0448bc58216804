/*
 * MoveTo records the camera's start and target, then either jumps there at once or lets Update
 * ease it over moveTime seconds of frame time. Both paths end in FinishedMoving, which calls the
 * listener from SetListener when one is set.
 */
using UnityEngine;

// Moves the main camera to a room, easing when asked, and tells its listener once it is there.
public class GameCamera : MonoBehaviour
{
	public interface GameCameraListener
	{
		void CameraFinishedMoving();
	}

	public float moveTime = 0.4f;

	protected GameCameraListener listener;
	protected Vector3 startPosition;
	protected Vector3 targetPosition;
	protected float moveTimeElapsed;
	protected bool isMoving;

	public void SetListener(GameCameraListener newListener)
	{
		listener = newListener;
	}

	public void MoveTo(Vector3 pos, bool animate)
	{
		// Starting from the current position means a MoveTo made during a move restarts the ease
		// from wherever the camera is now.
		startPosition = transform.position;
		targetPosition = pos;
		moveTimeElapsed = 0;
		isMoving = animate;

		if (!animate)
		{
			transform.position = pos;
			FinishedMoving();
		}
	}

	public void Update()
	{
		if (!isMoving)
		{
			return;
		}

		moveTimeElapsed += Time.deltaTime;
		transform.position = Globals.GetEaseInOutPosition(moveTimeElapsed, moveTime, startPosition, targetPosition);

		if (moveTimeElapsed >= moveTime)
		{
			isMoving = false;
			FinishedMoving();
		}
	}

	protected void FinishedMoving()
	{
		if (listener != null)
		{
			listener.CameraFinishedMoving();
		}
	}
}
