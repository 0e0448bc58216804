/*
 * Extends Fighter with player behaviour. It sets a sprite for the chosen gender, spawns fight
 * effects and a chain of escalating fight sounds, and keeps kill counts and a score. It saves
 * progress and sends events when the player dies. It also runs an ability that is held down from
 * the screen's lower-left corner. Awake sets the sprite, loads the coin count and finds the
 * Ability component. Start shows the intro text and widens the reduced attack area by the magnet
 * bonus. Update polls the ability and shows a high-score effect on the frame the score passes the
 * saved one. RespondToFight counts wins, and for the original player shakes the camera and saves
 * on the fight that kills it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerFighter : Fighter {

	public bool isOriginalPlayer = true;
	public Sprite maleSprite;
	public Sprite femaleSprite;
	public GameObject[] fightEffects;
	public AudioClip[] fightSounds0;
	public AudioClip[] fightSounds1;
	public AudioClip[] fightSounds2;
	public AudioClip[] fightSounds3;
	
	public AudioClip[] customFemaleDeathSounds;
	
	public float cameraShakeTime = .3f;
	
	public Sprite spellPowerGUISprite;
	
	/// <summary>
	/// Added to total power in RecalculateTotalPower, but the total never drops below base power.
	/// </summary>
	public int normalizedPowerOffset;
	
	public int normalWarriorPower = 2;
	public int normalWarriorPowerPerLevel = 3;
	
	protected string playerName;
	protected string playerNameSuffix;
	protected bool isMale;
	
	protected int enemiesKilled = 0;
	protected int enemiesKilledThisRun = 0;
	/// <summary>
	/// How many of this run's kills SaveProgress has already added to the saved kill total, so
	/// repeated saves do not count them twice.
	/// </summary>
	protected int lastAwardedEnemyKilledAmount = 0;
	
	public float soundChainDelay = .2f;
	protected float lastTimeFought = 0;
	protected int fightSoundIndex = 0;
	
	protected int lastScore;
	
	protected Ability fighterAbility;
	protected bool abilityWasActivated;

	public int boostedPowerBonus = 500;

	public float magnetBonusRadiusMultiple = .05f;

	// Use this for initialization
	public override void Awake () {
		base.Awake();
		
		// Forced so the sprite renderer is assigned even if isMale already matches.
		SetIsMale(true, true);
		CoinCollector c = GetComponent(typeof(CoinCollector)) as CoinCollector;
		if(c != null) {
			c.SetCoinCount(SaveSystem.GetCoinCount());
		}
		abilityWasActivated = false;
		fighterAbility = GetComponent(typeof(Ability)) as Ability;
	}

	public override void Start () {
		base.Start();
		
		// Seeded with the starting score, so a run that begins above the saved score shows no
		// high-score effect.
		lastScore = FindScore();
		
		// The name and level banner is skipped in the tutorial level.
		if(World.GetInstance().GetCurrentLevelIndex() != Globals.LEVEL_INDEX_TUTORIAL) {
			GameObject nameTextObj = ObjectManager.GetInstance().CreateBonusEffect(ObjectManager.GetInstance().playerNameEffectPrefab, new Vector3(0, 3.25f, transform.position.z - 1));
			nameTextObj.GetComponent<TextMesh>().text = GetLevelIntroText();
		}
		
		FighterCombatResponderReducedAttackArea reducedCombatArea = GetComponent<FighterCombatResponderReducedAttackArea>();
		if(reducedCombatArea != null) {
			reducedCombatArea.SetToColliderSize();
			
			CircleCollider2D circleCollider = GetComponent<CircleCollider2D>();
			if(circleCollider != null) {
				// The magnet bonus widens the collider only when a reduced attack area component
				// is present, and only after SetToColliderSize has run.
				circleCollider.radius += SaveSystem.GetMagnetBonusAmount() * magnetBonusRadiusMultiple;
			}
		}

		if (!isMale)
		{
			// Female death sounds are chosen only if the player is not male by Start.
			customDeathSounds = customFemaleDeathSounds;
		}

	}
	
	public override void Update () {
		base.Update();
		
		UpdateAbility();

		if(World.GetInstance() != null && World.GetInstance().GetCurrentLevel() != null) {
			int savedScore = SaveSystem.GetScoreAtLevel(World.GetInstance().GetCurrentLevelIndex());
			int score = FindScore();
			// Fires only on the crossing: e.g. saved 100, last frame 95, now 105. The next frame
			// lastScore is 105, so the effect does not repeat.
			if(score > savedScore && lastScore < savedScore) {
				ObjectManager.GetInstance().CreateBonusEffect(ObjectManager.GetInstance().highScoreEffectPrefab, transform.position + new Vector3(0, .5f, -1));
			}
			lastScore = score;
		}
	}

	public override void RespondToFight(Fighter opponent, bool iWasWinner) {
		// Read before the base call so a death caused by this fight can be told apart from an
		// earlier one.
		bool wasAliveAfterLastFight = !isDying;
		
		Vector3 fightLocation = transform.position;
		
		base.RespondToFight(opponent, iWasWinner);
		
		if(iWasWinner) {
			enemiesKilled++;
			enemiesKilledThisRun++;
			
			if(fightEffects.Length > 0) {
				GameObject fightEffect = (GameObject)Instantiate(fightEffects[Random.Range(0, fightEffects.Length)]);
				fightEffect.transform.parent = transform.parent;
				
				Vector3 diff = opponent.transform.position - fightLocation;
				// The effect sits halfway between the two fighters, slightly in front on z, and
				// points toward the opponent.
				Vector3 half = (diff / 2) + fightLocation;
				
				diff.z = 0;
				half.z = fightLocation.z - .1f;
				fightEffect.transform.position = half;
				fightEffect.transform.up = diff.normalized;
			}
			
			if(fightSounds0.Length > 0 && GetComponent<AudioSource>() != null) {
				// Wins within soundChainDelay of each other step through the sound sets 0 to 3 and
				// then wrap. With delay .2, wins at 0.0, 0.1 and 0.25 play sets 0, 1 and 2; a win
				// at 0.6 resets to set 0.
				if(Time.time - lastTimeFought > soundChainDelay) {
					fightSoundIndex = 0;
				}
				
				AudioClip[] clips = fightSounds0;
				if(fightSoundIndex == 1) {
					clips = fightSounds1;
				}
				else if(fightSoundIndex == 2) {
					clips = fightSounds2;
				}
				else if(fightSoundIndex == 3) {
					clips = fightSounds3;
				}
				
				Globals.PlaySound(clips);
				
				fightSoundIndex++;
				if(fightSoundIndex >= 4) {
					fightSoundIndex = 0;
				}
			}
			
			// Updated only on wins, so losses do not extend a sound chain.
			lastTimeFought = Time.time;
		}
		
		
		if(isOriginalPlayer) {
			//extra responses
			ShakeCam shaker = (Camera.main.GetComponent(typeof(ShakeCam)) as ShakeCam);
			// The camera shakes for every fight of the original player, won or lost.
			shaker.Shake(cameraShakeTime);
			
			//if he just died, save
			if(wasAliveAfterLastFight && isDying) {
				GameGUI.GetInstance().SetFighterKilledPlayer(opponent);
				
				SaveSystem.SavePlayerCoinState(this);
				
				SendDeathEvent(opponent.fighterName, opponent.GetPower());
			}
		}
	}


	
	public int GetKillCount() {
		return enemiesKilled;
	}
	public void SetKillCount(int count) {
		enemiesKilled = count;
	}
	public int GetKillCountThisRun() {
		return enemiesKilledThisRun;
	}
	
	public void SetPlayerName(string name) {
		playerName = name;
		playerNameSuffix = PlayerNameGenerator.GetPlayerSuffix(playerName);
	}
	public string GetPlayerName() {
		return playerName;
	}
	
	public string GetPlayerTitle() {
		return (isMale ? "Sir " : "Lady ") + playerName + playerNameSuffix;
	}
	public string GetLevelIntroText() {
		string text = GetPlayerTitle();
		
		// The level is shown counting from 1 rather than 0.
		text += "\n" + Strings.Get("level") + " " + (GetLevel() + 1) + " " + Strings.Get("shop/itemTitles/" + SaveSystem.GetSelectedClass());
		
		int highScore = SaveSystem.GetScoreAtLevel(World.GetInstance().GetCurrentLevelIndex());
		if(highScore > 0) {
			text += "\n" + Strings.Get("highScore") + " " + SaveSystem.GetScoreAtLevel(World.GetInstance().GetCurrentLevelIndex());
		}
		
		return text;
	}
	
	public void SetIsMale(bool male) {
		SetIsMale(male, false);
	}
	public void SetIsMale(bool male, bool forceSpriteChange) {
		// The sprite changes only when the gender changes, unless forced.
		if(isMale != male || forceSpriteChange) {
			isMale = male;
			(GetComponent<Renderer>() as SpriteRenderer).sprite = isMale ? maleSprite : femaleSprite;
		}
	}
	public bool IsMale() {
		return isMale;
	}
	
	/// <summary>
	/// Each entry has the form prefabName:power. Gear without a CreatedObject is left out and only
	/// logs a warning.
	/// </summary>
	public virtual ArrayList GetGearNameAndPowerList() {
		ArrayList gears = new ArrayList();
		foreach(string key in gear.Keys) {
			FighterGear fg = gear[key] as FighterGear;
			if(fg != null) {
				CreatedObject c = fg.GetComponent(typeof(CreatedObject)) as CreatedObject;
				if(c != null) {
					string gearName = c.originPrefab.name;
					gears.Add(gearName + ":" + fg.GetPower());
				}
				else {
					Debug.LogWarning("I have some gear here, but it has no CreatedObject! Did you make it correctly?");
				}
			}
		}
		
		return gears;
	}
	
	/// <summary>
	/// Score is total experience plus five times each gear's power, e.g. 120 experience with gear
	/// of power 3 and 4 gives 155.
	/// </summary>
	public virtual int FindScore() {
		int exp = GetTotalGatheredExperience();
		int score = exp;
		
		ArrayList gears = GetFighterGearList();
		for(int i = 0; i < gears.Count; i++) {
			FighterGear fg = gears[i] as FighterGear;
			if(fg != null) {
				score += fg.GetPower() * 5;
			}
		}
		
		return score;
	}
	
	public virtual int GetNormalizedPower() {
		return GetNormalizedWarriorPower();
	}
	
	public virtual int GetNormalizedWarriorPower() {
		// Example with the defaults: level 2 and gear power 6 give 2 + 6 + 6 = 14.
		return normalWarriorPower + GetLevel() * normalWarriorPowerPerLevel + GetTotalGearPower();
	}
	
	public override int GetPower() {
		int power = base.GetPower();
		
		MoverUpdaterBooster moveUpdater = GetComponent(typeof(MoverUpdaterBooster)) as MoverUpdaterBooster;
		// While boosting, power rises by boostedPowerBonus (500 by default).
		if(moveUpdater != null && moveUpdater.IsBoosting()) {
			return power + boostedPowerBonus;
		}
		
		return power;
	}
	
	public override void Die(bool playSoundEffects) {
		// Guards against a second call, so progress is saved and the name count raised once per
		// death.
		if(isDying) {
			return;
		}
		
		SaveProgress();
		
		SaveSystem.SetPlayerNameCount(playerName, SaveSystem.GetPlayerNameCount(playerName) + 1);

		base.Die(playSoundEffects);
	}
	
	public virtual void SaveProgress() {
		SaveSystem.SavePlayerCoinState(this);
		
		// Only kills not yet awarded are added, and Max keeps the amount from going negative. E.g.
		// 7 this run with 4 awarded adds 3 and records 7.
		SaveSystem.SetUserKillCount(SaveSystem.GetUserKillCount() + Mathf.Max(0, enemiesKilledThisRun - this.lastAwardedEnemyKilledAmount));
		ScoresHandler.GetInstance().SendKillCount(SaveSystem.GetUserKillCount());
		ScoresHandler.GetInstance().SendGoldCollected(SaveSystem.GetCoinCountAllTime());
		this.lastAwardedEnemyKilledAmount = enemiesKilledThisRun;
		
		// Endless levels also store the player state and send the endless high score.
		if(World.GetInstance().GetCurrentLevel() is EndlessLevel) {
			SaveSystem.SavePlayerStateForLevel(Globals.LEVEL_INDEX_ENDLESS, this);
			ScoresHandler.GetInstance().SendHighScore(ScoresHandler.ENDLESS_HIGH_SCORE_INDEX, SaveSystem.GetScoreAtLevel(Globals.LEVEL_INDEX_ENDLESS));
		}
	}
	
	public override bool IsInvulnerable() {
		// The player cannot be hurt while the game is being won.
		return base.IsInvulnerable() || Game.GetInstance().IsWinning();
	}
	
	public virtual void SendDeathEvent(string killerName, int killerPower) {
		string eventName = "playerDied";
		
		Dictionary<string, object> dataItems = new Dictionary<string, object>();
		dataItems.Add("killerName", killerName);
		// Positive values mean the killer was stronger than the player at the time of the event.
		dataItems.Add("killerPowerDifference", killerPower - GetPower());
		
		BKAnalytics.SendGameplayEvent(eventName, dataItems);
	}
	
	protected override void RecalculateTotalPower() {
		base.RecalculateTotalPower();
		
		// The offset can raise or lower the total, but never below base power.
		totalPower = Mathf.Max(power, totalPower + normalizedPowerOffset);
	}
	
	protected virtual void UpdateAbility() {
		if(fighterAbility != null) {
			// A press that starts inside the 50×50-pixel lower-left corner activates the ability.
			// Dragging out of the corner or releasing the button deactivates it. A press that
			// starts outside and moves in does nothing.
			if(Input.GetMouseButton(0)) {
				if(Input.mousePosition.x <= 50 && Input.mousePosition.y <= 50) {
					if(Input.GetMouseButtonDown(0)) {
						abilityWasActivated = true;
						fighterAbility.ActivateAbility(this);
					}
				}
				else if(abilityWasActivated) {
					abilityWasActivated = false;
					fighterAbility.DeactivateAbility(this);
				}
			}
			
			if(Input.GetMouseButtonUp(0) && abilityWasActivated) {
				abilityWasActivated = false;
				fighterAbility.DeactivateAbility(this);
			}
		}
	}
	
	
	
	/// <summary>
	/// Implemented by a component on the same object; Awake looks it up there.
	/// </summary>
	public interface Ability {
		void ActivateAbility(PlayerFighter activator);
		void DeactivateAbility(PlayerFighter activator);
	}
}
