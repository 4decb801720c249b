/*
 * One row in the life pack shop that shows the pack's ID, price and power-up levels. It shows an
 * in-use marker or a buy button, depending on whether the user's lifetime pack ID matches. Buying
 * deducts the price, stores the new pack ID, saves the user data and raises
 * LifePackShopView.onPackUpdated, so every enabled row refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LifeTimePackItem : BaseView
{
    public Text index_Text;
    public Text totalMoney_Text;
    public GameObject usingText;
    public GameObject buyButton;
    public List<Image> powerUps_Images;
    public GameObject content;

    private long price;
    private int packID;

    private void OnEnable()
    {
        LifePackShopView.onPackUpdated += SetupBuyAndActive;
        // Added on each enable and all cleared on disable, so repeated enable cycles do not stack
        // OnBuy handlers; clearing also drops any other listeners on that button.
        buyButton.GetComponent<Button>().onClick.AddListener(OnBuy);
    }

    private void OnDisable()
    {
        LifePackShopView.onPackUpdated -= SetupBuyAndActive;
        buyButton.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public void SetPackInfo(PowerUpPack pack)
    {
        index_Text.text = string.Empty + pack.ID;
        totalMoney_Text.text = string.Empty + pack.TotalAmount;
        // Each stat is divided by 4 to give the bar's fill; for example, FlameSize 3 fills 0.75.
        // Lerp clamps, so values above 4 fill the bar completely.
        powerUps_Images[0].fillAmount = Mathf.Lerp(0, 1, pack.FlameSize / 4.0f);
        powerUps_Images[1].fillAmount = Mathf.Lerp(0, 1, pack.NoOfBombs / 4.0f);
        powerUps_Images[2].fillAmount = Mathf.Lerp(0, 1, pack.Speed / 4.0f);
        price = pack.TotalAmount;
        packID = pack.ID;
        SetupBuyAndActive();
    }

    private void SetupBuyAndActive()
    {
        if (DataManager.Instance.UserData.LifeTimePowerPackID == packID)
        {
            usingText.SetActive(true);
            buyButton.SetActive(false);
        }
        else
        {
            usingText.SetActive(false);
            buyButton.SetActive(true);
        }
    }

    public void OnBuy()
    {
       
        // A balance equal to the price is enough, and the coins then drop to zero.
        if (DataManager.Instance.UserData.UserCoins >= price)
        {
            GUIManager.Instance.messageView.ShowView("Pack Updated");
            DataManager.Instance.UserData.LifeTimePowerPackID = packID;
            DataManager.Instance.UserData.UserCoins -= price;
            DataManager.Instance.UpdateData();
            LifePackShopView.RaiseOnPackUpdated();
        }
        else
        {
            GUIManager.Instance.messageView.ShowView("Sorry ! \n Not enough coin");
        }
    }
}
