/*
 * After BeginBouncingBackward, overrides the target position to push the mover back along a sine
 * arc for bounceTime seconds, then hands control back. Otherwise the target passes through.
 */
using UnityEngine;

public class MoverUpdaterBouncer: MoverUpdater{
	public float bounceTime = 0.5f;
	public float bounceDistance = 0.25f;
	
	protected Vector3 bounceStartPosition;
	protected float timeSpentBouncing;
	protected bool isBouncing;

	public virtual void Start(){
		isBouncing = false;
	}
	
	public virtual void BeginBouncingBackward(){
		timeSpentBouncing = 0;
		bounceStartPosition = transform.position;
		isBouncing = true;
	}
	
	override public Vector3 GetUpdatedTargetPosition( Vector3 initialTargetPosition ){
		if( isBouncing ){
			// The timer advances on every call, so more than one query per frame would shorten the
			// bounce.
			timeSpentBouncing += Time.deltaTime;
			
			Vector3 dir = mover.GetMovementDirection() * -1;
			// The offset peaks at the midpoint. For example, bounceTime 0.5 and 0.25 s elapsed
			// give sin(π/2) = 1, a full bounceDistance back.
			Vector3 delta = dir * GetBounceAmount(Mathf.Clamp( timeSpentBouncing / bounceTime, 0.0f, 1.0f ) ) * bounceDistance;
			
			// The last frame uses t clamped to 1, where sin(π) returns the target to about the
			// start position.
			if( timeSpentBouncing > bounceTime ){
				isBouncing = false;
			}
			return bounceStartPosition+delta;
		}
		return base.GetUpdatedTargetPosition( initialTargetPosition );
	}
	
	public virtual void StopBouncing(){
		isBouncing = false;
		timeSpentBouncing = 0;
        bounceStartPosition = transform.position;
	}
	
	public virtual bool IsBouncing(){
		return isBouncing;
	}

	protected virtual float GetBounceAmount( float t ){
		return Mathf.Sin( t * Mathf.PI );
	}
}
