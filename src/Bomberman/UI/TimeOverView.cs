/*
 * Shown when a level's time runs out. It pauses the game with timeScale 0 and offers extra time
 * paid for with an ad, souls, or a level-skip purchase, under a five-second countdown. The
 * countdown runs on unscaled time and freezes while isProcessing is set, which covers an ad or
 * store purchase in progress. IAPManager and AdManager events then resume the countdown, resume
 * the game or skip the level. When the countdown ends or No is pressed, EndOffer sends the player
 * to the lost view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Bomberman.UI
{
    public class TimeOverView : BaseView
    {
        public AnimationHelper animationHelper;
        public CanvasGroup canvasGroup;
        public Image timerImage;
        public Text timerText;
        public Image heroImage;
        public Text heroName;
        public Text requiredSoulsText;
        public Button buttonReviveUsingSoul;
        /// <summary>
        /// Delay passed to HideByDelay, giving the out animation time to play before the view is
        /// hidden.
        /// </summary>
        public float hideDelayTime = 0.76f;
        private float startTime;
        private int extraTime;
        private bool isProcessing;
        private AdType adType;

        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            // Hides the view at startup, so it is only seen after ShowView.
            HideByDelay(hideDelayTime);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            IAPManager.OnPurchaseSuccess += IAPManager_OnPurchaseSuccess;
            IAPManager.OnPurchaseCancel += IAPManager_OnPurchaseCancel;
            AdManager.onAdWatched += AdManager_onAdWatched;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            IAPManager.OnPurchaseSuccess -= IAPManager_OnPurchaseSuccess;
            IAPManager.OnPurchaseCancel -= IAPManager_OnPurchaseCancel;
            AdManager.onAdWatched -= AdManager_onAdWatched;
        }

        /// <summary>
        /// The Timer coroutine keeps running after timeScale is set to 0, because it counts
        /// Time.unscaledDeltaTime.
        /// </summary>
        public override void ShowView()
        {
            base.ShowView();
            animationHelper.AnimateIn();
            StartCoroutine(Timer());
            Time.timeScale = 0;
            heroImage.sprite = UIManager.Instance.herosView.GetHeroSprite(GameManager.Instance.pType);
            heroName.text = UIManager.Instance.herosView.GetHeroName(GameManager.Instance.pType);


            // The revive counter indexes the per-zone soul cost list. With two costs, the first
            // two time-outs offer soul revives at costs [0] and [1], and from the third the button
            // is disabled and shows "-".
            if (GameManager.Instance.currentTimeOverReviveCounter >= GameManager.Instance.currentZoneReviveTemplate.SoulForTimeOverRevive.Count)
            {
                buttonReviveUsingSoul.interactable = false;
                requiredSoulsText.text = "-";
            }
            else
            {
                buttonReviveUsingSoul.interactable = true;
                requiredSoulsText.text = "" + GameManager.Instance.currentZoneReviveTemplate.SoulForTimeOverRevive[GameManager.Instance.currentTimeOverReviveCounter];
            }
            canvasGroup.interactable = true;
        }

        /// <summary>
        /// Does not call the base HideView; the view fades out through AnimationHelper and is
        /// hidden after hideDelayTime.
        /// </summary>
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
        /// A soul revive uses the default 40 seconds of extra time, and an ad gives 20.
        /// </summary>
        private void ResumeGame(float time = 40)
        {
            Time.timeScale = 1;
            HideView();
            UIManager.Instance.zoneGamePlayView.StartExtraTime(time);
        }

        /// <summary>
        /// The countdown has a one-second grace period with the display left at "5", then five
        /// seconds of countdown. At 2.6 s elapsed, the fill is 0.48 and the text is
        /// RoundToInt(2.4), so "2". Neither phase advances while isProcessing is true.
        /// </summary>
        private IEnumerator Timer()
        {
            isProcessing = false;
            timerText.text = "5";

            float time = 0;
            while (time < 1.0f)
            {
                if (!isProcessing)
                    time += Time.unscaledDeltaTime;
                yield return null;
            }
            time = 0f;
            while (time < 5)
            {
                if (!isProcessing)
                {
                    time += Time.unscaledDeltaTime;
                    timerImage.fillAmount = 1f - time / 5f;
                    timerText.text = Mathf.RoundToInt(5f - time).ToString();
                }
                yield return null;
            }
            EndOffer();
        }

        /// <summary>
        /// Marks the game as stopped before the lost view opens. HideView is reached both through
        /// GoToLostView and by the direct call.
        /// </summary>
        private void EndOffer()
        {
            GameManager.Instance.isGameRunning = false;
            GoToLostView();
            UIManager.Instance.messageView.HideView();
            HideView();
        }

        /// <summary>
        /// A SKIP_LEVEL purchase clears the stored last failed level and returns to the main menu.
        /// Any other product only hides the loader and lets the countdown continue.
        /// </summary>
        private void IAPManager_OnPurchaseSuccess(IAPProduct iapProduct)
        {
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
            // Matches against the ad type stored by OnClickYesAd, so only an ad started from this
            // view grants time.
            if (this.adType == adType)
            {
                ResumeGame(20);
            }
        }

        public void OnClickNo()
        {
            // Stops Timer first, so it cannot reach EndOffer a second time.
            StopAllCoroutines();
            EndOffer();
        }

        public void OnClickYesAd()
        {
            // Stored in the adType field for the check in AdManager_onAdWatched; NONE means no ad
            // can be shown.
            adType = AdManager.Instance.IsAdAvailable();
            if (adType != AdType.NONE)
            {
                isProcessing = true;
                // Zones are logged 1-based.
                AnalyticsManager.Instance.LogEvent("TimeBoost", "Time_boost_with_ad", string.Empty + (LevelManager.Instance.GetZoneByTrophies() + 1));
                AdManager.Instance.ShowAd();
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Sorry, Ad not available");
            }
        }

        public void OnClickYesSoul()
        {
            // The cost is read at the current revive counter; ShowView disables the button once
            // the counter is past the end of the list.
            if (PlayerData.Instance.PlayerProgress.Souls >= GameManager.Instance.currentZoneReviveTemplate.SoulForTimeOverRevive[GameManager.Instance.currentTimeOverReviveCounter])
            {
                PlayerData.Instance.PlayerProgress.Souls -= GameManager.Instance.currentZoneReviveTemplate.SoulForTimeOverRevive[GameManager.Instance.currentTimeOverReviveCounter];
                // Advancing the counter makes the next time-out charge the next cost in the list.
                GameManager.Instance.currentTimeOverReviveCounter++;
                ResumeGame();
                AnalyticsManager.Instance.LogEvent("TimeBoost", "Time_boost_with_soul", string.Empty + (LevelManager.Instance.GetZoneByTrophies() + 1));
            }
            else
            {
                AnalyticsManager.Instance.LogEvent("TimeBoost", "Time_boost_with_soul_failed", string.Empty + (LevelManager.Instance.GetZoneByTrophies() + 1));
                UIManager.Instance.messageView.ShowView("Not enough souls");
            }
        }

        public void OnSkipLevel()
        {
            AnalyticsManager.Instance.LogEvent("TimeBoost", "Skip Level", string.Empty + (LevelManager.Instance.GetZoneByTrophies() + 1));
            // Freezes the countdown until IAPManager reports success or cancel.
            isProcessing = true;
            IAPManager.Instance.PurchaseItem(IAPProduct.SKIP_LEVEL);
            UIManager.Instance.loaderView.ShowView("Connecting to store...");
        }

        private void GoToMainMenu()
        {
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1;
            // Restores timeScale and clears the level grid before the main view opens.
            GridGenerator.Instance.ClearLevelData();
            SoundManager.Instance.PlayMenuMusic();
            UIManager.Instance.mainView.ShowView();
            HideView();
        }
    }
}
