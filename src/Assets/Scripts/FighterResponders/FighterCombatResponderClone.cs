/*
 * Copies its own fighter's object rather than the other fighter's, either after combat through the
 * inherited CombatEnded or on a random timer. Each clone is moved into the world's current entity
 * container and, if configured, loses its spawner script. Player clones are marked non-original
 * and their gear is tinted. Clones on the player layer are moved to the default layer, and a clone
 * can be given a random direction.
 */
using UnityEngine;

public class FighterCombatResponderClone : FighterCombatResponderSpawner {

    /// <summary>
    /// A negative minimum disables periodic spawning; each interval is a random number of seconds
    /// between min and max.
    /// </summary>
    public float minPeriodicSpawnTime = -1f, maxPeriodicSpawnTime = -1f;
    public bool removesSpawnScriptFromClones = true;
    public bool requiresMovementToSpawn = true;
    public bool randomizeMoverDirection = true;
    protected float nextSpawnTime;

    public virtual void Awake() {
        this.FindNextSpawnTime();
    }

    public virtual void Update() {
        if (this.minPeriodicSpawnTime >= 0) {
            // A new time is drawn whether or not a spawn happens, so a stopped mover does not
            // retry every frame.
            if (Time.time >= this.nextSpawnTime) {
                bool shouldSpawn = true;
                Mover mover = (this.GetComponent(typeof(Mover)) as Mover);
                if (mover != null && this.requiresMovementToSpawn) {
                    if (!mover.movementEnabled || mover.speed <= 0) {
                        shouldSpawn = false;
                    }
                }
                if (shouldSpawn) {
                    this.Spawn(this.gameObject);
                    this.FindNextSpawnTime();
                } else {
                    this.FindNextSpawnTime();
                }
            }
        }
    }
    
    public override GameObject Spawn(GameObject copy) {
        // Ignores the argument and always copies this object.
        GameObject clone = base.Spawn(this.gameObject);
        clone.transform.parent = World.GetInstance().GetCurrentEntityContainer();
        if (this.removesSpawnScriptFromClones) {
            FighterCombatResponderSpawner spawnScript = (clone.GetComponent(typeof(FighterCombatResponderSpawner)) as FighterCombatResponderSpawner);
            if (spawnScript != null) {
                (clone.GetComponent(typeof(Fighter)) as Fighter).RemoveCombatResponder(spawnScript);
                Destroy(spawnScript);
            }
        }
        PlayerFighter pFighter = (clone.GetComponent(typeof(PlayerFighter)) as PlayerFighter);
        if (pFighter != null) {
            pFighter.isOriginalPlayer = false;
            Component[] fGear = pFighter.GetComponentsInChildren(typeof(FighterGear));
            for (int i = 0; i < fGear.Length; i++) {
                FighterGear cur = (fGear[i] as FighterGear);
                // Gear copied with the clone is handed to the clone's fighter and tinted
                // spawnedColor.
                cur.GiveToFighter(pFighter);
                (cur.GetComponent<Renderer>() as SpriteRenderer).color = this.spawnedColor;
            }
        }
        if (this.randomizeMoverDirection) {
            Mover mover = (clone.GetComponent(typeof(Mover)) as Mover);
            if (mover != null) {
                float randomAngle = Random.Range(0, Mathf.PI * 2);
                // A unit vector at a random angle in the XY plane.
                Vector3 randomDirection = new Vector3(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle), 0);
                mover.SetMovementDirection(randomDirection);
            }
        }
        if (clone.layer == Globals.LAYER_PLAYER) {
            clone.layer = 0;
        }
        return clone;
    }

    protected virtual void FindNextSpawnTime() {
        this.nextSpawnTime = Time.time + Random.Range(this.minPeriodicSpawnTime, this.maxPeriodicSpawnTime);
    }
}
