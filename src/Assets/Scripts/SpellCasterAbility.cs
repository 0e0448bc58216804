using UnityEngine;

// A class's ability (the bottom-left corner): while it is held, the fighter's SpellCaster casts.
public class SpellCasterAbility : MonoBehaviour, PlayerFighter.Ability
{
	public void ActivateAbility(PlayerFighter activator)
	{
		// The activator needs a SpellCaster. Automatic casting stays on only between activate and
		// deactivate.
		activator.GetComponent<SpellCaster>().SetCanAutomaticallyCastSpells(true);
	}

	public void DeactivateAbility(PlayerFighter activator)
	{
		activator.GetComponent<SpellCaster>().SetCanAutomaticallyCastSpells(false);
	}
}
