/*
 * Plays deathMusic through the MusicController when its own fighter loses with no hit points left;
 * it never cancels a fight or a death.
 */
using UnityEngine;

public class FighterCombatResponderMusic : MonoBehaviour, FighterCombatResponder {

    public AudioClip deathMusic;

    public bool CombatEnded(Fighter winner, Fighter loser) {
        Fighter f = (this.GetComponent(typeof(Fighter)) as Fighter);
        if (loser == f && loser.GetHitPoints() <= 0) {
            MusicController.GetInstance().Play(this.deathMusic);
        }
        return true;
    }

    public bool CombatWillStart(Fighter first, Fighter second) {
        return true;
    }
}
