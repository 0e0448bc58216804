/*
 * Each setter drives one visual directly: the indicator and highlight objects are toggled active
 * and the button tinted, while only the selection flag is also kept for IsSelected to report.
 */
using UnityEngine;

// A level's button on the older level select (LevelSelectGUI2).
public class LevelSelectLevelGUI : MonoBehaviour
{
	public GameObject indicator;
	public GameObject selectionHighlight;
	public SpriteRenderer buttonRenderer;
	public Color lockedColor = Color.gray;

	protected bool isSelected;

	public void SetShouldShowIndicator(bool show)
	{
		indicator.SetActive(show);
	}

	public bool IsSelected()
	{
		return isSelected;
	}

	public void SetIsSelected(bool selected)
	{
		isSelected = selected;
		selectionHighlight.SetActive(selected);
	}

	public void SetIsUnlocked(bool unlocked)
	{
		buttonRenderer.color = unlocked ? Color.white : lockedColor;
	}
}
