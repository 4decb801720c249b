/*
 * Bottom bar. Each time it is enabled it shows the user name in upper case. Its button handlers
 * log a label and open the shop or the player's own profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomBarView : BaseView
{
    public Text userName;

    void Awake()
    {
       
    }

    void OnEnable()
    {
        userName.text = string.Empty + DataManager.Instance.UserData.UserName.ToUpper();
    }

    /// <summary>
    /// Builds the reversed string by appending characters from last to first. A null text throws.
    /// </summary>
    public string Reverse(string text)
    {
        char[] charArray = text.ToCharArray();

        string newString = string.Empty;

        for (int i = charArray.Length - 1; i > -1; i--)
        {
            newString += charArray[i];
        }

        return newString;
    }

    public void OnSetting()
    {
        Log("Settings");
    }

    public void OnShop()
    {
        Log("Shop");

        GUIManager.Instance.lifeTimePackShopView.ShowView();
    }

    public void OnProfile()
    {
        Log("Profile");

        GUIManager.Instance.playerProfileView.ShowView(DataManager.Instance.UserID);
    }
}
