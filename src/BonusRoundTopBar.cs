/*
 * Bonus round top bar. On enable it shows the player's coins and keeps them current on every bonus
 * coin event. It also counts down from bonusRoundTime seconds and ends the game run when the count
 * reaches zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BonusRoundTopBar : BaseView
{
    public TopBarView topBarView;

    public Text userCoins;

    public Text bonusRoundTimeText;

    public int bonusRoundTime = 180;

    void OnEnable()
    {
        userCoins.text = string.Empty + DataManager.Instance.UserData.UserCoins;

        GameManager.onBonusCoinCollected += OnBonusCoinCollected;

        StartCoroutine(BonusRoundTimer());
    }

    void OnDisable()
    {
        GameManager.onBonusCoinCollected -= OnBonusCoinCollected;
    }

    IEnumerator BonusRoundTimer()
    {
        int totalSeconds = bonusRoundTime;

        SetTime(totalSeconds);

        // Ticks once per second. For example, 180 shows 3:0, then 2:59, down to 0:0, after which
        // isGameRunning is cleared.
        while (totalSeconds > 0)
        {
            yield return new WaitForSeconds(1);
            totalSeconds--;
            SetTime(totalSeconds);
        }

        GameManager.Instance.isGameRunning = false;
    }

    void SetTime(int totalTime)
    {
        int seconds = totalTime % 60;   
        int minutes = totalTime / 60;
           
        // Seconds are not zero-padded, so 65 seconds shows as 1:5.
        string time = minutes + ":" + seconds;

        bonusRoundTimeText.text = string.Empty + time;
    }

    void OnBonusCoinCollected()
    {
        userCoins.text = string.Empty + DataManager.Instance.UserData.UserCoins;
    }
}
