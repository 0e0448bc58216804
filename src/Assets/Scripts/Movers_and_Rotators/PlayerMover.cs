/*
 * The player's Mover. It stays idle and follows the aimer until Fling sets its direction and
 * velocity, enables movement and optionally starts a booster boost. Each frame, Update resets the
 * stop timer and aiming while the original player moves. While the player is stopped, Update
 * counts stop time and cancels any boost. CanFling allows a new fling only after
 * flingDelayTimeAfterStop seconds stopped and while the fighter is not dying.
 */
using UnityEngine;

public class PlayerMover: Mover{
	public bool timerReducesBeforeMove;
	public bool getsBoostAtStartOfMovement = true;
	public float flingDelayTimeAfterStop = 0.25f;
	protected bool hasStartedMoving;
	/// <summary>
	/// Seconds spent stopped, compared against flingDelayTimeAfterStop by CanFling.
	/// </summary>
	protected float timeSinceStopped;

	public void MoveToNewRoom(){
		hasStartedMoving = false;
		movementEnabled = false;
		ignoresWalls = true;
		// Pre-filled to the delay so a fling is allowed right after the room change, without
		// another wait.
		timeSinceStopped = flingDelayTimeAfterStop;
	}

	public virtual void Fling( Vector3 direction ){
		MoverUpdaterBooster booster;

		hasStartedMoving = true;
		movementEnabled = true;
		ignoresWalls = false;
		// The direction may be mirrored before use, as subclasses and the saved aim-behind option
		// decide.
		direction = GetFinalFlingDirection( direction );
		SetMovementDirection( direction );
		// The velocity is the final direction times the update speed, so a non-unit direction also
		// changes the speed.
		SetVelocity( direction * GetUpdateSpeed() );
		if( getsBoostAtStartOfMovement ){
			booster = GetComponent( typeof(MoverUpdaterBooster) ) as MoverUpdaterBooster;
			if( booster != null )
				booster.Boost();
		}
	}

	public bool HasStartedMoving(){
		return hasStartedMoving;
	}

	public bool CanFling(){
		return !movementEnabled && !GetComponent<Fighter>().IsDying() && timeSinceStopped >= flingDelayTimeAfterStop;
	}

	override public void Update(){
		PlayerFighter playerFighter;
		MoverUpdaterBooster booster;

		base.Update();
		if( World.GetInstance() == null )
			return;
		playerFighter = GetComponent( typeof( PlayerFighter ) ) as PlayerFighter;
		// Only the original player's movement resets the stop timer and aiming; for other objects
		// only the stopped branch below applies.
		if( playerFighter != null && playerFighter.isOriginalPlayer && movementEnabled ){
			hasStartedMoving = true;
			ignoresWalls = false;
			timeSinceStopped = 0;
			Game.GetInstance().ResetAiming();
		}
		if( !movementEnabled ){
			timeSinceStopped += Time.deltaTime;
			// While stopped, any running boost is cancelled each frame.
			booster = GetComponent( typeof(MoverUpdaterBooster) ) as MoverUpdaterBooster;
			if( booster != null )
				booster.StopBoosting();
		}
	}

	override public Vector3 GetMovementDirection(){
		if( !movementEnabled )
			return Game.GetInstance().GetAimer().GetThrowDirection();
		return base.GetMovementDirection();
	}
	
	protected virtual Vector3 GetFinalFlingDirection( Vector3 direction ){
		if( SaveSystem.AimsBehind() ){
			// Mirrors x and y and keeps z; for example, (1, 0.5, 0) becomes (-1, -0.5, 0).
			return new Vector3( -direction.x, -direction.y, direction.z );
		}
		return direction;
	}
}
