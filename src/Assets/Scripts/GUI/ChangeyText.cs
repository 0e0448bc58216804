/*
 * SetValue only stores a target; each Update eases the shown number toward it and writes the
 * rounded result.
 */
using UnityEngine;

// A number that counts its way to a new value.
public class ChangeyText : MonoBehaviour
{
	public float changeSpeed = 8;

	protected TextMesh textMesh;
	protected float shownValue;
	protected int targetValue;

	public void Awake()
	{
		textMesh = GetComponent<TextMesh>();
	}

	public void SetValue(int value)
	{
		targetValue = value;
	}

	public void Update()
	{
		shownValue = Mathf.Lerp(shownValue, targetValue, Time.deltaTime * changeSpeed);
		// Lerp only ever closes part of the gap, so once within 1 the shown value snaps to the
		// target.
		if (Mathf.Abs(shownValue - targetValue) < 1)
		{
			shownValue = targetValue;
		}
		textMesh.text = string.Empty + (int)Mathf.Round(shownValue);
	}
}
