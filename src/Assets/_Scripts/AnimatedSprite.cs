/*
 * Cycles a SpriteRenderer through an array of sprites over time. Frames use either one uniform
 * delay, or per-frame delays with the uniform delay filling in frames past the end of delays.
 * Start shows frame 0 and precomputes the cycle length. Update adds elapsed time, picks the frame
 * and treats a drop in the frame index as a wrap; it notifies any listener, and in clamp mode it
 * holds the frame shown before the wrap.
 */
using UnityEngine;

public class AnimatedSprite : MonoBehaviour {
	public float delay = 0.0166f;
	public Sprite[] sprites;
	public float[] delays;
	public string wrapMode = "loop";

	public interface Listener {
		void SpriteAnimationFinished(AnimatedSprite sprite);
	}
	protected Listener listener;
	protected float runTime = 0;
	protected float totalTime = 0;
	protected int previousSpriteIndex;
	protected bool hasFinished;

	public virtual void Start () {
		hasFinished = false;
		runTime = 0;
		RefreshSprite(0);
		totalTime = FindTotalTime();
	}
	
	public virtual void Update () {
		runTime += Time.deltaTime;

		int spriteIndex = FindSpriteIndex();
		// A lower index than the current frame means the cycle wrapped. In clamp mode the listener
		// hears only the first wrap; in loop mode it hears every wrap.
		if (spriteIndex < previousSpriteIndex){
			if (listener != null){
				if (wrapMode.Equals("clamp") && ! hasFinished){
					listener.SpriteAnimationFinished(this);
				} else if (wrapMode.Equals("loop")){
					listener.SpriteAnimationFinished(this);
				}
			}
			if (wrapMode.Equals("clamp")){
				spriteIndex = previousSpriteIndex;
			}
			hasFinished = true;
		}

		if (spriteIndex != previousSpriteIndex){
			RefreshSprite(spriteIndex);
		}
	}

	protected virtual void RefreshSprite(int index){
		SpriteRenderer renderer = GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		if (renderer != null){
			renderer.sprite = sprites[index];
		}
		previousSpriteIndex = index;
	}

	protected virtual float FindTotalTime(){
		if (delays.Length <= 0){
			return delay * sprites.Length;
		} else {
			float totalTime = 0;
			for (int i = 0; i < sprites.Length; i++){
				if (i < delays.Length){
					totalTime += delays[i];
				} else {
					totalTime += delay;
				}
			}
			return totalTime;
		}
	}

	protected virtual int FindSpriteIndex(){
		if (delays.Length <= 0){
			// With delay 0.0166 and 4 sprites, runTime 0.05 gives (int)3.01 = 3, so frame 3 shows;
			// at 0.07 it gives 4 % 4 = 0, back to the first frame.
			return ((int)(runTime / delay)) % sprites.Length;
		} else {
			float newRunTime = runTime % totalTime;
			float currentTime = 0;
			for (int i = 0; i < sprites.Length; i++){
				if (i < delays.Length){
					currentTime += delays[i];
				} else {
					currentTime += delay;
				}
				// Returns the first frame whose cumulative end time reaches the wrapped run time.
				// For example, delays {0.1, 0.2} and runTime 0.25 give a total of 0.3, and the
				// cumulative times 0.1 and then 0.3 select frame 1.
				if (currentTime >= newRunTime){
					return i;
				}
			}
			return sprites.Length - 1;
		}
	}
}
