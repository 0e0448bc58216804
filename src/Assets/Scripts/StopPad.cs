/*
 * A pad that halts a player mover touching it by disabling its movement, then pulls it each frame
 * toward the pad's center plus centerOffset, releasing it when it leaves or when the pad hits a
 * wall. StopPlayer accepts a player only when CanStop allows it: stopping is enabled, timeDelay
 * has passed since the last stop, no one is held, and a oneTimeUse pad is not spent. It also
 * refuses a player that is mid-bounce. Update lerps held movers toward the target and sets
 * hasFinishedStopping once they are within 0.001 squared distance, after which only alwaysPulls
 * keeps pulling. RemovePlayer restores movement and clears the hold.
 */
using UnityEngine;
using System.Collections;

public class StopPad : LevelObject {

	public bool oneTimeUse = false;
	public bool canBeDestroyedByWalls = true;

	public float speedToCenter = 10.0f;
	public float timeDelay = 1.0f;

	public bool alwaysPulls;

	public Vector2 centerOffset = new Vector2(0,0);

	protected bool canStop;
	protected bool isStopped = false;
	
	protected bool hasStopped = false;
	
	protected float lastTimeStopped = 0.0f;
	protected bool hasFinishedStopping = false;
	
	protected ArrayList stoppedPlayers;

	// Use this for initialization
	public void Start ()
	{
		canStop = true;
		isStopped = false;
		hasStopped = false;
		hasFinishedStopping = false;
		
		stoppedPlayers = new ArrayList();
		
		// Backdates the last stop so that the cooldown in CanStop does not block the first stop.
		lastTimeStopped = Time.time - timeDelay;
		
		if (Game.GetInstance().player != null) {
			// Scales the pull speed by the player's speed relative to 3, so a player speed of 6
			// doubles it.
			speedToCenter *= Game.GetInstance().player.speed / 3.0f;
		}
	}
	
	// Update is called once per frame
	public void Update ()
	{	
		if (speedToCenter >= 0 && stoppedPlayers.Count > 0) {
			for (int i=0; i<stoppedPlayers.Count; i++) {
				PlayerMover p = stoppedPlayers[i] as PlayerMover;
				
				if (p != null) {
					
					// Make sure the player is done moving
					if (p.movementEnabled == false) {
						
						// 4.3.1 Possible problem - Lich's spells pulling them towards the center
						if (p.HasStartedMoving()) {
							
							PlayerFighter pf = p.GetComponent(typeof(PlayerFighter)) as PlayerFighter;
							
							// Move him towards center
							if (pf == null || pf.isOriginalPlayer) {
								Vector3 targetLoc = transform.position;
								targetLoc.z = p.transform.position.z;
								targetLoc += new Vector3(centerOffset.x, centerOffset.y, 0);
								
								if (hasFinishedStopping == false || alwaysPulls) {
									// Each frame closes a Time.deltaTime × speedToCenter fraction
									// of the remaining gap, so the approach slows as it nears; for
									// example, speed 10 at 0.02 s per frame closes 20% of the gap.
									p.transform.position = Vector3.Lerp(p.transform.position, targetLoc, Time.deltaTime * speedToCenter);
								}
								
								MoverUpdaterBouncer bouncer = p.GetComponent(typeof(MoverUpdaterBouncer)) as MoverUpdaterBouncer;
								if (bouncer != null) {
									bouncer.StopBouncing();
								}
								
								if ((p.transform.position - targetLoc).sqrMagnitude <= 0.001f) {
									hasFinishedStopping = true;
								}
							}
						}
					}
				}
			}
		}
	}
	
	public void OnTriggerEnter2D(Collider2D c)
	{
		DoTrigger(c);
	}
	public void OnTriggerStay2D(Collider2D c)
	{
		DoTrigger(c);
	}
	public void OnTriggerExit2D(Collider2D c)
	{
		// Exit releases a player only while one is held; RemovePlayer clears isStopped.
		if (!isStopped) {
			return;
		}
		
		
		PlayerMover p = GetCollidedPlayer(c) as PlayerMover;
		if (p != null) {
			RemovePlayer(p);
		}

	}
	
	public bool CanStop() {
		if (canStop == false) {
			return false;
		}
		
		if (Time.time - lastTimeStopped < timeDelay) {
			return false;
		}

		if (isStopped == true) {
			return false;
		}
		
		if (hasStopped == true && oneTimeUse == true) {
			return false;
		}
		
		if (stoppedPlayers.Count > 0) {
			return false;
		}
		
		return true;
	}

	public void SetCanStop(bool stop) {
		canStop = stop;
	}
	
	public void RemoveAllPlayers() {
		// Iterates backwards because RemovePlayer removes entries from this same list.
		for (int i=stoppedPlayers.Count-1; i>=0; i--) {
			PlayerMover p = stoppedPlayers[i] as PlayerMover;
			RemovePlayer(p);
		}
	}

	public void RemovePlayer(PlayerMover p)
	{
		p.movementEnabled = true;
		isStopped = false;
		stoppedPlayers.Remove(p);
		
		hasFinishedStopping = false;
	}
	
	public void StopPlayer(PlayerMover p)
	{
		if (p != null && CanStop()) {
			MoverUpdaterBouncer bouncer = p.GetComponent(typeof(MoverUpdaterBouncer)) as MoverUpdaterBouncer;

			if (bouncer == null || bouncer.IsBouncing() == false) {
				p.movementEnabled = false;
				isStopped = true;
				hasStopped = true;
				
				lastTimeStopped = Time.time;
				
				stoppedPlayers.Add(p);
			}
		}
	}
	
	protected void DoTrigger(Collider2D c)
	{
		PlayerMover p = GetCollidedPlayer(c) as PlayerMover;
		if (p != null) {
			StopPlayer(p);
		}
		
		// Touching a wall releases every held player before the pad is destroyed, so none is left
		// with movement disabled.
		if (canBeDestroyedByWalls == true && c.gameObject.layer == Globals.LAYER_WALLS) {
			RemoveAllPlayers();
			Destroy(gameObject);
		}
	}
	
	protected PlayerMover GetCollidedPlayer(Collider2D c)
	{
		PlayerMover p = null;
		
		if (c.gameObject.layer == Globals.LAYER_PLAYER) {
			p = c.GetComponent(typeof(PlayerMover)) as PlayerMover;
		}

		return p;
	}
}
