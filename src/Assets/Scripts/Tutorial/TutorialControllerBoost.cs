/*
 * Tutorial room for the boost tap. When step 0 activates, it waits flingDelay seconds and then
 * flings the player along flingDir. PlayerHitWall shows tapIndicator and slows time, and VisitRoom
 * ends both. The tutorial updater is added to the player on the first visit and removed on each
 * exit.
 */
using UnityEngine;

public class TutorialControllerBoost : TutorialController {
	
	public GameObject tapIndicator;
	public float flingDelay = 1;
	/// <summary>
	/// Stored as a Vector2, so the initializer's z is dropped; the fling normalizes it, turning (1,
	/// 1) into about (0.71, 0.71).
	/// </summary>
	public Vector2 flingDir = new Vector3(1, 1);
	public float wallDistanceToSlowFrom = 0.5f;
	public float slowTimeAmount = 0.01f;

	protected float timeUntilFling;
	protected float tapIndicatorShowTime;

	public void PlayerHitWall () {
		// The indicator lasts for the swipe controller's tappedTime. VisitRoom counts it down with
		// Time.deltaTime, which timeScale scales, so at 0.01 it takes about 100 times longer in
		// real time.
		tapIndicatorShowTime = Game.GetInstance().player.GetComponent<MoverSwipeController>().tappedTime;
		tapIndicator.SetActive (true);

		Time.timeScale = slowTimeAmount;
	}

	public override void VisitFirstTime() {

		base.VisitFirstTime();

		if (Game.GetInstance().PlayerIsAlive()) {
			// Added only on the first visit, while LeaveRoom removes it on every exit.
			Game.GetInstance().player.AddUpdater( GetComponent<MoverUpdaterTutorialBoost>() );
		}

	}

	public override void VisitRoom() {

		base.VisitRoom();

		if ( timeUntilFling > 0) {

			timeUntilFling -= Time.deltaTime;

			if ( timeUntilFling <= 0) {
				Game.GetInstance().FlingPlayer( new Vector3(flingDir.x, flingDir.y, 0).normalized );
			}

		}

		if ( tapIndicatorShowTime > 0) {

			tapIndicatorShowTime -= Time.deltaTime;

			// Ends the slow motion when the time runs out, the player is gone, or the swipe
			// controller is in its tap cooldown.
			if ( tapIndicatorShowTime <= 0 || !Game.GetInstance().PlayerIsAlive() || Game.GetInstance().player.GetComponent<MoverSwipeController>().IsInTapCooldownPeriod() ) {
				tapIndicator.SetActive(false);

				Time.timeScale = 1;
			}

		}

	}

	public override void LeaveRoom() {

		base.LeaveRoom();

		if (Game.GetInstance().PlayerIsAlive()) {
			Game.GetInstance().player.RemoveUpdater( GetComponent<MoverUpdaterTutorialBoost>() );
		}
		
	}

	protected override void AssignRefsToExistingController (TutorialController existingTutorialController) {
		
		base.AssignRefsToExistingController (existingTutorialController);
		
		(existingTutorialController as TutorialControllerBoost).tapIndicator = this.tapIndicator;

	}

	protected override void PlayerTriggered(Collider2D c) {

		if (tapIndicator != null) {
			tapIndicator.SetActive(false);
		}

	}

	protected override void ActivateStep () {

		base.ActivateStep ();

		if (tutorialStep == 0) {

			timeUntilFling = flingDelay;


		}

	}


}
