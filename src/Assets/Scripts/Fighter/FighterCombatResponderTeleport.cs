/*
 * Moves a fighter to a random spot free of walls after a fight it won or lost, as set by two
 * flags. CombatEnded calls Teleport, which asks GetSafeTeleportPosition for a destination.
 * Teleport then moves through a Mover when there is one, or sets the transform directly. It spawns
 * the optional effect prefabs at the old and new positions and plays a teleport sound. The
 * position search tries up to ten random points in the playable area and falls back to the current
 * position.
 */
using UnityEngine;

public class FighterCombatResponderTeleport : MonoBehaviour, FighterCombatResponder {
	public bool teleportsOnWin = false;
	public bool teleportsOnLoss = false;
	public GameObject spawnedPrefabSource;
	public GameObject spawnedPrefabDestination;
	
	public AudioClip[] teleportSounds;

	public float maxTeleportRadius = -1;
	
	/// <summary>
	/// Returns false only when a teleport happened; every other outcome returns true.
	/// </summary>
	public bool CombatEnded(Fighter winner, Fighter loser) {
		Fighter me = GetComponent(typeof(Fighter)) as Fighter;
		
		if(teleportsOnWin && winner == me) {
			Teleport();
			return false;
		}
		else if(teleportsOnLoss && loser == me && !winner.isBoss) {
			Teleport();
			return false;
		}
		
		return true;
	}


	public bool CombatWillStart(Fighter first, Fighter second) {
		return true;
	}
	
	public void Teleport() {
		// Taken before moving so the source prefab appears where the fighter left from.
		Vector3 startPos = transform.position;
		Vector2 safePosition = GetSafeTeleportPosition();
				
		Mover m = GetComponent(typeof(Mover)) as Mover;
		if(m != null) {
			m.MoveTo(safePosition);
			if(m is PlayerMover && !m.movementEnabled) {
				// A random angle from 0 to 2π gives a unit direction, so a player whose movement
				// is disabled is flung away from the arrival point at random.
				float randomAngle = Random.Range(0, Mathf.PI * 2);
				(m as PlayerMover).Fling(new Vector3(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle), 0));
			}
		}
		else {
			transform.position = safePosition;
		}
		
		if(spawnedPrefabSource != null) {
			GameObject newObj = (GameObject)Instantiate(spawnedPrefabSource);
			newObj.transform.position = startPos;
			
			Vector3 newScale = newObj.transform.localScale;
			// Random.Range with ints excludes the top value, giving 0 to 9; values 0 to 4 flip the
			// effect horizontally, so half the time it is mirrored.
			newScale.x *= (Random.Range(0,10) < 5 ? -1 : 1);
			newObj.transform.localScale = newScale;
		}
		if(spawnedPrefabDestination != null) {
			GameObject newObj = (GameObject)Instantiate(spawnedPrefabDestination);
			newObj.transform.position = safePosition;
			
			Vector3 newScale = newObj.transform.localScale;
			newScale.x *= (Random.Range(0,10) < 5 ? -1 : 1);
			newObj.transform.localScale = newScale;
		}
		
		Globals.PlaySound(GetComponent<AudioSource>(), teleportSounds);
	}
	
	public Vector2 GetSafeTeleportPosition() {
		//wall positions are in whole numbers, so move all positions by half so that they align
		Vector2 minPos = (Vector2)(World.GetInstance().GetPlayableMinPosition() + new Vector3(.5f, .5f, 0));
		Vector2 maxPos = (Vector2)(World.GetInstance().GetPlayableMaxPosition() - new Vector3(.5f, .5f, 0));
		
		Vector3 currentPos = transform.position;
		Vector2 randomPos = new Vector2(currentPos.x, currentPos.y);
		
		// The bounds-based radius and centre are kept only for colliders that are neither circles
		// nor boxes.
		float radius = (GetComponent<Collider2D>().bounds.size.x) / 2f;
		Vector2 radiusOffset = GetComponent<Collider2D>().bounds.center;
		
		if(GetComponent<Collider2D>() is CircleCollider2D) {
			radius = (GetComponent<Collider2D>() as CircleCollider2D).radius;
			radiusOffset = (GetComponent<Collider2D>() as CircleCollider2D).offset;
		}
		else if(GetComponent<Collider2D>() is BoxCollider2D) {
			radius = (GetComponent<Collider2D>() as BoxCollider2D).size.x / 2f;
			radiusOffset = (GetComponent<Collider2D>() as BoxCollider2D).offset;
		}
		// The collider offset is local, so it is scaled by the transform scale before being added
		// to world candidate points; the radius is not scaled.
		radiusOffset.x *= transform.localScale.x;
		radiusOffset.y *= transform.localScale.y;
		
		bool foundPosition = false;
		// At most ten candidates are tried, which bounds the cost when the level is crowded with
		// walls.
		for(int i = 0; !foundPosition && i < 10; i++) {
			randomPos = new Vector2(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y));
			// A negative maxTeleportRadius (the default -1) means no limit. Otherwise each axis is
			// clamped to a square around the current position, e.g. x=3, radius 2, sample 7 gives
			// 5.
			if(maxTeleportRadius >= 0) {
				randomPos.x = Mathf.Clamp(randomPos.x, currentPos.x - maxTeleportRadius, currentPos.x + maxTeleportRadius);
				randomPos.y = Mathf.Clamp(randomPos.y, currentPos.y - maxTeleportRadius, currentPos.y + maxTeleportRadius);
			}
			// The candidate is safe when a circle the size of the collider, placed at the
			// candidate plus the offset, touches nothing on the walls layer.
			Collider2D hit = Physics2D.OverlapCircle(randomPos + radiusOffset, radius, Globals.LAYER_MASK_WALLS);
			if(hit == null) {
				//no hit, safe position
				foundPosition = true;
				break;
			}
		}
		// If all ten tries hit walls, the fighter stays where it is.
		if(!foundPosition) {
			randomPos = new Vector2(currentPos.x, currentPos.y);
		}
		
		return randomPos;
	}
}
