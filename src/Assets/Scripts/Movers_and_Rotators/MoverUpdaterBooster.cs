/*
 * Adds a timed speed boost to a mover. Boost stamps the start time, shakes the camera, plays a
 * sound and spawns a trail effect plus a single overlay effect. GetUpdatedDistance then jitters
 * the mover for shakeTime seconds before scaling up its step over the boost time. A wall
 * deflection can start a boost directly, through a tap anywhere, or through a tappable powerup on
 * the hit collider, whose later tap TappablePowerupActivated matches. Update keeps the overlay
 * aligned and hides the object's other sprites while boosting.
 */
using UnityEngine;

public class MoverUpdaterBooster: MoverUpdater, ExplosionSprite.ExplosionListener, TappablePowerup.Listener{
	public float shakeTime;
	public AudioClip[] boostSounds;
	public GameObject boostEffectPrefab;
	public GameObject boostOverlayEffectPrefab;
	public float boostTime = 0.5f;
	public float boostSpeedMultiple = 3.0f;
	public float boostBonusMultiple = 0.01f;
	public bool automaticallyBoostsOnWallHit;
	public bool usesAnywhereTapForBoosts;
	public float wallHitFreezeTime;
	public string gearSlotForBoostEffectColor = "armor";
	protected float normalSpeed;
	/// <summary>
	/// Start of the current or last boost. The boost, shake phase included, lasts while Time.time -
	/// timeBoosted is below GetBoostTime() + shakeTime.
	/// </summary>
	protected float timeBoosted;
	/// <summary>
	/// Time of the last recorded deflection. It drives both the freeze window and the late-tap
	/// window.
	/// </summary>
	protected float timeDeflected;
	protected Collider2D deflectedCollider;
	/// <summary>
	/// The one overlay instance kept while boosting. Boost creates it only when none exists, and
	/// Update detaches it when the boost ends.
	/// </summary>
	protected GameObject boostOverlayEffect;

	public void Update(){
		bool needsOverlay;
		if( boostOverlayEffectPrefab != null ){
			needsOverlay = IsBoosting();
			SpriteRenderer sr = null;
			if( boostOverlayEffect != null ){
				sr = boostOverlayEffect.GetComponent<SpriteRenderer>();
				// When the boost is over, the overlay is handed off instead of destroyed: it is
				// moved to this object's parent so it stays in place, left to its limited-life
				// countdown, hidden, stripped of its ExplosionSprite, and its particles are
				// stopped.
				if( !needsOverlay ){
					boostOverlayEffect.transform.parent = transform.parent;
					boostOverlayEffect.GetComponent<LimitedLifeObject>().BeginCountdown();
					sr.enabled = false;
					Destroy( boostOverlayEffect.GetComponent<ExplosionSprite>() );
					boostOverlayEffect.GetComponentInChildren<ParticleSystem>().Stop();
					boostOverlayEffect = null;
					sr = null;
				}else{
					boostOverlayEffect.transform.up = mover.GetMovementDirection();
					UpdateEffectColor();
				}
			}
			// The object's other sprites are hidden while boosting and shown otherwise. Only
			// renderers in the wrong state are touched, and the live overlay's own renderer is
			// skipped.
			foreach( SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>() ){
				if( s != sr && s.enabled == needsOverlay ){
					s.enabled = !needsOverlay;
				}
			}
		}
	}

	override public void SetMover( Mover m ){
		base.SetMover( m );
		normalSpeed = m.speed;
		// Back-dates both stamps so neither a boost nor a freeze is active right after attachment.
		// Each elapsed time starts exactly at its limit, which fails the strict less-than tests.
		timeBoosted = Time.time - GetBoostTime() - shakeTime;
		timeDeflected = Time.time - wallHitFreezeTime;
	}


	public override void DeflectedFromWall( Vector3 normal, Collider2D collider ){
		// A zero or negative boost duration turns off every wall-triggered boost path.
		if( GetBoostTime() <= 0.0f )
			return;
		if( collider.GetComponent<Fighter>() != null )
			return; // Don't boost if the player hits a fighter with the boosts
		if( automaticallyBoostsOnWallHit ){
			Boost();
		}else if( usesAnywhereTapForBoosts ){
			// In anywhere-tap mode the deflection time is recorded for the freeze. The boost fires
			// only if the swipe controller reports a tap at this moment.
			timeDeflected = Time.time;
			MoverSwipeController sc = GetComponent<MoverSwipeController>();
			if( sc != null && sc.IsTapped() ){
				Boost();
			}
		}else{
			TappablePowerup tap = collider.GetComponent<TappablePowerup>();
			if( tap != null ){
				// Recording the time and the collider lets TappablePowerupActivated accept a tap
				// that comes after the hit.
				timeDeflected = Time.time;
				deflectedCollider = collider;
				if( tap.IsActivated() )
					Boost(); // Assume player tapped immediately on collision, so is an automatic boost
			}
		}
	}

	override public float GetUpdatedDistance( float initialDistance ){
		float result;
		float time;
		if( IsFreezing() ){
			return 0.0f;
		}
		if( IsBoosting() ){
			time = Time.time - timeBoosted;
			if( time < shakeTime ){
				// The shake phase runs four full sine cycles across shakeTime, so the mover
				// jitters forward and back. For example, with shakeTime 0.2, time 0.0125 gives
				// sin(π/2) = 1 and time 0.0375 gives sin(3π/2) = -1.
				return Mathf.Sin( Mathf.PI * 2.0f * (time/(shakeTime/4.0f)) ) * initialDistance;
			}else{
				// After the shake, the extra distance is initialDistance × boostSpeedMultiple ×
				// the eased factor. For example, a factor of 0.5 with a multiple of 3 makes the
				// step 2.5 times the normal one.
				time = Globals.GetNormalizedEaseOutTime( time - shakeTime, GetBoostTime() );
				result = initialDistance + time * ( initialDistance * boostSpeedMultiple );
				return result;
			}
		}
		return base.GetUpdatedDistance( initialDistance );
	}

	public void Boost(){
		GameObject effect;
		ShakeCam shaker;

		if( GetBoostTime() <= 0.0f )
			return;
		timeBoosted = Time.time;
		shaker = Camera.main.GetComponent( typeof(ShakeCam) ) as ShakeCam;
		shaker.Shake( 0.3f );

		Globals.PlaySound( GetComponent<AudioSource>(), boostSounds );
		if( boostEffectPrefab != null ){
			effect = (GameObject)Instantiate( boostEffectPrefab );
			effect.transform.parent = World.GetInstance().GetCurrentEntityContainer();
			effect.transform.position = transform.position + new Vector3( 0, 0, 1 );
			Vector3 delta = mover.GetMovementDirection();
			// Rotates the effect so its x axis points along the movement direction, with atan2
			// converted to degrees.
			effect.transform.rotation = Quaternion.Euler( new Vector3( 0, 0, 360.0f * Mathf.Atan2( delta.y, delta.x ) / (2.0f * Mathf.PI ) ) );
		}
		// Only one overlay exists at a time, so boosting during an active boost just restarts the
		// timer.
		if( boostOverlayEffectPrefab != null && boostOverlayEffect == null ){
			boostOverlayEffect = (GameObject)Instantiate( boostOverlayEffectPrefab );
			boostOverlayEffect.transform.parent = transform;
			boostOverlayEffect.transform.localPosition = new Vector3( 0, 0, -1.0f );
			boostOverlayEffect.GetComponent<ExplosionSprite>().SetExplosionListener( this );
			UpdateEffectColor();
		}
	}

	public void StopBoosting(){
		// With timeBoosted = -B, IsBoosting's test reduces to Time.time < shakeTime, so past the
		// first shakeTime seconds of game time this ends the boost at once.
		timeBoosted = -GetBoostTime();
	}

	public bool IsBoosting(){
		return Time.time - timeBoosted < GetBoostTime() + shakeTime;
	}

	public bool IsFreezing(){
		// A boost cancels the freeze even when a deflection was just recorded.
		return !IsBoosting() && Time.time - timeDeflected < wallHitFreezeTime;
	}

	public bool IsWithinPostBoostingTime( TappablePowerup tapper ){
		return IsWithinPostBoostingTime( tapper.activatedTime );
	}

	public bool IsWithinPostBoostingTime( float activatedTime ){
		return Time.time - timeDeflected < activatedTime;
	}

	public void TappablePowerupActivated(TappablePowerup tapper){
		// Late-tap path: a boost starts only when the tap is within the window, no boost is
		// running, and the tap is on the same powerup whose collider was just hit.
		if( !IsBoosting() && IsWithinPostBoostingTime( tapper ) ){
			if( tapper.GetComponent<Collider2D>() == deflectedCollider ){
                Boost();
			}
		}
	}

	public void TappablePowerupHeld( TappablePowerup tapper ){
	}

	public bool TappablePowerupCanBeActivated( TappablePowerup tapper ){
		return true;
	}

	public void ExplosionIsMiddleSized( ExplosionSprite explosion ){
	}

	public void ExplosionFinished( ExplosionSprite explosion ){
	}

	protected void UpdateEffectColor(){
		FighterGear fg;

		// Tints the overlay with the dominant colour of the player's gear in the named slot. An
		// empty slot name, a dead player or an empty slot leaves the colour unchanged.
		if( boostOverlayEffect != null && Game.GetInstance().PlayerIsAlive() && gearSlotForBoostEffectColor != string.Empty ){
			fg = Game.GetInstance().GetPlayerFighter().GetFighterGearForSlot( gearSlotForBoostEffectColor );
			if( fg != null ){
				boostOverlayEffect.GetComponent<SpriteRenderer>().color = fg.dominantColor;
			}
		}
	}


	protected float GetBoostTime(){
		// The base duration grows with the saved boost bonus; for example, 0.5 + 0.01 × 10 gives
		// 0.6 seconds.
		return boostTime + boostBonusMultiple * SaveSystem.GetBoostBonusAmount();
	}
}
