/*
 * Crab boss whose body is the main fighter and whose legs are separate fighter parts. Losing a leg
 * makes the body invulnerable, slows the Mover by an equal share of its starting speed and re-arms
 * a spore burst. A hurt body re-arms a burst too, and a killed body kills every spore still alive.
 * Each frame, after the base boss update, the walk animation gets the distance moved, and one
 * burst is emitted when both shouldEmitSpores and the re-arm latch are set.
 */
using UnityEngine;

public class CrabBoss : Boss
{
    public GameObject sporePrefab;
    public GameObject[] legs;
    /// <summary>
    /// Nothing in this class sets it; while it is false, an armed burst waits.
    /// </summary>
    public bool shouldEmitSpores;
    public int sporeEmitCount = 4;
    public float sporeEmitIncreaseAmount = 1.5f;
    public float sporeEmitRadius = 2.0f;
    /// <summary>
    /// Upper bound on sporeEmitCount after each growth step.
    /// </summary>
    public float maximumSporeCount = 12;
    public float minimumScale = 0.3f;
    public float sizeDownSpeed = 3.0f;

    protected int startingHitPoints;
    protected Vector3 startingScale;
    /// <summary>
    /// Latch allowing one burst; cleared on emit, set by Start, by a hurt body or by a lost leg.
    /// </summary>
    protected bool canEmitSpores;
    protected Vector3 lastPos;
    protected float initialSpeed;
    public override void Start()
    {
        base.Start();
        // Full-health reference for UpdateSize.
        startingHitPoints = (mainPart.GetComponent(typeof(Fighter)) as Fighter).hitPoints;
        startingScale = transform.localScale;

        canEmitSpores = true;
        lastPos = transform.localPosition;
        // Speed before any leg is lost; each lost leg subtracts an equal share of it.
        initialSpeed = mover.speed;

    }
    /// <summary>
    /// Body first at index 0, then each leg in order. Base Start calls this after giving mainPart
    /// its fallback, so legs must already be assigned.
    /// </summary>
    protected override Fighter[] FindFighterParts()
    {
        var fighters = new Fighter[legs.Length + 1];
        fighters[0] = mainPart.GetComponent(typeof(Fighter)) as Fighter;
        for (int i = 0; i < legs.Length; i++)
        {
            fighters[i+1] = legs[i].GetComponent(typeof(Fighter)) as Fighter;
        }
        return fighters;
    }
    public override bool CombatEnded(Fighter winner, Fighter loser)
    {
        // The base handles losses by the body; this adds the handling for a lost leg.
        base.CombatEnded(winner,loser);
        Fighter mainFighter = (mainPart.GetComponent(typeof(Fighter)) as Fighter);
        if (loser != mainFighter)
        {
            for (int i = 0; i < legs.Length; i++)
            {
                Fighter legFighter = (legs[i].GetComponent(typeof(Fighter)) as Fighter);
                if (loser == legFighter)
                {
                    mainFighter.BeginInvulnerabilityPeriod();
                    // With 4 legs and a starting speed of 2, each lost leg takes off 0.5, so
                    // losing all four brings the speed to 0 if nothing else changed it.
                    mover.speed -= initialSpeed*(1.0f / legs.Length);
                    canEmitSpores=true;
                    animator.SetTrigger("gotHurt");
                    break;
                }
            }

        }
        return true;
    }

    public override void Update()
    {
        base.Update();
        UpdateAnimation();
        UpdateSporeEmission();
    }

    protected override void WasHurt()
    {
        canEmitSpores = true;
        animator.SetTrigger("gotHurt");
    }

    protected override void WasKilled()
    {
        CleanUpSpawnedObjects();
    }

    /// <summary>
    /// Same health-to-scale mapping as the cactus: the target is the starting scale at full health
    /// and minimumScale times it at zero hit points.
    /// </summary>
    protected void UpdateSize()
    {
        Fighter fighter = (mainPart.GetComponent(typeof(Fighter)) as Fighter);
        
        float hitPercent = (float)fighter.hitPoints / startingHitPoints;
        float scaleFactor = hitPercent * (1.0f - minimumScale) + minimumScale;
        transform.localScale = Vector3.Lerp(transform.localScale, startingScale * scaleFactor,
                                            Time.deltaTime * sizeDownSpeed);
    }

    protected void UpdateSporeEmission()
    {
        // Emits once per arming, even if shouldEmitSpores stays true.
        if (shouldEmitSpores && canEmitSpores)
        {
            canEmitSpores = false;
            EmitSpores();
        }
    }

    /// <summary>
    /// Spreads spores evenly round a circle, turned by a random offset. Each one is placed
    /// sporeEmitRadius from the boss in the parent's space, one unit further along z, and sent
    /// outward with a small random tilt that is then normalised.
    /// </summary>
    protected void EmitSpores()
    {
        float angleOffset = Random.Range(0.0f, 2 * Mathf.PI);

        for (int i = 0; i < sporeEmitCount; i++)
        {
            GameObject spore = Instantiate(sporePrefab);
            float angle = 2 * Mathf.PI * ((float)i / sporeEmitCount) + angleOffset;
            Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0.0f);

            spore.transform.parent = transform.parent;
            spore.transform.localPosition = transform.localPosition + new Vector3(direction.x * sporeEmitRadius,
                                                                                  direction.y * sporeEmitRadius,
                                                                                  1.0f);
            (spore.GetComponent(typeof(Mover)) as Mover).SetMovementDirection(
                (direction + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f), 0.0f)).normalized
            );            

            // Tracked so WasKilled can kill spores that are still alive.
            spawnedObjects.Add(spore);
        }

        // The next burst grows, rounded up and capped: with 1.5 and a cap of 12, counts go 4, 6,
        // 9, then 14 capped to 12.
        sporeEmitCount = (int)Mathf.Min(maximumSporeCount, Mathf.Ceil(sporeEmitCount * sporeEmitIncreaseAmount));
    }

    protected void UpdateAnimation()
    {

        // Distance moved in local space since the last frame, so the value is per frame rather
        // than per second.
        float speed = (transform.localPosition - lastPos).magnitude;
        animator.SetFloat("crabSpeed", speed);
        lastPos = transform.localPosition;
    }
}
