using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controls the player's graphical interface on the top and bottom of the screen when they are playing.
/// </summary>
[ExecuteInEditMode]
public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// The size buffer around the screen for elements to display within.
	/// </summary>
	public float screenBuffer = 0.1f;

	/// <summary>
	/// The amount to grow bigger when the Player gets an endless level's goal.
	/// </summary>
	public float endlessBalloonSizeIncrease = 1f;

	/// <summary>
	/// The top hud game object.
	/// </summary>
	public GameObject topHud;

	/// <summary>
	/// The top hud text on the left.
	/// </summary>
	public TextMesh topHudTextLeft;

	/// <summary>
	/// The top hud text in the middle.
	/// </summary>
	public TextMesh topHudTextCenter;

	/// <summary>
	/// The top hud text on the right.
	/// </summary>
	public TextMesh topHudTextRight;

	/// <summary>
	/// The bottom hud game object.
	/// </summary>
	public GameObject bottomHud;

	/// <summary>
	/// The bottom hud text on the left.
	/// </summary>
	public TextMesh bottomHudTextLeft;

	/// <summary>
	/// The bottom hud text in the middle.
	/// </summary>
	public TextMesh bottomHudTextCenter;

	/// <summary>
	/// The bottom hud text on the right.
	/// </summary>
	public TextMesh bottomHudTextRight;
	
	/// <summary>
	/// The death gui (which has Codger's text).
	/// </summary>
	public GameObject deathGUI;

	/// <summary>
	/// The player's sprite attached to the codger's death GUI.
	/// </summary>
	public SpriteRenderer playerSpriteRenderer;

	/// <summary>
	/// The killer's sprite attached to the codger's death GUI.
	/// </summary>
	public SpriteRenderer killerSpriteRenderer;

	/// <summary>
	/// The player's class name text attached to the codger's death GUI.
	/// </summary>
	public TextMesh playerText;

	/// <summary>
	/// The killer's class name text attached to the codger's death GUI.
	/// </summary>
	public TextMesh killerText;
	
	/// <summary>
	/// The killer's name text attached to the codger's death GUI.
	/// </summary>
	public TextMesh killerNameText;
	
	/// <summary>
	/// The killer's power text attached to the codger's death GUI.
	/// </summary>
	public TextMesh killerPlayerPowerText;

	
	
	/// <summary>
	/// The codger's text for player death.
	/// </summary>
	public TalkyText codgerDeathTalky;

	/// <summary>
	/// The codger's text bubble sprite.
	/// </summary>
	public TiledSprite9Slice deathBubble;

	/// <summary>
	/// The default normal death messages codger will show when player dies.
	/// </summary>
	public string[] normalDeathMessages;

	/// <summary>
	/// The sprite objects of the player's items shown in the death animation.
	/// </summary>
	protected ArrayList playerItemSpriteRenderers;

	/// <summary>
	/// The custom death text that codger will show.
	/// </summary>
	protected string customDeathText;

	/// <summary>
	/// Whether this GameGUI instance has shown Codger's death message yet,
	/// so that it no longer shows every frame during the death animation.
	/// </summary>
	protected bool hasShownDeathText;

	/// <summary>
	/// The initial Y position of the Codger's text bubble.
	/// </summary>
	protected float initialBubbleY;

	/// <summary>
	/// The initial height of the Codger's text bubble.
	/// </summary>
	protected float initialBubbleHeight;

	
	
	/// <summary>
	/// The endless high score GUI shown when you die in an endless level
	/// to show the player's current high score.
	/// </summary>
	public GameObject endlessHighScoreGUI;

	/// <summary>
	/// The high score text.
	/// </summary>
	public TextMesh endlessHighScoreText;

	/// <summary>
	/// The high score value text.
	/// </summary>
	public TextMesh endlessHighScoreValue;

	
	
	/// <summary>
	/// The timer text game object which displays the remaining time in mm:ss format.
	/// </summary>
	public TextMesh timerText;

	/// <summary>
	/// Whether the time is displayed in whole seconds only.
	/// </summary>
	public bool wholeDigitsOnly = true;

	/// <summary>
	/// Whether whole-second times are displayed as minutes and seconds with leading zeroes.
	/// </summary>
	public bool leadingZeroes = true;

	/// <summary>
	/// The gold text.
	/// </summary>
	public TextMesh goldText;

	/// <summary>
	/// The power text.
	/// </summary>
	public TextMesh powerText;

	/// <summary>
	/// The power meter.
	/// </summary>
	public ClippedSprite powerMeter;

	/// <summary>
	/// The menu button.
	/// </summary>
	public GameObject menuButton;

	/// <summary>
	/// The restart button.
	/// </summary>
	public GameObject menuRestartButton;

	/// <summary>
	/// The level select button.
	/// </summary>
	public GameObject menuLevelSelectButton;

	
	
	/// <summary>
	/// The spell power container.
	/// </summary>
	public GameObject spellPowerContainer;
	
	/// <summary>
	/// The spell power sprite.
	/// </summary>
	public SpriteRenderer spellPowerSprite;

	/// <summary>
	/// The spell power text.
	/// </summary>
	public TextMesh spellPowerText;
	
	
	
	/// <summary>
	/// The restart GUI shown when you click on the menu button.
	/// </summary>
	public GameObject restartGUI;

	/// <summary>
	/// The restart button.
	/// </summary>
	public GameObject restartButton;
	
	/// <summary>
	/// The level select button.
	/// </summary>
	public GameObject levelSelectButton;
	
	/// <summary>
	/// The close pause menu button.
	/// </summary>
	public GameObject closePauseMenuButton;
	
	
	
	/// <summary>
	/// The score title text.
	/// </summary>
	public TextMesh scoreTitleText;

	/// <summary>
	/// The score value text.
	/// </summary>
	public TextMesh scoreValueText;



	/// <summary>
	/// The buffer that should be applied vertically to the restart GUI's buttons
	/// so that they aren't too close to the edge of the screen.
	/// </summary>
	public float restartYBuffer = 1f;

	/// <summary>
	/// The player item sprite prefab.
	/// </summary>
	public GameObject playerItemSpritePrefab;

	/// <summary>
	/// The spikes sprite used for when the player is killed by the environment.
	/// </summary>
	public Sprite spikesSprite;
		
	
	/// <summary>
	/// The black level fader.
	/// </summary>
	public GameObject blackLevelFader;

	/// <summary>
	/// The darkness fader.
	/// </summary>
	public GameObject darknessFader;

	/// <summary>
	/// The game background.
	/// </summary>
	public GameObject gameBackground;
	
	
	/// <summary>
	/// The ad button.
	/// </summary>
	public GameObject adButton;

	/// <summary>
	/// The gold gain amount for viewing an ad.
	/// </summary>
	public int adGoldGainAmount;

	/// <summary>
	/// The ad button show frequency.
	/// </summary>
	public int adButtonShowFrequency = 3;



	/// <summary>
	/// The number of times the death GUI has been shown.
	/// </summary>
	protected static int timesShownDeath;

	/// <summary>
	/// This GameGUI instance.
	/// </summary>
	private static GameGUI instance;

	/// <summary>
	/// Returns the GameGUI that ran Awake most recently, or null before any has.
	/// </summary>
	public static GameGUI GetInstance()
	{
		return instance;
	}

	public void Awake()
	{
		// Each Awake overwrites the static reference, so the last GameGUI to wake is the one
		// GetInstance returns.
		instance = this;

		playerItemSpriteRenderers = new ArrayList();
	}
	
	public void Start()
	{
		float z = transform.position.z;
		Vector3 botLeftPointInWorld = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
		Vector3 topRightPointInWorld = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		
		// This is for when people play a better aspect ratio than the game's maximum.
		if (Camera.main.aspect > Globals.MAX_ASPECT)
		{
			// Multiplying the x values pulls both edges toward world x = 0. This narrows the
			// layout evenly only when the camera is centred at x = 0. For example, at aspect 2.0
			// with a maximum of 1.78, an edge at x = 10 becomes about 8.9.
			botLeftPointInWorld.x *= Globals.MAX_ASPECT / Camera.main.aspect;
			topRightPointInWorld.x *= Globals.MAX_ASPECT / Camera.main.aspect;
		}
		
		Vector2 centerPointInWorld = new Vector2((topRightPointInWorld.x - botLeftPointInWorld.x) / 2f + botLeftPointInWorld.x,
		                                         (topRightPointInWorld.y - botLeftPointInWorld.y) / 2f + botLeftPointInWorld.y);
		
		topHud.transform.position = new Vector3(centerPointInWorld.x, topRightPointInWorld.y - screenBuffer, z);
		if (topHudTextLeft != null) topHudTextLeft.transform.position = new Vector3(botLeftPointInWorld.x + screenBuffer, topHud.transform.position.y, z);
		if (topHudTextCenter != null) topHudTextCenter.transform.position = topHud.transform.position;
		if (topHudTextRight != null) topHudTextRight.transform.position = new Vector3(topRightPointInWorld.x - screenBuffer, topHud.transform.position.y, z);
		
		bottomHud.transform.position = new Vector3(centerPointInWorld.x, botLeftPointInWorld.y + screenBuffer, z);
		if (bottomHudTextLeft != null) bottomHudTextLeft.transform.position = new Vector3(botLeftPointInWorld.x + screenBuffer, bottomHud.transform.position.y, z);
		if (bottomHudTextCenter != null) bottomHudTextCenter.transform.position = bottomHud.transform.position;
		if (bottomHudTextRight != null) bottomHudTextRight.transform.position = new Vector3(topRightPointInWorld.x - screenBuffer, bottomHud.transform.position.y, z);
		
		deathGUI.transform.position = new Vector3(centerPointInWorld.x, centerPointInWorld.y, z);
		// The death GUI starts hidden. Update shows it only once the player object is gone.
		deathGUI.SetActive(false);
		
		restartGUI.SetActive(false);

		// Capture the bubble's starting position and height here. ShowCodgerDeathMessage rebuilds
		// the bubble from these values on every death.
		initialBubbleY = deathBubble.transform.localPosition.y;
		initialBubbleHeight = deathBubble.tiledSize.y;
	}
	
	public void Update()
	{
		if (Game.GetInstance() == null) return; // game instance is null when dying/restarting the level, so stop updating this to avoid an exception
		
		// A non-null player means the level is in play. Otherwise the death GUI branch below runs
		// every frame until a restart begins.
		if (Game.GetInstance().player != null)
		{
			UpdateGameplayGUI();

			if (Input.GetMouseButtonDown(0))
			{
				RaycastHit hitInfo;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, Globals.LAYER_MASK_CLICKABLE))
				{
					// While paused, any clickable hit other than the two restart-menu buttons
					// closes the menu and unpauses. This includes the menu button, so the
					// close-button branch below is only reached when not paused.
					if (Game.GetInstance().IsPaused() && hitInfo.collider != restartButton.GetComponent<Collider>() && hitInfo.collider != levelSelectButton.GetComponent<Collider>())
					{
						restartGUI.SetActive(false);
						Game.GetInstance().SetGameIsPaused(false);
					}
					else if (menuButton != null && hitInfo.collider == menuButton.GetComponent<Collider>())
					{
						restartGUI.SetActive(!restartGUI.activeSelf);

						// The pause state follows the menu's visibility after the toggle.
						Game.GetInstance().SetGameIsPaused(restartGUI.activeSelf);

						if (restartGUI.activeSelf)
						{
							Component[] renderComponents = restartGUI.GetComponentsInChildren(typeof(Renderer));
							for (int i = 0; i < renderComponents.Length; i++)
							{
								// Prepare buttons to fade in.
								Renderer renderComponent = renderComponents[i] as Renderer;
								// Every renderer starts at zero alpha so FadeRestartGUI can raise
								// it toward 1 over the following frames.
								Color color = Color.white;
								if (renderComponent is SpriteRenderer)
								{
									color = (renderComponent as SpriteRenderer).color;
									color.a = 0f;
									(renderComponent as SpriteRenderer).color = color;
								}
								else
								{
									color = renderComponent.material.color;
									color.a = 0f;
									renderComponent.material.color = color;
								}
							}
						}
					}
					else if (hitInfo.collider == restartButton.GetComponent<Collider>() || hitInfo.collider == menuRestartButton.GetComponent<Collider>())
					{
						// Ignore repeat clicks while a restart is already underway.
						if (!Game.GetInstance().IsRestarting())
						{
							Game.GetInstance().ClearWaypoint();
							Game.GetInstance().SetGameIsPaused(false);
							
							Game.GetInstance().PlayerLostLevel(true);
						}
					}
					else if (hitInfo.collider == levelSelectButton.GetComponent<Collider>() || hitInfo.collider == menuLevelSelectButton.GetComponent<Collider>())
					{
						Game.GetInstance().SetGameIsPaused(false);
						Game.GetInstance().ClearWaypoint();
						
						// Save progress before leaving the scene. The player fighter may already
						// be gone, so it is null-checked.
						if (Game.GetInstance().GetPlayerFighter() != null) Game.GetInstance().GetPlayerFighter().SaveProgress();
						LoadingGUI.GetInstance().LoadLevel(Globals.LEVEL_SELECT_SCENE);
					}
					else if (hitInfo.collider == closePauseMenuButton.GetComponent<Collider>())
					{
						Game.GetInstance().SetGameIsPaused(false);
					}
				}
				else
				{
					// A click that hits nothing clickable closes the menu and unpauses.
					restartGUI.SetActive(false);
					Game.GetInstance().SetGameIsPaused(false);
				}
			}
		}
		else if (!Game.GetInstance().IsRestarting())
		{
			if (World.GetInstance().GetCurrentLevel() is EndlessLevel)
			{
				UpdateEndlessDeathGUI();
			}
			else
			{
				UpdateDeathGUI();
			}
		}

		// This runs every frame in both branches. In the death branch the restart GUI has just
		// been deactivated, so it does nothing there.
		FadeRestartGUI();
	}
	
	
	/// <summary>
	/// Gets the custom death text that Codger will say after the fade out.
	/// </summary>
	/// <returns>The custom death text.</returns>
	public string GetCustomDeathText()
	{
		return customDeathText;
	}
	
	/// <summary>
	/// Sets the custom death text that Codger will say after the fade out.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetCustomDeathText(string text)
	{
		customDeathText = text;
	}
	
	/// <summary>
	/// Clears the custom death text, so Codger will say a default message after the fade out
	/// instead of a custom one.
	/// </summary>
	public void ClearCustomDeathText()
	{
		// ShowCodgerDeathMessage treats an empty or null string as "no custom text" and picks a
		// default message instead.
		SetCustomDeathText(string.Empty);
	}

	/// <summary>
	/// Fades the restart GUI.
	/// </summary>
	protected void FadeRestartGUI()
	{
		if (restartGUI.activeSelf)
		{
			// The fade moves 12% of the remaining distance per frame toward 1 while paused, and
			// 25% toward 0 otherwise. It is tied to frame rate, not time. From 0, one paused frame
			// gives 0.12 and two give about 0.23.
			float newAlpha = Game.GetInstance().IsPaused() ? 1f : 0f;
			float transitionSpeed = Game.GetInstance().IsPaused() ? 0.12f : 0.25f;
			
			bool shouldHide = true;
			
			Component[] renderComponents = restartGUI.GetComponentsInChildren(typeof(Renderer));
			for (int i = 0; i < renderComponents.Length; i++)
			{
				Renderer renderComponent = renderComponents[i] as Renderer;
				Color color = Color.white;
				if (renderComponent is SpriteRenderer)
				{
					color = (renderComponent as SpriteRenderer).color;
				}
				else
				{
					color = renderComponent.material.color;
				}
				float colorAlpha = Mathf.Lerp(color.a, newAlpha, transitionSpeed);
				
				// A lerp never reaches its target, so alpha snaps to 0 or 1 once it is within
				// 0.01.
				if (colorAlpha <= 0.01f && !Game.GetInstance().IsPaused())
				{
					colorAlpha = 0;
				}
				else if (colorAlpha >= 0.99f && Game.GetInstance().IsPaused())
				{
					colorAlpha = 1;
				}
				
				color.a = colorAlpha;
				
				if (colorAlpha > 0) shouldHide = false;
				
				if (renderComponent is SpriteRenderer)
				{
					(renderComponent as SpriteRenderer).color = color;
				}
				else
				{
					renderComponent.material.color = color;
				}
			}

			// The GUI is deactivated only after every renderer reaches 0. With no renderers at all
			// it hides immediately.
			if (shouldHide)
			{
				restartGUI.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Sets the fighter that killed the player for the death animation.
	/// </summary>
	/// <param name="f">F.</param>
	public void SetFighterKilledPlayer(Fighter f)
	{
		// This needs the player object to still exist when called. A null killer means time ran
		// out: it shows the spikes sprite as "The Darkness" with power 9999.
		PlayerFighter player = Game.GetInstance().player.GetComponent(typeof(PlayerFighter)) as PlayerFighter;
		PlayerSprite[] playerSprites = FindPlayerSprites(player);
		string playerClassName = player.GetPlayerTitle();
		MonsterInfo monsterInfo = new MonsterInfo(spikesSprite, "The Darkness", 9999);
		if (f != null)
		{
			monsterInfo.name = f.fighterName;
			monsterInfo.power = f.GetPower();
			
			SpriteRenderer spriteRenderer = f.GetComponentInChildren(typeof(SpriteRenderer)) as SpriteRenderer;
			if (spriteRenderer == null)
			{
				// A null sprite here makes RefreshGameOverGUI keep whatever killer sprite was
				// shown before.
				monsterInfo.sprite = null;
			}
			else
			{
				monsterInfo.sprite = spriteRenderer.sprite;
			}
		}

		RefreshGameOverGUI(playerClassName, playerSprites, monsterInfo, f == null);
	}

	/// <summary>
	/// Represents data about one of the player's sprite layers.
	/// </summary>
	protected class PlayerSprite
	{
		public Sprite sprite;
		public float z;
		
		public PlayerSprite(Sprite setSprite, float setZ)
		{
			sprite = setSprite;
			z = setZ;
		}
	}
	
	/// <summary>
	/// Represents data about a monster that killed the player to display in the death animation GUI.
	/// </summary>
	protected class MonsterInfo
	{
		public Sprite sprite;
		public string name;
		public int power;

		public MonsterInfo(Sprite setSprite, string setName, int setPower)
		{
			sprite = setSprite;
			name = setName;
			power = setPower;
		}
	}

	/// <summary>
	/// UI button method call when the player wants to watch an ad to get gold
	/// (intended to be used in endless mode's death GUI).
	/// </summary>
	public void ShowAd()
	{
		// This runs only when an ad is ready and the button is visible. Gold is granted as soon as
		// Show is called, and hiding the button limits this to one grant per death screen.
		if (UnityEngine.Advertisements.Advertisement.IsReady() && adButton.activeSelf)
		{
			UnityEngine.Advertisements.Advertisement.Show();

			SaveSystem.SetCoinCount(SaveSystem.GetCoinCount() + adGoldGainAmount);

			adButton.SetActive(false);

			BKAnalytics.SendEvent("viewedAd", new Dictionary<string, object>(){
				{ "adOrigin", "death" }
			}, true);
		}
	}

	/// <summary>
	/// Updates the gameplay GUI.
	/// </summary>
	protected void UpdateGameplayGUI()
	{
		deathGUI.SetActive(false);
		// Resetting this on every live frame lets the next death show a fresh Codger message.
		hasShownDeathText = false;
		
		if (World.GetInstance() != null)
		{
			Room r = World.GetInstance().GetCurrentRoom();
			
			if (r != null)
			{
				if (topHudTextCenter != null) SetText(topHudTextCenter, GetTimeString(r.GetTimeRemaining()));
				// timerText, goldText and powerText have no null check. SetText dereferences the
				// mesh, so these must be assigned.
				SetText(timerText, GetTimeString(r.GetTimeRemaining()));
			}
			
			if (Game.GetInstance().player != null)
			{
				PlayerFighter pf = Game.GetInstance().GetPlayerFighter();

				if (topHudTextLeft != null) SetText(topHudTextLeft, "POW\n" + pf.GetPower());
				
				if (topHudTextRight != null) SetText(topHudTextRight, "EXP\n" + pf.GetTotalGatheredExperience());

				// The player must carry a CoinCollector component, or this line throws.
				if (bottomHudTextLeft != null) SetText(bottomHudTextLeft, (pf.GetComponent(typeof(CoinCollector)) as CoinCollector).GetCoinCount() + "g");
				SetText(goldText, string.Empty + (pf.GetComponent(typeof(CoinCollector)) as CoinCollector).GetCoinCount());
				
				SetText(powerText, string.Empty + pf.GetPower());
				powerMeter.SetTargetWidth(pf.GetExperiencePercentToNextLevel(), true);

				if (Game.GetInstance().GetPlayerFighter().spellPowerGUISprite != null)
				{
					spellPowerContainer.gameObject.SetActive(true);
					spellPowerSprite.sprite = Game.GetInstance().GetPlayerFighter().spellPowerGUISprite;
					spellPowerText.text = string.Empty + Game.GetInstance().GetPlayerFighter().GetNormalizedWarriorPower();
				}
				else
				{
					spellPowerContainer.gameObject.SetActive(false);
				}
				
				if (scoreValueText != null)
				{
					int currentScore = pf.FindScore();
					if (scoreTitleText != null)
					{
						int highScore = SaveSystem.GetScoreAtLevel(World.GetInstance().GetCurrentLevelIndex());
						// "High Score!" appears only when a positive saved score already exists. A
						// level's first scored run always shows "Score:".
						if (currentScore > highScore && highScore > 0)
						{
							scoreTitleText.text = "High Score!";
						}
						else
						{
							scoreTitleText.text = "Score:";
						}
					}
					scoreValueText.text = string.Empty + currentScore;
				}
			}
		}
	}

	/// <summary>
	/// Updates the death GUI normally as well as showing an ad button.
	/// </summary>
	protected void UpdateDeathGUI()
	{
		// This must run before deathGUI is activated. RefreshAdButton counts a death only while
		// the death GUI is still inactive, so each death is counted once.
		RefreshAdButton();

		deathGUI.SetActive(true);
		restartGUI.SetActive(false);

		ShowCodgerDeathMessage();
	}

	/// <summary>
	/// Updates the endless death GUI.
	/// </summary>
	protected void UpdateEndlessDeathGUI()
	{
		RefreshAdButton();

		deathGUI.SetActive(true);
		restartGUI.SetActive(false);

		ShowCodgerDeathMessage();
	}

	/// <summary>
	/// Refreshes the ad button's visibility so that it is only shown once every few deaths.
	/// </summary>
	protected void RefreshAdButton()
	{
		if (!deathGUI.activeSelf)
		{
			// With a frequency of 3, the 1st, 4th, 7th and later deaths show the button. The
			// counter is static, so it carries across GameGUI instances. A frequency of 0 would
			// make the modulo throw.
			adButton.SetActive(timesShownDeath % adButtonShowFrequency == 0);
			timesShownDeath++;
		}
	}

	/// <summary>
	/// Shows the codger death message in the current GUI's codger's death message textmesh.
	/// </summary>
	protected void ShowCodgerDeathMessage()
	{
		if (!hasShownDeathText)
		{
			hasShownDeathText = true;
			
			if (codgerDeathTalky != null)
			{
				string showText = customDeathText; // does NOT clear the custom text yet
				if (showText == null || showText.Length <= 0)
				{
					// Range is exclusive of its upper bound, so any index is valid. An empty array
					// still throws, because Range returns 0.
					showText = normalDeathMessages[UnityEngine.Random.Range(0, normalDeathMessages.Length)];
				}
				codgerDeathTalky.SetText(showText);
			}
			
			float changeAmount = 0;
			// changeAmount is 0, so the bubble is restored to its initial height and position. The
			// centre is shifted by half of any growth.
			deathBubble.tiledSize.y = initialBubbleHeight + changeAmount;
			Vector3 deathLocalPos = deathBubble.transform.localPosition;
			deathLocalPos.y = initialBubbleY - changeAmount/2f;
			deathBubble.transform.localPosition = deathLocalPos;
		}
	}
	
	
	
	/// <summary>
	/// Converts the specified time into a time string based on the time values.
	/// </summary>
	/// <returns>The time string.</returns>
	/// <param name="t">T.</param>
	protected string GetTimeString(float t)
	{
		// Values are clamped to 0 or more.
		t = Mathf.Max(t, 0); // once the player takes too long, get rid of negative values
		
		if (wholeDigitsOnly)
		{
			if (leadingZeroes)
			{
				// Example: 125.3 gives "02:06". Seconds are rounded up, so 59.5 would give
				// "00:60"; the check below rolls it to "01:00".
				int m = (int)Mathf.Floor(t / 60);
				if (Mathf.Ceil(t - m * 60) >= 60)
				{
					m++;
				}
				string mmmm = string.Empty + m;
				if (m < 10)
				{
					mmmm = "0" + mmmm;
				}
				else if (m <= 0)
				{
					mmmm = "00" + mmmm;
				}
				
				int s = (int)Mathf.Ceil(t - m * 60);
				string ssss = string.Empty + s;
				if (s < 10)
				{
					ssss = "0" + ssss;
				}
				else if (s <= 0)
				{
					ssss = "00" + ssss;
				}
				
				return mmmm + ":" + ssss;
			}
			
			// Without leading zeroes, the output is whole seconds rounded up, for example 4.2
			// becomes "5".
			return string.Empty + (int)Mathf.Ceil(t);
		}
		
		// default
		string str = "0:";
		if (t < 10)
			str += "0";
		
		str += t;
		if (str.Length <= 2)
		{
			str += ".00";
		}
		else if (str.Length <= 4)
		{
			str += "0";
		}
		else if (str.Length > 5)
		{
			// Fractional output is cut to five characters. The minute field is always "0".
			str = str.Substring(0, 5);
		}
		return str;
	}

	/// <summary>
	/// Sets the text for the specified mesh (only if necessary).
	/// </summary>
	/// <param name="mesh">Mesh.</param>
	/// <param name="text">Text.</param>
	protected void SetText(TextMesh mesh, string text)
	{
		// Assignment is skipped when the text is unchanged, so per-frame calls with the same
		// string don't rewrite the mesh. A null mesh throws here.
		if (!mesh.text.Equals(text))
		{
			mesh.text = text;
		}
	}

	/// <summary>
	/// Finds the player's sprites that will make up his visual appearance
	/// during the death animation.
	/// </summary>
	/// <param name="player">Player.</param>
	protected PlayerSprite[] FindPlayerSprites(PlayerFighter player)
	{
		ArrayList gearList = player.GetFighterGearList();
		// There is one extra slot for the player's base sprite at index 0. Gear layers follow,
		// each with its z offset from the player.
		PlayerSprite[] playerSprites = new PlayerSprite[gearList.Count + 1];
		
		// base layer
		playerSprites[0] = new PlayerSprite((player.GetComponent<Renderer>() as SpriteRenderer).sprite, 0f);
		
		// iterate through the gear list, which is already properly sorted from back to front
		for (int i = 0; i < gearList.Count; i++)
		{
			FighterGear gear = (gearList[i] as FighterGear);
			playerSprites[i + 1] = new PlayerSprite((gear.GetComponent<Renderer>() as SpriteRenderer).sprite, gear.transform.position.z - player.transform.position.z);
		}
		
		return playerSprites;
	}

	/// <summary>
	/// Refreshes the game over GUI with data about the player, the killer and the score.
	/// </summary>
	/// <param name="playerName">Player name.</param>
	/// <param name="playerSprites">Player sprites.</param>
	/// <param name="monsterInfo">Monster info.</param>
	/// <param name="timeRanOut">If set to <c>true</c> time ran out.</param>
	protected void RefreshGameOverGUI(string playerName, PlayerSprite[] playerSprites, MonsterInfo monsterInfo, bool timeRanOut)
	{
		if (monsterInfo.sprite != null)
		{
			Vector3 localScale = killerSpriteRenderer.transform.localScale;
			// The new sprite is fitted inside the current sprite's on-screen box, keeping its
			// proportions. For example, a 2×2 sprite replaced by a 4×1 one scales by min(0.5, 2) =
			// 0.5. The scale compounds, so the box size stays the same across deaths. The renderer
			// needs an initial sprite.
			float scale = Mathf.Min(killerSpriteRenderer.sprite.bounds.size.x / monsterInfo.sprite.bounds.size.x, killerSpriteRenderer.sprite.bounds.size.y / monsterInfo.sprite.bounds.size.y);
			localScale.x *= scale;
			localScale.y *= scale;
			killerSpriteRenderer.transform.localScale = localScale;
			killerSpriteRenderer.sprite = monsterInfo.sprite;
		}
		
		SetText(killerText, "POW " + monsterInfo.power);
		
		string monsterName = monsterInfo.name;
		
		SetText(killerNameText, monsterName);
		
		string powerLeft = string.Empty;
		if (powerText != null)
		{
			if (timeRanOut)
			{
				powerLeft = "(you ran out of time)";
			}
			else
			{
				// This shows the last power value written by UpdateGameplayGUI, not a fresh read.
				powerLeft = "(you only had POW " + powerText.text + ")";
			}
		}
		
		SetText(killerPlayerPowerText, powerLeft);

		string highScoreString = string.Empty;
		int playerScore = Game.GetInstance().GetPlayerFighter().FindScore();
		// The comparison uses the high score from the start of the level, so a score saved during
		// this run does not suppress the message.
		if (playerScore > World.GetInstance().GetCurrentLevel().GetHighScoreAtStart())
		{
			highScoreString = Strings.Get("newHighScore");
		}
		else
		{
			highScoreString = Strings.Get("finalScore");
		}
		SetText(endlessHighScoreText, highScoreString);
		SetText(endlessHighScoreValue, string.Empty + playerScore);
	}
}
