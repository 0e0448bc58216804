/*
 * Steers the mover straight toward the first other Mover found within attractionRadius. Its own
 * object is skipped, and so, when enabled, is any mover whose Fighter shares this object's
 * faction. With no such mover, the incoming direction passes through.
 */
using UnityEngine;

public class MoverUpdaterAttracted: MoverUpdater{
	public float attractionRadius = 2.0f;
	public bool avoidAttractingToMyFaction = true;
	
	/// <summary>
	/// A reused hit buffer: OverlapCircleNonAlloc fills at most 512 entries, so colliders beyond
	/// that are not seen.
	/// </summary>
	protected Collider2D[] hits = new Collider2D[512];
	
	public override Vector3 GetUpdatedDirection( Vector3 initialDirection ){
		int hitCount;
		Mover otherMover;
		Fighter thisFighter;
		Fighter otherFighter;
		Vector3 delta;
		
		thisFighter = GetComponent<Fighter>();
		
		hitCount = Physics2D.OverlapCircleNonAlloc( transform.position, attractionRadius, hits );
		for( int i = 0; i < hitCount; i++ ){
			otherMover = hits[i].GetComponent<Mover>();
			if( otherMover == null || otherMover.gameObject == gameObject )
				continue;
			if( avoidAttractingToMyFaction && thisFighter != null ){
				otherFighter = hits[i].GetComponent<Fighter>();
				if( otherFighter != null && otherFighter.faction == thisFighter.faction )
					continue;
			}
			delta = otherMover.transform.position - transform.position;
			// Flattening z keeps the result a unit vector in the 2D plane.
			delta.z = 0.0f;
			return delta.normalized;
		}
		return initialDirection;
	}
}
