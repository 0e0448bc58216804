/*
 * Runs a patrol cycle. The mover travels a random distance, slows by friction until nearly still,
 * optionally turns, waits a random delay, then starts again. Wall deflections are ignored so the
 * cycle controls turning.
 */
using UnityEngine;

public class MoverUpdaterPatrol: MoverUpdater{
	public float minPatrolDistance = 1.0f;
	public float maxPatrolDistance = 1.5f;
	public float minPatrolDelay = 0.5f;
	public float maxPatrolDelay = 1.0f;
	public float patrolStopFriction = 5.0f;
	public bool turnsAfterStopping = true;
	protected float patrolDistance;
	protected float patrolDelay;
	protected float distancePatrolled;
	protected float frictionAmount;
	protected bool isDelaying;
	protected float timeDelayed;

	public virtual void Start(){
		StartNewPatrol();
		//Randomize where the patrol starts
		distancePatrolled = Random.Range( 0.0f, patrolDistance );
	}

	public override float GetUpdatedDistance( float initialDistance ){
		if( isDelaying ){
			timeDelayed += Time.deltaTime;
			// Once the delay has passed, a fresh patrol starts and this step falls through to a
			// full-distance move.
			if( timeDelayed > patrolDelay ){
				StartNewPatrol();
			}else{
				return 0.0f;
			}
		}else{
			if( distancePatrolled >= patrolDistance ){
				// Friction shrinks the step multiplier each frame. For example, deltaTime 0.02
				// with friction 5 multiplies it by 0.9, reaching 0.001 after about 66 frames, or
				// 1.3 s.
				frictionAmount *= Mathf.Clamp( 1.0f - Time.deltaTime * patrolStopFriction, 0, 1 );
				if( frictionAmount <= 0.001f ){
					if( turnsAfterStopping ){
						// The turn is requested from the mover itself before the delay begins.
						mover.DeflectFromWall();
					}
					isDelaying = true;
					return 0.0f;
				}
				// Only the reduced distance is counted, matching what is returned.
				distancePatrolled += initialDistance * frictionAmount;
				return base.GetUpdatedDistance( initialDistance * frictionAmount );
			}else{
				distancePatrolled += initialDistance;
			}
		}
		return base.GetUpdatedDistance( initialDistance );
	}

	override public void DeflectedFromWall( Vector3 normal, Collider2D collider ){
		// Prevent deflection so that patrols can be stopped naturally
	}

	public virtual bool IsDelaying(){
		return isDelaying;
	}

	protected virtual void StartNewPatrol(){
		distancePatrolled = 0.0f;
		isDelaying = false;
		timeDelayed = 0.0f;
		frictionAmount = 1.0f;
		patrolDistance = Random.Range( minPatrolDistance, maxPatrolDistance );
		patrolDelay = Random.Range( minPatrolDelay, maxPatrolDelay );
	}
}
