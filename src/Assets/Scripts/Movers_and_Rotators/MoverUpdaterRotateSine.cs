/*
 * Swings the mover's rotation in a sine wave while it moves more than distanceCutoff per step, and
 * eases the rotation back toward zero otherwise. GetUpdatedRotation uses the time and moving flag
 * cached by the latest GetUpdatedTime and GetUpdatedDistance calls, so those must run first in a
 * step.
 */
using UnityEngine;

public class MoverUpdaterRotateSine: MoverUpdater{
	public float angleChange = 90.0f;
	public float period = 0.5f;
	public float distanceCutoff = 0.005f;
	//Speeds up rotation reset from this updater
	public float returnPeriod = 3.0f;
	
	protected float time;
	protected bool shouldRotate;

	override public float GetUpdatedTime( float initialTime ){
		time = initialTime;
		return initialTime;
	}

	override public float GetUpdatedDistance( float initialDistance ){
		shouldRotate = initialDistance > distanceCutoff;
		return initialDistance;
	}

	override public float GetUpdatedRotation( float rotation ){
		float result, delta;
		if( shouldRotate ){
			// Here period acts as a frequency. For example, period 0.5 at time 0.5 gives sin(π/2)
			// = 1, adding the full angleChange.
			delta = Mathf.Sin( 2.0f * Mathf.PI * time * period ) * angleChange;
			result = rotation + delta;
		}else{
			result = rotation;
			// Picks the equivalent angle nearer zero before easing, so 350 becomes -10 and turns
			// back the short way.
			if( Mathf.Abs(rotation - 360.0f) < Mathf.Abs( rotation ) ){
				result  = rotation - 360.0f;
			}
			// Each frame removes a returnPeriod × deltaTime share of the angle; for example, 3 ×
			// 0.02 takes -10 to -9.4.
			result = Mathf.Lerp( result, 0, returnPeriod * Time.deltaTime );
		}
		return result;
	}
}
