/*
 * Forwards each wall deflection to a TutorialControllerBoost on the same object, if one is
 * present.
 */
using UnityEngine;

public class MoverUpdaterTutorialBoost: MoverUpdater{
	override public void DeflectedFromWall( Vector3 normal, Collider2D collider ){
		TutorialControllerBoost tcb;
		
		if( gameObject == null ){
			return;
		}
		
		tcb = GetComponent<TutorialControllerBoost>();
		if( tcb != null )
			tcb.PlayerHitWall();
	}
}
