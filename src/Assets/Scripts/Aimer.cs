using UnityEngine;
using System.Collections;

/// <summary>
/// Draws a dotted preview of the player's path by simulating movement in the aim direction up to
/// GetMaxLength(). The path ends early at a stop pad that can stop the player or at an unlocked
/// exit.
/// </summary>
public class Aimer : MonoBehaviour 
{
	public GameObject arrowSprite;
	public GameObject aimerLinePrefab;
	public float lineBuffer = 0.25f;
	public float maxAimerDistance = 1.0f;
	public float aimerBonusMultiple = 0.50f;
	public float simulationSpeedMultiple = 5f;
	public float aimerMovementThresholdDistance = 0.25f;
	public float aimerChangeDamping = 0.1f;
	public float dotMovementTime = 0.5f;
	public bool lockAimer = false;

	protected ArrayList aimerLines;
	protected bool isActive = false;
	protected Vector3 lastAimerPos;
	protected Vector3 lastPlayerPos;
	protected Vector3 currentAimerPos;
	protected Vector3 targetAimerPos;
	protected bool hardSetTargetAimerPos = false;
	protected bool aimerWillBeReset = false;

	private ArrayList normals;
	private ArrayList normalStartPositions;
	private ArrayList normalEndPositions;


	public void Awake () 
	{
		aimerLines = new ArrayList();
		normals = new ArrayList();
		isActive = false;
	}


	public void SetActive(bool active)
	{
		//currently this is necessary for the moon level - don't remove it!
		if (lockAimer)
		{
			return;
		}

		if (isActive != active)
		{

			SetRenderersShowing (active);
			if(active)
			{
				// Makes the next Update snap both target and current aim to the mouse instead of
				// easing toward it.
				hardSetTargetAimerPos = true;
				// Must be set before calling Update, which returns at once while inactive.
				isActive = active;
				Update();
			}
		}
		else if(!active)
		{
			// Hides renderers even when already inactive, so a repeated SetActive(false) still
			// clears them.
			SetRenderersShowing(false);
		}

		isActive = active;
	}


	public void Update () 
	{

		//currently this is necessary for the moon level - don't remove it!
		if (Game.GetInstance().player == null)
		{
			SetActive(false);
			return;
		}


		if(lockAimer || !isActive)
		{
			return;
		}

		// if not holding the mouse down,
		if(!Input.GetMouseButton(0))
		{
			SetActive(false);
			return;
		}

		//set the mouse position!
		Vector3 mousePos = Game.GetInstance().GetBoundedMousePosition();
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
		worldPos.z = Camera.main.transform.position.z + 0.4f; //my sprites are curve stars, this is the flat plane they lie on
		
		Vector3 pP = Game.GetInstance ().player.transform.position;
		pP.z = worldPos.z;
		
		//flip the arrow if we're going backwards..
		if (SaveSystem.AimsBehind())
		{
			// Mirrors the point through the player, worldPos = 2*pP - worldPos. Player (0,0) and
			// mouse (1,2) give (-1,-2).
			worldPos += 2 * (pP - worldPos);
		}

		//check if the movement of the aimer is significant enough to cause it to move
		if(hardSetTargetAimerPos)
		{
			targetAimerPos = worldPos;
			currentAimerPos = targetAimerPos;
		}
		else if((worldPos - targetAimerPos).sqrMagnitude >= aimerMovementThresholdDistance * aimerMovementThresholdDistance)
		{
			// The target only moves once the mouse has gone at least
			// aimerMovementThresholdDistance. Squared lengths are compared: 0.25 gives 0.0625.
			targetAimerPos = worldPos;
		}

		//if we're not changing our aim and we already did our thing,
		if(!hardSetTargetAimerPos && targetAimerPos == currentAimerPos && lastPlayerPos == pP)
		{
			// Nothing changed, so only the dots are redrawn to keep them animating, and the
			// simulation is skipped.
			UpdateDots();		
			return;
		}

		// t = deltaTime * damping, about 0.0017 per frame at 60 fps with damping 0.1. current
		// equals target only after a hard set or once t reaches 1.
		currentAimerPos = Vector3.Lerp(currentAimerPos, targetAimerPos, Time.deltaTime * aimerChangeDamping);

		lastPlayerPos = pP;

		//get the pPMaM "ray" and it's "maximum"
		Vector3 nV = (currentAimerPos - pP).normalized;
		float maxLength = GetMaxLength();

		//the arrow will be re-enabled if there is a line!
		SetRenderersShowing(false);
		
		UpdateLines(pP, nV, maxLength, 0);
		
		// Cleared only after drawing, so the early return above cannot skip a hard-set frame.
		hardSetTargetAimerPos = false;
	}

	public Vector3 GetAimerPosition()
	{
		return currentAimerPos;
	}

	public Vector3 GetRealPosition()
	{
		Vector3 mousePos = Game.GetInstance().GetBoundedMousePosition();
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);

		return worldPos;
	}

	/// <summary>
	/// Uses lastPlayerPos, which only Update sets. In the mirrored case the sign flips, so the
	/// result points back toward the unmirrored mouse side.
	/// </summary>
	public Vector3 GetThrowDirection()
	{
		Vector3 aP = GetAimerPosition();

		//flip the direction if we're going backwards
		if (SaveSystem.AimsBehind())
		{		
			//we do the player's LAST position here because we need precision now
			return (lastPlayerPos - aP).normalized;
		}
		//give'er the original mouse direction!
		else
		{
			//we do the player's LAST position here because we usually we need precision now
			return (aP - lastPlayerPos).normalized;
		}
	}

	/// <summary>
	/// Raw mouse direction with no mirroring, threshold or easing. z is matched so the direction
	/// stays in the plane.
	/// </summary>
	public Vector3 GetRealThrowDirection()
	{
		Vector3 rP = GetRealPosition();
		Vector3 pos = Game.GetInstance().player.transform.position;
		pos.z = rP.z;

		return (rP - pos).normalized;
	}

	public void ResetAimer()
	{
		aimerWillBeReset = true;
	}

	/// <summary>
	/// Steps the player's own movement code and groups steps into straight segments. Afterwards
	/// normals, normalStartPositions and normalEndPositions hold one entry per segment.
	/// </summary>
	protected void UpdateLines(Vector3 startPos, Vector3 normal, float distance, int startLineIndex)
	{
		//can't simulate when paused
		if (Time.deltaTime <= 0 || !Game.GetInstance().PlayerIsAlive() || !isActive)
		{
			return;
		}

		Vector3 previousPos = startPos;
		// With fixedDeltaTime 0.02 and multiple 5, each step simulates 0.1 s.
		float timeDelta = Time.fixedDeltaTime * simulationSpeedMultiple;

		Vector3 simulatedPosition = startPos;
		Vector3 simulatedVelocity = normal * Game.GetInstance().player.speed;
		float simulatedTime = Time.time;
		float remainingDistance = distance;

		// Only the first 100 overlaps per step are seen.
		Collider2D[] potentials = new Collider2D[100];

		//get the player's width and multiply it by his scale and use half his scale for the circle radius size
		CircleCollider2D playerCollider = Game.GetInstance().player.GetComponent<CircleCollider2D>();
		// Radius is scaled by x only.
		float playerCircleRadius = playerCollider.radius * Game.GetInstance().player.transform.localScale.x;

		normals = new ArrayList();
		normalStartPositions = new ArrayList();
		normalEndPositions = new ArrayList();

		//line explosion bug fix
		StopPad lastStopPad = null;
		bool passedLastStopPad = false;

		int loopsSafetyCheck = 1000;
		int loopCount = 0;
		// Ends when the distance is used up, a step does not move, a stop point is reached, or
		// after 1000 steps.
		while(remainingDistance > 0)
		{
			Mover.MoverUpdateData calculatedMovement = Game.GetInstance().player.CalculateMovement(simulatedPosition, simulatedVelocity, simulatedTime, timeDelta, true);
			simulatedTime += timeDelta;
			simulatedPosition = calculatedMovement.targetPosition;
			simulatedVelocity = calculatedMovement.targetVelocity;

			if(calculatedMovement.collisionData.collider != null)
			{
				simulatedVelocity = Game.GetInstance ().player.GetDeflectedVelocity(simulatedVelocity, calculatedMovement.collisionData.collisionNormal);
			}

			Vector3 subDeltaPos = simulatedPosition - previousPos;
			subDeltaPos.z = 0;
			float sdMagnitude = subDeltaPos.magnitude;
			remainingDistance -= sdMagnitude;
			
			// A zero step would divide by zero below and loop without end.
			if (sdMagnitude <= 0)
			{
				break;
			}
			
			//check for stop pads at the point we ARE AT SOON!
			bool stopPadIsHere = false;
			int events = Physics2D.OverlapCircleNonAlloc((Vector2)simulatedPosition + playerCollider.offset, playerCircleRadius, potentials, Globals.LAYER_MASK_DOORS | Globals.LAYER_MASK_STOP_PADS);
			events = Mathf.Min(events, potentials.Length);
			for(int i = 0; i < events; i++)
			{
				Collider2D pot = potentials[i];
				
				StopPad sp = pot.GetComponent<StopPad>();
				Exit ex = pot.GetComponent<Exit>();

				// if I have a stop pad and I can stop OR I stopped at the last stop pad but haven't reached the end of it, show it
				if((sp != null && (sp.CanStop() || (sp == lastStopPad && passedLastStopPad)))
				   || (ex != null && !ex.isLocked))
				{
					stopPadIsHere = true;
					break;
				}
				//if we're overlapping a stop pad now but didn't overlap the one before it..
				else if (sp != null && !sp.CanStop())
				{
					lastStopPad = sp;
				}
				//if we've passed the middle of this pad.. 
				else if (sp == null && lastStopPad != null)
				{
					passedLastStopPad = true;
				}
			}
			//if we didnt overlap any stop pads but I HAVE an unpassed stop pad..
			if(events <= 0 && lastStopPad != null)
			{
				passedLastStopPad = true;
			}
			
			if (stopPadIsHere) 
			{
				break;
			}
			
			Vector3 subDirection = new Vector3(subDeltaPos.x/sdMagnitude, subDeltaPos.y/sdMagnitude, 0);

			// Exact float comparison, so a curving path makes a new segment on nearly every step.
			if(normals.Count <= 0 || subDirection != (Vector3)normals[normals.Count - 1])
			{
				if(normals.Count > 0)
				{
					// Closing the previous segment and starting the next at the same point keeps
					// the segments joined.
					normalEndPositions.Add(previousPos);
					normalStartPositions.Add(normalEndPositions[normalEndPositions.Count - 1]);
				}
				else
				{
					// The first segment starts after the first step, not at startPos.
					normalStartPositions.Add(simulatedPosition);
				}
				normals.Add(subDirection);
			}

			loopCount++;
			if(loopCount >= loopsSafetyCheck)
			{
				break;
			}

			previousPos = simulatedPosition;
		}

		//fixes a really specific bug i have right now
		if(normalEndPositions.Count < normalStartPositions.Count)
		{
			// Closes the last open segment. If no segment was opened, the counts stay at zero.
			normalEndPositions.Add(simulatedPosition);
		}

		UpdateDots();
	}


	/// <summary>
	/// Lays pooled dots along each segment and places the arrow at the path's end.
	/// </summary>
	protected void UpdateDots()
	{
		//destroy lines if we do not have any line data
		if(normals.Count <= 0)
		{
			arrowSprite.GetComponent<Renderer>().enabled = false;
			return;
		}

		int dotIndex = 0;
		Vector3 arrowPos = (Vector3)normalEndPositions[normalEndPositions.Count - 1];
		Vector3 arrowNormal = (Vector3)normals[normals.Count - 1];
		for(int i = 0; i < normals.Count; i++)
		{
			Vector3 start = (Vector3)normalStartPositions[i];
			Vector3 end = (Vector3)normalEndPositions[i];
			Vector3 lineNormal = (Vector3)normals[i];
			
			float lineDistance = (end - start).magnitude;

			if(lineDistance > 0)
			{

				//this just checks for any semsetastops we want to stop at
				RaycastHit2D hit = GetAimerRaycastHit(start, lineNormal, lineDistance);
				if(hit.collider != null)
				{
					end = new Vector3(hit.point.x, hit.point.y, end.z);
					lineDistance = (end - start).magnitude;
					
					// THIS MEANS THAT THE END OF THE ARROW IS NOW THIS!
					arrowPos = end;
					arrowNormal = lineNormal;
				}
			
				// Spacing is at most lineBuffer: length 1.0 with buffer 0.25 gives 4 dots at 0.25,
				// and 0.6 gives 3 dots at 0.2.
				int dots = (int)Mathf.Ceil(lineDistance/lineBuffer);
				float dotDistance = lineDistance/dots;

				for(int j = dotIndex; j < dotIndex + dots; j++)
				{
					// Dots shift forward by the phase (Time.time % dotMovementTime) /
					// dotMovementTime of one spacing, so they appear to crawl.
					Vector3 dotPos = start + dotDistance * (j - dotIndex + ((Time.time%dotMovementTime)/dotMovementTime)) * lineNormal;
					PositionDot (j, dotPos, lineNormal);
				}
						
				PositionDot(dotIndex + dots, end - ((Time.time%dotMovementTime)/dotMovementTime) * dotDistance * lineNormal, lineNormal);
				// Dot indices run on across segments, so each segment uses dots + 1 pooled dots.
				dotIndex += dots + 1;

				if(hit.collider != null)
				{
					break;
				}
			}
		}
		
		//ok, time to position the aimer arrow as well lolol
		if(normals.Count >= 1)
		{
			arrowSprite.GetComponent<Renderer>().enabled = true;
			// Setting up to a zero vector has no defined direction.
			arrowSprite.transform.up = (arrowNormal == Vector3.zero ? Vector3.up : arrowNormal);
			arrowSprite.transform.position = arrowPos;
		}
		else
		{
			arrowSprite.GetComponent<Renderer>().enabled = false;
		}
	}


	public float GetMaxLength()
	{
		// Base 1.0 plus a bonus of 2 times 0.5 gives 2.0.
		return maxAimerDistance + SaveSystem.GetAimerBonusAmount()*aimerBonusMultiple;
	}

	/// <summary>
	/// Reuses the dot at this index, or creates one when the slot is empty or destroyed. Parenting
	/// under the aimer lets SetRenderersShowing reach it.
	/// </summary>
	protected void PositionDot(int dotIndex, Vector3 pos, Vector3 normal)
	{
		//grab a dot to use, or create one if there are none left for us to use
		GameObject dot = null;
		if(dotIndex < aimerLines.Count)
		{
			dot = aimerLines[dotIndex] as GameObject;
		}
		if(dot == null)
		{
			dot = (GameObject)Instantiate(aimerLinePrefab);
		}
		
		//save our new dot in the list
		if(dotIndex < aimerLines.Count)
		{
			aimerLines[dotIndex] = dot;
		}
		else
		{
			aimerLines.Add(dot);
		}
		
		// move the dots up by a little bit so they don't appear behind other objects, like the background
		pos.z = this.transform.position.z + 0.1f;
		
		//arrange the dot to match our information
		dot.transform.position = pos;
		dot.transform.up = normal;
		dot.transform.parent = transform;
		dot.SetActive(true);
		dot.GetComponent<Renderer>().enabled = true;
	}

	protected RaycastHit2D GetAimerRaycastHit(Vector3 start, Vector3 lineNormal, float lineDistance)
	{
		RaycastHit2D[] hits = Physics2D.RaycastAll(start, lineNormal, lineDistance, Globals.LAYER_MASK_DOORS | Globals.LAYER_MASK_STOP_PADS);

		//it shouldn't matter that we're restarting this loop finishing because the first hit will return either way
		foreach (RaycastHit2D hit in hits)
		{
			//find cool collision events! Stop pads or locked exits count!
			if (hit.collider != null)
			{
				// unlocked exit
				Exit ex = hit.collider.GetComponent(typeof(Exit)) as Exit;

				// stoppable stop pad
				StopPad sp = hit.collider.GetComponent(typeof(StopPad)) as StopPad;
				
				//we hit a EX?
				if ((ex != null && !ex.isLocked) || (sp != null && sp.CanStop()))
				{
					return hit;
				}
			}
		}

		// A default hit has a null collider, which callers read as no hit.
		return new RaycastHit2D();
	}
	
	protected void SetRenderersShowing(bool showing)
	{
		Component[] rs = GetComponentsInChildren(typeof(Renderer));
		for(int i = 0; i < rs.Length; i++)
		{
			Renderer r = rs[i] as Renderer;
			r.enabled = showing;
		}
	}
}
