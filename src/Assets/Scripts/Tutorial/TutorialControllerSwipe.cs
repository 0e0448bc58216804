/*
 * Tutorial room that flings the player to the right flingDelay seconds after step 0 activates, and
 * hides its swipe indicator when the player enters the trigger.
 */
using UnityEngine;

public class TutorialControllerSwipe : TutorialController {

	public GameObject swipeIndicator;
	public float flingDelay = 0.5f;

	protected float timeUntilFling;

	public override void Update() {
		
		base.Update ();

		// Counts down whether or not the player is in this room, and fires once per activation.
		if ( timeUntilFling > 0) {
			
			timeUntilFling -= Time.deltaTime;
			
			if ( timeUntilFling <= 0) {
				Game.GetInstance().FlingPlayer( new Vector3(1, 0, 0) );
			}
			
		}

	}

	protected override void AssignRefsToExistingController (TutorialController existingTutorialController) {
		
		base.AssignRefsToExistingController (existingTutorialController);

		(existingTutorialController as TutorialControllerSwipe).swipeIndicator = this.swipeIndicator;

	}

	protected override void ActivateStep () {

		base.ActivateStep ();

		if (tutorialStep == 0) {
			
			timeUntilFling = flingDelay;

		}
		
	}

	protected override void PlayerTriggered(Collider2D c) {
		
		if (swipeIndicator != null) {
			swipeIndicator.SetActive(false);
		}
		
	}

}
