using UnityEngine;

/// <summary>
/// Controls the landing GUI that is displayed right as the player opens the game. 
/// </summary>
public class LandingGUI : MonoBehaviour
{
	/// <summary>
	/// The splash image displayed for 9:16 aspect ratios.
	/// </summary>
	public SpriteRenderer splash9_16;

	/// <summary>
	/// The click/tap text on the 9:16 splash.
	/// </summary>
	public TextMesh text9_16;

	/// <summary>
	/// The pulse speed for the click/tap text.
	/// </summary>
	public float tapPulseSpeed = 1f;

	/// <summary>
	/// The splash image displayed for 3:4 aspect ratios.
	/// </summary>
	public SpriteRenderer splash3_4;
	
	/// <summary>
	/// The click/tap text on the 3:4 splash.
	/// </summary>
	public TextMesh text3_4;

	public AudioClip menuMusic;

	public Animator openingAnimator;
	public float animatorSpeed = 0.8f;

	/// <summary>
	/// The splash image being used for this GUI instance.
	/// </summary>
	protected SpriteRenderer splash;
	
	/// <summary>
	/// The click/tap text being used for this GUI instance.
	/// </summary>
	protected TextMesh text;
	
	/// <summary>
	/// The pulse time variable used in display calculations.
	/// </summary>
	protected float tapPulseTime;

	public void Awake()
	{
		// The speed is set in Awake so the opening animation plays at this speed from its first
		// frame.
		openingAnimator.speed = animatorSpeed;
	}

	public void Start()
	{

		MusicController.GetInstance().Play(menuMusic);
		// The pulse timer starts half a period in.
		tapPulseTime = tapPulseSpeed/2f;
	}

	public void Update()
	{
		// A release anywhere on the screen leaves the landing screen.
		if (Input.GetMouseButtonUp(0))
		{
			LoadingGUI.GetInstance().LoadLevel(Globals.LEVEL_SELECT_SCENE);
		}
	}
}
