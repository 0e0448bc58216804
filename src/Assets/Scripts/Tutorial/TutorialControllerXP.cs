/*
 * Tutorial room that never advances past step 0 and switches to postKillText the first time the
 * player touches its trigger.
 */
using UnityEngine;

public class TutorialControllerXP : TutorialController {

	public string postKillText;
	
	protected bool showingPostKillText;

	public override void Start() {
		
		base.Start();
		
		maximumTutorialStep = 0;
		
	}

	protected override void PlayerTriggered(Collider2D c) {
		
		if (!showingPostKillText) {
			showingPostKillText = true;
			text.SetText(postKillText);
		}
		
	}

}
