using UnityEngine;

public class ShopController : MonoBehaviour {

	public static ShopController Instance;

	// the currency spent in the shop, saved at each change
	public int currency;
	public UILabel currencyLabel;
	// the dialog that buys the selected item
	public GameObject dialog;

	private ShopItem selectedItem;

	void Awake () {
		Instance = this;
		currency = PlayerPrefs.GetInt ("currency", 0);
		UpdateCurrencyLabel ();
	}

	// A price comes in negative.
	public void AddCurrency (int value) {
		currency += value;
		PlayerPrefs.SetInt ("currency", currency);
		PlayerPrefs.Save ();
		UpdateCurrencyLabel ();
	}

	public bool CanBuy (int price) {
		return currency >= price;
	}

	public void SetShopItem (ShopItem item) {
		selectedItem = item;
	}

	public void ShowDialog () {
		dialog.SetActive (true);
	}

	// The dialog's buy button: the item's own Buy decides, and a bought level shows at once.
	public void BuySelectedItem () {
		selectedItem.Buy ();
		LuxGameScript.Instance.ChechForAvailable ();
		CloseDialog ();
	}

	// The dialog's close button.
	public void CloseDialog () {
		dialog.SetActive (false);
	}

	void UpdateCurrencyLabel () {
		if (currencyLabel) {
			currencyLabel.text = currency.ToString ();
		}
	}
}
