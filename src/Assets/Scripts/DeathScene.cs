/*
 * Empty component: holds no state and has no behaviour.
 */
using UnityEngine;

public class DeathScene : MonoBehaviour {

	public DeathScene () {
	}
}
