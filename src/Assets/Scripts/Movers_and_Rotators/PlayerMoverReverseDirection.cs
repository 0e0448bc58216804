/*
 * A player mover that mirrors the fling direction again after the base adjustment when
 * reversesDirection is set. With aim-behind also on, the two flips cancel, so (1, 2, 0) stays (1,
 * 2, 0).
 */
using UnityEngine;

public class PlayerMoverReverseDirection: PlayerMover{
	public bool reversesDirection = true;
	
	protected override Vector3 GetFinalFlingDirection( Vector3 direction ){
		direction = base.GetFinalFlingDirection( direction );
		
		if( reversesDirection ){
			return new Vector3( -direction.x, -direction.y, direction.z );
		}
		return direction;
	}
}
