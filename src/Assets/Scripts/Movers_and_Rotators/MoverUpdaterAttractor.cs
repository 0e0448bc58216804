/*
 * Listens for tappable powerup events. When the tapped object carries a StopPad, whether activated
 * or held, it records the time and the powerup and marks itself as attracting, which IsAttracting
 * reports. Every powerup is allowed to activate.
 */
using UnityEngine;

public class MoverUpdaterAttractor: MoverUpdater, TappablePowerup.Listener{
	protected Vector3 velocity;
	protected float timeAttracted;
	protected TappablePowerup activatedPowerup;
	protected bool isAttracting;
	public float attractionChangeRate = 1.0f;
	public float attractionTime = 0.25f;
	public float attractionAcceleration = 10.0f;
	public float maximumAttractionVelocity = 10.0f;
	public float velocityDecay = 0.25f;

	override public void SetMover( Mover m ){
		base.SetMover( m );
		// Back-dates the start so that, right after attachment, Time.time - timeAttracted already
		// equals attractionTime.
		timeAttracted = Time.time - attractionTime;
	}

	public void TappablePowerupActivated( TappablePowerup tapper ){
		StopPad sp = tapper.GetComponent( typeof(StopPad) ) as StopPad;
		if( sp != null )
			Attract( tapper );
	}

	public void TappablePowerupHeld( TappablePowerup tapper ){
		StopPad sp = tapper.GetComponent( typeof(StopPad) ) as StopPad;
		if( sp != null )
			Attract( tapper );
	}

	public bool TappablePowerupCanBeActivated( TappablePowerup tapper ){
		return true;
	}

	public void Attract( TappablePowerup tapper ){
		timeAttracted = Time.time;
		activatedPowerup = tapper;
		isAttracting = true;
	}

	public bool IsAttracting(){
		return isAttracting;
	}
}
