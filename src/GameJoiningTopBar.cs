/*
 * Top bar shown while joining a game: it shows the user's coins when enabled and switches between
 * a start countdown and a waiting message.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameJoiningTopBar : BaseView
{
    public TopBarView topBarView;
    public Text userCoins;
    public Text gameStartTimeCounterHead_Text;
    public Text gameStartTimeCounter_Text;
    public Text waitingForOtherUser_Text;

    private void OnEnable()
    {
        // Coins are read only on enable, so a change while the bar is shown is not reflected.
        userCoins.text = string.Empty + DataManager.Instance.UserData.UserCoins;
    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Hides the countdown heading and counter together and shows the waiting text; ActiveTimerText
    /// does the reverse.
    /// </summary>
    public void ActivateWaitingText()
    {
        gameStartTimeCounterHead_Text.gameObject.SetActive(false);
        gameStartTimeCounter_Text.gameObject.SetActive(false);
        waitingForOtherUser_Text.gameObject.SetActive(true);
    }

    public void ActiveTimerText()
    {
        gameStartTimeCounterHead_Text.gameObject.SetActive(true);
        gameStartTimeCounter_Text.gameObject.SetActive(true);
        waitingForOtherUser_Text.gameObject.SetActive(false);
    }
}
