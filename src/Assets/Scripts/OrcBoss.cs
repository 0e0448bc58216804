using UnityEngine;

/// <summary>
/// An Orc monster boss class. This boss has big arms with powerful attacks that can fling the player.
/// It also shakes the Stop Pads in the room and pulls them towards itself.
/// </summary>
public class OrcBoss : Boss 
{
	/// <summary>
	/// Cycle: Origin goes to Shaking through DoShakeStopPads. Shaking goes to Pulling once
	/// stopPadShakeTime has passed. Pulling returns to Origin when every pad is within
	/// stopPadReturnThreshold of its target.
	/// </summary>
	protected enum StopPadState
	{
		Origin,
		Shaking,
		Pulling
	}

	public Fighter rightWeapon;
	public Fighter leftWeapon;
	public Fighter rightWeaponCircleAttack;
	public Fighter leftWeaponCircleAttack;

	public GameObject obstaclePrefab;		//Prefab for the obstacle object

	public int weaponPowerBonus = 50;		//How much to increase the arms' attack power when swinging

	public bool shouldShakeStopPads = false;	//Shake the stop pads
	protected bool canShakeStopPads = false;	//Only if can shake should we do so
	public float stopPadShakeTime = 0.25f;		//The amount of time to shake the stop pads
	public float stopPadShakeRadius = 0.1f;		//The radius of the shake. More = harder shake

	public float stopPadPullSpeed = 2.0f;		//Speed at which the stop pads get pulled towards the orc
	public float stopPadReturnSpeed = 2.0f;		//Speed at which the stop pads return to their original spot
	public float stopPadReturnThreshold = 0.5f; //Threshold for when the stop pads are considered fully pulled & stop trying to pull themselves
	public float stopPadDistanceChangePerHit = 0.3f;	//How much the stop pads move further each time the orc is damaged

	public Vector2 stopPadPositionOffset = new Vector2(0.0f, 1.0f);	//The amount of units away from the orc's center each stop pad should go towards

	public float pullDelay = 2.0f;			//Amount of time, in seconds, to wait between pull attacks

	/// <summary>
	/// The orc will x-travel this distance in this amount of time, then 
	/// go backwards for that same amount of time. (nice sine pattern is 
	/// what's happening here)
	/// </summary>
	public Vector3 xTravelDistance = new Vector3(1.5f, 0.0f, 0.0f);	//We will travel in the X coordinate over time
	public float xTravelTime = 2f;									//In this amount of time, i.e. period

	protected Vector3 startPos;					//Starting position of the orc

	public bool isAttacking = false;			//Power up the weapons and enable the circle attacks if true

	protected StopPadState stopPadState = StopPadState.Origin;
	protected float shakeStartTime;
	protected int initialWeaponPower;

	protected float lastPullTime;				//The time that the last stop pad pulling attack started
	protected StopPad[] stopPads;
	protected Vector3[] originalStopPadPositions;
	protected int timesHit = 0;					//Number of hits orc has received

	public override void Start()
	{
		base.Start();

		// Only pads present in the room at Start are managed. Pads are kept from being destroyed
		// by walls while they are dragged around.
		Component[] potentialStopPadsInRoom = World.GetInstance().GetCurrentRoom().GetComponentsInChildren(typeof(StopPad));
		stopPads = new StopPad[potentialStopPadsInRoom.Length];
		originalStopPadPositions = new Vector3[potentialStopPadsInRoom.Length];
		
		//Make an object map of all the Stop Pads so that we can manipulate them
		for (int i = 0; i < potentialStopPadsInRoom.Length; ++i)
		{
			stopPads[i] = potentialStopPadsInRoom[i] as StopPad;
			stopPads[i].canBeDestroyedByWalls = false;
			originalStopPadPositions[i] = potentialStopPadsInRoom[i].transform.position;
		}
		
		canShakeStopPads = true;
		stopPadState = StopPadState.Origin;
		
		// All four weapons start at the main part's power. The attack bonus is added on top of
		// this value every frame.
		initialWeaponPower = (mainPart.GetComponent(typeof(Fighter)) as Fighter).GetPower();
		rightWeapon.SetPower(initialWeaponPower);
		leftWeapon.SetPower(initialWeaponPower);
		rightWeaponCircleAttack.SetPower (initialWeaponPower);
		leftWeaponCircleAttack.SetPower (initialWeaponPower);
		
		// Backdates the last pull so the delay has already passed at game time zero. Example:
		// pullDelay 2 and startingAttackDelay 3 give -3, which is 3 seconds elapsed.
		lastPullTime = -Mathf.Max(pullDelay, startingAttackDelay);
		startPos = transform.position;
		// startPos must be set first, because UpdateMoving offsets from it.
		UpdateMoving ();
	}

	//The boss's weapons are handled separately, so leave them out of the inherited fighter parts
	protected override Fighter[] FindFighterParts()
	{
		Fighter[] parts = base.FindFighterParts ();

		// Sized for exactly four fewer parts, so all four weapons must be among the base parts or
		// the fill below runs past the end.
		Fighter[] tempFighters = new Fighter[parts.Length - 4];
		int tempIndex = 0;
		for (int i = 0; i < parts.Length; ++i) 
		{
			Fighter fighter = parts[i];
			if (fighter != rightWeapon && fighter != leftWeapon && fighter != rightWeaponCircleAttack && fighter != leftWeaponCircleAttack)
			{
				tempFighters[tempIndex] = fighter;
				++tempIndex;
			}
		}

		return tempFighters;
	}

	public override void Update()
	{
		base.Update();

		UpdateAttacks();
		UpdateStopPads();
		UpdateMoving();

		animator.SetTrigger("doAttack");
	}

	/// <summary>
	/// 	Updates whether or not the boss should fight the player.
	/// 	The boss doesn't fight while the delay since the last pull attack hasn't passed.
	/// </summary>
	protected override bool UpdateFighting()
	{
		if (!base.UpdateFighting())
		{
			return false;
		}
		
		//Are we already doing another attack?
		if (Time.time - lastPullTime <= pullDelay)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 	Updates the orc based on the player position as well as the current state of the orc.
	/// </summary>
	protected override void Fight()
	{
		base.Fight();

		animator.SetTrigger ("doJump");

		lastPullTime = Time.time;
	}

	protected void UpdateAttacks()
	{
		//Handle letting the boss be able to shake the stop pads without constantly shaking them
		if (shouldShakeStopPads && canShakeStopPads)
		{
			DoShakeStopPads();
		}
		else if (!shouldShakeStopPads)
		{
			canShakeStopPads = true;
		}

		//Make sure this isn't null since it could have died; that would be bad if we invoked services on a null object
		if (rightWeapon != null)
		{
			// Recomputed from the initial power each frame, so the bonus never stacks.
			rightWeapon.SetPower(initialWeaponPower + (isAttacking ? weaponPowerBonus : 0));
		}
		
		if (leftWeapon != null)
		{
			leftWeapon.SetPower(initialWeaponPower + (isAttacking ? weaponPowerBonus : 0));
		}

		if (rightWeaponCircleAttack != null)
		{
			rightWeaponCircleAttack.SetPower(initialWeaponPower + (isAttacking ? weaponPowerBonus : 0));
			// The circle attacks exist only while attacking.
			rightWeaponCircleAttack.gameObject.SetActive(isAttacking);
		}

		if (leftWeaponCircleAttack != null)
		{
			leftWeaponCircleAttack.SetPower(initialWeaponPower + (isAttacking ? weaponPowerBonus : 0));
			leftWeaponCircleAttack.gameObject.SetActive(isAttacking);
		}
	}

	protected void UpdateStopPads()
	{
		if (stopPadState == StopPadState.Shaking)
		{
			for (int i = 0; i < stopPads.Length; ++i)
			{
				// Jitter stays within ±stopPadShakeRadius on x and y around the hit-adjusted
				// origin.
				stopPads[i].transform.position = GetAdjustedStopPadOriginPos(i) + new Vector3(Random.Range (-stopPadShakeRadius, stopPadShakeRadius), Random.Range (-stopPadShakeRadius, stopPadShakeRadius), 0f);
				(stopPads[i].GetComponent(typeof(StopPad)) as StopPad).SetCanStop(false);
				
				if (Time.time - shakeStartTime > stopPadShakeTime)
				{
					DoPullStopPads();
				}
			}
		}
		else if (stopPadState == StopPadState.Origin)
		{
			for (int i = 0; i < stopPads.Length; ++i)
			{
				// Lerp by deltaTime times speed closes a fraction of the gap each frame, so pads
				// ease back rather than arriving exactly.
				stopPads[i].transform.position = Vector3.Lerp(stopPads[i].transform.position, GetAdjustedStopPadOriginPos(i), Time.deltaTime * stopPadReturnSpeed);
				(stopPads[i].GetComponent(typeof(StopPad)) as StopPad).SetCanStop(true);
			}
		}
		else if (stopPadState == StopPadState.Pulling)
		{
			bool doneReturningStopPadsTowardsOrc = true;
			// Every pad heads for the same point offset from the orc. Each pad keeps its own z.
			Vector2 adjustedStopPadTargetPosition = new Vector2(transform.position.x + stopPadPositionOffset.x, transform.position.y + stopPadPositionOffset.y);
			
			for (int i = 0; i < stopPads.Length; ++i)
			{
				Vector3 targetStopPadPosition = new Vector3(adjustedStopPadTargetPosition.x, adjustedStopPadTargetPosition.y, stopPads[i].transform.position.z);
				
				stopPads[i].transform.position = Vector3.Lerp(stopPads[i].transform.position, targetStopPadPosition, Time.deltaTime * stopPadPullSpeed);
				(stopPads[i].GetComponent(typeof(StopPad)) as StopPad).SetCanStop(false);
				
				// Compares squared lengths. A threshold of 0.5 means within 0.25 squared.
				if ((stopPads[i].transform.position - targetStopPadPosition).sqrMagnitude > stopPadReturnThreshold * stopPadReturnThreshold)
				{
					doneReturningStopPadsTowardsOrc = false;
				}
			}
			
			if (doneReturningStopPadsTowardsOrc)
			{
				DoReturnStopPads();
			}
			else
			{
				animator.SetTrigger("doAttack");
			}
		}
	}

	protected void UpdateMoving()
	{
		// Maps time to one sine cycle per xTravelTime. Example: xTravelTime 2 at time 0.5 gives
		// sin(π/2) = 1, the full +1.5 on x. Position swings between ±xTravelDistance around
		// startPos.
		float period = (Time.time % xTravelTime) / xTravelTime;
		period = Mathf.Sin (period * 2 * Mathf.PI);		//2 so that forward and then back is "one full period"

		Vector3 orcNewPos = startPos + period * xTravelDistance;
		transform.position = orcNewPos;
	}

	protected void DoShakeStopPads()
	{
		canShakeStopPads = false;
		
		stopPadState = StopPadState.Shaking;
		shakeStartTime = Time.time;
	}
	
	protected void DoPullStopPads()
	{
		stopPadState = StopPadState.Pulling;
		lastPullTime = Time.time;

		//Fling the player if there is one
		if (Game.GetInstance ().player != null)
		{
			//But make sure to only do it when they aren't already getting flung by something
			if (!Game.GetInstance ().player.movementEnabled)
			{
				//Fling the player towards a randomly chosen arm
				Vector3 flingTargetPosition = (Random.Range (0, 10) <= 5 ? leftWeapon.transform.position : rightWeapon.transform.position);
				Vector3 flingDirection = flingTargetPosition - Game.GetInstance ().player.transform.position;
				flingDirection.z = 0.0f;
				
				Game.GetInstance ().player.Fling (flingDirection.normalized);
				(Game.GetInstance ().player.GetComponent (typeof (Fighter)) as Fighter).canFight = true;
				Game.GetInstance ().ResetAiming ();
			}
		}

		animator.SetTrigger("doAttack");
	}

	protected void DoReturnStopPads()
	{
		stopPadState = StopPadState.Origin;
	}

	/// <summary>
	/// 	Counts the hit so that the stop pads stay further away from their origin
	/// 	each time the orc gets hurt.
	/// </summary>
	protected override void WasHurt()
	{
		base.WasHurt ();
		++timesHit;
	}

	protected Vector3 GetAdjustedStopPadOriginPos(int padIndex)
	{
		// Each hit moves a pad's resting point stopPadDistanceChangePerHit toward the orc's
		// current position. Example: two hits at 0.3 move it 0.6 units. If the orc sits exactly on
		// the original spot, the direction is zero and no offset applies.
		return originalStopPadPositions[padIndex] + (transform.position - originalStopPadPositions[padIndex]).normalized * stopPadDistanceChangePerHit * timesHit;
	}
}
