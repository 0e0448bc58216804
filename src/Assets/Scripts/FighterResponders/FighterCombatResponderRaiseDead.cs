/*
 * Spawner responder with no behavior of its own; every setting comes from the base class.
 */
using UnityEngine;

public class FighterCombatResponderRaiseDead : FighterCombatResponderSpawner {

}
