/*
 * Ghost boss that surrounds itself with spawned ghost fighters in a rotating ring whose radius
 * grows and shrinks. Start emits the first wave without invulnerability. After that, each hurt
 * re-arms emission, and the next frame with shouldEmitGhosts set tops the ring up to that phase's
 * normal and strong counts and starts invulnerability on every ghost. Each frame the ghosts ease
 * toward evenly spaced angles on an ellipse around the boss, and their ability to fight follows
 * the main part's invulnerability. When the main fighter is killed, every ghost still alive is
 * killed.
 */
using UnityEngine;

public class GhostBoss : Boss
{
    public GameObject normalGhostPrefab;
    public GameObject strongGhostPrefab;
    /// <summary>
    /// Target ghost counts per wave; waves past the end of an array reuse its last entry.
    /// </summary>
    public int[] normalGhostCountPerPhase;
    public int[] strongGhostCountPerPhase;
    public Vector2 minGhostRadius;
    public Vector2 maxGhostRadius;
    public float ghostRadiusSpeed;
    /// <summary>
    /// Seconds the radius holds at each end of its cycle; ghostRadiusSpeed is the seconds each
    /// change takes.
    /// </summary>
    public float ghostRadiusDelay;
    /// <summary>
    /// Revolutions per second of the ring.
    /// </summary>
    public float ghostRotateSpeed;
    public float ghostCatchupSpeed;
    public bool shouldEmitGhosts;
    public int strongGhostPowerBonus = 100;

    protected bool canEmitGhosts;
    protected int spawnCountIndex;
    protected float ghostAngleOffset;
    /// <summary>
    /// Base angle for each spawnedObjects entry by index. Both are rebuilt only in EmitGhosts, so
    /// they keep the same length.
    /// </summary>
    protected float[] ghostAngles;
    public override void Start()
    {
        base.Start();
        // Starts armed, so the first frame with shouldEmitGhosts set emits a second, invulnerable
        // wave.
        canEmitGhosts = true;
        spawnCountIndex = 0;
        ghostAngleOffset = 0;
        EmitGhosts(false);
    }
    public override void Update()
    {
        base.Update();
        UpdateGhostCount();
        UpdateGhostMovement();
    }
    protected override void WasHurt()
    {
        canEmitGhosts = true;
        animator.SetTrigger("gotHurt");
    }
    protected override void WasKilled()
    {
        CleanUpSpawnedObjects();
    }
    protected void UpdateGhostCount()
    {
        if (shouldEmitGhosts && canEmitGhosts)
        {
            canEmitGhosts = false;
            EmitGhosts(true);
        }
    }
    protected void UpdateGhostMovement()
    {
        if (mainPart == null)
        {
            return;
        }
        // Radius cycle: hold at min, grow, hold at max, shrink. With delay 1 and speed 2 the cycle
        // is 6 s: 0 to 1 at min, 1 to 3 growing, 3 to 4 at max, 4 to 6 shrinking. aT is then eased
        // before mixing the two radii per axis.
        float moveCycle = ghostRadiusDelay + ghostRadiusSpeed + ghostRadiusDelay + ghostRadiusSpeed;
        float cycleT = Time.time % moveCycle;
        float aT = 0.0f;
        if (cycleT >= ghostRadiusDelay && cycleT < ghostRadiusDelay + ghostRadiusSpeed)
        {
            aT = (cycleT - ghostRadiusDelay) / ghostRadiusSpeed;
        }
        else if (cycleT >= ghostRadiusDelay + ghostRadiusSpeed && cycleT < 2.0f * ghostRadiusDelay + ghostRadiusSpeed)
        {
            aT = 1.0f;
        }
        else if (cycleT >= 2.0f * ghostRadiusDelay + ghostRadiusSpeed)
        {
            aT = 1.0f - (cycleT - (2.0f * ghostRadiusDelay + ghostRadiusSpeed)) / ghostRadiusSpeed;
        }
        aT = Globals.GetNormalizedEaseInOutTime(aT, 1.0f);
        Vector2 radius = (aT) * (maxGhostRadius - minGhostRadius) + minGhostRadius;

        ghostAngleOffset += Time.deltaTime * ghostRotateSpeed * 2.0f * Mathf.PI;

        // Destroyed ghosts stay in the list until the next wave, so their slots stay empty and the
        // others keep their spacing.
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            GameObject ghost = spawnedObjects[i] as GameObject;
            if (ghost != null)
            {
                float angle = ghostAngles[i] + ghostAngleOffset;

                Vector3 targetPosition = new Vector3(Mathf.Cos(angle) * radius.x, Mathf.Sin(angle) * radius.y, ghost.transform.localPosition.z);
                // Ghosts share the boss's parent, so targets are in that parent's space: the
                // boss's local position, plus the main part's local offset when the main part is a
                // separate object.
                if (mainPart.transform == transform)
                {
                    targetPosition += transform.localPosition;
                }
                else
                {
                    targetPosition += mainPart.transform.localPosition + transform.localPosition;
                }
                ghost.transform.localPosition = Vector3.Lerp(ghost.transform.localPosition, targetPosition, 
                                                   Time.deltaTime * ghostCatchupSpeed);
            }
        }
    }
    protected void EmitGhosts(bool invulnerable)
    {
        int currNormalGhostCount = 0;
        int currStrongGhostCount = 0;
        // Ghosts are told apart by power: one at the boss's current power counts as normal, and
        // any other power counts as strong.
        int bossPower = (mainPart.GetComponent(typeof(Fighter)) as Fighter).GetPower();
        // The phase index clamps to the last entry: with counts {3, 5}, waves 0, 1 and 2 target 3,
        // 5 and 5.
        int normalGhostTargetCount =
            normalGhostCountPerPhase[spawnCountIndex >= normalGhostCountPerPhase.Length ?
                                     normalGhostCountPerPhase.Length - 1 :
                                     spawnCountIndex];
        int strongGhostTargetCount =
            strongGhostCountPerPhase[spawnCountIndex >= strongGhostCountPerPhase.Length ?
                                     strongGhostCountPerPhase.Length - 1 :
                                     spawnCountIndex];

        // Destroyed ghosts are dropped first, walking backwards so RemoveAt does not skip entries.
        for (int i = spawnedObjects.Count - 1; i >= 0; i--)
        {
            GameObject ghost = spawnedObjects[i] as GameObject;
            if (ghost == null)
            {
                spawnedObjects.RemoveAt(i);
            }
        }
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            GameObject ghost = spawnedObjects[i] as GameObject;
            if (ghost != null)
            {
                Fighter otherFighter = (ghost.GetComponent(typeof(Fighter))) as Fighter;
                if (otherFighter != null)
                {
                    if (otherFighter.GetPower() == bossPower)
                    {
                        currNormalGhostCount++;
                    } else
                    {
                        currStrongGhostCount++;
                    }
                    if (invulnerable)
                    {
                        otherFighter.BeginInvulnerabilityPeriod();
                    }
                }
            }
        }
        Vector3 basePosition = new Vector3(transform.localPosition.x, transform.localPosition.y, normalGhostPrefab.transform.position.z);
        // Only the shortfall is created: with 2 normal ghosts alive and a target of 5, three are
        // added.
        for (int i = currNormalGhostCount; i < normalGhostTargetCount; i++)
        {
            GameObject newGhost = Instantiate(normalGhostPrefab);
            newGhost.transform.parent = transform.parent;
            newGhost.transform.localPosition = basePosition;
            (newGhost.GetComponent(typeof(Fighter)) as Fighter).SetPower(bossPower);
            spawnedObjects.Add(newGhost);

            if (invulnerable)
            {
                (newGhost.GetComponent(typeof(Fighter)) as Fighter).BeginInvulnerabilityPeriod();
            }
        }
        basePosition.z = strongGhostPrefab.transform.position.z;
        for (int i = currStrongGhostCount; i < strongGhostTargetCount; i++)
        {
            GameObject newGhost = Instantiate(strongGhostPrefab);
            newGhost.transform.parent = transform.parent;
            newGhost.transform.localPosition = basePosition;
            (newGhost.GetComponent(typeof(Fighter)) as Fighter).SetPower(bossPower + strongGhostPowerBonus);
            spawnedObjects.Add(newGhost);

            if (invulnerable)
            {
                (newGhost.GetComponent(typeof(Fighter)) as Fighter).BeginInvulnerabilityPeriod();
            }
        }

        //Make sure the ghosts are all shuffled so later ghosts can be the same type as previous
        for (int i = 0; i < spawnedObjects.Count * 2; i++)
        {
            // Random.Range with ints excludes the maximum, so both indices are valid; an entry may
            // be swapped with itself.
            int indexA = Random.Range(0, spawnedObjects.Count);
            int indexB = Random.Range(0, spawnedObjects.Count);
            GameObject temp = spawnedObjects[indexA] as GameObject;
            spawnedObjects[indexA] = spawnedObjects[indexB];
            spawnedObjects[indexB] = temp;
        }

        ghostAngles = new float[spawnedObjects.Count];
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            // Even spacing: with 4 ghosts the angles are 0, pi/2, pi and 3pi/2.
            ghostAngles[i] = (float)i / spawnedObjects.Count * 2.0f * Mathf.PI;
        }
        spawnCountIndex++;
    }

    /// <summary>
    /// Ghosts are not among fighterParts, so they are handled here. The main part may fight
    /// whenever it is not itself invulnerable, which replaces the base rule for it, and every live
    /// ghost copies that setting.
    /// </summary>
    protected override void UpdateInvulnerability()
    {
        base.UpdateInvulnerability();
        Fighter fighter = (mainPart.GetComponent(typeof(Fighter)) as Fighter);
        fighter.canFight = !fighter.IsInvulnerable();

        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            GameObject spawned  = spawnedObjects[i] as GameObject;
            if (spawned != null)
            {
                Fighter fighterAlive = (spawned.GetComponent(typeof(Fighter))) as Fighter;                
                if (fighterAlive != null)
                {
                    fighterAlive.canFight = fighter.canFight;
                }
            }
        }
    }
}
