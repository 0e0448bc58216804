using UnityEngine;

/// <summary>
/// This boss is a Statue which swings its arms or shoots a fireball.
/// </summary>
public class StatueBoss : Boss 
{
	public GameObject head;
	public GameObject jaw;
	public GameObject leftArm;
	public GameObject rightArm;

	public GameObject leftArmFlames;
	public GameObject rightArmFlames;

	//Hands will be slightly more powered after a while; add this much to them when powered up
	public int handPowerBonus = 10;

	public AudioClip[] swingSounds;								//The sounds to play when making arm swing attacks

	public AudioClip[] fireSounds;								//Sounds to play when making fire spell attack

	public float minAttackDelay = 0.25f;						//Minimum time between arm swings
	public float maxAttackDelay = 1.0f;							//Maximum time between arm swings

	public float frontAreaWidth = 1.5f;							//+- from if player is right in front; used to make the 4-attack-direction cardinals

	public Vector2 minOrbitComponents = new Vector2(0.3f, 0.5f);	//How far away from the center the statue is when it is down
	public Vector2 maxOrbitComponents = new Vector2(0.7f, 1.0f);	//How far away from the center the statue goes when it's up
	public float minOrbitPeriod = 0.125f;						//The fastest the statue will orbit
	public float maxOrbitPeriod = 0.25f;						//The slowest the statue will orbit
	public float orbitChangeTime = 3.0f;						//How long between orbit path changes

	public bool shootAFireball = false;							//Set this to make the boss shoot a fireball
	protected bool shotAFireball = false;						//Whether we have shot a fireball yet

	public bool rightSwingReady = true;							//Set this to make the boss ready to swing with his right arm
	public bool leftSwingReady = true;							//Set this to make the boss ready to swing with his left arm
	public bool shootReady = true;								//Set this to make the boss ready to shoot a fireball

	public bool rightHandPoweredUp = false;						//Adds the bonus to the right hand's starting power
	public bool leftHandPoweredUp = false;						//Adds the bonus to the left hand's starting power

	protected float startingSpeed;

	protected float nextLeftSwingTime;		//The next time that we let the left hand sword swing
	protected float nextRightSwingTime;		//The next time that we let the right hand sword swing
	protected float nextShootTime;			//Next time that boss will shoot a fireball

	protected int initialRightHandPower;	//We know that the right hand will never have the same power as the left hand
	protected int initialLeftHandPower;		//We know that the left hand will never have the same power as the right hand, so we need them in distinct variables to keep their powers consistent

	public override void Start ()
	{
		base.Start ();

		animator.SetFloat ("armAttackThreshold", 0.5f);

		// Indices follow FindFighterParts: 2 is the left arm and 3 the right. Reading them once
		// gives UpdateHandPower a fixed base, so the bonus never compounds from frame to frame.
		initialLeftHandPower = fighterParts[2].GetPower();
		initialRightHandPower = fighterParts[3].GetPower();
	}
	
	/// <summary>
	/// Start reads hand power by index, so reordering this array breaks it as well as the head
	/// reference.
	/// </summary>
	protected override Fighter[] FindFighterParts()
	{
		//Head should always go first in this array so that the statue's reference to it's game object is correct!
		Fighter[] parts = new Fighter[4];
		parts[0] = head.GetComponent (typeof (Fighter)) as Fighter;			//Boss' head's fighter component
		parts[1] = jaw.GetComponent (typeof (Fighter)) as Fighter;			//Boss' jaw's fighter component
		parts[2] = leftArm.GetComponent (typeof (Fighter)) as Fighter;		//Boss' left arm's fighter component
		parts[3] = rightArm.GetComponent (typeof (Fighter)) as Fighter;		//Boss' right arm's fighter component

		return parts;
	}

	public override void Update()
	{
		base.Update ();

		UpdateHandPower();
		UpdateShooting();
		UpdateOrbit();
	}

	public void UpdateShooting()
	{
		// Fires once each time shootAFireball goes true. The flag has to be cleared and set again
		// before the next shot.
		if (shootAFireball && !shotAFireball)
		{
			// A SpellCaster on the same object is required; without one this throws.
			SpellCaster caster = GetComponent(typeof(SpellCaster)) as SpellCaster;
			caster.CastSpell ();
			
			shotAFireball = true;
		}
		else if (!shootAFireball)
		{
			shotAFireball = false;
		}
	}

	public void UpdateHandPower()
	{
		// This runs every frame. With an initial power of 20 and a bonus of 10, the hand has 30
		// while powered up and goes back to 20 when the flag is cleared. A destroyed arm is
		// skipped, but a live arm needs its flames object.
		if (rightArm != null && (rightArm.GetComponent(typeof(Fighter)) as Fighter) != null)
		{
			(rightArm.GetComponent(typeof(Fighter)) as Fighter).SetPower(initialRightHandPower + (rightHandPoweredUp ? handPowerBonus : 0));
			rightArmFlames.SetActive(rightHandPoweredUp);
		}
		
		if (leftArm != null && (leftArm.GetComponent(typeof(Fighter)) as Fighter) != null)
		{
			(leftArm.GetComponent(typeof(Fighter)) as Fighter).SetPower(initialLeftHandPower + (leftHandPoweredUp ? handPowerBonus : 0));
			leftArmFlames.SetActive(leftHandPoweredUp);
		}
	}

	protected override void Fight()
	{
		// Only Bottom and the cardinal right and left quadrants attack; any other quadrant does
		// nothing this frame.
		Boss.AttackQuadrant attackQuadrant = FindAttackQuadrant();
		
		if (attackQuadrant == AttackQuadrant.Bottom)
		{
			//Shoot a fireball
			if (shootReady && Time.time >= nextShootTime)
			{
				animator.SetTrigger("attackShoot");
				Globals.PlaySound (GetComponent<AudioSource>(), fireSounds);
				nextShootTime = CalculateNextAttackTime();
			}
		}
		else if (IsCardinalAttackQuadrantRight(attackQuadrant))
		{
			//Swing right arm
			if (rightSwingReady && Time.time >= nextRightSwingTime)
			{
				animator.SetTrigger("attackRightArm");
				Globals.PlaySound (GetComponent<AudioSource>(), swingSounds);
				nextRightSwingTime = CalculateNextAttackTime();
			}
		}
		else if (IsCardinalAttackQuadrantLeft(attackQuadrant))
		{
			//Swing left arm
			if (leftSwingReady && Time.time >= nextLeftSwingTime)
			{
				animator.SetTrigger("attackLeftArm");
				Globals.PlaySound (GetComponent<AudioSource>(), swingSounds);
				nextLeftSwingTime = CalculateNextAttackTime();
			}
		}
	}

	protected float CalculateNextAttackTime()
	{
		// With the defaults, an attack at time 10 allows the next one between 10.25 and 11.0.
		return Time.time + Random.Range(minAttackDelay, maxAttackDelay);
	}

	protected void UpdateOrbit()
	{
		// This is the fraction through the current change cycle. With orbitChangeTime 3 and
		// lifetime 5.25, it is 2.25 / 3 = 0.75.
		float ouroburosPct = (lifetime % orbitChangeTime) / orbitChangeTime;

		// Values past halfway are mirrored, so 0.75 acts like 0.25. The orbit grows and shrinks
		// once per cycle and does not jump when the cycle wraps.
		if (ouroburosPct > 0.5f)
		{
			ouroburosPct = Globals.GetNormalizedEaseInOutTime(1.0f - ouroburosPct, 0.5f);
		}
		else
		{
			ouroburosPct = Globals.GetNormalizedEaseInOutTime(ouroburosPct, 0.5f);
		}
		
		// At 0 this gives the min components (0.3, 0.5) and the slowest period 0.25. At 1 it gives
		// (0.7, 1.0) and the fastest period 0.125.
		Vector2 newComponents = ouroburosPct * (maxOrbitComponents - minOrbitComponents) + minOrbitComponents;
		float newOrbitPeriod = maxOrbitPeriod - ouroburosPct * (maxOrbitPeriod - minOrbitPeriod);
		
		MoverPatternOrbit orbitPatternComponent = GetComponent(typeof(MoverPatternOrbit)) as MoverPatternOrbit;
		orbitPatternComponent.componentMultiples = newComponents;
		orbitPatternComponent.period = newOrbitPeriod;
		
		orbitPatternComponent.SetCustomTime (ouroburosPct * 2.0f);
		
		Vector3 worldMin = World.GetInstance().GetPlayableMinPosition();
		Vector3 worldMax = World.GetInstance().GetPlayableMaxPosition();
		// This re-centres on the playable area every frame. For example, a min of (0, 0) and a max
		// of (10, 20) give (5, 10).
		orbitPatternComponent.SetStartPosition((worldMax - worldMin) / 2.0f + worldMin);
	}
}
