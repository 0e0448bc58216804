/*
 * Drives a Mover from touch input: swipes nudge its velocity and emit a particle trail, and taps
 * can trigger a booster's Boost. It listens to InputController only while movement is enabled,
 * checked every frame. Tap timing hangs on timeTapped: for tappedTime seconds after a tap it
 * counts as tapped, then for tapDelay seconds as cooldown, and taps in either window are ignored.
 */
using UnityEngine;

public class MoverSwipeController : MonoBehaviour, InputController.Listener {

	public float swipeDirectionSpeed = 10;

	public float tappedTime = 0.15f;
	public float tapDelay = 0.5f;

	public float particleTrailDistance = 0.1f;
	public float particleTrailLifetimeIncrease = 0.1f;

	public bool onlyTapsWhenPlayerIsMoving = true;

	public Vector2 particleEmitRadius = new Vector2(0.25f, 0.25f);
	public ParticleSystem swipeParticleSystem;

	protected Mover mover;
	protected float timeTapped;

	public void Start() {
		mover = GetComponent<Mover>();
		// Set far enough in the past that the first frames are neither tapped nor in cooldown: the
		// defaults give -1.65.
		timeTapped = -tappedTime - tapDelay - 1;
	}

	public void Update() {
		if(InputController.GetInstance() == null) {
			return;
		}
		if(mover.movementEnabled) {
			InputController.GetInstance().AddListener(this);
		} else {
			InputController.GetInstance().RemoveListener(this);
		}
	}

	public bool InputTap(Vector3 pos) {
		// Every accepted tap starts a new window, even when no boost follows.
		if(!IsTapped() && !IsInTapCooldownPeriod() && mover != null) {
			timeTapped = Time.time;
			MoverUpdaterBooster booster = mover.GetComponent<MoverUpdaterBooster>();
			if(booster != null && !booster.IsBoosting()) {
				if(booster.IsWithinPostBoostingTime(tappedTime)) {
					booster.Boost();
					World.GetInstance().GetLevelSessionData().AddBoost();
				}
			}
		}
		return false;
	}

	public bool InputSwipe(Vector3 direction, Vector3 startPos, Vector3 endPos) {
		Vector3 dif = (endPos - startPos).normalized;
		// With speed 10 and deltaTime 0.02 a swipe adds 0.2 to the velocity along the swipe; the
		// direction parameter only shapes the trail.
		Vector3 dir = swipeDirectionSpeed * Time.deltaTime * dif;

		mover.AddVelocity(dir);
		World.GetInstance().GetLevelSessionData().AddSwipe();

		if(swipeParticleSystem != null) {
			Vector3 basePos = swipeParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local ? transform.position : Vector3.zero;
			// Emits emissionRate particles, each i trail steps further back along -direction and 2
			// units higher in z. Lifetime adds (rate - i) times the increase, so particles nearer
			// the head live longer.
			for(int i = 0;i < swipeParticleSystem.emissionRate;i++) {
				Vector3 randPos = basePos;
				randPos = randPos + new Vector3(
					Random.Range(-particleEmitRadius.x, particleEmitRadius.x),
					Random.Range(-particleEmitRadius.y, particleEmitRadius.y),
					0
				);
				randPos = randPos + i * particleTrailDistance * -direction;
				randPos = randPos + new Vector3(0, 0, 2);
				swipeParticleSystem.Emit(randPos,
					-dif * swipeParticleSystem.startSpeed, 
					swipeParticleSystem.startSize, 
					swipeParticleSystem.startLifetime + (swipeParticleSystem.emissionRate - i) * particleTrailLifetimeIncrease,
					swipeParticleSystem.startColor
				);
			}
		}

		return false;
	}

	public bool IsTapped() {
		return Time.time - timeTapped <= tappedTime;
	}

	public bool IsInTapCooldownPeriod() {
		float diff = Time.time - timeTapped;
		// With the defaults this is true for 0.15 < diff ≤ 0.65.
		return diff > tappedTime && diff <= tappedTime + tapDelay;
	}
}
