/*
 * Moves a game object each frame along a velocity, stops it at walls found by raycasting and keeps
 * it inside the world's playable area. Update calls CalculateMovement, which derives velocity,
 * distance, time, direction and target position in turn, passing each through every registered
 * MoverUpdater in list order, with the MoverPattern turning direction and distance into a
 * position. A wall hit shortens the move and leads to DeflectFromWall, which reflects the
 * direction and notifies the updaters. The collision callbacks feed the overridable DoCollision
 * hook, and collidingWallList decides whether the last position counts as safe.
 */
using UnityEngine;
using System.Collections;

public class Mover : MonoBehaviour {

	/// <summary>
	/// When set, PerformCollisionTests skips its raycast unless forced, and GetClampedPosition
	/// returns positions unclamped.
	/// </summary>
	public bool ignoresWalls;
	public bool orientsForwards;
	public bool randomStartingDirection;
	public AudioClip[] deflectSounds;
	public bool doNotZSort;

	/// <summary>
	/// lastPosition is the clamped position from before the most recent move; lastSafePosition only
	/// follows it while collidingWallList is empty.
	/// </summary>
	protected Vector3 lastPosition;
	protected Vector3 lastSafePosition;
	protected ArrayList collidingWallList;
	protected MoverPattern pattern;
	/// <summary>
	/// Random 0..1 added to Time.time in GetUpdateMovementTime, so objects sharing a pattern are
	/// out of phase.
	/// </summary>
	protected float timeOffset;
	protected ArrayList moverUpdaters;
	protected float startingZ;
	/// <summary>
	/// Collider offset scaled by local scale, added to the position to find the raycast origin.
	/// </summary>
	protected Vector2 wallCollisionCenter;

	protected float floatHeight;

	/// <summary>
	/// Updaters are registered before GetUpdateSpeed runs so their speed changes reach the initial
	/// velocity, and velocity must be nonzero before SetMovementDirection because that method keeps
	/// the current magnitude.
	/// </summary>
	public virtual void Awake () {
		// A pattern must be set here or through SetPattern before the first movement update,
		// because GetUpdateMovementTargetPosition calls it without a null check.
		pattern = GetComponentInChildren (typeof(MoverPattern)) as MoverPattern;
		collidingWallList = new ArrayList ();
		moverUpdaters = new ArrayList ();
		MoverUpdater[] updaters = GetComponentsInChildren<MoverUpdater>();
		for(int i = 0;i < updaters.Length;i++) {
			AddUpdater(updaters[i]);
		}

		timeOffset = Random.Range (0.0f, 1.0f);

		// Only the magnitude matters here; SetMovementDirection rotates it onto the chosen
		// direction.
		velocity = new Vector3(GetUpdateSpeed(),0,0);
		if(randomStartingDirection) {
			SetMovementDirection(new Vector3(
				Random.Range(-1.0f,1.0f),
				Random.Range(-1.0f,1.0f),
				0
			).normalized);
		} else if(randomStartingFacing) {
			// A coin flip reverses startingDirection; with the default (0,1) the object starts
			// moving up or down.
			SetMovementDirection((Random.Range(0.0f,1.0f) >= 0.5f ? -1.0f : 1.0f) * startingDirection.normalized);
		} else {
			SetMovementDirection(startingDirection.normalized);
		}

		// Runs last in Awake; a negative wallCollisionRadius is replaced by a size derived from
		// the collider.
		FindCollisionProperties();
	}

	public virtual void Start () {
		// Captured for ZSortPosition, which computes every later z from this base.
		startingZ = transform.position.z;
		normalPatternPos = transform.position;
		if(!movementEnabled) {
			// A disabled mover starts at rest, so enabling it later does nothing visible until
			// something sets a velocity.
			velocity = Vector3.zero;
		}
		RefreshLastPosition();
	}

	public virtual void Update () {
		// Don't update if this isn't enabled, or the world doesn't exist
		// (this prevents flung wands from being far away from the world and immediately colliding with a wall)
		if(!movementEnabled || World.GetInstance() == null) {
			return;
		}
		// Don't update if this object's room isn't the current room.
		if(transform.parent != null && transform.parent.parent != null && transform.parent.parent.GetComponent<Room>() != null && transform.parent.parent.GetComponent<Room>() != World.GetInstance().GetCurrentRoom()) {
			return;
		}
		// Don't update if the game is paused!
		if(Time.timeScale == 0) {
			return;
		}

		// forceCollisionTests is false, so ignoresWalls movers skip the wall raycast.
		MoverUpdateData data = CalculateMovement(transform.position, velocity, Time.time, Time.deltaTime, false);
		// The updater-adjusted velocity is stored back, so updater changes carry into the next
		// frame.
		velocity = data.targetVelocity;
		Vector3 newPos = data.targetPosition;

		if(data.collisionData.collider != null) {
			// The position was already pulled short of the wall by PerformCollisionTests;
			// deflecting only turns the velocity for the next frame.
			DeflectFromWall(data.collisionData.collisionNormal, data.collisionData.collider);
		}

		// Called before the transform moves, so lastPosition holds the pre-move position used as
		// the retreat reference in FindCollisionFreePosition.
		RefreshLastPosition();
		transform.position = newPos;
		// Updater rotation is applied first; orientsForwards below overwrites it when set.
		transform.localRotation = GetUpdateMovementTargetRotation(transform.localRotation.eulerAngles.z);

		// Set the normal position, which is used if hovering (for example)
		normalPatternPos = transform.position + velocity;

		if(orientsForwards) {
			transform.up = GetMovementDirection();
			Vector3 currentRotation = transform.localRotation.eulerAngles;
			// Setting transform.up can tilt the object on x and y; zeroing them keeps only the
			// rotation about z.
			currentRotation.x = 0;
			currentRotation.y = 0;
			transform.localRotation = Quaternion.Euler(currentRotation);
		}
	}

	public virtual Vector3 GetMovementDirection() {
		return velocity.normalized;
	}

	/// <summary>
	/// Keeps the current speed and takes the direction from dir, which must be unit length to keep
	/// that speed: velocity (3,0,0) with dir (0,1,0) gives (0,3,0). A zero velocity stays zero. The
	/// sprite flip uses the new x sign, and an x of exactly 0 gives a scale of -1.
	/// </summary>
	public virtual void SetMovementDirection(Vector3 dir) {
		float speed = velocity.magnitude;
		velocity = speed * dir;
		if(flipsSpriteForFacing) {
			Vector3 scale = transform.localScale;
			scale.x = Mathf.Abs(scale.x) * (GetMovementDirection().x > 0 ? 1 : -1);
			transform.localScale = scale;
		}
	}

	public virtual Vector3 GetVelocity() {
		return velocity;
	}

	public virtual void SetVelocity(Vector3 newVelocity) {
		velocity = newVelocity;
	}

	public virtual void AddVelocity(Vector3 velocityAdd) {
		velocity += velocityAdd;
	}

	/// <summary>
	/// Teleports the object, stops any bouncer, and clears the wall list so the new spot is
	/// recorded as both the last and the safe position.
	/// </summary>
	public virtual void MoveTo(Vector3 pos) {
		transform.position = pos;
		MoverUpdaterBouncer bouncer = GetComponent(typeof(MoverUpdaterBouncer)) as MoverUpdaterBouncer;
		if(bouncer != null) {
			bouncer.StopBouncing();
		}
		collidingWallList.Clear();
		RefreshLastPosition();
	}

	public virtual void RefreshLastPosition() {
		lastPosition = GetClampedPosition(transform.position);
		if(!IsCollidingWithWall()) {
			lastSafePosition = lastPosition;
		}
	}

	public virtual bool IsCollidingWithWall() {
		return collidingWallList.Count > 0;
	}

	// Deflect the object 180 degrees, using its movement direction as the normal.
	public virtual void DeflectFromWall() {
		DeflectFromWall(GetMovementDirection(), null);
	}

	// Deflect the object from a wall collider with the normal supplied.
	public virtual void DeflectFromWall(Vector3 normal, Collider2D collider) {
		// Reflects the current direction about the normal and keeps the speed.
		SetMovementDirection(
			GetWallDeflectNormal(GetMovementDirection(), normal).normalized
		);

		// Play sound
		Globals.PlaySound(GetComponent<AudioSource>(), deflectSounds);

		// Updaters are told after the direction has already changed.
		for(int i = 0;i < moverUpdaters.Count;i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				upd.DeflectedFromWall(normal, collider);
			}
		}
	}

	/// <summary>
	/// Works like DeflectFromWall but changes no state and plays no sound: velocity (2,-2,0)
	/// against normal (0,1,0) returns (2,2,0).
	/// </summary>
	public virtual Vector3 GetDeflectedVelocity(Vector3 startVelocity, Vector3 collisionNormal) {
		Vector3 normal =
			GetWallDeflectNormal(startVelocity.normalized, collisionNormal).normalized;

		return normal * startVelocity.magnitude;
	}

	public virtual void SetPattern(MoverPattern setPattern) {
		pattern = setPattern;
	}

	/// <summary>
	/// Null and duplicate updaters are ignored; each accepted updater receives this mover through
	/// SetMover.
	/// </summary>
	public virtual void AddUpdater(MoverUpdater updater) {
		if(updater != null && !moverUpdaters.Contains(updater)) {
			moverUpdaters.Add(updater);
			updater.SetMover(this);
		}
	}

	public virtual void RemoveUpdater(MoverUpdater updater) {
		moverUpdaters.Remove(updater);
	}

	/// <summary>
	/// Trigger contacts carry no normal, so FindNormal estimates one; solid collisions below use
	/// the first contact's normal.
	/// </summary>
	public virtual void OnTriggerEnter2D (Collider2D c) {
		DoCollision(c, FindNormal(c));
	}

	public virtual void OnTriggerStay2D (Collider2D c) {
		DoCollision(c, FindNormal(c));
	}

	public virtual void OnTriggerExit2D (Collider2D c) {
		// Removing a collider that is not in the list leaves the list unchanged.
		collidingWallList.Remove(c);
	}
	
	public virtual void OnCollisionEnter2D (Collision2D c) {
		DoCollision(c.collider, c.contacts[0].normal);
	}

	public virtual void OnCollisionStay2D (Collision2D c) {
		DoCollision(c.collider, c.contacts[0].normal);
	}

	public virtual void OnCollisionExit2D (Collision2D c) {
		collidingWallList.Remove(c.collider);
	}

	public virtual MoverCollisionData PerformCollisionTests(Vector3 targetPos) {
		return PerformCollisionTests(transform.position, targetPos, false);
	}

	/// <summary>
	/// Casts a single ray from the leading edge of a circle of wallCollisionRadius around the
	/// collider center, for the full move length. On a hit it puts the circle's edge 0.0001 before
	/// the hit point and converts back to a transform position. For example, origin x 0 and target
	/// x 1 with radius 0.25, no center offset and a wall at x 0.8, the ray starts at 0.25, hits at
	/// 0.8, and the result is x 0.5499.
	/// </summary>
	public virtual MoverCollisionData PerformCollisionTests(Vector3 originPos, Vector3 targetPos, bool force) {
		if(ignoresWalls && !force) {
			return new MoverCollisionData(targetPos);
		}

		Vector3 dir = targetPos - originPos;
		dir.z = 0;
		float distance = dir.magnitude;
		// A zero-length move returns early, so the division below never divides by zero.
		if(distance <= 0) {
			return new MoverCollisionData(targetPos);
		}

		Vector3 dirNormalized = new Vector3(dir.x / distance, dir.y / distance, 0);

		// Check for collision based on the start of our movement...
		Vector3 initialPos = originPos + new Vector3(wallCollisionCenter.x, wallCollisionCenter.y, 0)
				+ dirNormalized * wallCollisionRadius;
		RaycastHit2D hit = Physics2D.Raycast(initialPos, dirNormalized, distance, Globals.LAYER_MASK_WALLS);
		Debug.DrawLine(initialPos, initialPos + dirNormalized, hit.collider == null ? Color.green : Color.red);
		if(hit.collider != null) {
			// Keeps the origin z; ZSortPosition recomputes z afterwards anyway.
			Vector3 effectivePoint = new Vector3(hit.point.x, hit.point.y, originPos.z);
			Vector3 newPos = effectivePoint - dirNormalized * (wallCollisionRadius + 0.0001f)
				- new Vector3(wallCollisionCenter.x, wallCollisionCenter.y, 0);

			return new MoverCollisionData(newPos, hit.collider, hit.normal);
		}

		// We've cleared all collision tests, success!
		return new MoverCollisionData(targetPos);
	}

	/// <summary>
	/// Assigns neither the transform nor the velocity field; the caller applies the returned data.
	/// The order is velocity, distance as speed times deltaTime, offset time, direction, pattern
	/// position, wall test, z-sort and clamp.
	/// </summary>
	public virtual MoverUpdateData CalculateMovement(Vector3 startPos, Vector3 startVelocity, float time, float deltaTime, bool forceCollisionTests) {
		Vector3 velocity = GetUpdateVelocity(startVelocity);
		float movementDistance = GetUpdateMovementDistance(velocity, deltaTime);
		float movementTime = GetUpdateMovementTime(time);
		Vector3 movementDirection = GetUpdateMovementDirection(velocity);
		Vector3 newPos = GetUpdateMovementTargetPosition(startPos, movementDirection, movementDistance, movementTime);

		var collisionData = PerformCollisionTests(startPos, newPos, forceCollisionTests);
		newPos = collisionData.newPosition;

		newPos = ZSortPosition(newPos);
		newPos = GetClampedPosition(newPos);

		return new MoverUpdateData(newPos, velocity, collisionData);
	}


	/// <summary>
	/// floatHeight is only stored and returned here.
	/// </summary>
	public virtual void SetFloatHeight(float height) {
		floatHeight = height;
	}

	public virtual float GetFloatHeight() {
		return floatHeight;
	}

	public class MoverUpdateData {
		public Vector3 targetPosition;
		public Vector3 targetVelocity;
		public MoverCollisionData collisionData;

		public MoverUpdateData(Vector3 pos, Vector3 vel, MoverCollisionData collision) {
			targetPosition = pos;
			targetVelocity = vel;
			collisionData = collision;
		}
	}

	/// <summary>
	/// A null collider means no wall was hit, and collisionNormal is then zero.
	/// </summary>
	public class MoverCollisionData {
		public Vector3 newPosition;
		public Collider2D collider;
		public Vector3 collisionNormal;

		public MoverCollisionData(Vector3 pos) {
			newPosition = pos;
			collider = null;
			collisionNormal = Vector3.zero;
		}

		public MoverCollisionData(Vector3 pos, Collider2D coll, Vector3 normal) {
			newPosition = pos;
			collider = coll;
			collisionNormal = normal;
		}
	}

	/// <summary>
	/// The default accelerationFraction of -1 skips clamping. Otherwise, with
	/// clampsVelocityMagnitude set, the magnitude is capped at the updated speed: speed 2 turns
	/// (3,4,0) into (1.2,1.6,0). Updaters then run in order, each receiving the previous result.
	/// </summary>
	protected virtual Vector3 GetUpdateVelocity(Vector3 startVelocity) {
		Vector3 v = startVelocity;
		if(accelerationFraction < 0) {
			
		} else if(clampsVelocityMagnitude) {
			v = Vector3.ClampMagnitude(v, GetUpdateSpeed());
		}

		for(int i = 0;i < moverUpdaters.Count;i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				v = upd.GetUpdatedVelocity(v);
			}
		}
		return v;
	}

	protected virtual float GetUpdateMovementDistance(Vector3 startVelocity, float deltaTime) {
		// Speed 2 at deltaTime 0.016 gives 0.032 before updaters adjust it.
		float d = startVelocity.magnitude * deltaTime;
		for(int i = 0;i < moverUpdaters.Count;i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				d = upd.GetUpdatedDistance(d);
			}
		}
		return d;
	}

	protected virtual float GetUpdateMovementTime(float t) {
		float st = timeOffset + t;
		for(int i = 0; i < moverUpdaters.Count; i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				st = upd.GetUpdatedTime(st);
			}
		}
		return st;
	}

	protected virtual Vector3 GetUpdateMovementDirection(Vector3 startVelocity) {
		// A zero velocity yields a zero direction, which the patterns receive unchanged.
		Vector3 d = startVelocity.normalized;
		for(int i = 0; i < moverUpdaters.Count; i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				d = upd.GetUpdatedDirection(d);
			}
		}
		return d;
	}

	protected virtual Vector3 GetUpdateMovementTargetPosition(Vector3 startPosition, Vector3 direction, float distance, float time) {
		Vector3 p = pattern.GetNewPosition(startPosition, direction, distance, time);
		for(int i = 0; i < moverUpdaters.Count; i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				p = upd.GetUpdatedTargetPosition(p);
			}
		}
		return p;
	}

	protected virtual Quaternion GetUpdateMovementTargetRotation(float startRot) {
		Vector3 rot = new Vector3(0, 0, startRot);
		for(int i = 0; i < moverUpdaters.Count; i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				rot.z = upd.GetUpdatedRotation(rot.z);
			}
		}
		return Quaternion.Euler(rot);
	}

	protected virtual float GetUpdateSpeed() {
		float sp = speed;
		for(int i = 0; i < moverUpdaters.Count; i++) {
			MoverUpdater upd = moverUpdaters[i] as MoverUpdater;
			if(upd != null) {
				sp = upd.GetUpdatedSpeed(sp);
			}
		}
		return sp;
	}

	/// <summary>
	/// Empty hook that every enter and stay callback calls with the collider and a normal.
	/// </summary>
	protected virtual void DoCollision(Collider2D c, Vector3 normal) {

	}

	/// <summary>
	/// Aims from this object's position toward the other collider's position and returns the normal
	/// of the first wall surface the ray meets, which may belong to a different wall. With no hit
	/// it returns that center-to-center direction, which points toward the collider.
	/// </summary>
	protected virtual Vector3 FindNormal(Collider2D c) {
		Vector3 normal = c.transform.position - transform.position;
		normal.z = 0;
		Vector3 normalized = normal.normalized;

		RaycastHit2D hit = Physics2D.Raycast(transform.position, normalized, Mathf.Infinity, Globals.LAYER_MASK_WALLS);
		if(hit.collider != null) {
			return hit.normal;
		}
		return normalized;
	}

	protected virtual Vector3 GetWallDeflectNormal(Vector3 direction, Vector3 normal) {
		// Computes d - 2(d·n)n: direction (1,-1,0) with normal (0,1,0) gives (1,1,0).
		return Vector3.Reflect(direction, normal);
	}
	
	/// <summary>
	/// -1 means derive the size from the collider in FindCollisionProperties; a value of 0 or more
	/// is used unscaled.
	/// </summary>
	public float wallCollisionRadius = -1;
	/// <summary>
	/// One velocity step ahead of the position; written in Start and Update only.
	/// </summary>
	protected Vector3 normalPatternPos;
	protected Vector3 velocity;

	public float speed = 2;
	public float accelerationFraction = -1;
	public bool clampsVelocityMagnitude = true;
	public Vector2 startingDirection = new Vector2(0, 1);
	public bool randomStartingFacing = true;
	public bool flipsSpriteForFacing = true;
	public bool movementEnabled = true;

	/// <summary>
	/// Starts from the clamped safe position and casts toward lastPosition minus the current
	/// position, over that distance, against walls. For each wall hit other than its own collider,
	/// it casts back from just past the hit on all non-wall layers looking for its own collider. If
	/// found, it returns the current position pushed 1.1 units from the wall hit toward its own
	/// collider; otherwise it returns the safe position.
	/// </summary>
	protected virtual Vector3 FindCollisionFreePosition() {
		Vector3 tempPos = GetClampedPosition(lastSafePosition);

		Vector3 retreatDif = (lastPosition - transform.position);
		Vector3 retreatDir = retreatDif.normalized;
		Vector2 retreatDir2D = new Vector2(retreatDir.x, retreatDir.y);
		float retreatDist = retreatDif.magnitude;
		RaycastHit2D[] hits = Physics2D.RaycastAll(tempPos, retreatDir2D, retreatDist, Globals.LAYER_MASK_WALLS);
		if(hits.Length > 0) {
			for(int i = 0;i < hits.Length;i++) {
				RaycastHit2D n = hits[i];
				if(n.collider != GetComponent<Collider2D>()) {
					RaycastHit2D[] hits2 = Physics2D.RaycastAll(n.point + retreatDir2D * 0.001f, -retreatDir2D, retreatDist + 0.001f, ~Globals.LAYER_MASK_WALLS);
					if(hits2.Length > 0) {
						for(int j = 0;j < hits2.Length;j++) {
							RaycastHit2D n2 = hits2[j];
							if(n2.collider == GetComponent<Collider2D>()) {
								Vector2 offset = (n2.point - n.point).normalized * 1.1f;
								return transform.position + new Vector3(offset.x, offset.y, 0);
							}
						}
					}
				}
			}
		}
		return tempPos;
	}

	protected virtual Vector3 ZSortPosition(Vector3 pos) {
		if(doNotZSort) {
			return pos;
		}
		// A larger y gives a larger z: with startingZ 0, y 0 gives -0.5 and y 10 gives -0.49.
		pos.z = startingZ + pos.y * 0.001f - 0.5f;
		return pos;
	}

	protected virtual Vector3 GetClampedPosition(Vector3 pos) {
		if(ignoresWalls || World.GetInstance() == null) {
			return pos;
		}
		Vector3 minPos = World.GetInstance().GetPlayableMinPosition();
		Vector3 maxPos = World.GetInstance().GetPlayableMaxPosition();
		pos.x = Mathf.Clamp(pos.x, minPos.x, maxPos.x);
		pos.y = Mathf.Clamp(pos.y, minPos.y, maxPos.y);
		return pos;
	}

	/// <summary>
	/// Box colliders use the average of half-width and half-height, (w+h)/4, so a 1 by 0.5 box
	/// gives 0.375. Circles use their radius, and other colliders use world bounds with a local
	/// center. A derived radius is then scaled by the average local x and y scale, and the center
	/// is scaled per axis.
	/// </summary>
	protected virtual void FindCollisionProperties() {
		bool isUsingStandardSize = wallCollisionRadius < 0;

		Collider2D collider = GetComponent(typeof(Collider2D)) as Collider2D;
		if(collider != null) {
			if(collider is BoxCollider2D) {
				if(isUsingStandardSize) {
					wallCollisionRadius = ((collider as BoxCollider2D).size.x + (collider as BoxCollider2D).size.y) / 4;
				}
				wallCollisionCenter = (collider as BoxCollider2D).offset;
			} else if(collider is CircleCollider2D) {
				if(isUsingStandardSize) {
					wallCollisionRadius = (collider as CircleCollider2D).radius;
				}
				wallCollisionCenter = (collider as CircleCollider2D).offset;
			} else {
				if(isUsingStandardSize) {
					wallCollisionRadius = (collider.bounds.size.x + collider.bounds.size.y) / 4;
				}
				wallCollisionCenter = transform.InverseTransformPoint(collider.bounds.center);
			}
		} else {
			if(isUsingStandardSize) {
				wallCollisionRadius = 0;
			}
			wallCollisionCenter = new Vector2(0, 0);
		}

		if(isUsingStandardSize) {
			wallCollisionRadius *= (transform.localScale.x + transform.localScale.y) / 2;
		}
		wallCollisionCenter.x *= transform.localScale.x;
		wallCollisionCenter.y *= transform.localScale.y;
	}
}
