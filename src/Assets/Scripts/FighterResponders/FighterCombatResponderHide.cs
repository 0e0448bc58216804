/*
 * When its own fighter loses with no hit points left, optionally hides every renderer and removes
 * the Fighter component. It returns false so that RespondToFight skips Die and no explosion
 * appears.
 */
using UnityEngine;

public class FighterCombatResponderHide : MonoBehaviour, FighterCombatResponder {

    public bool hidesRenderer = true;

    public bool CombatEnded(Fighter winner, Fighter loser) {
        Fighter f = (this.GetComponent(typeof(Fighter)) as Fighter);
        if (loser == f && loser.GetHitPoints() <= 0) {
            if (this.hidesRenderer) {
                Component[] cList = this.GetComponentsInChildren(typeof(Renderer));
                for (int i = 0; i < cList.Length; i++) {
                    (cList[i] as Renderer).enabled = false;
                }
            }
            Destroy(f);
            return false;
        }
        return true;
    }

    public bool CombatWillStart(Fighter first, Fighter second) {
        return true;
    }
}
