/*
 * Frog boss that fights through a set of frog fighters. The first currentFrogCount frogs orbit the
 * main part on an arc facing the player, and the rest wait at corners of the playable area until
 * each hurt activates one more. Attacks are paced by attackDelay on top of the base gates, and
 * Fight only fires the doAttack trigger and records the time. The per-frog shake and throw flags
 * are public, and nothing in this class sets them true. While a shake flag is up the frog jitters
 * in place and fixes a throw target; a rising throw flag launches it there, after which it eases
 * back to its orbit slot. When the main fighter is killed, every frog is killed.
 */
using UnityEngine;

public class FrogBoss : Boss
{
    public float frogRadiusSpeed = 0.25f;
    public float frogRadius = 1.5f;
    public float frogSpacingAngle = 45;
    public float frogThrowSpeed = 2.0f;
    public float frogReturnSpeed = 1.0f;
    public float frogShakeRadius = 0.01f;
    public float attackDelay = 2.0f;
    /// <summary>
    /// Inset from the playable edges for the corner positions of waiting frogs.
    /// </summary>
    public float waitingFrogPositionBuffer = 0.5f;

    /// <summary>
    /// Index 0 fights from the start; higher indices join in order as the boss is hurt.
    /// </summary>
    public Fighter[] frogs;
    /// <summary>
    /// Only frogs 0 to 2 have their own flags; any higher index reads and writes frog 0's flags.
    /// </summary>
    public bool shouldShakeFrog0;
    public bool shouldShakeFrog1;
    public bool shouldShakeFrog2;
    public bool shouldThrowFrog0;
    public bool shouldThrowFrog1;
    public bool shouldThrowFrog2;
    
    /// <summary>
    /// Per-frog latch that allows one throw per rising edge of the throw flag.
    /// </summary>
    protected bool[] canThrowFrogs;
    /// <summary>
    /// True once a shake has fixed the throw target; cleared while the frog returns to its slot.
    /// </summary>
    protected bool[] hasSetThrowTargets;
    protected float lastThrowTime;
    protected bool[] isThrowingFrogs;
    protected Vector3[] throwTargetPositions;
    protected int currentFrogCount;
    public override void Start()
    {
        base.Start();
        // Puts the last throw far enough in the past that attackDelay cannot hold back the first
        // attack. For example, attackDelay 2 and startingAttackDelay 3 give -3, so Time.time -
        // lastThrowTime already exceeds 2 at time 0.
        lastThrowTime = -Mathf.Max(attackDelay,startingAttackDelay);
        currentFrogCount = 1;
        hasSetThrowTargets = new bool[frogs.Length];
        canThrowFrogs = new bool[frogs.Length];
        isThrowingFrogs = new bool[frogs.Length];
        throwTargetPositions = new Vector3[frogs.Length];

        Vector3 minPosition = World.GetInstance().GetPlayableMinPosition();
        Vector3 maxPosition = World.GetInstance().GetPlayableMaxPosition();

        // Waiting frogs fill corners clockwise from top-left: top-left, top-right, bottom-right,
        // bottom-left. A fifth or later waiting frog is placed at the zero vector.
        for (int i = currentFrogCount; i < frogs.Length; i++)
        {
            int waitingIndex = i - currentFrogCount;
            Vector3 waitingPos=new Vector3();
            if(waitingIndex == 0)
            {
                waitingPos = new Vector3(minPosition.x + waitingFrogPositionBuffer,
                                         maxPosition.y - waitingFrogPositionBuffer,
                                         transform.position.z);
            } else if(waitingIndex == 1)
            {
                waitingPos = new Vector3(maxPosition.x - waitingFrogPositionBuffer,
                                         maxPosition.y - waitingFrogPositionBuffer,
                                         transform.position.z);
            } else if(waitingIndex == 2)
            {
                waitingPos = new Vector3(maxPosition.x - waitingFrogPositionBuffer,
                                         minPosition.y + waitingFrogPositionBuffer,
                                         transform.position.z);
            } else if(waitingIndex == 3)
            {
                waitingPos = new Vector3(minPosition.x + waitingFrogPositionBuffer,
                                         minPosition.y + waitingFrogPositionBuffer,
                                         transform.position.z);
            }
            frogs[i].transform.position = waitingPos;
        }
    }
    public override void Update()
    {
        base.Update();
        UpdateAttacks();      
        UpdateThrowing();      
    }
    /// <summary>
    /// Adds a cooldown: with attackDelay 2, no new attack happens until more than 2 seconds after
    /// the last Fight.
    /// </summary>
    protected override bool UpdateFighting()
    {
        if (!base.UpdateFighting())
        {
            return false;
        }
        if (Time.time - lastThrowTime <= attackDelay)
        {
            return false;
        }
        return true;
    }
    protected override void Fight()
    {
        base.Fight();
        animator.SetTrigger("doAttack");
        lastThrowTime = Time.time;
    }
    /// <summary>
    /// Handles active frogs only. A throw fires only while the latch is set, and the latch resets
    /// only while the flag is down, so a flag held up for many frames throws once.
    /// </summary>
    protected void UpdateAttacks()
    {
        for (int i = 0; i < frogs.Length; i++)
        {
            if (i < currentFrogCount)
            {
                if (ShouldShakeFrog(i))
                {
                    DoShakeFrog(i);
                }

                if (ShouldThrowFrog(i))
                {
                    if (canThrowFrogs[i])
                    {
                        DoThrowFrog(i);
                    }
                }
                else
                {
                    canThrowFrogs[i] = true;
                }
            }
        }
    }

    /// <summary>
    /// A frog being thrown eases toward its target and stops counting as thrown within 0.1 units
    /// (squared 0.01). A frog neither thrown nor shaking eases back to its orbit slot and drops its
    /// throw target, so the next shake picks a new one.
    /// </summary>
    protected void UpdateThrowing()
    {
        for (int i = 0; i < frogs.Length; i++)
        {
            if (i < currentFrogCount)
            {
                Fighter frog = frogs[i];
                // A destroyed frog has its flags and throwing state cleared and is skipped.
                if (frog == null)
                {
                    SetShouldShakeFrog(i, false);
                    SetShouldThrowFrog(i, false);
                    isThrowingFrogs[i] = false;
                    continue;
                }
                if (isThrowingFrogs[i])
                {
                    frog.transform.position = Vector3.Lerp(frog.transform.position, throwTargetPositions[i],
                                                           Time.deltaTime * frogThrowSpeed);
                    if ((throwTargetPositions[i] - frog.transform.position).sqrMagnitude <= 0.01f)
                    {
                        isThrowingFrogs[i] = false;
                    }
                }
                else if (!ShouldShakeFrog(i))
                {
                    Vector3 targetPos = GetFrogTargetPosition(i);
                    frog.transform.position = Vector3.Lerp(frog.transform.position, targetPos,
                                                           Time.deltaTime * frogReturnSpeed);
                    hasSetThrowTargets[i] = false;
                }
            }
        }
    }
    
    /// <summary>
    /// On the first shake frame the throw target is fixed. It is two units from the main part
    /// toward the player, or, if a ray that way hits a wall, the hit point pulled back by half the
    /// frog's collider radius. This step needs the frog's collider to be a CircleCollider2D.
    /// </summary>
    protected void DoShakeFrog(int frogIndex)
    {
        Fighter frog = frogs[frogIndex];
        if (frog == null)
        {
            return;
        }

        if (!hasSetThrowTargets[frogIndex])
        {
            Vector3 targetDirection = GetFrogTargetDirection(frogIndex);
            throwTargetPositions[frogIndex] = mainPart.transform.position + targetDirection * 2.0f;
            RaycastHit2D ray = Physics2D.Raycast(mainPart.transform.position, targetDirection, Mathf.Infinity,
                                                 Globals.LAYER_MASK_WALLS);
            if (ray.collider != null)
            {
                Vector3 collision=new Vector3(ray.point.x,ray.point.y,frog.transform.position.z);

                throwTargetPositions[frogIndex] = collision - (frog.GetComponent<Collider2D>() as CircleCollider2D).radius / 2.0f * targetDirection;
            }
            hasSetThrowTargets[frogIndex] = true;
        }

        // While shaking, GetFrogTargetPosition returns the frog's own position, so the Lerp leaves
        // it in place and only the random offset of up to frogShakeRadius per axis moves it.
        Vector3 shakePosition = GetFrogTargetPosition(frogIndex);
        shakePosition = Vector3.Lerp(frog.transform.position, shakePosition,
                                     Time.deltaTime * frogThrowSpeed);
        shakePosition += new Vector3(Random.Range(-frogShakeRadius, frogShakeRadius),
                                     Random.Range(-frogShakeRadius, frogShakeRadius),
                                     0.0f);

        frog.transform.position = shakePosition;
    }

    /// <summary>
    /// Only sets state: UpdateThrowing does the movement, and the cleared latch blocks a repeat
    /// until the flag drops.
    /// </summary>
    protected void DoThrowFrog(int frogIndex)
    {
        Fighter frog = frogs[frogIndex];
        if (frog == null)
        {
            return;
        }

        canThrowFrogs[frogIndex] = false;
        isThrowingFrogs[frogIndex] = true;
    }

    /// <summary>
    /// Orbit slot for an active frog. It lies on the line from the main part toward the player, at
    /// min(distance, frogRadius), turned by an angle chosen from the frog's rank among live active
    /// frogs. With 45 degrees, one frog sits at 0, two at +22.5 and -22.5, and three at 0, +45 and
    /// -45; larger counts fall back to 0.
    /// </summary>
    protected Vector3 GetFrogTargetPosition(int frogIndex)
    {
        Fighter frog = frogs[frogIndex];
        if (mainPart == null || frog == null)
        {
            return transform.position;
        }
        // Without a player, or while shaking, the frog's slot is where it already is.
        if (Game.GetInstance().player == null || ShouldShakeFrog(frogIndex))
        {
            return frog.transform.position;
        }

        Vector3 toPlayer = Game.GetInstance().player.transform.position - mainPart.transform.position;
        toPlayer.z = 0.0f;
        float dist = toPlayer.magnitude;
        var normalizedPlayerDirection = new Vector2(toPlayer.x / dist,
                                                    toPlayer.y / dist);
        float frogDist = Mathf.Min(dist, frogRadius);
        // otherIndex counts the live active frogs before frogIndex, giving its rank; counting
        // stops once frogIndex is reached.
        bool self = false;
        int otherIndex = 0;
        int fightingFrogCount=0;
        for (int i = 0; i < frogs.Length; i++)
        {
            if (frogs[i] != null&&i < currentFrogCount)
            {
                fightingFrogCount++;
                if (i == frogIndex)
                {
                    self = true;
                }

                if (!self)
                {
                    otherIndex++;
                }
            }
        }

        float angle = 0.0f;
        if (fightingFrogCount == 1)
        {
            angle = 0;
        } else if (fightingFrogCount == 2)
        {
            if (otherIndex == 0)
            {
                angle = frogSpacingAngle / 2;
            } else if (otherIndex == 1)
            {
                angle = -frogSpacingAngle / 2;
            }
        } else if (fightingFrogCount == 3)
        {
            if (otherIndex == 0)
            {
                angle = 0;
            } else if (otherIndex == 1)
            {
                angle = frogSpacingAngle;
            } else if (otherIndex == 2)
            {
                angle = -frogSpacingAngle;
            }
        }

        angle *= Mathf.Deg2Rad;
        float playerAngle = Mathf.Atan2(normalizedPlayerDirection.y, normalizedPlayerDirection.x);
        return mainPart.transform.position + new Vector3(
                                              Mathf.Cos(playerAngle + angle) * frogDist,
                                              Mathf.Sin(playerAngle + angle) * frogDist,
                                              0.0f
                                                );
    }

    /// <summary>
    /// Unit vector in the XY plane from the main part toward the player, or zero if the main part,
    /// the frog or the player is missing.
    /// </summary>
    protected Vector3 GetFrogTargetDirection(int frogIndex)
    {
        Fighter frog = frogs[frogIndex];
        if (mainPart == null || frog == null || Game.GetInstance().player == null)
        {
            return Vector3.zero;
        }

        Vector3 toPlayer = Game.GetInstance().player.transform.position - mainPart.transform.position;
        toPlayer.z = 0.0f;
        float dist = toPlayer.magnitude;
        var normalizedPlayerDirection = new Vector2(toPlayer.x / dist,
                                                    toPlayer.y / dist);
        return new Vector3(normalizedPlayerDirection.x, normalizedPlayerDirection.y, 0.0f);
    }

    protected bool ShouldShakeFrog(int frogIndex)
    {
        if (frogIndex == 1)
        {
            return shouldShakeFrog1;
        } else if (frogIndex == 2)
        {
            return shouldShakeFrog2;
        } else
        {
            return shouldShakeFrog0;
        }
    }

    protected bool ShouldThrowFrog(int frogIndex)
    {
        if (frogIndex == 1)
        {
            return shouldThrowFrog1;
        } else if (frogIndex == 2)
        {
            return shouldThrowFrog2;
        } else
        {
            return shouldThrowFrog0;
        }
    }

    protected void SetShouldShakeFrog(int frogIndex, bool should)
    {
        if (frogIndex == 1)
        {
            shouldShakeFrog1 = should;
        } else if (frogIndex == 2)
        {
            shouldShakeFrog2 = should;
        } else
        {
            shouldShakeFrog0 = should;
        }
    }

    protected void SetShouldThrowFrog(int frogIndex, bool should)
    {
        if (frogIndex == 1)
        {
            shouldThrowFrog1 = should;
        } else if (frogIndex == 2)
        {
            shouldThrowFrog2 = should;
        } else
        {
            shouldThrowFrog0 = should;
        }
    }

    /// <summary>
    /// Activates the next waiting frog, up to frogs.Length. All throw latches are cleared, so a
    /// throw flag already up cannot throw until it drops and rises again.
    /// </summary>
    protected override void WasHurt()
    {
        currentFrogCount++;
        currentFrogCount = Mathf.Min(currentFrogCount, frogs.Length);
        for (int i=0;i<canThrowFrogs.Length;i++)
        {
            canThrowFrogs[i] = false;
        }
        animator.SetTrigger("wasHurt");
    }

    /// <summary>
    /// Kills every frog still present, turning off its fighting first.
    /// </summary>
    protected override void WasKilled()
    {
        for (int i=0;i<frogs.Length;i++)
        {
            if (frogs[i] != null)
            {
                frogs[i].canFight = false;
                frogs[i].Die();
            }
        }
    }
}
