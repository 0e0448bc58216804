/*
 * Follow behaviour for a boss whose movement depends on the SkeletonKingBoss parts on the same
 * object. With both legs gone it stays put and finds no target in range. Without a head it wanders
 * a random direction for a random distance, reversing near walls, then stops for a step and picks
 * anew. Otherwise it follows as the base class does.
 */
using UnityEngine;

public class MoverUpdaterSkeletonKing: MoverUpdaterFollow{
	protected Vector3 headlessDirection;
	protected float headlessTraveledDistance;
	protected float headlessTargetTravelDistance;
	public float headlessDistanceMin = 0.75f;
	public float headlessDistanceMax = 2.0f;

	override public void Start(){
		base.Start();
		// Without an initial target distance of zero, the first headless step would stop at once.
		UpdateMaxDistance();
	}

	override public Vector3 GetUpdatedDirection( Vector3 initialDirection ){
		if( IsLegless() )
			return Vector3.zero;
		if( IsHeadless() ){
			// A zero vector marks that a new wander direction is needed.
			if( headlessDirection == Vector3.zero ){
				headlessDirection = new Vector3( Random.Range( -1.0f, 1.0f ), Random.Range( -1.0f, 1.0f ), 0.0f ).normalized;
			}
			
			//Headless and also needs to stop itself from going through walls
			RaycastHit2D hit = Physics2D.Raycast( transform.position, headlessDirection, 1.5f, Globals.LAYER_MASK_WALLS );

			
			if( hit.collider != null ){
				// The wall check repeats every step, so with walls on both sides within range the
				// direction flips each time.
				headlessDirection *= -1;
			}
			
			return headlessDirection;
		}
		return base.GetUpdatedDirection( initialDirection );
	}

	override public float GetUpdatedDistance( float initialDistance ){
		if( IsLegless() )
			return 0.0f;
		if( IsHeadless() ){
			//If headless movement has gone far enough, stop and pick a new direction
			if( headlessTraveledDistance >= headlessTargetTravelDistance ){
				// The stopping step sets a new distance, clears the direction and the counter, and
				// returns zero, so movement resumes on the next step.
				UpdateMaxDistance();
				headlessDirection = Vector3.zero;
				headlessTraveledDistance = 0.0f;
				return 0.0f;
			}else{
				headlessTraveledDistance += initialDistance;
				return initialDistance;
			}
		}else{
			return base.GetUpdatedDistance( initialDistance );
		}
	}
	
	protected override bool TargetIsInRange( Vector3 delta ){
		if( IsLegless() )
			return false;
		return base.TargetIsInRange( delta );
	}

	protected bool IsLegless(){
		SkeletonKingBoss skb;
		
		skb = GetComponent( typeof( SkeletonKingBoss )) as SkeletonKingBoss;
		// Legless means both leg references are null, including destroyed Unity objects, which
		// compare equal to null.
		return skb.leftLeg == null && skb.rightLeg == null;
	}

	protected bool IsHeadless(){
		SkeletonKingBoss skb;
		
		skb = GetComponent( typeof( SkeletonKingBoss )) as SkeletonKingBoss;
		return skb.head == null;
	}

	protected void UpdateMaxDistance(){
		headlessTargetTravelDistance = Random.Range( headlessDistanceMin, headlessDistanceMax );
	}
}
