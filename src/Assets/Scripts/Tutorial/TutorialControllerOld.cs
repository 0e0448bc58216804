/*
 * Tutorial room whose step sets a weapon, a barrier and two indicators every frame, and which cuts
 * the room timer while the player is in its trigger. It sets no maximum step, so every death
 * advances further; steps 2 and above open the barrier.
 */
using UnityEngine;

public class TutorialControllerOld : TutorialController {

	public GameObject weapon;
	public GameObject barrier;
	public GameObject powIndicator;
	public GameObject timeIndicator;
	public float timeToReduceTo = 5f;

	protected override void UpdateStep(int step) {

		if (step == 0) {

			weapon.SetActive(false);
			barrier.SetActive(true);

			// The pow indicator shows at step 0 only when there is no player object.
			powIndicator.SetActive( Game.GetInstance().player == null);

			timeIndicator.SetActive(false);

		}
		else if (step == 1) {

			if (weapon != null) {
				weapon.SetActive(true);
			}

			if (barrier != null) {
				barrier.SetActive(true);
			}

			if (powIndicator != null) {
				powIndicator.SetActive(false);
			}

			if (timeIndicator != null && World.GetInstance().GetCurrentRoom() != null) {
				timeIndicator.SetActive ( World.GetInstance().GetCurrentRoom().GetTimeRemaining() <= timeToReduceTo );
			}

		}
		else {

			if (weapon != null) {
				weapon.SetActive(true);
			}
			
			if (barrier != null) {
				barrier.SetActive(false);
			}

			if (powIndicator != null) {
				powIndicator.SetActive(false);
			}
			
			if (timeIndicator != null) {
				timeIndicator.SetActive(false);
			}

		}

	}

	protected override void PlayerTriggered(Collider2D c) {

		timeIndicator.SetActive(true);

		if ( World.GetInstance().GetCurrentRoom().GetTimeRemaining() > timeToReduceTo) {
			
			// Per-frame multiplier capped at 0.5. At 60 fps, deltaTime * 60 is about 1, so the
			// time halves each frame; at 240 fps the multiplier is 0.25. Example: 12 seconds
			// become 6, while 8 become 4, below timeToReduceTo.
			float multiplier = Mathf.Min ( Time.deltaTime * 60, 0.5f );

			World.GetInstance().GetCurrentRoom().SetTimeRemaining( World.GetInstance().GetCurrentRoom().GetTimeRemaining() * multiplier );

		}

	}

	protected override void AssignRefsToExistingController (TutorialController existingTutorialController) {
		
		// Does not call the base, so unlike the other subclasses it hands over only these four
		// objects, not the text or parent room.
		TutorialControllerOld existing = (existingTutorialController as TutorialControllerOld);
		existing.weapon = weapon;
		existing.barrier = barrier;
		existing.powIndicator = powIndicator;
		existing.timeIndicator = timeIndicator;
		
	}


}
