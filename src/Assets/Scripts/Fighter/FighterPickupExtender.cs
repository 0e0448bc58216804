/*
 * A trigger that widens a fighter's gear-pickup reach by the saved magnet level. It must start as
 * a child of the fighter. Start moves it up to the fighter's parent, copies the fighter's scale
 * and collider offset, and sizes its circle to the fighter's radius plus level ×
 * magnetBonusRadiusMultiple. Update then follows the fighter's position each frame. Any trigger or
 * collision contact with a FighterGear passes that gear to the fighter. Once the fighter is gone
 * or dying, the object destroys itself.
 */
using UnityEngine;

public class FighterPickupExtender : MonoBehaviour {
	
	protected Fighter fighter;
	public float magnetBonusRadiusMultiple = .05f;

	// Use this for initialization
	public void Start () {
		int magnetLevel = SaveSystem.GetMagnetBonusAmount();
		
		//no bonus
		if(magnetLevel <= 0) {
			// With no magnet level the whole object is removed, not just this component.
			Destroy(this.gameObject);
			return;
		}
		
		fighter = transform.parent.GetComponent<Fighter>();
		// Detaching keeps the fighter's own transform changes from being applied twice, so
		// position is copied by hand in Update. Example: level 4 with multiple .05 adds 0.2 to the
		// radius.
		transform.parent = transform.parent.parent;
		transform.localScale = fighter.transform.localScale;
		
		CircleCollider2D col = GetComponent<CircleCollider2D>(); //assumes circle collider
		col.radius = GetObjectRadius(fighter.gameObject) + magnetLevel * magnetBonusRadiusMultiple;
		col.offset = fighter.GetComponent<Collider2D>().offset;
	}
	
	public void Update() {
		if(FighterIsDead()) {
			Destroy(this.gameObject);
			return;
		}
		transform.position = fighter.transform.position;
	}
	
	public Fighter GetFighter() {
		return fighter;
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D c) {
		DoCollision(c);
	}
	protected virtual void OnTriggerStay2D(Collider2D c) {
		DoCollision(c);
	}
	protected virtual void OnCollisionEnter2D(Collision2D c) {
		DoCollision(c.collider);
	}
	protected virtual void OnCollisionStay2D(Collision2D c) {
		DoCollision(c.collider);
	}
	
	protected virtual void DoCollision(Collider2D c) {
		if(FighterIsDead()) {
			return;
		}
		
		FighterGear fg = c.GetComponent(typeof(FighterGear)) as FighterGear;
		if(fg != null) {
			fighter.PickupFighterGear(fg);
		}
	}
	
	protected bool FighterIsDead() {
		return fighter == null || fighter.IsDying();
	}

	protected float GetObjectRadius(GameObject f) {
		CircleCollider2D c = f.GetComponent<CircleCollider2D>();
		if(c != null) {
			return c.radius;
		}
		
		Collider2D b = f.GetComponent<Collider2D>();
		if(b != null) {
			// For colliders that are not circles, the average of the half-extents is used, e.g.
			// extents .3 and .5 give .4.
			return (b.bounds.extents.x + b.bounds.extents.y) / 2f;
		}
		
		return 0;
	}
}
