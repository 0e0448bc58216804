/*
 * One node of a tech tree of buyable items; its purchase count lives in SaveSystem under uniqueId.
 * Start registers the item as a child of each prerequisite and captures its default sprites.
 * Purchases, selection changes and ForceRefresh set a dirty flag. TryRefresh, run from Update,
 * then redraws the colour, icon, counter, caption and sprites from the saved state. Activation is
 * delegated to every Activator component on the item or its children.
 */
using UnityEngine;
using System.Collections;

public class ShopItem : MonoBehaviour {
	public string uniqueId;
	public int price;
	public ShopItem[] prerequisities;
	public int priceIncreasePerPurchase;
	public int maxPurchaseCount = 1;
	public Color lockedColor = Color.gray;
	public bool activates = true;
	public SpriteRenderer mainRenderer;
	public SpriteRenderer foregroundRenderer;
	public SpriteRenderer iconRenderer;
	public SpriteRenderer buyBoxRenderer;
	public TextMesh amountText;
	public TextMesh buyText;
	public TextMesh expandedText;
	public TextMesh titleText;
	public Sprite selectedSprite;
	public Sprite disabledSprite;
	public Sprite youSprite;
	public Sprite buyIconSprite;
	public Sprite lockedIconSprite;
	public Sprite selectedBuyBoxSprite;
	/// <summary>
	/// This is filled through AddChild by each dependent item's Start, so it reflects every
	/// dependent only after all items have started.
	/// </summary>
	protected ArrayList children;
	protected Sprite normalSprite;
	protected Sprite normalBuyBoxSprite;
	protected bool isSelected;
	protected bool isDirty;

#region Activator
	public interface Activator {
		void Activate(ShopItem item);
		bool IsActivated(ShopItem item);
	}
#endregion

	// Use this for initialization
	public void Start () {
		children = new ArrayList();
		foreach (ShopItem item in prerequisities){
			item.AddChild(this);
		}

		normalSprite = foregroundRenderer.sprite;
		// Optional sprites that are left unset fall back to the normal foreground sprite.
		if (youSprite == null){
			youSprite = normalSprite;
		}
		if (selectedSprite == null){
			selectedSprite = normalSprite;
		}
		if (iconRenderer != null){
			iconRenderer.sprite = null;
		}
		if (buyBoxRenderer != null){
			normalBuyBoxSprite = buyBoxRenderer.sprite;
		}

		InitializeFromID();
		// Forces the first TryRefresh to draw the item.
		isDirty = true;
	}

	public void InitializeFromID(){		
		if (expandedText != null){
			string expTitle = Strings.Get("shop/itemTitles/" + uniqueId) + ":\n";
			expTitle += Strings.Get("shop/itemDescriptions/" + uniqueId);
			expandedText.text = expTitle;
		}
		if (titleText != null){
			titleText.text = Strings.Get("shop/itemTitles/" + uniqueId);
		}
	}

	public void Update(){
		TryRefresh();
	}

	public bool IsPurchased(){
		return SaveSystem.GetTechPurchaseCount(uniqueId) > 0;
	}

	public bool CanBePurchased(){
		return SaveSystem.GetTechPurchaseCount(uniqueId) < maxPurchaseCount;
	}
	public int GetPurchaseCount(){
		return SaveSystem.GetTechPurchaseCount(uniqueId);
	}
	public int GetMaxPurchaseCount(){
		return maxPurchaseCount;
	}

	public bool IsAvailable(){
		return IsAvailable(new Hashtable());
	}

	/// <summary>
	/// A purchased item is always available. Otherwise each direct prerequisite must be purchased;
	/// for example, an item needing B and C is locked until both are bought. checkedMap records
	/// visited ids, and a prerequisite already in it is logged as circular instead of being
	/// checked.
	/// </summary>
	public bool IsAvailable(Hashtable checkedMap){
		if (IsPurchased()){
			return true;
		}

		checkedMap[uniqueId] = true;
		foreach (ShopItem item in prerequisities){
			if (checkedMap[item.uniqueId] == null || !((bool)checkedMap[item.uniqueId])){
				if (! item.IsPurchased()){
					return false;
				}
			} else {
				Debug.LogWarning ("You have a circular structure in your tech tree! " + item.uniqueId);
			}
		}
		return true;
	}

	public void Purchase(){
		// The call does nothing when the item is locked or at its maximum, so repeated calls stop
		// at maxPurchaseCount.
		if (IsAvailable() && CanBePurchased()){
			SaveSystem.SetTechPurchaseCount(uniqueId, SaveSystem.GetTechPurchaseCount(uniqueId) + 1);
			isDirty = true;
		}
	}

	public void AddChild(ShopItem child){
		if (children == null){
			children = new ArrayList();
		}
		if (! children.Contains(child)){
			children.Add(child);
		}
	}
	public int GetChildCount(){
		return children.Count;
	}
	public ShopItem GetChildAt(int index){
		return children[index] as ShopItem;
	}
	public bool IsRootItem(){
		return prerequisities.Length <= 0;
	}
	public bool IsLeaf(){
		return GetChildCount() <= 0;
	}

	public bool IsSelected(){
		return isSelected;
	}

	public void SetSelected(bool selected){
		isSelected = selected;
		isDirty = true;
	}

	public string GetInfoText(string shopItemPrefix){
		string fullText = Strings.Get("shop/itemTitles/" + uniqueId);
		// The price is shown only while more can be bought, for example "Title - 150g", followed
		// by the info text on the next line.
		if (GetPurchaseCount() < GetMaxPurchaseCount()){
			fullText = fullText + " - " + GetPrice() + "g\n";
		} else {
			fullText += "\n";
		}
		return fullText + Strings.Get(shopItemPrefix + "info");
	}

	public void Activate(){
		Component[] activators = GetComponentsInChildren(typeof(Activator));
		for (int i = 0; i < activators.Length; i++){
			Activator activator = activators[i] as Activator;
			activator.Activate(this);
		}
	}

	public bool IsActivated(){
		Component[] activators = GetComponentsInChildren(typeof(Activator));
		for (int i = 0; i < activators.Length; i++){
			Activator activator = activators[i] as Activator;
			// Returns true only if every Activator reports the item activated; with no Activators
			// it returns true.
			if (! activator.IsActivated(this)){
				return false;
			}
		}
		return true;
	}

	public int GetPrice(){
		// The price rises linearly: with base 100, step 50 and two owned, it is 200.
		return price + SaveSystem.GetTechPurchaseCount(uniqueId) * priceIncreasePerPurchase;
	}

	public void ForceRefresh(){
		isDirty = true;
		TryRefresh();
	}

	protected void TryRefresh(){
		if (isDirty){
			isDirty = false;
			mainRenderer.color = IsAvailable() ? Color.white : lockedColor;

			if (iconRenderer != null){
				// The icon is the lock sprite when unavailable, none when fully bought, and the
				// buy icon otherwise.
				iconRenderer.sprite = IsAvailable() ? (IsPurchased() && GetPurchaseCount() >= GetMaxPurchaseCount() ? null : buyIconSprite) : lockedIconSprite;
			}
			if (amountText != null && GetMaxPurchaseCount() > 1){
				amountText.text = GetPurchaseCount() + "/" + GetMaxPurchaseCount();
			}

			Sprite newSprite = normalSprite;
			Sprite newBuyBoxSprite = normalBuyBoxSprite;
			string buyString = "" + GetPrice();
			// The cases are checked in order: the saved current class wins, then locked, then
			// single-purchase owned or not, then multi-purchase. The caption defaults to the
			// price.
			if (SaveSystem.GetSelectedClass() == uniqueId){
				buyString = "YOU";
				newSprite = youSprite;
				if (IsSelected()){
					newBuyBoxSprite = selectedBuyBoxSprite;
				}
			} else if (! IsAvailable()){
				if (IsSelected()){
					newSprite = selectedSprite;
					newBuyBoxSprite = selectedBuyBoxSprite;
				} else {
					newSprite = disabledSprite;
				}
			} else if (IsPurchased() && GetMaxPurchaseCount() <= 1){
				if (IsActivated()){
					buyString = "YOU";
					newSprite = youSprite;
					if (IsSelected()){
						newBuyBoxSprite = selectedBuyBoxSprite;
					}
				} else if (IsSelected()){
					buyString = "USE";
					newSprite = selectedSprite;
					newBuyBoxSprite = selectedBuyBoxSprite;
				} else {
					buyString = "?";
				}
			} else if (! IsPurchased() && GetMaxPurchaseCount() <= 1){
				if (IsSelected()){
					newSprite = selectedSprite;
					newBuyBoxSprite = selectedBuyBoxSprite;
				}
			} else if (GetMaxPurchaseCount() > 1){
				if (GetPurchaseCount() >= GetMaxPurchaseCount()){
					buyString = "MAX";
					if (IsSelected()){
						newSprite = selectedSprite;
						newBuyBoxSprite = selectedBuyBoxSprite;
					}
				} else if (IsSelected()){
					newSprite = selectedSprite;
					newBuyBoxSprite = selectedBuyBoxSprite;
				}
			}

			if (buyText != null){
				buyText.text = buyString;
			}

			foregroundRenderer.sprite = newSprite;
			if (buyBoxRenderer != null){
				buyBoxRenderer.sprite = newBuyBoxSprite;
			}
		}
	}
}
