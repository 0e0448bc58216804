using UnityEngine;

/// <summary>
/// This boss is a big skeleton with different arms, legs, and a head. It can sword swing
/// with either of its hands.
/// </summary>
public class SkeletonKingBoss : MonoBehaviour
{
	public GameObject head;
	public GameObject leftArm;
	public GameObject rightArm;
	public GameObject leftLeg;
	public GameObject rightLeg;

	public AudioClip[] swingSounds;		//The sounds to play when making arm swing attacks

	public float minSwordSwingDelay = 0.25f;	//Minimum time between arm swings
	public float maxSwordSwingDelay = 1.0f;		//Maximum time between arm swings
	public float swingSpeed = 0.5f;				//Amount of time for a full arm swing to play over

	public float maxSwingDistance = 1.0f;		//The furthest the player can be from the boss before we swing

	protected float startingSpeed;
	protected Mover mover;
	
	protected float nextLeftSwingTime;		//The next time that we let the left hand sword swing
	protected float nextRightSwingTime;		//The next time that we let the right hand sword swing
	protected float rightArmSwingTime;		//Current arm swinging time for right arm
	protected float leftArmSwingTime;		//Current arm swinging time for left arm
	
	protected bool wasInvulnerableLastFrame;
	protected Fighter[] fighterParts;

	// Use this for initialization
	public void Start () 
	{
		// Start needs a Mover on this object and all five part references assigned.
		mover = GetComponent(typeof(Mover)) as Mover;
		startingSpeed = mover.speed;

		wasInvulnerableLastFrame = false;

		fighterParts = new Fighter[6];
		fighterParts[0] = GetComponent (typeof (Fighter)) as Fighter;					//Main boss body's fighter component
		fighterParts[1] = head.GetComponent (typeof (Fighter)) as Fighter;				//Boss' head's fighter component
		fighterParts[2] = leftArm.GetComponent (typeof (Fighter)) as Fighter;			//Boss' left arm's fighter component
		fighterParts[3] = rightArm.GetComponent (typeof (Fighter)) as Fighter;			//Boss' right arm's fighter component
		fighterParts[4] = leftLeg.GetComponent (typeof (Fighter)) as Fighter;			//Boss' left leg's fighter component
		fighterParts[5] = rightLeg.GetComponent (typeof (Fighter)) as Fighter;			//Boss' right leg's fighter component

		// This also sets both swing timers to -1, so neither arm swings until Fight starts one.
		CalculateNextSwingTime(true);
		CalculateNextSwingTime(false);
	}

	public void Update()
	{
		UpdateFighting();
		UpdateArmSwinging();
		UpdateInvulnerability();
	}

	protected void UpdateFighting()
	{
		if (Game.GetInstance ().player == null)
		{
			return;
		}

		//Only attack if we're close enough
		if (head != null)
		{
			Vector3 distToPlayer = Game.GetInstance ().player.transform.position - transform.position;
			// Depth is ignored, so the range check is on the 2D plane only.
			distToPlayer.z = 0.0f;
			
			// Comparing squared lengths gives the same result as comparing distances without a
			// square root.
			if (distToPlayer.sqrMagnitude <= maxSwingDistance * maxSwingDistance)
			{
				Fight ();
			}
		}
		else
		{
			// Once the head is gone, the boss attacks at any distance.
			Fight();
		}
	}

	protected void UpdateArmSwinging()
	{
		//We need to move the arm to simulate a "swing". Lift it up to -90 degrees slowly, then back down slowly.
		if (leftArmSwingTime >= 0.0f)
		{
			//Reset if arm is null; can't have an arm swing if there's no arm
			if (leftArm != null)
			{
				//Another check for if the arm is invulnerable - will need to reset the arm swing if the arm becomes invuln
				if ((leftArm.GetComponent(typeof(Fighter)) as Fighter).IsInvulnerable())
				{
					CalculateNextSwingTime(true);
				}
				else
				{
					leftArmSwingTime += Time.deltaTime;

					//Goes from 0 up to 1 in the first half of the swing and back down to 0 in the second half
					float swingPct = (2.0f * ((leftArmSwingTime >= swingSpeed * 0.50f) ? swingSpeed - leftArmSwingTime : leftArmSwingTime) / swingSpeed);
					swingPct = Globals.GetEaseInOutPosition(swingPct, 1.0f, 0.0f, 1.0f);

					Vector3 currentEulerRotation = leftArm.transform.localRotation.eulerAngles;
					currentEulerRotation.z = Mathf.Clamp(swingPct, 0.0f, 1.0f) * -90.0f;
					leftArm.transform.localRotation = Quaternion.Euler(currentEulerRotation);
					
					//Calculate next swing if we're done with his arm swing anim
					if (leftArmSwingTime >= swingSpeed)
					{
						CalculateNextSwingTime(true);
					}
				}
			}
			else
			{
				CalculateNextSwingTime(true);
			}
		}
		if (rightArmSwingTime >= 0.0f)
		{
			//Reset if arm is null; can't have an arm swing if there's no arm
			if (rightArm != null)
			{
				//Another check for if the arm is invulnerable - will need to reset the arm swing if the arm becomes invuln
				if ((rightArm.GetComponent(typeof(Fighter)) as Fighter).IsInvulnerable())
				{
					CalculateNextSwingTime(false);
				}
				else
				{
					rightArmSwingTime += Time.deltaTime;

					//Goes from 0 up to 1 in the first half of the swing and back down to 0 in the second half
					float swingPct = (2.0f * ((rightArmSwingTime >= swingSpeed * 0.50f) ? swingSpeed - rightArmSwingTime : rightArmSwingTime) / swingSpeed);
					swingPct = Globals.GetEaseInOutPosition(swingPct, 1.0f, 0.0f, 1.0f);
					
					Vector3 currentEulerRotation = rightArm.transform.localRotation.eulerAngles;
					// The right arm turns the opposite way to the left arm's -90 degrees.
					currentEulerRotation.z = Mathf.Clamp(swingPct, 0.0f, 1.0f) * 90.0f;
					rightArm.transform.localRotation = Quaternion.Euler(currentEulerRotation);
					
					//Calculate next swing if we're done with his arm swing anim
					if (rightArmSwingTime >= swingSpeed)
					{
						CalculateNextSwingTime(false);
					}
				}
			}
			else
			{
				CalculateNextSwingTime(false);
			}
		}
	}

	protected void UpdateInvulnerability()
	{
		bool anyInvuln = false;
		for (int i = 0; i < fighterParts.Length; ++i)
		{
			//Null check is for when the skeleton dies and removes pieces as it goes along + also makes this work for subclasses that don't have legs
			if (fighterParts[i] != null && fighterParts[i].IsInvulnerable())
			{
				anyInvuln = true;
			}
		}
		
		// All parts are told to begin invulnerability only on the frame it first appears. They are
		// not told again on every frame while any part stays invulnerable.
		if (!wasInvulnerableLastFrame && anyInvuln)
		{
			for (int i = 0; i < fighterParts.Length; ++i)
			{
				if (fighterParts[i] != null)
				{
					fighterParts[i].BeginInvulnerabilityPeriod();
				}
			}
		}
		
		wasInvulnerableLastFrame = anyInvuln;
	}

	protected void Fight()
	{
		Mover player = Game.GetInstance ().player;
		if (player == null)
		{
			return;
		}

		//Need to factor in arms being alive or dead for swinging
		bool swingLeftArm = false;
		bool swingRightArm = false;
		if (leftArm != null && rightArm != null)
		{
			// With both arms present, both cooldowns must have passed. Only the arm on the
			// player's side swings, and a player directly above counts as the left side.
			if (Time.time >= nextLeftSwingTime && Time.time >= nextRightSwingTime)
			{
				//Which arm?
				if ((player.transform.position - transform.position).x <= 0.0f)
				{
					swingLeftArm = true;
				}
				else
				{
					swingRightArm = true;
				}
			}
		}
		else if (leftArm == null && rightArm != null)
		{
			if (Time.time >= nextRightSwingTime)
			{
				swingRightArm = true;
			}
		}
		else if (leftArm != null && rightArm == null)
		{
			if (Time.time >= nextLeftSwingTime)
			{
				swingLeftArm = true;
			}
		}

		//Make the swing
		if (swingLeftArm && leftArmSwingTime < 0.0f)
		{
			leftArmSwingTime = 0.0f;

			//Play the sounds
			Globals.PlaySound(GetComponent<AudioSource>(), swingSounds);
		}
		
		if (swingRightArm && rightArmSwingTime < 0.0f)
		{
			rightArmSwingTime = 0.0f;

			//Play the sounds
			Globals.PlaySound(GetComponent<AudioSource>(), swingSounds);
		}
	}
	
	protected void CalculateNextSwingTime(bool left)
	{
		// The delay counts from when a swing ends or is cancelled, not from when it started.
		float swingTime = Time.time + Random.Range(minSwordSwingDelay, maxSwordSwingDelay);
		if (left)
		{
			nextLeftSwingTime = swingTime;
			// -1 marks the arm as idle. UpdateArmSwinging only advances a timer that is at least
			// 0, and Fight only starts a swing from a negative timer.
			leftArmSwingTime = -1.0f;		//Stop ticking up the time since we are done with the arm swing
		}
		else
		{
			nextRightSwingTime = swingTime;
			rightArmSwingTime = -1.0f;		//Same reasons as above
		}
	}
}
