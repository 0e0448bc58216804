/*
 * Sets the global Time.timeScale while the player is inside this trigger and restores the scale
 * recorded on entry when it leaves or, optionally, taps. RevertSpeed clears canActivate, so a
 * tap-revert stays in effect until an exit with revertsOnLeave re-arms the area.
 */
using UnityEngine;

public class SpeedChangeArea : MonoBehaviour, InputController.Listener 
{
	public float speedToSet = 1.0f;
	public bool revertsOnLeave = true;
	public bool revertsOnTap = false;
	
	protected float entrySpeed;
	protected bool isActive = false;
	protected bool canActivate = false;

	public void Start()
	{
		canActivate = true;
		if(revertsOnTap)
		{
			InputController.GetInstance().AddListener(this);
		}
	}

	public void OnTriggerEnter2D(Collider2D c)
	{
		if(canActivate && c.GetComponent<PlayerMover>() != null)
		{
			// The restore value comes from the moment of entry, so nested or overlapping areas
			// restore whatever scale was current then.
			entrySpeed = Time.timeScale;
			Time.timeScale = speedToSet;
			isActive = true;
		}
	}

    //fixes speed not changing bug yay
    public void OnTriggerStay2D(Collider2D c)
    {
        // Reapplies the speed on every physics step while armed, keeping it set even if another
        // script changed it.
        if (canActivate && c.GetComponent<PlayerMover>() != null)
        {
            Time.timeScale = speedToSet;
        }
    }

    public void OnTriggerExit2D(Collider2D c)
	{
		if(revertsOnLeave && c.GetComponent<PlayerMover>() != null)
		{
			RevertSpeed();
			// Re-arming happens only here, so with revertsOnLeave off, one tap-revert disables the
			// area for good.
			canActivate = true;
		}
	}

	public void RevertSpeed()
	{
		isActive = false;
		canActivate = false;
		Time.timeScale = entrySpeed;
	}

	public bool InputTap(Vector3 pos)
	{
		if(revertsOnTap && isActive)
		{
			RevertSpeed();
		}

		//theoretically input would be handled elsewhere by now
		return false;
	}
	
	public bool InputSwipe(Vector3 direction, Vector3 startPos, Vector3 endPos)
	{
		//we don't need this right now
		return false;
	}
}
