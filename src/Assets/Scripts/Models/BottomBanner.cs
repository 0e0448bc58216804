using UnityEngine;

public class BottomBanner : MonoBehaviour 
{
	public float appearSpeed = 1.0f; //this should really be affected by Time.deltaTime but this works too for our purposes
	public bool positionAtTop = false;

	protected Vector3 startPos;

	public void Start()
	{
		//scale me to fit
		float ourWidth = GetComponent<SpriteRenderer>().bounds.size.x/transform.lossyScale.x;
		float screenWidth = Globals.GetScreenSize().x;
		float scale = screenWidth/ourWidth;
		transform.localScale = new Vector3(scale, scale, 1);

		// Taken after scaling and before the offset, so this is the resting spot.
		startPos = transform.localPosition;

		//move me down to the bottom automatically if I animate
		if(appearSpeed >= 0)
		{
			// Starts 1.5 banner heights off-screen. A negative appearSpeed leaves it in place.
			transform.localPosition += new Vector3(0, 
			                                       GetComponent<SpriteRenderer>().bounds.size.y * (positionAtTop ? 1.5f : -1.5f), 
			                                       0);
		}
	}

	public void Update()
	{
		//appear!
		if(appearSpeed >= 0 && transform.localPosition != startPos)
		{
			// t rises with level time, so the banner speeds up and snaps home once t reaches 1.
			transform.localPosition = Vector3.Lerp(transform.localPosition, 
			                                       startPos, 
			                                       Time.timeSinceLevelLoad * appearSpeed);
		}
	}
}
