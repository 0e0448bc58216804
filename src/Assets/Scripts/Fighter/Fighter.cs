/*
 * Implements a combat unit whose total power (base power, level bonus and carried gear) decides
 * fights against other fighters it touches. Contacts go through DoCollision to Fight, which picks
 * a winner, damages the loser, bounces or deflects the initiator, and then calls RespondToFight on
 * both sides so the attached combat responders can cancel a death. Gear sits in a slot-keyed
 * table, and changes to gear, level or base power call RecalculateTotalPower so that GetPower
 * stays current. A hit starts a timed invulnerability with the collider off and the sprites
 * flashing, and death spawns an explosion whose midpoint callback destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Fighter : PowerEntity, ExplosionSprite.ExplosionListener {
    
    public string fighterName = string.Empty;
    /// <summary>
    /// Only the fighter with the smaller faction value starts a fight, so fighters of equal faction
    /// never fight, and on equal power the lower faction wins.
    /// </summary>
    public int faction;
    /// <summary>
    /// Each lost fight costs one point; at zero or below the fighter dies and its
    /// GetExperienceValue becomes non-zero.
    /// </summary>
    public int hitPoints = 1;
    public float experienceEarnedForKillingMultiplier = 1.0f;
    public bool canPickUpItems = false;
    public bool canLevelUp = false;
    public int powerPerLevelUp = 3;
    /// <summary>
    /// Counted by GetTotalGearPower only while the gear table is still null, before Awake creates
    /// it.
    /// </summary>
    public FighterGear[] startingFighterGear;
    public bool canFight = true;
    public bool isInvulnerable = false;
    /// <summary>
    /// Seconds after each hit during which the collider is disabled and the sprites flash; zero or
    /// less disables this.
    /// </summary>
    public float invulnerabilityPeriod = 0.5f;
    /// <summary>
    /// Together with alwaysDeflects and deflectsOnDestroy, decides in Fight whether the initiator
    /// deflects off the loser or bounces backward.
    /// </summary>
    public bool canDeflect = false;
    public bool alwaysDeflects = false;
    public bool deflectsOnDestroy = false;
    /// <summary>
    /// When set, experience this fighter gains is forwarded to the player's Fighter instead of
    /// being kept.
    /// </summary>
    public bool givesExperienceToPlayer = false;
    public bool showStrongerIcon = true;
    public bool isBoss = false;
    protected int level;
    /// <summary>
    /// Maps a slot string to the FighterGear in that slot; dropping gear leaves the key in place
    /// with a null value.
    /// </summary>
    protected Hashtable gear;
    /// <summary>
    /// Cached total returned by GetPower; hasCalculatedTotalPower forces the first calculation on
    /// demand.
    /// </summary>
    protected int totalPower;
    protected bool hasCalculatedTotalPower;
    /// <summary>
    /// Experience toward the next level, reduced as each level is gained; totalExperience keeps the
    /// lifetime sum.
    /// </summary>
    protected int experience;
    protected int totalExperience;
    protected ArrayList combatResponders;
    protected bool isDying;
    protected float invulnerableTime;
    protected ExplosionSprite createdExplosionSprite;
    /// <summary>
    /// Parallel arrays: after flashing, the renderer at each index is restored to the color at the
    /// same index.
    /// </summary>
    protected SpriteRenderer[] flashingRenderers;
    protected Color[] originalRendererColors;
    protected FighterStrongerIcon strongerIcon;

    public AudioClip[] customDeathSounds;
    public AudioClip[] hurtSounds;
    public AudioClip[] pickupSounds;
    public AudioClip[] levelUpSounds;
    public AudioClip[] deflectSounds;

    public GameObject explosionPrefab;
    /// <summary>
    /// When this fighter kills another, this prefab replaces the victim's explosionPrefab.
    /// </summary>
    public GameObject appliedToKilledExplosionPrefab;

    public override void Awake() {
        base.Awake();
        this.gear = new Hashtable();
        this.combatResponders = new ArrayList();
        // Collects the responders found on this object and its children at wake time; more can be
        // added later through AddCombatResponder.
        Component[] responderComponents = this.GetComponentsInChildren(typeof(FighterCombatResponder));
        for (int i = 0; i < responderComponents.Length; i++) {
            this.combatResponders.Add(responderComponents[i] as FighterCombatResponder);
        }
        this.isDying = false;
        this.FindFlashingRenderers();
    }

    public override void Start() {
        base.Start();
        if (!this.hasCalculatedTotalPower) {
            this.RecalculateTotalPower();
        }
        // Instantiated copies carry "(Clone)" in their name, which is stripped here.
        if (this.fighterName.Equals(string.Empty)) {
            this.fighterName = this.gameObject.name.Replace("(Clone)", string.Empty);
        }
    }

    public virtual void Update() {
        if (this.invulnerableTime > 0) {
            // Sprites alternate every 0.05 s between their original color and black. On the frame
            // where the timer runs out they are forced to their original color, so flashing never
            // ends in black.
            bool visible = (this.invulnerableTime - Time.deltaTime <= 0 || ((int)(Time.time / 0.05f) % 2) == 0);
            for (int i = 0; i < this.flashingRenderers.Length; i++) {
                SpriteRenderer renderer = this.flashingRenderers[i];
                renderer.color = visible ? this.originalRendererColors[i] : Color.black;
            }
            this.invulnerableTime -= Time.deltaTime;
            // Re-enables the collider that BeginInvulnerabilityPeriod switched off, so collisions
            // resume.
            if (this.invulnerableTime <= 0) {
                this.GetComponent<Collider2D>().enabled = true;
            }
        }
        this.UpdateStrongerIcon();
    }

    protected virtual void UpdateStrongerIcon() {
        // Applies only to fighters of a different faction from the player, and only while the
        // player is alive.
        if (Game.GetInstance() != null && Game.GetInstance().PlayerIsAlive() && this.faction != Game.GetInstance().GetPlayerFighter().faction) {
            if (this.showStrongerIcon && this.GetPower() > Game.GetInstance().GetPlayerFighter().GetPower()) {
                if (this.strongerIcon == null) {
                    GameObject iconObject = GameObject.Instantiate(ObjectManager.GetInstance().fighterStrongerPrefab) as GameObject;
                    this.strongerIcon = iconObject.GetComponent(typeof(FighterStrongerIcon)) as FighterStrongerIcon;
                    this.strongerIcon.transform.parent = this.transform;
                    Renderer fighterRenderer = this.GetComponentInChildren(typeof(Renderer)) as Renderer;
                    if (fighterRenderer != null) {
                        // The icon's half-height, scaled by both this transform and the icon's own
                        // scale, places the icon just above the top edge of the fighter's renderer
                        // bounds.
                        float dim = this.strongerIcon.GetComponent<Renderer>().bounds.extents.y * this.transform.localScale.y * this.strongerIcon.transform.localScale.y;
                        this.strongerIcon.transform.position = fighterRenderer.bounds.center + new Vector3(0, fighterRenderer.bounds.extents.y + dim, 0) + this.strongerIcon.fighterOffset;
                    } else {
                        this.strongerIcon.transform.localPosition = new Vector3(0, 0.5F, -0.1F);
                    }
                }
            } else {
                if (this.strongerIcon != null) {
                    // Once this fighter is no longer stronger, or showStrongerIcon is off, an
                    // existing icon is told to fade out.
                    this.strongerIcon.FadeOut();
                }
            }
        }
    }

    public override int GetPower() {
        // Computes lazily, so callers that ask before Start still get a correct total.
        if (!this.hasCalculatedTotalPower) {
            this.RecalculateTotalPower();
        }
        return this.totalPower;
    }

    public override void SetPower(int pow) {
        base.SetPower(pow);
        // Folds the new base power into the cached total right away.
        this.RecalculateTotalPower();
    }

    public virtual void PickupFighterGear(FighterGear newGear) {
        this.PickupFighterGear(newGear, true);
    }
    
    public virtual void PickupFighterGear(FighterGear newGear, bool playEffects) {
        // Fighters that cannot pick up items destroy the gear instead.
        if (!this.canPickUpItems) {
            Destroy(newGear.gameObject);
            return;
        }
        FighterGear curGearInSlot = (this.gear[newGear.slot] as FighterGear);
        bool shouldReplace = true;
        // Captured before the old gear is dropped, so the effect shows the net change. For
        // example, replacing power-2 gear with power-3 gear shows "1".
        int oldPower = this.GetPower();
        if (curGearInSlot != null) {
            // Only strictly stronger gear replaces what is in the slot; equal or weaker gear is
            // left untouched.
            if (curGearInSlot.power < newGear.power) {
                this.DropFighterGear(curGearInSlot);
            } else {
                shouldReplace = false;
            }
        }
        if (shouldReplace) {
            Vector3 effectPos = newGear.transform.position + new Vector3(0, 0, -8);
            this.gear[newGear.slot] = newGear;
            newGear.GiveToFighter(this);
            this.RecalculateTotalPower();
            if (playEffects) {
                ObjectManager.GetInstance().CreateBonusEffect(ObjectManager.GetInstance().gainPowEffectPrefab, effectPos, string.Empty + (this.GetPower() - oldPower));
                Globals.PlaySound(this.GetComponent<AudioSource>(), this.pickupSounds);
            }
        }
    }
    
    public virtual void DropFighterGear(FighterGear droppedGear) {
        // Acts only if this exact object occupies its slot, so dropping gear that is not equipped
        // does nothing.
        if (this.gear[droppedGear.slot] == droppedGear) {
            this.gear[droppedGear.slot] = null;
            droppedGear.DroppedByFighter(this);
            this.RecalculateTotalPower();
        }
    }
    
    public virtual FighterGear GetFighterGearForSlot(string slot) {
        return (this.gear[slot] as FighterGear);
    }
    
    public virtual ArrayList GetFighterGearList() {
        ArrayList gearList = new ArrayList();
        // Skips the null entries that DropFighterGear leaves behind.
        foreach (string curSlot in this.gear.Keys) {
            FighterGear cur = this.gear[curSlot] as FighterGear;
            if (cur != null) {
                gearList.Add(cur);
            }
        }
        return gearList;
    }
    
    public virtual void AddCombatResponder(FighterCombatResponder responder) {
        // Ignores a responder that is already in the list.
        if (!this.combatResponders.Contains(responder)) {
            this.combatResponders.Add(responder);
        }
    }
    
    public virtual void RemoveCombatResponder(FighterCombatResponder responder) {
        this.combatResponders.Remove(responder);
    }
    
    /// <summary>
    /// Called on both fighters after each fight. Every responder is asked, even after one has
    /// cancelled the death; death goes ahead only if all of them return true.
    /// </summary>
    public virtual void RespondToFight(Fighter opponent, bool iWasWinner) {
        Fighter winner = iWasWinner ? this : opponent;
        Fighter loser = iWasWinner ? opponent : this;
        bool shouldDie = true;
        for (int i = 0; i < this.combatResponders.Count; i++) {
            bool responderDeath = (this.combatResponders[i] as FighterCombatResponder).CombatEnded(winner, loser);
            shouldDie = shouldDie && responderDeath;
        }
        // A surviving loser is still invulnerable from Fight's hit, so it takes the experience
        // branch. The opponent is alive, so GetExperienceValue gives 0.
        if (iWasWinner || this.IsInvulnerable()) {
            this.GainExperience(opponent);
        } else if (shouldDie) {
            // A loser already killed by Fight's TakeDamage has no invulnerability, so this call
            // returns true again and Die runs.
            if (this.TakeDamage(1)) {
                if (opponent.appliedToKilledExplosionPrefab != null) {
                    this.explosionPrefab = opponent.appliedToKilledExplosionPrefab;
                }
                this.Die();
            }
        }
    }
    
    public virtual bool TakeDamage(int amount) {
        // Invulnerable fighters ignore damage and report that they were not destroyed.
        if (this.IsInvulnerable()) {
            return false;
        }
        this.hitPoints -= amount;
        this.BeginInvulnerabilityPeriod();
        if (this.hitPoints > 0) {
            Globals.PlaySound(this.GetComponent<AudioSource>(), this.hurtSounds);
        }
        // True once hit points reach zero or below.
        return this.hitPoints <= 0;
    }
    
    public virtual void BeginInvulnerabilityPeriod() {
        // Skipped when no hit points are left, so a dead fighter stays collidable and vulnerable
        // for RespondToFight to finish it.
        if (this.invulnerabilityPeriod > 0 && this.hitPoints > 0) {
            this.invulnerableTime = this.invulnerabilityPeriod;
            this.GetComponent<Collider2D>().enabled = false;
        }
    }
    
    public virtual void GainExperience(Fighter opponent) {
        this.GainExperience(opponent.GetExperienceValue(), true, opponent.transform.position);
    }
    
    public virtual void GainExperience(int xp) {
        this.GainExperience(xp, false, Vector3.zero);
    }
    
    public virtual void GainExperience(int xp, bool playEffects, Vector3 effectPos) {
        // Ignores experience that is zero or negative, and any gained while dying.
        if (xp <= 0 || this.IsDying()) {
            return;
        }
        if (this.givesExperienceToPlayer) {
            if (Game.GetInstance().player != null) {
                (Game.GetInstance().player.GetComponent(typeof(Fighter)) as Fighter).GainExperience(xp, playEffects, effectPos);
            }
        } else if (this.canLevelUp) {
            this.experience += xp;
            this.totalExperience += xp;
            int prevLevel = this.level;
            int nextLevelXP = this.CalculateExperienceNeeded();
            // Carries leftover experience across several levels. For example, at level 0 with 0
            // xp, gaining 15 gives 15≥3 (level 1, 12 left), then 12≥9 (level 2, 3 left), then 3<19
            // stops.
            while (this.experience >= nextLevelXP) {
                this.experience -= nextLevelXP;
                this.level += 1;
                nextLevelXP = this.CalculateExperienceNeeded();
            }
            if (this.level > prevLevel) {
                this.RecalculateTotalPower();
                if (playEffects) {
                    ObjectManager.GetInstance().CreateBonusEffect(ObjectManager.GetInstance().levelUpEffectPrefab, this.transform.position + new Vector3(0, 0.75F, -1F));
                    Globals.PlaySound(this.GetComponent<AudioSource>(), this.levelUpSounds);
                }
            }
            if (xp > 0 && playEffects) {
                // Shows the gained amount at effectPos, which in a fight is the defeated
                // opponent's position.
                ObjectManager.GetInstance().CreateBonusEffect(ObjectManager.GetInstance().gainXPEffectPrefab, effectPos + new Vector3(0, 0, -2), string.Empty + xp);
            }
        }
    }
    
    protected int CalculateExperienceNeeded() {
        return this.CalculateExperienceNeeded(this.level);
    }
    
    /// <summary>
    /// Needed experience is 3 + floor(6·level^1.5): level 0 needs 3, level 1 needs 9, level 2 needs
    /// 19.
    /// </summary>
    protected int CalculateExperienceNeeded(int forLevel) {
        const float expRate = 1.5f;
        const float basePoints = 3;
        const float expMult = 6;
        return (int)basePoints + (int)Mathf.Floor(expMult * Mathf.Pow(forLevel, expRate));
    }
    
    public virtual bool IsInvulnerable() {
        // True for either the permanent flag or a running post-hit timer.
        return this.isInvulnerable || this.invulnerableTime > 0;
    }
    
    public virtual void Die() {
        this.Die(true);
    }
    
    public virtual void Die(bool playSoundEffects) {
        // The isDying guard makes repeat calls do nothing, so at most one explosion is created.
        if (this.isDying) {
            return;
        }
        this.isDying = true;
        GameObject toCreate = (this.explosionPrefab == null ? ObjectManager.GetInstance().GetRandomExplosionPrefab() : this.explosionPrefab);
        GameObject createdExplosion = Object.Instantiate(toCreate) as GameObject;
        createdExplosion.transform.parent = this.transform.parent;
        // Placed under the same parent, one unit lower in z than the fighter.
        createdExplosion.transform.localPosition = this.transform.localPosition + new Vector3(0, 0, -1);
        this.createdExplosionSprite = (createdExplosion.GetComponent(typeof(ExplosionSprite)) as ExplosionSprite);
        // The listener lets ExplosionIsMiddleSized destroy this object; Die itself never destroys
        // it.
        this.createdExplosionSprite.SetExplosionListener(this);
        Renderer goRenderer = (this.GetComponentInChildren(typeof(Renderer)) as Renderer);
        Renderer explosionRenderer = (createdExplosion.GetComponentInChildren(typeof(Renderer)) as Renderer);
        if (goRenderer != null && explosionRenderer != null) {
            Vector3 adjustedScale = createdExplosion.transform.localScale;
            // Scales the explosion so its width plus height matches the fighter's. A 2+2 fighter
            // with a 1+1 explosion doubles the explosion's scale.
            adjustedScale *= (goRenderer.bounds.size.x + goRenderer.bounds.size.y) / (explosionRenderer.bounds.size.x + explosionRenderer.bounds.size.y);
            createdExplosion.transform.localScale = adjustedScale;
        }
        Mover mover = (this.GetComponent(typeof(Mover)) as Mover);
        if (mover != null) {
            mover.movementEnabled = false;
        }
        if (playSoundEffects) {
            Globals.PlaySound(this.GetComponent<AudioSource>(), this.customDeathSounds);
        }
    }
    
    public virtual bool IsDying() {
        return this.isDying;
    }
    
    public virtual int GetHitPoints() {
        return this.hitPoints;
    }
    
    public virtual void ExplosionIsMiddleSized(ExplosionSprite explosion) {
        // Unregisters first so the explosion does not call back into a destroyed fighter.
        explosion.SetExplosionListener(null);
        this.Destroy();
    }
    
    public virtual void ExplosionFinished(ExplosionSprite explosion) {}
    
    public virtual bool CanFight() {
        return this.canFight && !this.isDying;
    }
    
    public virtual bool RespondersAllowFighting(Fighter opponent) {
        // Own responders are asked with (this, opponent). Then the opponent's responders are asked
        // with (opponent, null), and that null argument stops the recursion after one level.
        for (int i = 0; i < this.combatResponders.Count; i++) {
            if (!(this.combatResponders[i] as FighterCombatResponder).CombatWillStart(this, opponent)) {
                return false;
            }
        }
        if (opponent != null) {
            return opponent.RespondersAllowFighting(null);
        }
        return true;
    }
    
    public virtual int GetExperienceValue() {
        // Zero while alive or invulnerable. Once dead, a power of 8 gives 8^1.25≈13.45, /3≈4.48,
        // ceil 5, times a multiplier of 1 gives 5.
        if (this.IsInvulnerable() || this.hitPoints > 0) {
            return 0;
        }
        return (int)Mathf.Floor(Mathf.Ceil(Mathf.Pow(this.power, 1.25F) / 3) * this.experienceEarnedForKillingMultiplier);
    }
    
    public virtual int GetGatheredExperience() {
        return this.experience;
    }
    
    public virtual int GetTotalGatheredExperience() {
        return this.totalExperience;
    }
    
    public virtual float GetExperiencePercentToNextLevel() {
        // Returns a fraction from 0 to 1, not a percentage; for example, 3 of 9 gives 0.333.
        return (float)this.experience / this.CalculateExperienceNeeded();
    }
    
    public virtual int GetLevel() {
        return this.level;
    }
    
    protected virtual void Destroy() {
        // The GameObject argument makes this call Unity's static Object.Destroy, not this
        // parameterless overload.
        Destroy(this.gameObject);
    }
    
    protected virtual void OnTriggerEnter2D(Collider2D c) {
        // Both Enter and Stay callbacks fight, so a contact is re-checked every physics step until
        // invulnerability disables the collider.
        this.DoCollision(c);
    }

    protected virtual void OnTriggerStay2D(Collider2D c) {
        this.DoCollision(c);
    }

    protected virtual void OnCollisionEnter2D(Collision2D c) {
        this.DoCollision(c.collider);
    }

    protected virtual void OnCollisionStay2D(Collision2D c) {
        this.DoCollision(c.collider);
    }

    protected virtual void DoCollision(Collider2D c) {
        Fighter fighter = (c.GetComponent(typeof(Fighter)) as Fighter);
        // Only the lower-faction side starts the fight, so two fighters in contact do not fight
        // twice from each other's callbacks.
        if (fighter != null && this.faction < fighter.faction) {
            this.Fight(fighter);
        }
        if (this.canPickUpItems && !this.IsDying()) {
            FighterGear gear = (c.GetComponent(typeof(FighterGear)) as FighterGear);
            if (gear != null) {
                this.PickupFighterGear(gear);
            }
        }
    }

    protected virtual void Fight(Fighter opponent) {
        if (this.CanFight() && opponent.CanFight() && this.RespondersAllowFighting(opponent)) {
            Fighter winner = this;
            if (opponent.GetPower() > this.GetPower()) {
                winner = opponent;
            } else if (opponent.GetPower() == this.GetPower() && opponent.faction < this.faction) {
                winner = opponent;
            }
            Fighter loser = (winner == this ? opponent : this);
            bool destroyed = loser.TakeDamage(1);
            // The initiator deflects off the loser if it alwaysDeflects, or if the loser
            // canDeflect and either survived or deflectsOnDestroy; otherwise it bounces backward.
            if (!this.alwaysDeflects && (!loser.canDeflect || (destroyed && !loser.deflectsOnDestroy))) {
                this.BounceAway();
            } else {
                this.DeflectAwayFrom(loser);
            }
            // Runs after the damage, so responders see the updated hit points.
            this.RespondToFight(opponent, winner == this);
            opponent.RespondToFight(this, winner == opponent);
        }
    }
    
    protected virtual void BounceAway() {
        MoverUpdaterBouncer bounce = (this.GetComponent(typeof(MoverUpdaterBouncer)) as MoverUpdaterBouncer);
        if (bounce != null) {
            MoverUpdaterBooster boosting = (this.GetComponent(typeof(MoverUpdaterBooster)) as MoverUpdaterBooster);
            // No backward bounce while boosting.
            if (boosting == null || !boosting.IsBoosting()) {
                bounce.BeginBouncingBackward();
            }
        }
    }
    
    protected virtual void DeflectAwayFrom(Fighter deflectFrom) {
        Mover moveDeflect = (this.GetComponent(typeof(Mover)) as Mover);
        if (moveDeflect != null) {
            Vector3 directionToDeflectFrom = deflectFrom.transform.position - this.transform.position;
            float distanceToDeflectFrom = directionToDeflectFrom.magnitude;
            RaycastHit2D hit = Physics2D.Raycast(this.transform.position, directionToDeflectFrom, distanceToDeflectFrom);
            // If something other than the loser lies between the two, the fighter deflects off
            // that hit's normal; otherwise the mover's default deflection is used.
            if (hit.collider != null && hit.collider != deflectFrom.GetComponent<Collider2D>()) {
                moveDeflect.DeflectFromWall(hit.normal, deflectFrom.GetComponent<Collider2D>());
            } else {
                moveDeflect.DeflectFromWall();
            }
            Globals.PlaySound(this.GetComponent<AudioSource>(), this.deflectSounds);
        }
    }
    
    protected virtual void RecalculateTotalPower() {
        // For example, power 5, level 2, powerPerLevelUp 3 and gear worth 4 give 5+6+4=15.
        this.totalPower = this.power;
        if (this.canLevelUp) {
            this.totalPower += this.level * this.powerPerLevelUp;
        }
        this.totalPower += this.GetTotalGearPower();
        this.hasCalculatedTotalPower = true;
    }
    
    protected virtual int GetTotalGearPower() {
        int sum = 0;
        // Before Awake the table is null, so the starting gear gives the estimate.
        if (this.gear != null) {
            foreach (string curSlot in this.gear.Keys) {
                FighterGear cur = this.gear[curSlot] as FighterGear;
                if (cur != null) {
                    sum += cur.power;
                }
            }
        } else {
            for (int i = 0; i < this.startingFighterGear.Length; i++) {
                if (this.startingFighterGear[i] != null) {
                    sum += this.startingFighterGear[i].power;
                }
            }
        }
        return sum;
    }

    protected virtual void OnDestroy() {
        if (this.createdExplosionSprite != null) {
            // Detaches from the explosion so it cannot call back into this destroyed fighter.
            this.createdExplosionSprite.SetExplosionListener(null);
        }
    }
    
    protected virtual void FindFlashingRenderers() {
        // Two passes, one to count and one to fill. Each pass takes this object's own renderer
        // plus child renderers without their own Fighter, so child fighters handle their own
        // flashing.
        int rendererCount = 0;
        Component[] renderers = this.GetComponentsInChildren(typeof(SpriteRenderer));
        for (int i = 0; i < renderers.Length; i++) {
            SpriteRenderer cur = (renderers[i] as SpriteRenderer);
            if (cur == this.GetComponent<Renderer>() || cur.GetComponent(typeof(Fighter)) == null) {
                rendererCount++;
            }
        }
        this.flashingRenderers = new SpriteRenderer[rendererCount];
        this.originalRendererColors = new Color[rendererCount];
        int flashIndex = 0;
        for (int i = 0; i < renderers.Length; i++) {
            SpriteRenderer cur = (renderers[i] as SpriteRenderer);
            if (cur == this.GetComponent<Renderer>() || cur.GetComponent(typeof(Fighter)) == null) {
                this.flashingRenderers[flashIndex] = cur;
                this.originalRendererColors[flashIndex] = cur.color;
                flashIndex++;
            }
        }
    }
}
