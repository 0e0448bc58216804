/*
 * Runs the shop scene. It shows the one shop group chosen by the static shopToLoadIndex and routes
 * clicks to buttons or ShopItems. Buying, activating and selecting are checked against the coin
 * count and purchase counts kept in SaveSystem. Start gives away free single-purchase root items,
 * fills in the texts and logs an analytics event. A first click on an item selects and describes
 * it; clicking the selected item again buys or activates it. All texts come from Strings under a
 * prefix built from shopStringKeys for the current shop.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class Shop : MonoBehaviour {
	/// <summary>
	/// This is static so it survives the scene reload that CycleShop triggers. It indexes
	/// shopGroups, shopStringKeys, shopkeeperFaces and shopkeeperGrunts, so those arrays must line
	/// up.
	/// </summary>
	public static int shopToLoadIndex = 0;

	public GameObject[] shopGroups;
	public string[] shopStringKeys;
	public GameObject backButton;
	public GameObject moneyButton;
	public GameObject debugClassButton;
	public GameObject cycleShopButton;
	public GameObject adButton;
	public TalkyText infoText;
	public ChangeyText cashText;
	public ShopItem currentClassItem;
	public TextMesh currentClassText;
	public TextMesh shopTitleText;
	public SpriteRenderer shopkeeperRenderer;
	public Sprite[] shopkeeperFaces;
	public AudioClip[] shopkeeperGrunts;
	public AudioClip[] purchaseSounds;
	public AudioClip[] activateSounds;
	public float yDistancePerLevel = 1;
	public float xDistancePerItem = 0.5f;
	public int adGoldGainAmount = 200;

	protected ShopItem selectedItem;
	protected ShopItem[] shopItems;
	protected Color disabledCycleButtonColor;

	public void Awake(){
		Globals.Initialize();
	}

	public void Start () {
		shopkeeperRenderer.sprite = shopkeeperFaces[shopToLoadIndex];
		infoText.initialSound = shopkeeperGrunts[shopToLoadIndex];

		string startingText = GetStartingText();

		// Every group is activated first, because GetComponentsInChildren skips inactive objects
		// by default; this lets shopItems hold the items of all shops. The loop below then leaves
		// only the current group active.
		for (int i = 0; i < shopGroups.Length; i++){
			shopGroups[i].SetActive(true);
		}
		shopItems = GetComponentsInChildren<ShopItem>();
		for (int shopIndex = 0; shopIndex < shopGroups.Length; shopIndex++){
			bool shouldEnable = (shopIndex == shopToLoadIndex);
			shopGroups[shopIndex].SetActive(shouldEnable);
			if (shouldEnable){
				ShopItem[] currentItems = shopGroups[shopIndex].GetComponentsInChildren<ShopItem>();
				foreach (ShopItem item in currentItems){
					// Free single-purchase root items are bought automatically. Purchase does
					// nothing once the count reaches the maximum, so reloading the shop doesn't
					// buy them again.
					if (item.IsRootItem() && item.GetMaxPurchaseCount() == 1 && item.price == 0){
						item.Purchase();
					}
				}
			}
		}

		infoText.SetText(startingText);
		UpdateCashText();
		UpdateCurrentClassItemText();
		shopTitleText.text = Strings.Get(GetShopKeyPrefix() + "shopTitle");

		// The cycle button turns white once any level beyond the first is unlocked, or in
		// non-production builds.
		if (SaveSystem.GetMaximumUnlockedLevel() > 0 || !Globals.IS_PRODUCTION_BUILD){
			cycleShopButton.GetComponent<SpriteRenderer>().color = Color.white;
		}

		Dictionary<string, object> args = new Dictionary<string, object>{
			{ "shop", "Shop " + shopToLoadIndex }
		};
		BKAnalytics.SendEvent("enteredShop", args, true);

		moneyButton.SetActive(! Globals.IS_PRODUCTION_BUILD);
		debugClassButton.SetActive(! Globals.IS_PRODUCTION_BUILD);
	}

	public void Update () {
		adButton.SetActive(Advertisement.IsReady());

		if (Input.GetMouseButtonUp(0)){
			Collider collider = Globals.MouseRaycast(Globals.LAYER_MASK_CLICKABLE);
			if (collider != null){
				if (collider == backButton.GetComponent<Collider>()){
					BackToLevelSelect();
				} else if (collider == moneyButton.GetComponent<Collider>()){
					DebugMoneyButtonClicked();
				} else if (collider == cycleShopButton.GetComponent<Collider>()){
					CycleShop();
				} else if (collider == adButton.GetComponent<Collider>()){
					ShowAd();
				} else {
					// Any other collider is matched against every child collider of each item;
					// both loops stop at the first match.
					ShopItem foundItem = null;
					for (int i = 0; i < shopItems.Length && foundItem == null; i++){
						ShopItem item = shopItems[i];
						Component[] itemColliders = item.GetComponentsInChildren(typeof(Collider));
						for (int j = 0; j < itemColliders.Length && foundItem == null; j++){
							if (collider == itemColliders[j]){
								foundItem = item;
							}
						}
					}
					if (foundItem != null){
						ClickedShopItem(foundItem);
					}
				}
			}
		}
	}

	protected void BackToLevelSelect(){
		if (LoadingGUI.GetInstance() == null){
			Application.LoadLevel(Globals.LEVEL_SELECT_SCENE);
		} else {
			LoadingGUI.GetInstance().LoadLevel(Globals.LEVEL_SELECT_SCENE);
		}
	}
	protected void DebugMoneyButtonClicked(){
		if (Globals.IS_PRODUCTION_BUILD){
			return;
		}
		SaveSystem.SetCoinCount(SaveSystem.GetCoinCount() + 1000);
		UpdateCashText();
	}
	protected void CycleShop(){
		int oldIndex = shopToLoadIndex;
		shopToLoadIndex ++;
		int maxAllowedShops = shopGroups.Length;
		if (Globals.IS_PRODUCTION_BUILD){
			// Only allow as many shops as the number of levels you've beaten (so there's no case where you can access a shop whose LevelData doesn't exist)
			maxAllowedShops = Mathf.Min(maxAllowedShops, Mathf.Max(1, SaveSystem.GetMaximumUnlockedLevel()+1));
		}
		// For example, in production with 3 groups and maximum unlocked level 0, maxAllowedShops
		// is min(3, max(1, 1)) = 1. The index goes 0 → 1 → 0 and no reload happens.
		shopToLoadIndex %= maxAllowedShops;

		if (shopToLoadIndex != oldIndex){
			if (LoadingGUI.GetInstance() == null){
				Application.LoadLevel("Shop");
			} else {
				LoadingGUI.GetInstance().LoadLevel("Shop");
			}
		}
	}

	protected void ShowAd(){
		if (Advertisement.IsReady()){
			Advertisement.Show();
			SaveSystem.SetCoinCount(SaveSystem.GetCoinCount() + adGoldGainAmount);
			UpdateCashText();
			BKAnalytics.SendEvent("viewedAd", new Dictionary<string, object>(){
				{ "adOrigin", "shop" }
			}, true);
		}
	}

	protected void ClickedShopItem(ShopItem item){
		if (item.IsAvailable()){
			// A second click on the already-selected item acts on it; a click on any other item
			// only selects it, in the branch below.
			if (item == selectedItem){
				// When nothing is left to buy, an activatable item is activated; any other item
				// shows a sold-out or passive message.
				if (! item.CanBePurchased()){
					if (item.activates){
						item.Activate();
						infoText.SetText(Strings.Get(GetShopItemPrefix(item) + "selected"));
						Globals.PlaySound(GetComponent<AudioSource>(), activateSounds);
						UpdateCurrentClassItemText();
					} else {
						if (item.GetMaxPurchaseCount() > 1){
							infoText.SetText(GetNoMoreText());
						} else {
							infoText.SetText(GetPassiveText());
						}
					}
				} else if (SaveSystem.GetCoinCount() >= item.GetPrice()){

					// The price is read before Purchase, because GetPrice grows with the purchase
					// count. The same value is logged and deducted.
					int price = item.GetPrice();
					item.Purchase();
					string purchaseEventId = (item.GetMaxPurchaseCount() > 1) ? "boughtUpgrade" : "boughtClass";
					Dictionary<string, object> purchaseArgs = new Dictionary<string,object>{
						{ "itemName", item.uniqueId },
						{ "price", price },
					};
					if (item.GetMaxPurchaseCount() > 1){
						purchaseArgs["newCount"] = item.GetPurchaseCount();
					}
					BKAnalytics.SendEvent(purchaseEventId, purchaseArgs, true);

					SaveSystem.SetCoinCount(SaveSystem.GetCoinCount() - price);
					UpdateCashText();

					if (item.activates){
						Globals.PlaySound(GetComponent<AudioSource>(), activateSounds);
						item.Activate();
						UpdateCurrentClassItemText();
						infoText.SetText(Strings.Get(GetShopItemPrefix(item) + "selected"));
					} else {
						Globals.PlaySound(GetComponent<AudioSource>(), purchaseSounds);
						string fullText = GetBoughtText();
						if (item.activates){
							fullText += " " + GetTapToUseText();
						} else if (item.GetMaxPurchaseCount() > 1){
							if (item.GetPurchaseCount() >= item.GetMaxPurchaseCount()){
								fullText = GetBoughtAllText();
							} else {
								// This shows the next price, already raised by this purchase: with
								// base 100 and step 50, the first buy reads 150g.
								fullText = GetMultiItemBoughtText() + " " + item.GetPrice() + "g.";
							}
						}
						infoText.SetText(fullText);
					}
				} else {
					infoText.SetText(GetTooPoorText());
				}
			} else {
				if (selectedItem != null){
					selectedItem.SetSelected(false);
				}
				item.SetSelected(true);
				selectedItem = item;
				// This local shadows the infoText field, so the field is reached through
				// this.infoText below.
				string infoText = item.GetInfoText(GetShopItemPrefix(item));
				if (item.activates){
					if (item.IsActivated()){
						infoText = Strings.Get(GetShopItemPrefix(item) + "selected");
					} else if (item.IsPurchased()){
						infoText = infoText + " " + GetTapToUseText();
					} else {
						if (SaveSystem.GetCoinCount() >= item.GetPrice()){
							infoText = infoText + " " + GetTapToBuyText();
						}
					}
				} else if (item.GetMaxPurchaseCount() > 1) {
					if (item.GetPurchaseCount() >= item.GetMaxPurchaseCount()){
						infoText = infoText + " " + GetNoMoreText();
					} else {
						infoText = infoText + " " + GetTapToBuyText();
					}
				} else {
					infoText = infoText + " " + GetPassiveText();
				}
				this.infoText.SetText(infoText);
			}
		} else {
			// A locked item can still be selected to show its locked message, but it can't be
			// bought.
			if (selectedItem != null){
				selectedItem.SetSelected(false);
			}
			item.SetSelected(true);
			selectedItem = item;
			infoText.SetText(Strings.Get(GetShopItemPrefix(item) + "locked"));
		}
		// Every item is redrawn, because a purchase can unlock child items and change which item
		// shows as the current class.
		ForceAllItemsToRefresh();
	}

	/// <summary>
	/// Returns the longest chain of children below an item: a leaf gives 0, and an item whose
	/// deepest descendant is two levels down gives 2. It depends on children registered in each
	/// ShopItem's Start.
	/// </summary>
	protected int GetDepthForItem(ShopItem item){
		int myDepth = 0;
		for (int i = 0; i < item.GetChildCount(); i++){
			int childDepth = GetDepthForItem(item.GetChildAt(i));
			myDepth = Mathf.Max(childDepth + 1, myDepth);
		}
		return myDepth;
	}

	protected void UpdateCashText(){
		cashText.SetValue(SaveSystem.GetCoinCount());
	}

	protected void UpdateCurrentClassItemText(){
		string selectedClassId = SaveSystem.GetSelectedClass();
		string text = Strings.Get("shop/currentClass") + ": " + Strings.Get("shop/itemTitles/" + selectedClassId) + "\n";
		text += Strings.Get("shop/itemDescriptions/" + selectedClassId);
		currentClassText.text = text;


		Sprite spriteForClass = null;
		// The current-class display borrows the sprite of the shop item with the same id. If no
		// item matches, it gets null.
		for (int i = 0; i < shopItems.Length; i++){
			if (shopItems[i].uniqueId == selectedClassId){
				spriteForClass = shopItems[i].mainRenderer.sprite;
				break;
			}
		}
		currentClassItem.uniqueId = selectedClassId;
		currentClassItem.mainRenderer.sprite = spriteForClass;
		currentClassItem.InitializeFromID();
		currentClassItem.ForceRefresh();

	}

	protected void ForceAllItemsToRefresh(){
		for (int i = 0; i < shopItems.Length; i++){
			shopItems[i].ForceRefresh();
		}
	}

	protected string GetStartingText(){
		return Strings.Get(GetShopKeyPrefix() + "startingText");
	}
	protected string GetNoMoreText(){
		return Strings.Get(GetShopKeyPrefix() + "noMoreInStock");
	}
	protected string GetPassiveText(){
		return Strings.Get(GetShopKeyPrefix() + "passiveItem");
	}
	protected string GetBoughtText(){
		return Strings.Get(GetShopKeyPrefix() + "boughtItem");
	}
	protected string GetTapToUseText(){
		return Strings.Get(GetShopKeyPrefix() + "tapToUse");
	}
	protected string GetTapToBuyText(){
		return Strings.Get(GetShopKeyPrefix() + "tapToBuy");
	}
	protected string GetTooPoorText(){
		return Strings.Get(GetShopKeyPrefix() + "tooPoor");
	}
	protected string GetBoughtAllText(){
		return Strings.Get(GetShopKeyPrefix() + "boughtAll");
	}
	protected string GetMultiItemBoughtText(){
		return Strings.Get(GetShopKeyPrefix() + "boughtMultiItem");
	}


	/// <summary>
	/// Every shop string key goes through this prefix, so shopToLoadIndex must be a valid index
	/// into shopStringKeys.
	/// </summary>
	protected string GetShopKeyPrefix(){
		return "shop/" + shopStringKeys[shopToLoadIndex] + "/";
	}

	protected string GetShopItemPrefix(ShopItem item){
		return GetShopItemPrefix(item.uniqueId);
	}
	protected string GetShopItemPrefix(string itemId){
		return GetShopKeyPrefix() + "items/" + itemId + "/";
	}
}
