/*
 * Moves the player to teleportTarget's position when a PlayerMover enters or stays in this
 * trigger. This happens at most once per timeDelay seconds, and only once overall when oneTimeUse
 * is set.
 */
using UnityEngine;

public class Teleporter : LevelObject
{	
	public float timeDelay = 1.0f;
	public bool oneTimeUse;
	public Transform teleportTarget;

	protected float		lastTimeTeleported;
	protected bool		hasTeleported;

	public void Start()
	{
		hasTeleported 		= false;
		// Allows the first teleport at once, since the gap then equals timeDelay.
		lastTimeTeleported 	= Time.time - timeDelay;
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
	}

	public bool CanTeleport()
	{
		if ( Time.time - lastTimeTeleported < timeDelay )
		{
			return false;
		}

		if ( hasTeleported && oneTimeUse )
		{
			return false;
		}

		if ( teleportTarget == null )
		{
			return false;
		}
		
		return true;
	}

	protected void DoTrigger(Collider2D c)
	{
		PlayerMover player = 	c.GetComponent(typeof(PlayerMover)) as PlayerMover;
		if ( player != null )
		{
			if ( CanTeleport() )
			{
				player.transform.position = teleportTarget.transform.position;
				lastTimeTeleported = Time.time;
			}

			// Set on every player contact, even when no move happened.
			hasTeleported = true;
		}
	}

	protected PlayerMover GetCollidedPlayer(Collider2D c)
	{
		if ( c.gameObject.layer 		== Globals.LAYER_PLAYER )
		{
			return c.GetComponent(typeof(PlayerMover)) as PlayerMover;
		}

		return null;
	}
}
