/*
 * Base behaviour for the bosses. It collects the boss's Fighter parts, registers itself as their
 * combat responder, and each frame gates attacks and keeps the parts' invulnerability in step.
 * Update destroys the whole object once mainPart is gone, advances lifetime, calls Fight only when
 * UpdateFighting allows it, then runs UpdateInvulnerability. When the main part's fighter loses a
 * combat, CombatEnded routes to WasHurt or WasKilled. Those two, along with Fight, UpdateFighting
 * and FindFighterParts, are the hooks subclasses override. Objects a subclass spawns go into one
 * list that CleanUpSpawnedObjects kills through their Fighter components.
 */
using System.Collections;
using UnityEngine;

public class Boss : MonoBehaviour, FighterCombatResponder
{
    public GameObject mainPart;
    public Transform playerTransform;
    /// <summary>
    /// A negative value turns off the distance check in UpdateFighting; zero or more limits attacks
    /// to a player within that radius.
    /// </summary>
    public float maximumPlayerAttackRadius = -1.0f;
    /// <summary>
    /// Seconds of lifetime that must pass before UpdateFighting allows any attack.
    /// </summary>
    public float startingAttackDelay = 3.0f;

    protected Mover mover;
    protected Animator animator;
    protected bool wasInvulnerableLastFrame;
    protected float lifetime;
    protected Fighter[] fighterParts;
    /// <summary>
    /// Objects a subclass created; CleanUpSpawnedObjects kills only the entries that still exist
    /// and carry a Fighter.
    /// </summary>
    protected ArrayList spawnedObjects;

    public virtual void Start()
    {
        spawnedObjects = new ArrayList();
        mover = GetComponent(typeof(Mover)) as Mover;
        wasInvulnerableLastFrame = false;
        if (playerTransform == null)
        {
            // Without an assigned player transform, the game's current player is used.
            playerTransform = Game.GetInstance().player.transform;
        }
        if (mainPart == null)
        {
            mainPart = gameObject;
        }
        animator = GetComponent(typeof(Animator)) as Animator;
        // Runs after mainPart has its fallback, because overrides such as CrabBoss's read
        // mainPart.
        fighterParts = FindFighterParts();
        for (int i = 0; i < fighterParts.Length; i++)
        {
            fighterParts[i].AddCombatResponder(this);
        }
    }

    public Fighter GetMainFighter()
    {
        if (mainPart == null)
        {
            mainPart = gameObject;
        }
        return mainPart.GetComponent(typeof(Fighter)) as Fighter;
    }

    /// <summary>
    /// Default part list: every active Fighter on this object and its children, this object's own
    /// included.
    /// </summary>
    protected virtual Fighter[] FindFighterParts()
    {
        Component[] components = GetComponentsInChildren(typeof(Fighter));
        Fighter[] result = new Fighter[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            result[i] = components[i] as Fighter;
        }
        return result;
    }

    public virtual void Update()
    {
        // Once the main part is destroyed the whole boss object is destroyed, and this frame's
        // attack and invulnerability steps are skipped.
        if (mainPart == null)
        {
            Destroy(gameObject);
            return;
        }
        lifetime += Time.deltaTime;
        if(UpdateFighting())
        {
            Fight();
        }
        UpdateInvulnerability();
    }

    /// <summary>
    /// Never vetoes a combat: returns true for every pair of fighters.
    /// </summary>
    public bool CombatWillStart(Fighter first, Fighter second)
    {
        return true;
    }

    /// <summary>
    /// Only losses by the main part are handled here: a loss with hit points left counts as hurt,
    /// with none left as killed. Losses by other parts are left to overrides, and a missing main
    /// part skips both calls. Always returns true.
    /// </summary>
    public virtual bool CombatEnded(Fighter winner, Fighter loser)
    {
        if (mainPart == null)
        {
            return true;
        }
        Fighter mainFighter = (mainPart.GetComponent(typeof(Fighter)) as Fighter);
        if (loser == mainFighter)
        {
            if (loser.hitPoints > 0)
                WasHurt();
            else
                WasKilled();
        }
        return true;
    }

    protected virtual void WasHurt(){}
    protected virtual void WasKilled(){}

    /// <summary>
    /// Attacks need a player, a lifetime above startingAttackDelay, and, when the radius is not
    /// negative, the player inside it. Squared lengths avoid a square root: with radius 3 and the
    /// player 4 units away, 16 &gt; 9, so there is no attack.
    /// </summary>
    protected virtual bool UpdateFighting()
    {
        if (playerTransform == null)
        {
            return false;
        }
        if(lifetime <=startingAttackDelay ){
            return false;
        }
        Vector3 offsetToPlayer = (playerTransform.position - transform.position);
        float distanceToPlayer = offsetToPlayer.sqrMagnitude;
        if (maximumPlayerAttackRadius >= 0 &&
            distanceToPlayer > maximumPlayerAttackRadius * maximumPlayerAttackRadius)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Keeps all parts invulnerable together. On the frame any part first becomes invulnerable,
    /// every part starts its own invulnerability period, and while any part is invulnerable no part
    /// may fight. Destroyed (null) parts are skipped.
    /// </summary>
    protected virtual void UpdateInvulnerability()
    {
        bool anyInvulnerableParts = false;
        for (int i = 0; i < fighterParts.Length; i++)
        {
            if (fighterParts[i] != null &&
                fighterParts[i].IsInvulnerable())
            {
                anyInvulnerableParts = true;
            }
        }
        if(!wasInvulnerableLastFrame && anyInvulnerableParts)
        {
            for(int f = 0; f < fighterParts.Length;f++)
            {
                if(fighterParts[f] != null)
                {
                    fighterParts[f].BeginInvulnerabilityPeriod();
                }
            }
        }
        wasInvulnerableLastFrame=anyInvulnerableParts;
        for (int i = 0; i < fighterParts.Length; i++)
        {
            if (fighterParts[i] != null)
            {
                fighterParts[i].canFight = !anyInvulnerableParts;
            }
        }
    }

    protected virtual void Fight(){}

    /// <summary>
    /// Sorts the direction to the player into eight 45-degree sectors. Adding pi moves atan2's
    /// range to (0, 2pi], and subtracting pi/8 centres each sector on its direction. Example: a
    /// player straight right gives 0, then pi, then (pi - pi/8)/(pi/4) = 3.5, truncated to 3 =
    /// Right. A player straight above gives 1.5pi and 5 = Top. With no player the result is Top.
    /// </summary>
    protected virtual AttackQuadrant FindAttackQuadrant()
    {
        if (playerTransform == null)
            return AttackQuadrant.Top;
        float radsToPlayer = Mathf.Atan2(playerTransform.position.y - transform.position.y, playerTransform.position.x - transform.position.x);
        radsToPlayer += Mathf.PI;
        int quadrant = (int)((radsToPlayer - Mathf.PI / 8) / (Mathf.PI / 4));
        // The sector around 2pi wraps past zero, so angles at either end both become Left.
        if (radsToPlayer >= Mathf.PI * 1.875f || radsToPlayer <= Mathf.PI / 8)
            quadrant = 7;
        return (AttackQuadrant)quadrant;
    }

    /// <summary>
    /// Each side includes its diagonal neighbours, so a diagonal such as TopRight counts as both
    /// right and top.
    /// </summary>
    protected virtual bool IsCardinalAttackQuadrantRight(AttackQuadrant quadrant)
    {
        return (quadrant == AttackQuadrant.BottomRight || quadrant == AttackQuadrant.Right || quadrant == AttackQuadrant.TopRight);
    }
    protected virtual bool IsCardinalAttackQuadrantLeft(AttackQuadrant quadrant)
    {
        return (quadrant == AttackQuadrant.BottomLeft||quadrant == AttackQuadrant.Left|| quadrant==AttackQuadrant.TopLeft);
    }
    protected virtual bool IsCardinalAttackQuadrantTop(AttackQuadrant quadrant)
    {
        return (quadrant == AttackQuadrant.TopLeft||quadrant == AttackQuadrant.Top||quadrant==AttackQuadrant.TopRight);
    }
    protected virtual bool IsCardinalAttackQuadrantBottom(AttackQuadrant quadrant)
    {
        return (quadrant == AttackQuadrant.BottomLeft||quadrant == AttackQuadrant.Bottom||quadrant==AttackQuadrant.BottomRight);
    }

    /// <summary>
    /// Kills every spawned object that still exists and has a Fighter; the list itself is not
    /// emptied.
    /// </summary>
    protected void CleanUpSpawnedObjects()
    {
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            GameObject spawned = spawnedObjects[i] as GameObject;
            if (spawned != null)
            {
                Fighter fighterAlive = spawned.GetComponent(typeof(Fighter)) as Fighter;                
                if (fighterAlive != null)
                {
                    fighterAlive.Die(false);
                }
            }
        }
    }

    /// <summary>
    /// Values 0 to 7 run counterclockwise from BottomLeft and match FindAttackQuadrant's sector
    /// numbers; Count is not a direction.
    /// </summary>
    public enum AttackQuadrant 
    {
        BottomLeft,
        Bottom,
        BottomRight,
        Right,
        TopRight,
        Top,
        TopLeft,
        Left,
        Count

    }
}
