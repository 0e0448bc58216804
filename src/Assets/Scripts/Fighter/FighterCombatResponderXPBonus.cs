/*
 * When its own fighter wins and the loser has no hit points left, it scales the experience that
 * kill awards by experienceMultiplier; it never blocks a fight.
 */
using UnityEngine;

public class FighterCombatResponderXPBonus : MonoBehaviour, FighterCombatResponder {
	public float experienceMultiplier = 1.25f;

	public bool CombatWillStart(Fighter first, Fighter second) {
		return true;
	}
	
	public bool CombatEnded(Fighter winner, Fighter loser) {
		if(winner == GetComponent<Fighter>()) {
			if(loser.GetHitPoints() <= 0) {
				loser.experienceEarnedForKillingMultiplier *= experienceMultiplier;
			}
		}
		
		return true;
	}
}
