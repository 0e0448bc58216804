/*
 * After combat, may create a copy of a fighter and assign it to its own fighter's faction. On a
 * win it copies the defeated non-boss, and on a loss it copies the winner, each with probability
 * chanceToSpawn. The copy gets one hit point, forwards its experience to the player and is tinted
 * spawnedColor. Its power is a fraction of either this fighter's power or the copy's own.
 * Returning false after a spawn with cancelsDeathOnSpawn set cancels the death.
 */
using UnityEngine;

public class FighterCombatResponderSpawner : MonoBehaviour, FighterCombatResponder {

    public bool spawnsOnWin = true;
    public bool spawnedUsePlayerPower = false;
    public float chanceToSpawn = 0.5f;
    public bool spawnsOnLoss = false;
    public bool cancelsDeathOnSpawn = false;
    public float spawnedPowerFraction = 1f;
    public Color spawnedColor = Color.gray;

    public virtual bool CombatEnded(Fighter winner, Fighter loser) {
        bool hasSpawned = false;
        Fighter f = (this.GetComponent(typeof(Fighter)) as Fighter);
        if (this.spawnsOnWin && loser != f && !loser.isBoss) {
            // A chanceToSpawn of 0.5 spawns on about half of the eligible fights; 1 or more always
            // spawns.
            if (Random.Range(0f, 1f) <= this.chanceToSpawn) {
                this.Spawn(loser.gameObject);
                hasSpawned = true;
            }
        } else if (this.spawnsOnLoss && loser == f) {
            if (Random.Range(0f, 1f) <= this.chanceToSpawn) {
                this.Spawn(winner.gameObject);
                hasSpawned = true;
            }
        }
        if (hasSpawned && this.cancelsDeathOnSpawn) {
            return false;
        }
        return true;
    }

    public bool CombatWillStart(Fighter first, Fighter second) {
        return true;
    }

    public virtual GameObject Spawn(GameObject copy) {
        Fighter f = (this.GetComponent(typeof(Fighter)) as Fighter);
        GameObject spawned = Instantiate(copy);
        spawned.transform.position = copy.transform.position;
        spawned.transform.parent = copy.transform.parent;
        RandomizedColor randColor = (spawned.GetComponent(typeof(RandomizedColor)) as RandomizedColor);
        if (randColor != null) {
            // Removes any RandomizedColor from the copy before spawnedColor is applied.
            Destroy(randColor);
        }
        Fighter spawnedFighter = (spawned.GetComponent(typeof(Fighter)) as Fighter);
        spawnedFighter.faction = f.faction;
        spawnedFighter.hitPoints = 1;
        spawnedFighter.givesExperienceToPlayer = true;
        if (this.spawnedUsePlayerPower) {
            // Derived from this responder's fighter; for example, a total power of 12 with a
            // fraction of 0.5 gives 6.
            spawnedFighter.power = (int)(f.GetPower() * this.spawnedPowerFraction);
        } else {
            spawnedFighter.power = (int)(spawnedFighter.GetPower() * this.spawnedPowerFraction);
        }
        (spawnedFighter.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = this.spawnedColor;
        return spawned;
    }
}
