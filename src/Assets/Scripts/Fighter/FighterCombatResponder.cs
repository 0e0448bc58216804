using UnityEngine;

// A component that takes part in its fighter's fights (the FighterCombatResponder* classes).
public interface FighterCombatResponder
{
	// false stops the fight before it starts
	bool CombatWillStart(Fighter first, Fighter second);

	// false spares the loser from dying
	bool CombatEnded(Fighter winner, Fighter loser);
}
