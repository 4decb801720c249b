/*
 * Shop screen that shows one item panel at a time, keeps the coin label current for the item
 * views, and switches to the other shop screens or the main screen.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopView : BaseView {


	public List<ShopItemView> shopItems;

	public Text coins;

	void OnEnable() {
		
	}


	public void SetCoins() {
		coins.text = "" + DataManager.Instance.UserData.UserCoins;
	}

	void DeactiveAllShopItems() {
		foreach(ShopItemView itemView in shopItems)
			itemView.gameObject.SetActive (false);
	}

	public void OnShopItem(int itemIndex) {
		// Hides every panel first so only the chosen index stays visible.
		DeactiveAllShopItems ();
		shopItems [itemIndex].gameObject.SetActive(true);
	}
		

	public void OnMain() {
		HideView ();
		GUIManager.Instance.mainView.ShowView ();
	}

	public void OnClose() {
		HideView ();
	}


	public void OnSinglePack()
    {
        HideView();
		GUIManager.Instance.singlePackShopView.ShowView();
	}

	public void OnLifeTimePack() {
		HideView ();
		GUIManager.Instance.lifeTimePackShopView.ShowView();
	}

}
