/*
 * Runs the victory screen. ShowView clears the "LastFailedLevel" preference, then GenerateReward
 * picks a capsule from the reward cycle, adds skulls and win XP, saves, and plays a staged
 * sequence. The sequence awaits the banner, star, skull, box and bottom-panel animators in turn.
 * Each wait is gated by isWinnerAnimationRunning, which WinnerAnimationCallback clears once Start
 * has registered it on every animator. Back returns to the menu. Next tears down the level and
 * opens hero selection, whose callbacks start a new zone match after a random delay or return to
 * the menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class GameWinView : BaseView
    {
        public AnimationHelper animationHelper;
        public Text skullText;

        public Text chestNameText;
        public Image chestBGImage;
        public Image chestImage;
        public Text chestOpenTimeText;
        public GameObject noChestImage;
        public Image playerSprite;

        public ParticleSystem shineParticles;
        public ParticleSystem chestBurstParticles;
        public ParticleSystem blastParticles;
        public ParticleSystem[] starBurstParticles;

        public UIAnimatorBase[] bannerAnimations;
        public UIAnimatorBase[] starAnimations;
        public UIAnimatorBase[] rewardAnimations;
        public UIAnimatorBase[] boxAnimations;
        public UIAnimatorBase[] bottomPanelAnimations;

        private bool isTimerStarted;
        private float startTime;
        private bool isWinnerAnimationRunning;
        public float hideDelayTime = 0.76f;

        private GameObject chestObject;
        /// <summary>
        /// Kept from the last GenerateReward call so the R-key replay shows the same chest; it is
        /// NONE when no capsule slot was free.
        /// </summary>
        private CapsuleType capsuleType;
        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            HideByDelay(hideDelayTime);
            InitializeAnimations();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

        public override void Update()
        {
            base.Update();
            if (Input.GetKeyDown(KeyCode.R))
            {
                // The replay always plays the animation for three earned stars, whatever was
                // actually earned.
                StartCoroutine(WinAnimationHelper(capsuleType,3));
            }
        }
        

        public override void ShowView()
        {
            PlayerPrefs.DeleteKey("LastFailedLevel");
            base.ShowView();
            animationHelper.AnimateIn();
            // The reward is computed after the in animation starts, and the staged sequence is
            // started from inside GenerateReward.
            GenerateReward();
        }

        public override void HideView()
        {
            animationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
        }

        private void InitializeAnimations()
        {
            for (int i = 0; i < bannerAnimations.Length; i++)
            {
                bannerAnimations[i].Init(WinnerAnimationCallback);
            }
            for (int i = 0; i < starAnimations.Length; i++)
            {
                starAnimations[i].Init(WinnerAnimationCallback);
            }
            for (int i = 0; i < rewardAnimations.Length; i++)
            {
                rewardAnimations[i].Init(WinnerAnimationCallback);
            }
            for (int i = 0; i < boxAnimations.Length; i++)
            {
                boxAnimations[i].Init(WinnerAnimationCallback);
            }
            for (int i = 0; i < bottomPanelAnimations.Length; i++)
            {
                bottomPanelAnimations[i].Init(WinnerAnimationCallback);
            }
        }

        private void GenerateReward()
        {
            // The cycle decides the capsule type unless every slot is full, in which case NONE is
            // used and WinBoxAnimation later writes the slot-full text.
            capsuleType = PlayerData.GetCapsuleTypeFromCycle();
            if (!CapsuleManager.Instance.IsThereEmptyCapsuleSlot())
            {
                capsuleType = CapsuleType.NONE;
            }
            else
            {
                chestNameText.text = CapsuleManager.Instance.GetCapsuleName(capsuleType);
            }
            // Called even with NONE, so the chest area is notified on every win.
            UIManager.Instance.chestAreaView.AddNewCapsule(capsuleType);
            if (capsuleType != CapsuleType.NONE)
            {
                // The cycle index advances only when a capsule was granted and wraps to 0 after
                // the last entry. For example, with five entries, index 4 goes back to 0.
                if (PlayerData.Instance.PlayerProgress.ChestCycleIndex < GlobalConfig.Instance.CapsuleRewardCycle.Count - 1)
                {
                    PlayerData.Instance.PlayerProgress.ChestCycleIndex++;
                }
                else
                {
                    PlayerData.Instance.PlayerProgress.ChestCycleIndex = 0;
                }
            }

            int skulls,stars;
            PlayerLevel playerLevel = (PlayerLevel)PlayerData.Instance.PlayerProgress.PlayerLevel;
            int xpRewards = GlobalConfig.GetRewardXPsIfWon(playerLevel);
            // If any revive was used, trophies and stars both come from the first TrophieRewards
            // entry. Otherwise trophies come from the level time and stars from those trophies.
            if ((GameManager.Instance.currentDeathReviveCounter > 0) || (GameManager.Instance.currentTimeOverReviveCounter > 0))
            {
                skulls = GlobalConfig.Instance.TrophieRewards[0].Trophies;
                stars = GlobalConfig.Instance.TrophieRewards[0].Star;
            }
            else
            {
                skulls = GlobalConfig.GetRewardTrophies(UIManager.Instance.zoneGamePlayView.levelTime);
                stars = GlobalConfig.GetStarByTrophies(skulls);
            }
            
            PlayerData.Instance.PlayerProgress.Skulls += skulls;
            PlayerData.Instance.PlayerProgress.XP += xpRewards;

            FirebaseManager.Instance.UpdatePlayerData();
            Debug.Log("Heyeyeyeyeyeyeyeyeyeyey : "+GameManager.Instance.totalAiKilled);
            UIManager.Instance.mainView.homeView.missionBoxView.UpdateMissionChest(GameManager.Instance.totalAiKilled);

            skullText.text = "+ " + skulls;
            SetPlayer();
            // WinAnimationHelper plays one more star animator than the earned stars; see
            // WinningStarAnimation.
            StartCoroutine(WinAnimationHelper(capsuleType,stars));
            Debug.Log("Starsd recieved.. : "+stars);
        }

        private void GoToMainMenu()
        {
            StopParticlesEffects();
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1.0f;
            GridGenerator.Instance.ClearLevelData();
            SoundManager.Instance.PlayMenuMusic();
            UIManager.Instance.mainView.ShowView();
            HideView();
        }

        private void StopParticlesEffects()
        {
            // Stops and clears the shine, blast and star-burst effects so they do not keep playing
            // behind the next screen.
            shineParticles.Stop();
            shineParticles.Clear();
            blastParticles.Stop();
            blastParticles.Clear();
            for (int i = 0; i < starBurstParticles.Length; i++)
            {
                starBurstParticles[i].Stop();
                starBurstParticles[i].Clear();
            }
        }

        private void SetPlayer()
        {
            // Loads the sprites for the hero used this match before enabling the animation
            // component that shows them.
            playerSprite.GetComponent<UIPlayerAnimation2>().SetAnimationSprites(GameManager.Instance.pType);
            playerSprite.GetComponent<UIPlayerAnimation2>().enabled = true;
        }

        private void WinnerAnimationCallback()
        {
            isWinnerAnimationRunning = false;
        }

        private IEnumerator WinAnimationHelper(CapsuleType type,int stars)
        {
            SoundManager.Instance.PlayWinMusic();
            // Stages are awaited in order: banner, stars, skull, box, then the bottom panel.
            yield return StartCoroutine(WinnerBannerAnimation());
            yield return StartCoroutine(WinningStarAnimation(stars));
            yield return StartCoroutine(WinningSkullAnimation());
            yield return StartCoroutine(WinBoxAnimation(type));
            yield return StartCoroutine(ButtonPanelAnimation());
        }

        private IEnumerator WinnerBannerAnimation()
        {
            int i = 0;
            while (i < bannerAnimations.Length)
            {
                isWinnerAnimationRunning = true;
                bannerAnimations[i].Animate();
                SoundManager.Instance.PlayWinImpact();
                yield return new WaitForSeconds(0.35f);
                // Shine particles start 0.35 s into each banner item, before the coroutine waits
                // for that item's callback.
                shineParticles.Play();
                while (isWinnerAnimationRunning)
                {
                    yield return 0;
                }
                i++;
            }
        }
        
        private IEnumerator WinningSkullAnimation()
        {
            int i = 0;
            while (i < rewardAnimations.Length)
            {
                isWinnerAnimationRunning = true;
                rewardAnimations[i].Animate();
                while (isWinnerAnimationRunning)
                {
                    yield return 0;
                }
                i++;
            }
        }

        private IEnumerator WinningStarAnimation(int stars)
        {
            // Incremented so index 0 plays without a chime and one more animator plays for each
            // earned star. For example, stars = 2 plays starAnimations[0] to [2], with chimes 0
            // and 1 on items 1 and 2. This needs at least stars + 1 entries.
            stars++;
            int i = 0;
            while (i < stars)
            {
                isWinnerAnimationRunning = true;
                if (i > 0)
                {
                    SoundManager.Instance.PlayStarChims(i-1);
                }
                starAnimations[i].Animate();
                while (isWinnerAnimationRunning)
                {
                    yield return 0;
                }
                i++;
            }
        }

        private IEnumerator WinBoxAnimation(CapsuleType type)
        {
            isWinnerAnimationRunning = true;
            noChestImage.SetActive(false);
            // The flag is raised for the first box animator and is checked only after the chest or
            // slot-full branch below has run.
            boxAnimations[0].Animate();
            if (type != CapsuleType.NONE)
            {
                yield return StartCoroutine(ChestAnimation(type));
            }
            else
            {
                // Slot-full case: the chest name is replaced with a notice and noChestImage is
                // shown. It was hidden above, so each run starts from the same state.
                if (chestObject != null)
                {
                    Destroy(chestObject);
                }
                chestNameText.text = "Chest Slot Full";
                noChestImage.SetActive(true);
            }
            while (isWinnerAnimationRunning)
            {
                yield return 0;
            }
            int i = 1;
            while (i < boxAnimations.Length)
            {
                isWinnerAnimationRunning = true;
                boxAnimations[i].Animate();
                while (isWinnerAnimationRunning)
                {
                    yield return 0;
                }
                i++;
            }
        }

        private IEnumerator ChestAnimation(CapsuleType type)
        {
            // The capsule sprite is set before animating. The impact sound follows after 0.3 s and
            // the burst particles 0.2 s later.
            chestImage.sprite = CapsuleManager.Instance.GetCapsuleSprite(type);
            chestImage.GetComponent<UIAnimatorBase>().Animate();
            yield return new WaitForSeconds(0.3f);
            SoundManager.Instance.PlayWinChestImpact();
            yield return new WaitForSeconds(0.2f);
            chestBurstParticles.Play();
        }

        private IEnumerator ButtonPanelAnimation()
        {
            int i = 0;
            while (i < bottomPanelAnimations.Length)
            {
                isWinnerAnimationRunning = true;
                bottomPanelAnimations[i].Animate();
                while (isWinnerAnimationRunning)
                {
                    yield return 0;
                }
                i++;
            }
        }
        public void OnClickBack()
        {
            GoToMainMenu();
        }

        public void OnClickNext()
        {
            // Uses the same teardown as GoToMainMenu without showing the menu; the hero-selection
            // callbacks decide what follows.
            StopParticlesEffects();
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1.0f;
            GridGenerator.Instance.ClearLevelData();
            animationHelper.AnimateOut();
            UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.ZONE, OnHeroSelect,OnCloseHeroSelection);
        }

        private void OnCloseHeroSelection()
        {
            SoundManager.Instance.PlayMenuMusic();
            UIManager.Instance.mainView.ShowView();
            HideView();
        }
        
        private void OnHeroSelect()
        {
            AnalyticsManager.Instance.LogEvent("Game Played", "Zone" + (LevelManager.Instance.GetZoneByTrophies() + 1), string.Empty + GameManager.Instance.pType, 1);
            UIManager.Instance.gameLoadingView.ShowView();
            StartCoroutine("PlayByDelayForZone");
        }

        private IEnumerator PlayByDelayForZone()
        {
            // Holds the loading overlay for a random 1 to 1.5 s, then starts the zone for the
            // current trophies and hides both views.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
            LevelManager.Instance.PlayFromZone(LevelManager.Instance.GetZoneByTrophies());
            UIManager.Instance.gameLoadingView.HideView();
            HideView();
        }
    }
}
