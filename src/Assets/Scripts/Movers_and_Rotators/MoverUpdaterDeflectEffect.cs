/*
 * Spawns visual effects on each wall deflection. The regular or the circle-wall prefab set is
 * used, and each effect is positioned, parented and optionally rotated by the flags at its index.
 * A particle burst follows.
 */
using UnityEngine;

public class MoverUpdaterDeflectEffect: MoverUpdater{
	public GameObject[] effectPrefabs;
	public GameObject[] effectPrefabsCircleWall;
	/// <summary>
	/// These flag arrays are read at the same index as whichever prefab array is used, so each must
	/// be at least as long as both prefab arrays.
	/// </summary>
	public bool[] parentToWorld;
	public bool[] rotateToCollisionNormal;
	public bool[] rotateToMoverNormal;
	public ParticleSystem deflectParticleSystem;
	
	override public void DeflectedFromWall( Vector3 normal, Collider2D collider ){
		GameObject[] effects = effectPrefabs;
		if( collider is CircleCollider2D )
			effects = effectPrefabsCircleWall;
		for( int i = 0; i < effects.Length; i++ ){
			GameObject prefab = effects[i];
			GameObject effect = (GameObject)Instantiate( prefab );
			// On a circular wall, the effect sits on the wall's centre at z -1, pushed toward the
			// mover by a third of the radius; for example, radius 3 gives a 1-unit offset.
			if( collider is CircleCollider2D ){
				Vector3 delta = transform.position - collider.transform.position;
				delta.z = 0;
				delta.Normalize();
				delta *= (collider as CircleCollider2D).radius / 3;
                effect.transform.position = collider.transform.position + new Vector3(0, 0, -1) + delta;
			}else{
                effect.transform.position = transform.position + new Vector3( 0, 0, 1 );
            }
			if( parentToWorld[i] ){
				effect.transform.parent = World.GetInstance().GetCurrentEntityContainer();
			}else{
				effect.transform.parent = transform;
			}
			float theta = 0;
			// The collision normal takes precedence over the mover's direction when both flags are
			// set.
			if( rotateToCollisionNormal[i] ){
				theta = Mathf.Atan2( normal.y, normal.x );
			}else if( rotateToMoverNormal[i] ){
				Vector3 delta = GetComponent<Mover>().GetMovementDirection();
				theta = Mathf.Atan2( delta.y, delta.x );
			}
			
			if( rotateToCollisionNormal[i] || rotateToMoverNormal[i] )
				effect.transform.rotation = Quaternion.Euler( new Vector3( 0, 0, Mathf.Rad2Deg * theta ) );
		}
		if( deflectParticleSystem != null ){
			// Emits a one-off burst whose count is the system's emission rate, truncated to an
			// integer.
			deflectParticleSystem.Emit( (int)deflectParticleSystem.emissionRate );
		}
	}
}
