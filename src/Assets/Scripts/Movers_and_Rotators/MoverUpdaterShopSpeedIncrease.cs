/*
 * Raises speed by the saved speed bonus times increaseMultiple; for example, a bonus of 4 at 0.05
 * adds 0.2.
 */
using UnityEngine;

public class MoverUpdaterShopSpeedIncrease: MoverUpdater{
	public float increaseMultiple = 0.05f;
	
	override public float GetUpdatedSpeed( float speed ){
		return speed + SaveSystem.GetSpeedBonusAmount() * increaseMultiple;
	}
}
