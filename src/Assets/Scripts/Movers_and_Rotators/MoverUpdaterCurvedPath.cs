/*
 * Wiggles the path by adding a perpendicular offset, scaled by impulse and an eased fraction of
 * each period, that switches sides every period. The direction is left alone while the mover
 * touches a wall.
 */
using UnityEngine;

public class MoverUpdaterCurvedPath: MoverUpdater{
	public float impulse = 0.1f;
	public float period = 0.5f;
	
	override public Vector3 GetUpdatedDirection( Vector3 initialDirection ){
		// Don't adjust direction while deflecting from a wall
		if( mover.IsCollidingWithWall() )
			return initialDirection;
		
		// For example, with period 0.5 the side is +1 for Time.time in [0, 0.5) and -1 for [0.5,
		// 1).
		float dir = Mathf.Floor(Time.time / period) % 2 == 0 ? 1 : -1;
		Vector3 perp = new Vector3(initialDirection.y, -initialDirection.x, 0.0f) * dir;
		float time = Time.time % period;
	
		return initialDirection + perp * impulse * Globals.GetNormalizedEaseInOutTime( time, period );
	}
}
