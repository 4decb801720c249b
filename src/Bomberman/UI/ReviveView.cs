/*
 * Offers a revive after the player dies, pausing the game with timeScale 0, and falls through to
 * the lost screen if the offer runs out. The player can revive by watching an ad or by paying
 * souls; the soul price follows currentDeathReviveCounter along the zone's SoulForDeathRevive
 * list. The player can also buy a level skip, which returns to the main menu. A countdown on
 * unscaled time runs the offer and pauses while an ad or store purchase is in progress. ShowView's
 * yes and no callbacks are raised on revive and on expiry or refusal, and are cleared when the
 * view is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
namespace Bomberman.UI
{
    public class ReviveView : BaseView
    {
        public AnimationHelper animationHelper;
        public CanvasGroup canvasGroup;
        private float startTime;
        public Image timerImage;
        public Text timerText;

        public Image heroImage;
        public Text heroName;

        public Text requiredSoulsText;
        public Button buttonReviveUsingSoul;

        /// <summary>
        /// True while an ad or purchase is pending; the Timer stops counting while it is set.
        /// </summary>
        private bool isProcessing;

        /// <summary>
        /// Ad type requested in OnClickYesAd; only a watched ad of this type revives.
        /// </summary>
        private AdType adType;
        public float hideDelayTime = 0.76f;

        private Action reviveYes;
        private Action reviveNo;

        public ReviveView()
        {

        }

        public override void Start()
        {
            base.Start();
            if (animationHelper == null) { animationHelper = GetComponent<AnimationHelper>(); }
            HideByDelay(hideDelayTime);
        }
        public override void OnEnable()
        {
            base.OnEnable();
            Debug.Log("GameLostView");
            timerImage.fillAmount = 1;
            // Store and ad events are only handled while the view is enabled.
            IAPManager.OnPurchaseSuccess += IAPManager_OnPurchaseSuccess;
            IAPManager.OnPurchaseCancel += IAPManager_OnPurchaseCancel;
            AdManager.onAdWatched += AdManager_onAdWatched;
        }
        public override void OnDisable()
        {
            base.OnDisable();
            reviveNo = null;
            reviveYes = null;
            IAPManager.OnPurchaseSuccess -= IAPManager_OnPurchaseSuccess;
            IAPManager.OnPurchaseCancel -= IAPManager_OnPurchaseCancel;
            AdManager.onAdWatched -= AdManager_onAdWatched;
        }


        public void ShowView(Action revive, Action noRevive)
        {
            SoundManager.Instance.PlayCountDownTimer();
            base.ShowView();
            // Once the counter reaches the list length, no soul revive is left, so the button is
            // disabled and its price shows "-". Example: with a list of two prices, the third
            // death offers only ads.
            if (GameManager.Instance.currentDeathReviveCounter >= GameManager.Instance.currentZoneReviveTemplate.SoulForDeathRevive.Count)
            {
                buttonReviveUsingSoul.interactable = false;
                requiredSoulsText.text = "-";
            }
            else
            {
                buttonReviveUsingSoul.interactable = true;
                requiredSoulsText.text = "" + GameManager.Instance.currentZoneReviveTemplate.SoulForDeathRevive[GameManager.Instance.currentDeathReviveCounter];
            }

            this.reviveYes = revive;
            this.reviveNo = noRevive;

            animationHelper.AnimateIn();
            StartCoroutine(Timer());
            // Freezes gameplay; ResumeGame, GoToLostView and GoToMainMenu each restore timeScale
            // to 1.
            Time.timeScale = 0;
            heroImage.sprite = UIManager.Instance.herosView.GetHeroSprite(GameManager.Instance.pType);
            heroName.text = UIManager.Instance.herosView.GetHeroName(GameManager.Instance.pType);
            canvasGroup.interactable = true;
            Debug.Log("Here I m stucked......");
        }

        public override void HideView()
        {
            animationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
            canvasGroup.interactable = false;
        }

        private void GoToLostView()
        {
            Time.timeScale = 1;
            HideView();
            UIManager.Instance.gameLostView.ShowView();
        }

        /// <summary>
        /// resume game
        /// </summary>
        private void ResumeGame()
        {
            Time.timeScale = 1;
            HideView();

            if (reviveYes != null)
            {
                reviveYes();
            }

        }
        #region EVENT
        private void IAPManager_OnPurchaseSuccess(IAPProduct iapProduct)
        {
            // Only the skip-level product leaves the revive screen: it clears the saved failed
            // level and goes to the main menu. Any other product closes the loader and lets the
            // countdown continue.
            if (iapProduct == IAPProduct.SKIP_LEVEL)
            {
                PlayerPrefs.SetString("LastFailedLevel", string.Empty);
                GoToMainMenu();
                UIManager.Instance.loaderView.HideView();
                UIManager.Instance.messageView.ShowView("Purchase Success\nLevel Skiped");
            }
            else
            {
                UIManager.Instance.loaderView.HideView();
                isProcessing = false;
            }
        }
        private void IAPManager_OnPurchaseCancel()
        {
            UIManager.Instance.loaderView.HideView();
            isProcessing = false;
        }
        private void AdManager_onAdWatched(AdType adType)
        {
            // Watched ads of other types are ignored.
            if (this.adType == adType)
            {
                ResumeGame();
            }
        }
        #endregion

        /// <summary>
        /// Uses unscaled time because timeScale is 0. A one-second pause shows "5", then a
        /// five-second countdown drains the ring and shows the rounded remainder; at 2.6 s elapsed
        /// it shows 2. Both phases halt while isProcessing is true.
        /// </summary>
        private IEnumerator Timer()
        {
            isProcessing = false;
            timerText.text = "5";
            float time = 0;
            while (time < 1)
            {
                if (!isProcessing)
                {
                    time += Time.unscaledDeltaTime;
                }
                yield return null;
            }
            time = 0;
            while (time < 5)
            {
                if (!isProcessing)
                {
                    time += Time.unscaledDeltaTime;
                    timerImage.fillAmount = 1 - time / 5f;
                    timerText.text = Mathf.RoundToInt(5 - time).ToString();
                }
                yield return null;
            }

            EndOffer();
        }

        /// <summary>
        /// Shows the lost view, raises the no-revive callback and marks the game as stopped.
        /// </summary>
        private void EndOffer()
        {
            GoToLostView();
            if (reviveNo != null)
            {
                reviveNo();
            }
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1;
            UIManager.Instance.messageView.HideView();
            HideView();
        }

        #region ON_CLICK
        public void OnClickNo()
        {
            // Stopping the Timer first keeps it from running EndOffer a second time.
            StopAllCoroutines();
            EndOffer();
        }
        public void OnClickYesAd()
        {
            adType = AdManager.Instance.IsAdAvailable();
            if (adType != AdType.NONE)
            {
                isProcessing = true;
                // The countdown and its sound stop until the ad reports back through
                // AdManager_onAdWatched.
                SoundManager.Instance.StopCountDownTimer();
                AnalyticsManager.Instance.LogEvent("Revive", "Revive_with_ad", "" + (LevelManager.Instance.GetZoneByTrophies() + 1), 1);
                AdManager.Instance.ShowAd();
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Sorry, Ad not available");
            }
        }

        public void OnClickYesSoul()
        {
            // The price is the list entry at the current counter. A successful revive advances the
            // counter, so the next death costs the next entry.
            if (PlayerData.Instance.PlayerProgress.Souls >= GameManager.Instance.currentZoneReviveTemplate.SoulForDeathRevive[GameManager.Instance.currentDeathReviveCounter])
            {
                AnalyticsManager.Instance.LogEvent("Revive", "Revive_with_soul", "" + (LevelManager.Instance.GetZoneByTrophies() + 1), 1);
                PlayerData.Instance.PlayerProgress.Souls -= GameManager.Instance.currentZoneReviveTemplate.SoulForDeathRevive[GameManager.Instance.currentDeathReviveCounter];
                GameManager.Instance.currentDeathReviveCounter++;
                StopAllCoroutines();
                ResumeGame();
            }
            else
            {
                AnalyticsManager.Instance.LogEvent("Revive", "Revive_with_soul_failed", "" + (LevelManager.Instance.GetZoneByTrophies() + 1), 1);
                UIManager.Instance.messageView.ShowView("Not enough souls");
            }
        }
        public void OnSkipLevel()
        {
            AnalyticsManager.Instance.LogEvent("TimeBoost", "Skip Level", "" + (LevelManager.Instance.GetZoneByTrophies() + 1), 1);
            // Pauses the countdown until the store reports success or cancel.
            isProcessing = true;
            IAPManager.Instance.PurchaseItem(IAPProduct.SKIP_LEVEL);
            UIManager.Instance.loaderView.ShowView("Connecting to store...");
        }


        /// <summary>
        /// Stops the game, clears the level grid, switches to menu music and shows the main view.
        /// </summary>
        private void GoToMainMenu()
        {
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1;
            GridGenerator.Instance.ClearLevelData();
            SoundManager.Instance.PlayMenuMusic();
            UIManager.Instance.mainView.ShowView();
            HideView();
        }
        #endregion
    }
}
