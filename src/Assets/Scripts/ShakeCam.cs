using UnityEngine;

// Shakes the main camera around where it stands, unless shaking is switched off (while it moves).
public class ShakeCam : MonoBehaviour
{
	public float shakeRadius = 0.1f;

	protected bool canShake = true;
	protected float shakeTimeRemaining;
	protected Vector3 restPosition;

	public void Shake(float time)
	{
		if (!canShake)
		{
			return;
		}

		if (shakeTimeRemaining <= 0)
		{
			restPosition = transform.position;
		}
		shakeTimeRemaining = Mathf.Max(shakeTimeRemaining, time);
	}

	public void SetCanShake(bool shake)
	{
		if (!shake && shakeTimeRemaining > 0)
		{
			shakeTimeRemaining = 0;
			transform.position = restPosition;
		}
		canShake = shake;
	}

	public void Update()
	{
		// No time passes while the game is paused: the view holds still until play resumes.
		if (shakeTimeRemaining <= 0 || Time.deltaTime <= 0)
		{
			return;
		}

		shakeTimeRemaining -= Time.deltaTime;
		if (shakeTimeRemaining > 0)
		{
			transform.position = restPosition + new Vector3(Random.Range(-shakeRadius, shakeRadius), Random.Range(-shakeRadius, shakeRadius), 0);
		}
		else
		{
			transform.position = restPosition;
		}
	}
}
