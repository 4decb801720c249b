/*
 * Shop entry for one power: a profile changer, whose upgrade price follows its level, or a game
 * changer, sold at a fixed price per type. Enabling it refreshes the display from user data. Each
 * purchase checks the cached price against the coins, updates counts and coins, refreshes and
 * saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemView : BaseView {


	public bool isGameChanger;
	public ProfileChanger profileChangerPowerType = ProfileChanger.NONE;
	public GameChanger gameChangerPowerType = GameChanger.NONE;

	public RectTransform progressRect;
	public Text coin_Text;
	public Text gameChangerPowerTotal_Text;
	public Button buyButton;

	int upgradePrice;
	void OnEnable() {
		if(!isGameChanger)
			SetProfileChangerData ();
		else
			SetGameChangerValues ();		
	}

	void OnDisable() {
		
	}




	void SetProgress(int progress) {
		// Width grows 88 units per level at a fixed height of 50, so level 3 gives 264 by 50.
		progressRect.sizeDelta = new Vector2(88*progress, 50);
	}

	void SetProfileChangerData(){
		int profileChangerPowerTotal = DataManager.Instance.UserData.ProfileChangerPowers [profileChangerPowerType.ToString ()];

		SetProgress (profileChangerPowerTotal);

		// The owned level indexes the price list; once it reaches the list length, such as 3 with
		// three prices, the buy button is hidden.
		if (profileChangerPowerTotal < DataManager.profileChangerPrices.Count) {
			upgradePrice = DataManager.profileChangerPrices [profileChangerPowerTotal];
			coin_Text.text = "" + upgradePrice;
			buyButton.gameObject.SetActive (true);
		} else {
			buyButton.gameObject.SetActive (false);
		}

		GUIManager.Instance.shopView.SetCoins ();
	}

	void SetGameChangerValues() {
		// Price depends only on the type's enum value, not on how many are owned.
		upgradePrice = DataManager.gameChangerPowerPrices [(int)gameChangerPowerType];
		coin_Text.text = "" + upgradePrice;
		gameChangerPowerTotal_Text.text = "Total = " + DataManager.Instance.UserData.GameChangerPowers [gameChangerPowerType.ToString ()];
		GUIManager.Instance.shopView.SetCoins ();
	}



	public void OnBuy() {
		// Uses the price from the last refresh, and exactly that many coins is enough.
		if(upgradePrice <= DataManager.Instance.UserData.UserCoins) {
			DataManager.Instance.UserData.ProfileChangerPowers [profileChangerPowerType.ToString ()]++;
			DataManager.Instance.UserData.UserCoins -= upgradePrice;
			SetProfileChangerData ();
			DataManager.Instance.UpdateData ();
		}else {
			GUIManager.Instance.messageView.ShowView ("Not enough coins to upgrade this item.");
		}
	}

	public void OnGameChangerBuy() {
		if(upgradePrice <= DataManager.Instance.UserData.UserCoins) {
			DataManager.Instance.UserData.GameChangerPowers [gameChangerPowerType.ToString ()]++;
			DataManager.Instance.UserData.UserCoins -= upgradePrice;
			SetGameChangerValues ();
			DataManager.Instance.UpdateData ();
		}else {
			GUIManager.Instance.messageView.ShowView ("Not enough coins to upgrade this item.");
		}
	}
}
