/*
 * Runs a credits screen driven by left-click releases: each release raycasts the clickable layer
 * and compares the hit collider against every button's collider in turn, so the first match in the
 * chain wins. Role buttons only change the talking text, while the back button leaves for the
 * level select scene. Erasing works in two steps per kind of data: the reset button toggles a
 * confirmation panel, Yes erases only while that panel is active, and No hides it again. All-data
 * and level-data resets follow the same pattern with separate panels.
 */
using UnityEngine;

public class CreditsGUI : MonoBehaviour {
	public TalkyText voiceText;
	public GameObject backButton;

	public GameObject resetDataButton;
	public GameObject reallyReset;
	public GameObject reallyResetYesButton;
	public GameObject reallyResetNoButton;

	public GameObject resetLevelDataButton;
	public GameObject reallyResetLevel;
	public GameObject reallyResetLevelYesButton;
	public GameObject reallyResetLevelNoButton;

	public GameObject programmingButton;
	public GameObject artDirectorButton;
	public GameObject technicalArtistButton;
	public GameObject designButton;
	public GameObject musicButton;
	public GameObject tortazoButton1;
	public GameObject tortazoButton2;
	public GameObject jalnovelButton;
	public GameObject syvetiaButton;
	public GameObject willButton;
	public GameObject welvetiaButton;

	/// <summary>
	/// Both confirmation panels start hidden, so nothing can be erased until a reset button has
	/// been clicked first.
	/// </summary>
	public void Start()
	{
		voiceText.SetText("M' stars, what amazing people these 're!");
		reallyReset.SetActive(false);
		reallyResetLevel.SetActive(false);
	}

	public void Update()
	{
		// Reacts to the release of the left button rather than the press, so one click is handled
		// once, in the frame it ends.
		if (Input.GetMouseButtonUp(0))
		{
			Collider c = Globals.MouseRaycast(Globals.LAYER_MASK_CLICKABLE);
			if (c != null)
			{
				if (c == resetDataButton.GetComponent<Collider>())
				{
					ResetDataClicked();
				}
				else if (c == reallyResetYesButton.GetComponent<Collider>())
				{
					ActuallyResetData();
				}
				else if (c == reallyResetNoButton.GetComponent<Collider>())
				{
					CancelResetData();
				}
				else if (c == resetLevelDataButton.GetComponent<Collider>())
				{
					ResetLevelDataClicked();
				}
				else if (c == reallyResetLevelYesButton.GetComponent<Collider>())
				{
					ActuallyResetLevelData();
				}
				else if (c == reallyResetLevelNoButton.GetComponent<Collider>())
				{
					CancelResetLevelData();
				}
				else if (c == backButton.GetComponent<Collider>())
				{
					// Goes through the loading screen when one exists and otherwise loads the
					// scene directly.
					if(LoadingGUI.GetInstance() != null)
					{
						LoadingGUI.GetInstance().LoadLevel(Globals.LEVEL_SELECT_SCENE);
					}
					else
					{
						Application.LoadLevel(Globals.LEVEL_SELECT_SCENE);
					}
				}
				else if (c == programmingButton.GetComponent<Collider>())
				{
					voiceText.SetText("That's th' one who makes stuff happen. Like this here talkin'!");
				}
				else if (c == artDirectorButton.GetComponent<Collider>())
				{
					voiceText.SetText("This one makes sure th' gergusness is always gergus!");
				}
				else if (c == technicalArtistButton.GetComponent<Collider>())
				{
					voiceText.SetText("Takes th' art and annmates and puts it all into ther.");
				}
				else if (c == designButton.GetComponent<Collider>())
				{
					voiceText.SetText("Come up with th' game. Howzit work? Whatzit do?");
				}
				else if (c == musicButton.GetComponent<Collider>())
				{
					voiceText.SetText("If yer sound is off, you best ternnit back on again, because it's beeayootiful.");
				}
				else if (c == tortazoButton1.GetComponent<Collider>())
				{
					voiceText.SetText("He does lots o' stuff! He wrote these words! Ain't that cool.");
				}
				else if (c == tortazoButton2.GetComponent<Collider>())
				{
					voiceText.SetText("Told ya already he does things that he does.");
				}
				else if (c == jalnovelButton.GetComponent<Collider>())
				{
					voiceText.SetText("He can draw fer real! Look at my mug, he made this hisself.");
				}
				else if (c == syvetiaButton.GetComponent<Collider>())
				{
					voiceText.SetText("She likes to draw! And she knows how to program too! Whooda thunk?");
				}
				else if (c == willButton.GetComponent<Collider>())
				{
					voiceText.SetText("He has a good mind fer games, and helped Tortazo born this one out!");
				}
				else if (c == welvetiaButton.GetComponent<Collider>())
				{
					voiceText.SetText("Th' man who made the music! Has a fancy degree in composishuns or some such.");
				}
			}
		}
	}

	protected void ResetDataClicked()
	{
		// Clicking reset a second time while the panel is showing hides it again and plays the
		// cancel line through CancelResetData.
		reallyReset.SetActive(!reallyReset.activeSelf);
		if(reallyReset.activeSelf)
			voiceText.SetText("Are you sure you want me to forget, youngin'?");
		else
			CancelResetData();
	}
	protected void ActuallyResetData()
	{
		// Erasing requires the confirmation panel to be active, so a Yes click never erases data
		// without the preceding reset click.
		if(reallyReset.activeSelf)
		{
			SaveSystem.EraseData();
			voiceText.SetText("I erased all yer deeds from th' annals of history.");
			reallyReset.SetActive(false);
		}
	}
	protected void CancelResetData()
	{
		voiceText.SetText("Dinnit think so.");
		reallyReset.SetActive(false);
	}

	protected void ResetLevelDataClicked()
	{
		// Same toggle as ResetDataClicked, but for the level-data panel, which is independent of
		// the all-data panel.
		reallyResetLevel.SetActive(!reallyResetLevel.activeSelf);
		if(reallyResetLevel.activeSelf)
			voiceText.SetText("Are you sure you want me to forget, youngin'?");
		else
			CancelResetLevelData();
	}
	protected void ActuallyResetLevelData()
	{
		if(reallyResetLevel.activeSelf)
		{
			// Erases through EraseLevelData instead of EraseData, then hides only the level-data
			// panel.
			SaveSystem.EraseLevelData();
			voiceText.SetText("I erased all yer conquests from th' annals of history.");
			reallyResetLevel.SetActive(false);
		}
	}
	protected void CancelResetLevelData()
	{
		voiceText.SetText("Dinnit think so.");
		reallyResetLevel.SetActive(false);
	}
}
