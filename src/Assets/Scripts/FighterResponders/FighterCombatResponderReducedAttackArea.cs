/*
 * Restricts combat to overlapping circles. A fight goes ahead only if the opponent's
 * collider-based circle meets a circle of actualCombatRadius around this object's collider center,
 * measured in the XY plane. A radius of zero or less allows every fight.
 */
using UnityEngine;

public class FighterCombatResponderReducedAttackArea : MonoBehaviour, FighterCombatResponder {

    /// <summary>
    /// Zero or less means no restriction; SetToColliderSize copies this object's own collider
    /// radius.
    /// </summary>
    public float actualCombatRadius = -1f;
    
    public void SetToColliderSize() {
        this.actualCombatRadius = this.GetObjectRadius(this.gameObject);
    }

    public bool ShouldCollideWith(GameObject obj) {
        return this.ShouldCollideWith(this.GetObjectCenter(obj), this.GetObjectRadius(obj));
    }

    public bool ShouldCollideWith(Vector3 otherCenter, float otherRadius) {
        Vector3 center = this.GetObjectCenter(this.gameObject);
        float sumRadius = otherRadius + this.actualCombatRadius;
        Vector3 dist = otherCenter - center;
        dist.z = 0;
        // For example, radii 0.5 and 0.3 with centers 0.7 apart give 0.49 ≤ 0.64, so they collide.
        return (dist.sqrMagnitude <= sumRadius * sumRadius);
    }

    public bool CombatWillStart(Fighter first, Fighter second) {
        if (this.actualCombatRadius <= 0) {
            return true;
        }
        Fighter otherFighter = (first == this.GetComponent<Fighter>() ? second : first);
        if (!this.ShouldCollideWith(otherFighter.gameObject)) {
            return false;
        }
        return true;
    }

    public bool CombatEnded(Fighter winner, Fighter loser) {
        return true;
    }

    protected Vector3 GetObjectCenter(GameObject f) {
        Vector3 center = f.transform.position;
        Collider2D collider = f.GetComponent<Collider2D>();
        if (collider != null) {
            center += (Vector3)collider.offset;
        }
        center.z = 0;
        return center;
    }

    protected float GetObjectRadius(GameObject f) {
        CircleCollider2D circleCollider = f.GetComponent<CircleCollider2D>();
        if (circleCollider != null) {
            return circleCollider.radius;
        } else {
            Collider2D collider = f.GetComponent<Collider2D>();
            if (collider != null) {
                // Colliders that are not circles use the mean of the world-bounds half-width and
                // half-height; extents of 1 and 0.5 give 0.75.
                return (collider.bounds.extents.x + collider.bounds.extents.y) / 2;
            }
        }
        // Without a collider the object counts as a point.
        return 0;
    }
}
