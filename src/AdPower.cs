/*
 * Offers a one-shot bonus that the player earns by watching an ad. OnCollect stores a callback and
 * shows a button. OnUseAdPower asks AdManager which ad type is available, pauses time and shows
 * the ad. The onAdWatched handler then runs the stored callback with adPowerData and resumes time.
 * Game start, game stop and level over each call Reset, so a pending offer does not carry into the
 * next round.
 */
using UnityEngine;
using System;
using Bomberman.UI;

/// <summary>
/// Observer(Subscriber) pattern sınıfıdır. AdManager'da gerçekleşen bildirimi dinleyip isteğe göre başka sınıflara bilgi gönderir.
/// </summary>
public class AdPower : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened AdPower is the one other code reaches.
    /// </summary>
    public static AdPower Instance;
    public AdPowerData adPowerData;
    public GameObject goButton;

    private AdType adType;
    private Action<AdPowerData> actionOnUse;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        AdManager.onAdWatched += AdManager_onAdWatched;

        GameManager.onGameStart += GameManager_onGameStart;
        GameManager.onGameStop += GameManager_onGameStop;
        LevelManager.onLevelOver += LevelManager_onLevelOver;
    }

    void OnDisable()
    {
        AdManager.onAdWatched -= AdManager_onAdWatched;

        GameManager.onGameStart -= GameManager_onGameStart;
        GameManager.onGameStop -= GameManager_onGameStop;
        LevelManager.onLevelOver -= LevelManager_onLevelOver;

    }
    public void OnCollect( Action<AdPowerData> onUse)
    {
        if (GameManager.Instance.isGameRunning)
        {            
            // While the button is already showing, further collections are ignored and the first
            // callback is kept.
            if (!goButton.activeSelf)
            {
                actionOnUse = onUse;
                // NONE means no ad has been requested yet, so a watched-ad event for a real ad
                // type cannot fire the callback before the player presses the button.
                adType = AdType.NONE;
                goButton.SetActive(true);
            }            
        }
    }

    private void Reset()
    {
        actionOnUse = null;
        adType = AdType.NONE;
        goButton.SetActive(false);
    }

    private void AdManager_onAdWatched(AdType adType)
    {
        // Reacts only to the ad type this instance requested, so ads shown for other purposes do
        // not trigger the power.
        if (this.adType == adType)
        {
            actionOnUse(adPowerData);
            Time.timeScale = 1f;
        }
    }

    private void LevelManager_onLevelOver(bool isSuccess)
    {
        Reset();
    }

    private void GameManager_onGameStop(bool itsTie, int winnerViewID)
    {
        Reset();
    }

    private void GameManager_onGameStart()
    {
        Reset();
    }

    public void OnUseAdPower()
    {
        if (GameManager.Instance.isGameRunning)
        {
            goButton.SetActive(false);
            adType = AdManager.Instance.IsAdAvailable();
            Debug.Log("OnUseAdPower " + adType);
            if (adType != AdType.NONE)
            {
                // Time stays frozen until the matching onAdWatched sets timeScale back to 1.
                Time.timeScale = 0f;
                AdManager.Instance.ShowAd();
            }
        }
    }
}
