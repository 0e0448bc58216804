/*
 * Destroys its GameObject once it has lived longer than lifespan seconds, or sooner when it leaves
 * the room bounds. Counting only runs while beginCountdown is set, and BeginCountdown can set it
 * later.
 */
using UnityEngine;

public class LimitedLifeObject : MonoBehaviour {

	public bool beginCountdown = true;
	
	public float lifespan = 1;
	protected float lifetime;
	
	public bool destroyWhenOutOfBounds = true;
	
	// Use this for initialization
	public void Start () {
		lifetime = 0;
	}
	
	// Update is called once per frame
	public void Update () {
		if(!beginCountdown) {
			return;
		}
		
		lifetime += Time.deltaTime;
		
		if(lifetime > lifespan) {
			Destroy(this.gameObject);
		}
		else if(destroyWhenOutOfBounds && !Globals.IsWithinRoomBounds(transform.localPosition)) {
			Destroy(this.gameObject);
		}
	}
	
	public void BeginCountdown() {
		beginCountdown = true;
	}
}
