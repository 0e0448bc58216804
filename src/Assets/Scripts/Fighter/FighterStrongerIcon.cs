/*
 * An animated icon runs three sprite sequences in turn: fade-in, then idle, then fade-out. Each
 * frame Update checks whether the current sequence has run for delay × its length. Fade-in then
 * gives way to idle. Idle either loops or, with automaticallyFadesOut, starts fading out. When the
 * fade-out ends, the object is destroyed. FadeOut can also be called from outside to end the icon
 * early.
 */
using UnityEngine;

public class FighterStrongerIcon : AnimatedSprite {
	protected enum FSIState { FadingIn, Idle, FadingOut }
	protected FSIState state;
	public Sprite[] idleSprites;
	public Sprite[] fadeOutSprites;
	
	public bool automaticallyFadesOut = false;
	
	public Vector3 fighterOffset = new Vector3(0, .05f, -.1f);
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		
		state = FSIState.FadingIn;
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		
		float endTime = delay * sprites.Length;
		if(runTime >= endTime) {
			if(state == FSIState.FadingIn) {
				sprites = idleSprites;
				runTime = 0;
				state = FSIState.Idle;
			}
			else if(state == FSIState.Idle) {
				if(automaticallyFadesOut) {
					FadeOut();
				}
				else {
					runTime = 0;
				}
			}
			else if(state == FSIState.FadingOut) {
				Destroy(this.gameObject);
			}
		}
		
		// Resetting up every frame keeps the icon upright whatever rotation its parent has.
		transform.up = new Vector3(0,1,0);
	}
	
	public void FadeOut() {
		// Repeat calls do not restart a fade already in progress.
		if(state == FSIState.FadingOut) {
			return;
		}
		
		sprites = fadeOutSprites;
		runTime = 0;
		state = FSIState.FadingOut;
	}
}
