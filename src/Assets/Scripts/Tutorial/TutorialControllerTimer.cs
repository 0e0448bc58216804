/*
 * Tutorial room where the first death clears the custom death text and shows killAllMonstersText.
 * After killAllMonstersDelay, every Fighter in the room's entity container dies. The step is
 * capped at 1, so later deaths restart that delay.
 */
using UnityEngine;

public class TutorialControllerTimer : TutorialController {
	
	public string deathText;
	public string killAllMonstersText;
	public float killAllMonstersDelay = 1;
	
	protected float timeUntilKillAllMonsters;
	
	public override void Start() {
		
		base.Start();
		
		maximumTutorialStep = 1;

	}
	
	public override void Update() {
		
		base.Update();
		
		if (timeUntilKillAllMonsters > 0) {
			
			timeUntilKillAllMonsters -= Time.deltaTime;
			
			if (timeUntilKillAllMonsters <= 0) {
				KillAllMonsters();
			}
			
		}

	}

	protected override void ActivateStep () {
		
		base.ActivateStep ();
		
		if (tutorialStep == 0) {

			GameGUI.GetInstance().SetCustomDeathText(deathText);
			
		} else if (tutorialStep == 1) {
			
			GameGUI.GetInstance().ClearCustomDeathText();
			text.SetText(killAllMonstersText);

			timeUntilKillAllMonsters = killAllMonstersDelay;

		}
		
	}

	protected virtual void KillAllMonsters () {

		Transform entityContainer = parentRoom.entityContainer;
		
		// Checks only direct children of entityContainer, calling Die on each one that has a
		// Fighter component.
		for (int i = 0; i < entityContainer.childCount; ++i) {
			
			Transform child = entityContainer.GetChild(i);
			Fighter fighterObj = child.GetComponent<Fighter>();
			
			if (fighterObj != null) {
				fighterObj.Die();
			}
			
		}

	}
	
}
