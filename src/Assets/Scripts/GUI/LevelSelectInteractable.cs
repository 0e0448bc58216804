using UnityEngine;

/// <summary>
/// One map node. It shows unlock and selection state through its scroll, animator and particles.
/// </summary>
public class LevelSelectInteractable : MonoBehaviour {

	// MEMBERS
	public int levelIndex;
	public int extraIndex;
	public GameObject scroll;
	public Animator selectionEffectAnimator;
	public ParticleSystem interactableEffectParticles;

	protected bool isUnlocked = false;
	protected bool isSelected = false;
	protected int interactableIndex;


	// USAGE
	public void Start () {
		// A selection made before Start is kept, and otherwise the deselected visuals are forced.
		if (!this.isSelected) {
			SetSelected (false, false, true);
		}

		// Uses the same unlock rule as the screens. The unlock animation plays only for levels at
		// index 0 or above with no deaths, and force applies the visuals even when the state is
		// unchanged.
		this.SetUnlocked (levelIndex <= 0 || SaveSystem.DataExistsAtLevel (this.levelIndex - 1), 
			SaveSystem.GetDeathCountAtLevel (this.levelIndex) <= 0 && this.levelIndex >= 0, true);
	}

	public void SetUnlocked(bool unlocked) {
		this.SetUnlocked (unlocked, true, false);
	}

	public void SetUnlocked(bool unlocked, bool playEffect, bool force) {
		// if we changed isUnlocked, play particles (animation is for initial unlock)
		if (force || unlocked != this.isUnlocked) {
			this.isUnlocked = unlocked;

			Animator scrollAnimator = null;
			if (this.scroll != null) {
				this.scroll.SetActive (this.isUnlocked);
				scrollAnimator = this.scroll.GetComponentInChildren<Animator> ();
			}

			// play effect for unlocking
			if (this.isUnlocked) {
				interactableEffectParticles.Play ();

				if (playEffect && scrollAnimator != null) {
					scrollAnimator.SetTrigger ("justUnlocked");
				}
			} 

			// if we're lost, be sure to pop out and stop particles
			else {
				interactableEffectParticles.Stop ();
				// Locking also deselects.
				this.SetSelected (false, playEffect, force);
			}

			// set whether unlocked via animator if posible
			if (scrollAnimator != null) {
				scrollAnimator.SetBool ("unlocked", this.isUnlocked);
			}
		}
	}

	public void SetSelected(bool selected) {
		this.SetSelected (selected, true, false);
	}

	public void SetSelected(bool selected, bool playEffect, bool force) {
		// Locked nodes above index 0 can't be selected. Locked nodes at 0 and below still can.
		if (!this.isUnlocked && this.levelIndex > 0) {
			selected = false;
		}

		// only do effect if this guys state has changed
		if (force || selected != this.isSelected) {
			this.isSelected = selected;

			// set animator
			if (this.isSelected) {

				// only animate if necessary, otherwise go right to active state
				if (playEffect) {
					this.selectionEffectAnimator.SetTrigger ("appear");
					this.selectionEffectAnimator.SetBool ("visible", true);
				} else {
					this.selectionEffectAnimator.SetTrigger ("idle");
				}
			} 

			// always deselect when told
			else {
				this.selectionEffectAnimator.SetTrigger ("disappear");
				this.selectionEffectAnimator.SetBool ("visible", false);
			}
		}
	}

	public bool IsSelected() {
		return this.isSelected;
	}

	public void SetInteractableIndex(int index) {
		this.interactableIndex = index;
	}

	public int GetInteractableIndex() {
		return this.interactableIndex;
	}
}
