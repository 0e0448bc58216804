/*
 * On each wall deflection, spawns a copy of spellPrefab at the mover's position plus
 * positionOffset inside the current entity container, and has it consumed right away by this
 * object's Fighter.
 */
using UnityEngine;

public class MoverUpdaterWallCaster: MoverUpdater{
	public Spell spellPrefab;
	public Vector3 positionOffset;

	override public void DeflectedFromWall( Vector3 normal, Collider2D collider ){
		GameObject spell;
		base.DeflectedFromWall( normal, collider );
		Fighter caster = GetComponent<Fighter>();
		spell = (GameObject)Instantiate(spellPrefab.gameObject);
		spell.transform.position = transform.position + positionOffset;
		spell.transform.parent = World.GetInstance().GetCurrentEntityContainer();
		spell.GetComponent<Spell>().ConsumedByFighter( caster );
	}
}
