/*
 * A door that moves the world to (destinationX, destinationY) when a player-layer collider touches
 * it through any trigger or collision callback. isBeingUsed stops the repeated Stay callbacks from
 * starting further transitions until the player leaves, and leaving can also unlock the door.
 * Update shows the gate sprites while the door is locked and, if configured, hides the base
 * sprites at the same time.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
	public int destinationX;

	public int destinationY;

	public bool isLocked;

	public bool unlockedOnLeaving;

	public bool hidesBaseSpriteWhenClosed;

	public SpriteRenderer[] baseSprites;

	public SpriteRenderer[] gateSprites;

	public Material unlockedMaterial;

	public Material lockedMaterial;

	public Material bossMaterial;

	public AudioClip[] exitSounds;

	protected bool isBeingUsed;

	protected bool isBossDoor;

	public virtual void Awake()
	{
		isBossDoor = false;
		isBeingUsed = false;
	}

	public virtual void GoToDestination()
	{
		// The ContainsExit check stops exits of the neighbouring rooms the level keeps alive from
		// firing; only exits of the current room transition.
		if (!isLocked && World.GetInstance().GetCurrentRoom() != null && World.GetInstance().GetCurrentRoom().ContainsExit(this))
		{
			// This flag is set before the transition so that Stay callbacks during it do nothing.
			isBeingUsed = true;
			World.GetInstance().TransitionToRoom(destinationX, destinationY);
			Globals.PlaySound(GetComponent<AudioSource>(), exitSounds);
		}
	}

	public virtual void LeftExit()
	{
		if (unlockedOnLeaving)
		{
			// The door unlocks only once the player has left the collider.
			isLocked = false;
		}
		isBeingUsed = false;
	}

	public virtual void Update()
	{
		for (int i = 0; i < gateSprites.Length; i++)
		{
			gateSprites[i].gameObject.SetActive(isLocked);
		}
		if (!hidesBaseSpriteWhenClosed)
		{
			return;
		}
		for (int j = 0; j < baseSprites.Length; j++)
		{
			baseSprites[j].gameObject.SetActive(!isLocked);
		}
	}

	public virtual void SetIsBossDoor(bool boss)
	{
		isBossDoor = boss;
	}

	public virtual void OnTriggerEnter2D(Collider2D c)
	{
		DoCollision(c);
	}

	public virtual void OnTriggerStay2D(Collider2D c)
	{
		DoCollision(c);
	}

	public virtual void OnTriggerExit2D(Collider2D c)
	{
		DoLeaveCollision(c);
	}

	public virtual void OnCollisionEnter2D(Collision2D c)
	{
		DoCollision(c.collider);
	}

	public virtual void OnCollisionStay2D(Collision2D c)
	{
		DoCollision(c.collider);
	}

	public virtual void OnCollisionExit2D(Collision2D c)
	{
		DoLeaveCollision(c.collider);
	}

	protected virtual void DoCollision(Collider2D c)
	{
		if (!isBeingUsed && c.gameObject.layer == Globals.LAYER_PLAYER)
		{
			GoToDestination();
		}
	}

	protected virtual void DoLeaveCollision(Collider2D c)
	{
		if (c.gameObject.layer == Globals.LAYER_PLAYER)
		{
			LeftExit();
		}
	}
}
