/*
 * Keeps this object at an offset from a followed transform with identity rotation each frame. The
 * offset starts as the position difference measured in Start and can be replaced, nudged, or set
 * relative to that initial value.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {

	public Transform shadowedTransform;
	public float offsetChangeSpeed = 30f;
	public bool shouldAutoAdjust = true;

	protected Vector3 offset;
	protected Vector3 initialOffset;

	public void Start()
	{
		// Without an assigned target, the parent is followed.
		if(shadowedTransform == null)
		{
			shadowedTransform = transform.parent;
		}

		offset = transform.position - shadowedTransform.transform.position;
		initialOffset = offset;
	}

	public void Update()
	{
		if(shadowedTransform != null)
		{
			if(shouldAutoAdjust)
			{
				transform.position = shadowedTransform.transform.position + offset;
				transform.rotation = Quaternion.identity;
			}
		}
	}

	public void SetOffset(Vector3 setOffset)
	{
		offset = setOffset;
	}

	public void AdjustOffsetFromInitial(Vector3 amount)
	{
		offset = initialOffset + amount;
	}

	public void AdjustOffsetFromInitial(float amountY)
	{
		offset = initialOffset + new Vector3(0, amountY, 0);
	}

	public void AdjustOffset(Vector3 amount)
	{
		offset += amount;
	}

	public void AdjustOffset(float amountY)
	{
		offset += new Vector3(0, amountY, 0);
	}

	public Vector3 GetOffset()
	{
		return offset;
	}

	public void MoveTowardsInitial(float scale)
	{
		// Scales the distance from the initial offset: 0.5 halves it, 0 snaps back, 1 leaves it
		// unchanged.
		offset = (offset - initialOffset) * scale + initialOffset;
	}
}
