/*
 * Shrinks the object toward a scale tied to its remaining hit points, and speeds its Mover up each
 * time the hit points change. Start must run first to record the starting hit points and scale.
 */
using UnityEngine;

public class CactusKingBoss : MonoBehaviour
{
    public float minimumScale = 0.3f;
    public float sizeDownSpeed = 3.0f;  
    public float speedIncreaseMultiple = 1.2f;

    protected Mover mover;
    protected Fighter fighter;
    protected int startingHitPoints;
    protected int lastHitPoints;
    protected Vector3 startingScale;

    public void Start()
    {
        mover = GetComponent(typeof(Mover)) as Mover;
        fighter = GetComponent(typeof(Fighter)) as Fighter;
        startingHitPoints = fighter.hitPoints;
        lastHitPoints = startingHitPoints;

        startingScale = transform.localScale;
    }

    public void Update()
    {
        float hitPercent = (float)fighter.hitPoints / startingHitPoints;
        // Maps full health to scale 1 and zero hit points to minimumScale: at half health with
        // 0.3, the factor is 0.5 × 0.7 + 0.3 = 0.65. The Lerp then closes part of the gap each
        // frame.
        float scaleFactor = hitPercent * (1.0f - minimumScale) + minimumScale;
        transform.localScale = Vector3.Lerp(transform.localScale, startingScale * scaleFactor,
                                            Time.deltaTime * sizeDownSpeed);

        // Any change, not only a loss, multiplies speed once: two hits at 1.2 give 1.44 times the
        // speed.
        if(fighter.hitPoints != lastHitPoints)
        {
            mover.speed *= speedIncreaseMultiple;
            lastHitPoints = fighter.hitPoints;
        }
    }
}
