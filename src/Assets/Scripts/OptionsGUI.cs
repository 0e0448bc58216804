/*
 * When the left mouse button is released, raycasts the clickable layer and matches the hit
 * collider against the two buttons. The aim button flips the saved aim setting, relabels itself
 * and has the voice describe the new mode, and the back button loads the level select scene.
 */
using UnityEngine;

public class OptionsGUI : MonoBehaviour {
	public TalkyText voiceText;
	public GameObject backButton;
	public GameObject aimBehindButton;
	public TextMesh aimBehindText;

	public void Start()
	{
		voiceText.SetText("Set things how ye like 'em.");
		RefreshAimBehindText();
	}

	public void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			Collider c = Globals.MouseRaycast(Globals.LAYER_MASK_CLICKABLE);
			if (c != null)
			{
				if (c == aimBehindButton.GetComponent<Collider>())
				{
					SaveSystem.SetAimsBehind(!SaveSystem.AimsBehind());
					RefreshAimBehindText();
					voiceText.SetText(SaveSystem.AimsBehind() ? "Pull back like a slingshot, then!" : "Point where ye want to go, then!");
				}
				else if (c == backButton.GetComponent<Collider>())
				{
					LoadingGUI.GetInstance().LoadLevel(Globals.LEVEL_SELECT_SCENE);
				}
			}
		}
	}

	protected void RefreshAimBehindText()
	{
		aimBehindText.text = SaveSystem.AimsBehind() ? "Aim: behind" : "Aim: ahead";
	}
}
