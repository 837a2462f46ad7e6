/*
 * Tracks one buyable shop item whose owned quantity is stored in PlayerPrefs under a key built
 * from itemIndex, and keeps its price, quantity, lock overlay and buy button in step. OnEnable
 * reloads the quantity and locks or unlocks the item. Start fetches the ShopController that
 * ShowDialog and Buy depend on. Buying can unlock a linked item, and using the item spends one
 * unit.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {

	// Unlock this item if possible
	public ShopItem unlockableItem;

	public bool available;
	// the index in the shop list
	public int itemIndex;
	// the maximum quantity of this item that can be bought
	public int maxQuantity = 9;
	// the quantity available for use
	public int currentQuantity;
	// the price of a single unit of this item
	public int price = 100;
	public UILabel priceLabel; 
	public UILabel quantityLabel;
	public bool hideQuantityOnDisable;
	// the lock ui overlay
	public GameObject lockUI;
	public UIButton buyButton;

	private ShopController sc;

	void OnEnable () {
		if (buyButton == null) {
			buyButton = GetComponent<UIButton>();
		}
		// For example, with maxQuantity 9, a stored 8 leaves the item available, while a stored 9
		// locks it.
		currentQuantity = PlayerPrefs.GetInt ("shopitem_" + itemIndex + "_quantity", 0);
		available = currentQuantity >= 0 && currentQuantity < maxQuantity;

		if (!available) {
			Lock ();
		} else {
			Unlock ();
		}

		UpdatePriceLabel ();
	}

	void Awake () {

	}

	void Start () {
		sc = ShopController.Instance;
		if (sc == null) {
			Debug.LogError ("ShopController not found!");
		}
	}

	void Update () {
	}

	/// <summary>
	/// After this copy, both items read and write the same PlayerPrefs quantity key.
	/// </summary>
	public void SetListItemIndex () {
		if (unlockableItem != null) {
			unlockableItem.itemIndex = itemIndex;
		}
	}

	void UpdateQuantityLabel () {
		if (quantityLabel) {
			quantityLabel.text = currentQuantity.ToString ();
		}
	}

	void UpdatePriceLabel () {
		if (priceLabel) {
			priceLabel.text = price.ToString ();
		}
	}

	/// <summary>
	/// Relies on sc being set in Start, so it must not run before Start has run.
	/// </summary>
	public void ShowDialog () {
		sc.SetShopItem (this);
		sc.ShowDialog ();
	}

	/// <summary>
	/// For example, with maxQuantity 9 and 8 owned, one purchase saves 9, charges price through sc
	/// and then locks the item.
	/// </summary>
	public void Buy () {
		if (available && sc.CanBuy(price) && currentQuantity < maxQuantity) {
			currentQuantity++;
			PlayerPrefs.SetInt ("shopitem_" + itemIndex + "_quantity", currentQuantity);
			sc.AddCurrency (-price);
			UpdateQuantityLabel ();
 
			if (currentQuantity == maxQuantity) {
				Lock ();
			}

			if (unlockableItem != null && !unlockableItem.available) {
				unlockableItem.Unlock ();
			}
		}
	}

	public void Unlock () {
		available = true;
		UpdateQuantityLabel();
		UpdateLockUI(available);
	}

	public void Lock () {
		available = false;
		UpdateLockUI(available);
	}

	/// <summary>
	/// flag true means usable: the overlay is hidden and the button enabled; false does the
	/// reverse.
	/// </summary>
	void UpdateLockUI (bool flag) {
		if (lockUI != null) {
			lockUI.SetActive (!flag);
		}
		if (buyButton != null) {
			buyButton.isEnabled = flag;
		}

		if (hideQuantityOnDisable) {
			if (quantityLabel) {
				quantityLabel.gameObject.SetActive (flag);
			}
			if (priceLabel) {
				priceLabel.gameObject.SetActive (flag);
			}
		}
		
	}

	/// <summary>
	/// This changes only the stored and shown count; availability and the lock state are left as
	/// they are.
	/// </summary>
	public void UseItem () {
		if (currentQuantity > 0) {
			currentQuantity--;
			UpdateQuantityLabel ();
			PlayerPrefs.SetInt ("shopitem_" + itemIndex + "_quantity", currentQuantity);
		}
	}
}
