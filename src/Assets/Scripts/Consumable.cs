/*
 * Counts activations by qualifying fighters touching this object's trigger or collider, plays a
 * sound on each, and removes the object once its use limit is reached. Every contact callback
 * funnels into DoCollision or DoLeaveCollision. These resolve the collider to a Fighter, either
 * directly or through a FighterPickupExtender, filter it with IsAcceptibleFighter, and track it in
 * activatorList, so a fighter that stays in contact activates only once until it leaves.
 * ConsumedByFighter increments timesUsed and calls TryDestroy at the limit. TryDestroy either
 * destroys at once or hides every child renderer and sets waitingOnDestroy, so that Update
 * destroys the object after the AudioSource stops. Subclasses extend ConsumedByFighter and
 * ExitedByFighter.
 */
using UnityEngine;
using System.Collections;

public class Consumable : LevelObject {

	public int requiredFaction; // -1 any faction
	public bool onlyActivatedByPlayer;

	public AudioClip[] activateSounds;

	public int useCount = 1; // -1 infinite
	public bool destroyAfterUse = true;
	public bool waitUntilSoundFinishesToDestroy = true;
	
	protected ArrayList activatorList;
	protected int timesUsed;

	protected bool waitingOnDestroy;

	public virtual void Awake()
	{
		activatorList = new ArrayList();
		waitingOnDestroy = false;
		timesUsed = 0;
	}
	
	public virtual void Update()
	{
		// Wish AudioSource.onFinish() existed
		if (waitingOnDestroy) {
			// Polled every frame because the end of a clip raises no event; TryDestroy sets the
			// flag only when an AudioSource exists, so this lookup finds one.
			if (GetComponent<AudioSource>().isPlaying == false) {
				DoDestroy();
			}
		}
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
		// A negative useCount means unlimited uses; with useCount 1, any contact after the first
		// use returns here.
		if (useCount >= 0 && timesUsed >= useCount) {
			return;
		}

		Fighter f = c.GetComponent<Fighter>();
		
		if (f == null) {
			FighterPickupExtender fpe = c.GetComponent<FighterPickupExtender>();
			if (fpe != null) {
				f = fpe.GetFighter();
			}
		}
	
		if (IsAcceptibleFighter(f) && activatorList.Contains(f) == false) {
			activatorList.Add(f);
			ConsumedByFighter(f);
		}
	}
	
	protected virtual void DoLeaveCollision(Collider2D c)
	{
		Fighter f = c.GetComponent(typeof(Fighter)) as Fighter;
		if (f == null) {
			FighterPickupExtender fpe = c.GetComponent<FighterPickupExtender>();
			if (fpe != null) {
				f = fpe.GetFighter();
			}
		}
		
		// Might not be a fighter
		if (IsAcceptibleFighter(f) == true && activatorList.Contains(f) == true) {
			activatorList.Remove(f);
			ExitedByFighter(f);
		}
	}
	
	/// <summary>
	/// While Game's player is null, every fighter is rejected, not only non-player ones.
	/// </summary>
	protected virtual bool IsAcceptibleFighter(Fighter f) {
		return f != null && 
			(requiredFaction < 0 || 
			 f.faction == requiredFaction)
			&&
			(Game.GetInstance().player != null && 
			 (onlyActivatedByPlayer == false ||
			  f.gameObject == Game.GetInstance().player.gameObject));
	}
	
	public virtual void ConsumedByFighter(Fighter f)
	{
		timesUsed++;
		Globals.PlaySound(GetComponent<AudioSource>(), activateSounds);
		
		if (useCount >= 0 && timesUsed >= useCount && destroyAfterUse) {
			TryDestroy();
		}
	}
	
	protected virtual void ExitedByFighter(Fighter f)
	{
	}
	
	protected virtual void TryDestroy()
	{
		if (waitUntilSoundFinishesToDestroy && 
		    GetComponent<AudioSource>() != null && activateSounds.Length > 0) {
		
			Component[] allRenderers = GetComponentsInChildren(typeof(Renderer));
			for (int i=0; i<allRenderers.Length; i++) {
				(allRenderers[i] as Renderer).enabled = false;
			}
				
			waitingOnDestroy = true;
		}
		else {
			DoDestroy();
		}
	}
	
	protected virtual void DoDestroy()
	{
		Destroy(gameObject);
	}
}
