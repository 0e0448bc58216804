using UnityEngine;

// A bar sprite shown at a fraction of its full width (a meter), easing to a new width if asked.
public class ClippedSprite : MonoBehaviour
{
	public float widthChangeSpeed = 5;

	protected float fullWidth;
	protected float currentFraction = 1;
	protected float targetFraction = 1;

	public void Awake()
	{
		fullWidth = transform.localScale.x;
	}

	public void SetTargetWidth(float percent, bool animate)
	{
		targetFraction = Mathf.Clamp(percent, 0, 1);
		if (!animate)
		{
			SetWidth(targetFraction);
		}
	}

	public void Update()
	{
		SetWidth(Mathf.Lerp(currentFraction, targetFraction, Time.deltaTime * widthChangeSpeed));
	}

	protected void SetWidth(float fraction)
	{
		currentFraction = fraction;
		Vector3 scale = transform.localScale;
		scale.x = fullWidth * fraction;
		transform.localScale = scale;
	}
}
