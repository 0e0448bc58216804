/*
 * A gear item that lies in the level as a pickup showing iconSprite and, when held, rides on its
 * fighter showing the sprite it started with. Awake records the equipped sprite and the original
 * z, swaps in the icon, and creates an upgrade marker child if none is assigned. GiveToFighter and
 * DroppedByFighter switch between the held and dropped states by changing parent, collider and
 * sprite. Update keeps held gear pinned to its fighter and refreshes the marker with the gear's
 * power, showing the marker only while the gear is on the ground.
 */
using UnityEngine;

public class FighterGear : PowerEntity {	
	public string slot = "weapon";
	public bool pickedUp;
	public Color dominantColor = Color.white;
	public Sprite iconSprite;
	public FighterGearUpgradeSprite upgradeSprite;
	
	protected float originalZ;
	protected bool wasPlayerDropped;
	
	protected Sprite equippedSprite;
	
	public override void Awake()
	{
		base.Awake();
		
		originalZ = transform.position.z;
		// Integer Random.Range excludes its upper bound, so this yields 0, 90, 180 or 270;
		// SetAngle does nothing in this class.
		SetAngle(Random.Range(0,4) * 90);
		wasPlayerDropped = false;
		
		SpriteRenderer sr = GetComponent<Renderer>() as SpriteRenderer;
		equippedSprite = sr.sprite;
		sr.sprite = iconSprite;
		
		if (upgradeSprite == null && ObjectManager.GetInstance() != null) {
			GameObject newSprite = Instantiate(ObjectManager.GetInstance().upgradeGearPrefab) as GameObject;
			newSprite.transform.parent = transform;
			newSprite.transform.localScale = new Vector3(1,1,1);
			newSprite.transform.localPosition = new Vector3(0.25f, 0.25f, -0.1f);
			
			upgradeSprite = newSprite.GetComponent(typeof(FighterGearUpgradeSprite)) as FighterGearUpgradeSprite;
		}
	}
	
	public virtual void DroppedByFighter(Fighter fighter)
	{
		transform.position = new Vector3(
			transform.position.x,
			transform.position.y,
			fighter.transform.position.z + 1);
		transform.parent = World.GetInstance().GetCurrentEntityContainer();
		
		GetComponent<Collider2D>().enabled = true;
		GetComponent<Renderer>().enabled = true;
		
		pickedUp = false;
		SetAngle(Random.Range(0,4) * 90);
		wasPlayerDropped = true;
		(GetComponent<Renderer>() as SpriteRenderer).sprite = iconSprite;
	}
	
	public virtual void GiveToFighter(Fighter fighter)
	{
		transform.parent = fighter.transform;
		// Held gear sits at the fighter's origin but keeps the z it had at Awake.
		transform.localPosition = new Vector3(0,0,originalZ);
		
		GetComponent<Collider2D>().enabled = false;
		
		pickedUp = true;
		SetAngle(0);
		(GetComponent<Renderer>() as SpriteRenderer).sprite = equippedSprite;
		
		Color sc = (GetComponent<Renderer>() as SpriteRenderer).color;
		sc.a = 1;
		(GetComponent<Renderer>() as SpriteRenderer).color = sc;
	}
	
	public virtual void SetAngle(float targetAngle)
	{
	}
	
	public bool WasPlayerDropped()
	{
		return this.wasPlayerDropped;
	}
	
	public virtual void Update()
	{
		if (pickedUp == true) {
			SetAngle(0);
			transform.localPosition = new Vector3(0,0,originalZ);
		}
		
		if (upgradeSprite != null) {
			upgradeSprite.Refresh(!pickedUp, slot, GetPower());
		}
	}	
}
