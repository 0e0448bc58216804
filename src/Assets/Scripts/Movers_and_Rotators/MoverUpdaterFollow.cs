/*
 * Points the mover at a target while the target is inside a distance ring between
 * minFollowDistance and maxFollowDistance, and otherwise keeps the incoming direction. Out of
 * range, the step can optionally be zeroed. With no target, or a stopped one when
 * pursuesNonMovingTarget is off, nothing is in range.
 */
using UnityEngine;

public class MoverUpdaterFollow: MoverUpdater{
	public Mover target;
	public float maxFollowDistance = 1.5f;
	public float minFollowDistance = 0.5f;
	public bool movesWhenOutOfRange = true;
	public bool pursuesNonMovingTarget = true;

	public virtual void Start(){
		if( target == null ){
			// Defaults to the game's player when none was assigned.
			target = Game.GetInstance().player;
		}
	}

	public override Vector3 GetUpdatedDirection( Vector3 initialDirection ){
		Vector3 delta = GetTargetDelta();
		if( TargetIsInRange( delta ) ){
			return delta.normalized;
		}
		return initialDirection;
	}

	public override float GetUpdatedDistance( float initialDistance ){
		if( !movesWhenOutOfRange && !TargetIsInRange( GetTargetDelta() ) ){
			return 0.0f;
		}
		return initialDistance;
	}

	protected virtual Vector3 GetTargetDelta(){
		Vector3 result;

		if( target == null ){
			return Vector3.zero;
		}
		result = target.transform.position - transform.position;
		// Dropping z measures distance in the 2D plane only.
		result.z = 0.0f;
		return result;
	}

	protected virtual bool TargetIsInRange( Vector3 delta ){
		float distance;

		if( target == null ){
			return false;
		}
		if( !pursuesNonMovingTarget && !target.movementEnabled ){
			return false;
		}
		// Compares squared lengths to avoid a square root; for example, max 1.5 becomes 2.25.
		distance = delta.sqrMagnitude;
		return distance <= maxFollowDistance * maxFollowDistance && distance >= minFollowDistance * minFollowDistance;
	}
}
