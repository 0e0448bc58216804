using UnityEngine;
using System.Collections.Generic;

// On a class item of the shop: using the item makes its class the one the player plays.
public class ShopClassActivator : MonoBehaviour, ShopItem.Activator {
	public void Activate(ShopItem item){
		SaveSystem.SetSelectedClass(item.uniqueId);
		BKAnalytics.SendEvent(BKAnalytics.EventName.SET_CLASS, new Dictionary<string, object>(){
			{ BKAnalytics.DataName.CLASS, item.uniqueId }
		});
	}

	/// <summary>
	/// Active only when this item's id is the saved selected class.
	/// </summary>
	public bool IsActivated(ShopItem item){
		return SaveSystem.GetSelectedClass() == item.uniqueId;
	}
}
