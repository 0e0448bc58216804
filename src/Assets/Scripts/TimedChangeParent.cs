using UnityEngine;

//
// This class allows for a game object to change its parent after a certain amount
// of time has elapsed (i.e. to create special effects, etc.)
//
public class TimedChangeParent : MonoBehaviour
{
	//
	// These public variables can be modified within the Unity editor.
	//
	public Transform newParent;

	//
	// These protected variables are for managing the timing of the change.
	//
	protected float lifetime;
	/// <summary>
	/// Keeps the change to a single time; Destroy(this) only takes effect at the end of the frame.
	/// </summary>
	protected bool changedParent;

	//
	// These public variables can be modified within the Unity editor.
	//
	public float timeUntilChange = 0.5f;

	//
	// Update is called once per frame.
	//
	public virtual void Update()
	{
		//
		// Update the lifetime.
		//
		lifetime += Time.deltaTime;

		//
		// Check if we should change the parent.
		//
		if (lifetime >= timeUntilChange && !changedParent)
		{
			//
			// Remember that we did change.
			//
			changedParent = true;

			//
			// Change the transform parent.
			//
			if (newParent != null)
			{
				// An assigned newParent takes precedence. With neither a newParent nor a current
				// parent, nothing moves, but the component is still removed. Only this component
				// is destroyed, not the game object.
				transform.parent = newParent;
			}
			else if (transform.parent != null)
			{
				//
				// The transform has a parent component, so go up 1 level.
				// This means its parent's parent becomes its parent.
				//
				transform.parent = transform.parent.parent;
			}

			//
			// Deactivate the effect.
			//
			Destroy(this);
		}
	}
}
