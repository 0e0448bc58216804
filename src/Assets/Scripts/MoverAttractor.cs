/*
 * Each frame finds colliders within radius and aims every Mover found on them straight at this
 * object at that mover's base speed, optionally skipping movers whose Fighter shares this object's
 * faction.
 */
using UnityEngine;

public class MoverAttractor : MonoBehaviour {

	public float radius = 1.5f;
	public bool avoidAttractingMyFaction = true;

	protected Fighter fighter;
	/// <summary>
	/// At most 512 overlaps are reported per frame; any more are dropped.
	/// </summary>
	protected Collider2D[] hits = new Collider2D[512];

	public void Start() {
		fighter = GetComponent<Fighter>();
	}

	public void Update() {
		int hitCount = Physics2D.OverlapCircleNonAlloc(transform.position, radius, hits);
		for(int i = 0;i < hitCount;i++) {
			Mover m = hits[i].GetComponent<Mover>();
			if(m != null) {
				if(avoidAttractingMyFaction) {
					Fighter f = m.GetComponent<Fighter>();
					// With avoidAttractingMyFaction set, this object needs a Fighter, read in
					// Start.
					if(f != null && f.faction == fighter.faction) {
						continue;
					}
				}
				DoAttraction(m);
			}
		}
	}

	protected virtual void DoAttraction(Mover m) {
		if(m.gameObject != gameObject) {
			Vector3 dif = transform.position - m.transform.position;
			dif.z = 0;
			// Replaces the velocity instead of adding to it and uses the raw speed field, not the
			// updater-adjusted speed.
			m.SetVelocity(dif.normalized * m.speed);
		}
	}
}
