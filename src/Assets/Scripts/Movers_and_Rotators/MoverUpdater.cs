/*
 * A base hook set for changing a Mover's values each step. Each GetUpdated method returns its
 * input unchanged and DeflectedFromWall does nothing, so a subclass overrides only the quantities
 * it changes.
 */
using UnityEngine;

public class MoverUpdater: MonoBehaviour{
	/// <summary>
	/// Set through SetMover, and read by subclasses to get the mover's direction or to call it
	/// back.
	/// </summary>
	protected Mover mover;

	virtual public void SetMover( Mover m ){
		mover = m;
	}

	virtual public float GetUpdatedDistance( float initialDistance ){
		return initialDistance;
	}

	virtual public float GetUpdatedTime( float initialTime ){
		return initialTime;
	}

	virtual public Vector3 GetUpdatedDirection( Vector3 initialDirection ){
		return initialDirection;
	}

	virtual public Vector3 GetUpdatedTargetPosition( Vector3 initialTargetPosition ){
		return initialTargetPosition;
	}

	virtual public float GetUpdatedRotation( float rotation ){
		return rotation;
	}

	virtual public Vector3 GetUpdatedVelocity( Vector3 initialVelocity ){
		return initialVelocity;
	}

	virtual public float GetUpdatedSpeed( float speed ){
		return speed;
	}

	virtual public void DeflectedFromWall( Vector3 normal, Collider2D collider ){
		// By default, do nothing
	}
}
