/*
 * Main menu top bar that shows the user's coin count, refreshed each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class MainMenuTopBar : BaseView
{
    public TopBarView topBarView;
    public Text userCoins;

    private void OnEnable()
    {
        userCoins.text = string.Empty + DataManager.Instance.UserData.UserCoins;
    }
}
