/*
 * A marker sprite on dropped gear that compares the gear's power with what the player has equipped
 * in the same slot.
 */
using UnityEngine;

public class FighterGearUpgradeSprite : MonoBehaviour
{
	public Sprite equipUpgradeSprite;
	public Sprite equipDowngradeSprite;
	public Sprite equipEqualsSprite;

	protected SpriteRenderer upgradeRenderer;
	
	public void Awake()
	{
		upgradeRenderer = GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
	}
	
	public void Refresh(bool shouldShow, string slot, int myPower)
	{
		if (upgradeRenderer != null) {
			upgradeRenderer.enabled = shouldShow;

			if (Game.GetInstance().player != null) {
				PlayerFighter pf = (Game.GetInstance().player.GetComponent(typeof(PlayerFighter)) as PlayerFighter);
				
				if (pf != null) {
					FighterGear myGear = pf.GetFighterGearForSlot(slot);
					
					// An empty player slot counts as an upgrade; for example, equipped power 3
					// against myPower 5 shows the upgrade sprite, and 5 against 5 shows the equals
					// sprite.
					if (myGear == null || myGear.GetPower() < myPower) {
						upgradeRenderer.sprite = equipUpgradeSprite;
					}
					else if (myGear.GetPower() > myPower) {
						upgradeRenderer.sprite = equipDowngradeSprite;
					}
					else {
						upgradeRenderer.sprite = equipEqualsSprite;
					}
				}
			}
		}
	}
}
