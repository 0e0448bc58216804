/*
 * Destruction hides every renderer in the children and removes only this component, so the
 * GameObject itself stays in the scene.
 */
using UnityEngine;

public class FighterNoRemove : Fighter {
	protected override void Destroy() {
		Component[] renderers = GetComponentsInChildren(typeof(Renderer));
		for(int i = 0; i < renderers.Length; i++) {
			(renderers[i] as Renderer).enabled = false;
		}
		
		Destroy(this);
	}
}
