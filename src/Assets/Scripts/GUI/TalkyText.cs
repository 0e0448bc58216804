/*
 * Awake takes the mesh's starting text as both initial and full text, so that text shows whole;
 * SetText blanks the mesh and resets the count, and Update then reveals letters until the lengths
 * match.
 */
using UnityEngine;

// Text that talks in: a new line shows a few letters at a time, with its speaker's sound.
public class TalkyText : MonoBehaviour
{
	public float charactersPerSecond = 40;
	public AudioClip initialSound;
	public bool startsBlank;

	protected TextMesh textMesh;
	protected string initialText;
	protected string fullText;
	protected float shownCharacters;
	protected bool hasSetText;

	public void Awake()
	{
		textMesh = GetComponent<TextMesh>();
		initialText = textMesh.text;
		fullText = initialText;
	}

	public void Start()
	{
		// hasSetText stops Start from blanking a line that SetText already gave between Awake and
		// Start.
		if (startsBlank && !hasSetText)
		{
			fullText = string.Empty;
			textMesh.text = string.Empty;
		}
	}

	public string GetInitialText()
	{
		return initialText;
	}

	public void SetText(string text)
	{
		SetText(text, true);
	}

	public void SetText(string text, bool playSound)
	{
		hasSetText = true;
		fullText = text;
		shownCharacters = 0;
		textMesh.text = string.Empty;

		if (playSound && initialSound != null)
		{
			Globals.PlaySound(GetComponent<AudioSource>(), new AudioClip[] { initialSound });
		}
	}

	public void Update()
	{
		if (textMesh.text.Length < fullText.Length)
		{
			// At 40 per second and 60 frames a second, that is about two-thirds of a letter per
			// frame.
			shownCharacters += Time.deltaTime * charactersPerSecond;
			textMesh.text = fullText.Substring(0, Mathf.Min(fullText.Length, (int)shownCharacters));
		}
	}
}
