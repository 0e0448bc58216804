/*
 * Two-step tutorial room that gives the player an item through an explosion effect after a death.
 * Step 0 sets a custom death-screen text and hides the item and explosion. A death moves to step
 * 1, which shows addedItemText, blocks input through UpdateStep and, after itemAddDelay, starts
 * the explosion with this object as its listener. When the explosion reports it is middle-sized,
 * the item appears and input returns; the finished callback hides the explosion.
 */
using UnityEngine;

public class TutorialControllerItems : TutorialController, ExplosionSprite.ExplosionListener {

	public GameObject itemExplosion;
	public GameObject addedItem;
	public GameObject handIndicator;
	public string deathScreenText;
	public string addedItemText;
	public string postKillText;

	public float itemAddDelay = 1;

	protected float timeUntilAddItem;
	protected bool showingPostKillText;
	protected bool hasAddedItem;

	public override void Start() {
		
		base.Start();

		// Caps the sequence at step 1, so later deaths re-run step 1's activation instead of
		// advancing.
		maximumTutorialStep = 1;
		hasAddedItem = false;

	}
	
	public override void Update() {

		base.Update();
		
		// The item countdown waits until any pending step activation has fired, because
		// ActivateStep is what sets timeUntilAddItem.
		if (timeToActivateStep <= 0 && tutorialStep == 1 && timeUntilAddItem > 0) {
			
			timeUntilAddItem -= Time.deltaTime;

			if (timeUntilAddItem <= 0) {
				DoAddItem();
			}
			
		}
		
	}

	protected override void AssignRefsToExistingController (TutorialController existingTutorialController) {
		
		base.AssignRefsToExistingController (existingTutorialController);

		TutorialControllerItems existing = (existingTutorialController as TutorialControllerItems);
		existing.addedItem = addedItem;
		existing.itemExplosion = itemExplosion;
		existing.handIndicator = handIndicator;

	}

	protected override void UpdateStep(int step) {
		
		// Hmm, kind of a weird place to put it, but disable movement here
		if (step == 1 && !hasAddedItem) {
			// Repeats every frame at step 1 until the item is added; ExplosionIsMiddleSized turns
			// input back on.
			handIndicator.SetActive(false);
			Game.GetInstance().SetCanAcceptInput(false);
		}

	}

	public void ExplosionIsMiddleSized(ExplosionSprite explosion) {

		if (tutorialStep == 1) {

			addedItem.SetActive (true);

			hasAddedItem = true;

			handIndicator.SetActive(true);
			Game.GetInstance().SetCanAcceptInput(true);

		}

	}

	public void ExplosionFinished(ExplosionSprite explosion) {

		itemExplosion.SetActive(false);

	}

	protected override void PlayerTriggered(Collider2D c) {
		
		if (tutorialStep == 1 && !showingPostKillText) {
			// Shown once per step activation, because ActivateStep clears showingPostKillText.
			showingPostKillText = true;
			text.SetText(postKillText);
		}
		
	}

	protected override void ActivateStep () {

		base.ActivateStep ();

		if (tutorialStep == 0) {
			showingPostKillText = false;

			GameGUI.GetInstance().SetCustomDeathText(deathScreenText);

			addedItem.SetActive(false);
			itemExplosion.SetActive(false);

		}
		else if (tutorialStep == 1) {
			GameGUI.GetInstance().ClearCustomDeathText();
			showingPostKillText = false;
			text.SetText(addedItemText);
            timeUntilAddItem = itemAddDelay;
		}

	}

	protected virtual void DoAddItem () {

		itemExplosion.SetActive(true);
		
		ExplosionSprite explosion = itemExplosion.GetComponent<ExplosionSprite>();
		explosion.SetExplosionListener(this);
		explosion.BeginEffect ();

	}

}
