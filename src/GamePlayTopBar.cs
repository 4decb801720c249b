/*
 * Top bar during play that shows the user's coin count, read once each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayTopBar : BaseView
{
    public TopBarView topBarView;
    public Text userCoins;
    public Text gameStartTimeCounter_Text;

    #region UnityCallback

    private void OnEnable()
    {
        userCoins.text = string.Empty + DataManager.Instance.UserData.UserCoins;
    }

    private void OnDisable()
    {
    }

    #endregion UnityCallback
}
