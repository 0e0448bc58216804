/*
 * Slides a cutoff window across the material each frame, wrapping back around after 1. Example:
 * 0.98 + 0.05 gives 1.03, which becomes 0.03.
 */
using UnityEngine;

public class SpriteAlphaCutoffAnimator : MonoBehaviour
{
	public float changeSpeed = 1.0f;
	public float alphaCutoffRange = 0.1f;
	public bool startsAnimatingAutomatically = true;

	protected float alphaMin = 0;
	protected bool animating = false;

	public void Start()
	{
		 animating = startsAnimatingAutomatically;
	}

	public void Update()
	{
		if(animating)
		{
			alphaMin += Time.deltaTime * changeSpeed;
			if(alphaMin >= 1)
			{
				alphaMin--;
			}

			Material m = GetComponent<Renderer>().material;
			m.SetFloat("_CutOffMin", alphaMin);
			// The window's upper edge can exceed 1 by up to alphaCutoffRange.
			m.SetFloat("_CutOffMax", alphaMin + alphaCutoffRange);
		}
	}

	public void SetAnimating(bool animate)
	{
		animating = animate;
	}

}
