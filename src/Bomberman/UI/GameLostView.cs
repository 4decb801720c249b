/*
 * Runs the defeat screen. ShowView logs a death analytics event, deducts skulls, adds loss XP,
 * saves through FirebaseManager, fills in the hero details and plays a staged sequence. The
 * sequence chains coroutines over the banner, skull, box and bottom-panel animators. Each animator
 * gets AnimationCallback in Start, and that callback clears the shared isAnimationRunning flag so
 * the waiting coroutine can move to the next item. Back returns to the main menu. Replay tears
 * down the level and opens hero selection, whose callbacks either start a new zone match after a
 * random delay or return to the menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class GameLostView : BaseView
    {
        public AnimationHelper animationHelper;
        public Text skullText;
        public Image heroImage;
        public Text heroNameText;

        public ParticleSystem[] shineParticles;
        public ParticleSystem chestBurstParticles;
        public ParticleSystem skullParticles;

        public UIAnimatorBase[] bannerAnimations;
        public UIAnimatorBase[] rewardAnimations;
        public UIAnimatorBase[] boxAnimations;
        public UIAnimatorBase[] bottomPanelAnimations;

        /// <summary>
        /// Shared by every stage: set true just before an Animate call and cleared by
        /// AnimationCallback, so only one animator is awaited at a time.
        /// </summary>
        private bool isAnimationRunning;
        public float hideDelayTime = 0.76f;

        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            HideByDelay(hideDelayTime);
            // Registers AnimationCallback on every stage animator; without it the wait loops in
            // the stage coroutines would never end.
            InitializeAnimations();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            Debug.Log("GameLostView");

        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

       
        public override void Update()
        {
            base.Update();
            // The R key replays the whole lose sequence, including the music, without applying the
            // penalty again.
            if (Input.GetKeyDown(KeyCode.R))
            {
                StartCoroutine(LoseAnimationHelper());
            }
        }
       
        public override void ShowView()
        {
            base.ShowView();
            // The zone index is zero-based, so one is added for the label; for example, zone 0
            // logs "Zone 1_Die".
            AnalyticsManager.Instance.LogEvent("Player_Die", "Zone " + (LevelManager.Instance.GetZoneByTrophies() + 1) + "_Die", "Zone " + (LevelManager.Instance.GetZoneByTrophies() + 1) + "_Die", 1);
            SetInfo();
            animationHelper.AnimateIn();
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
                bannerAnimations[i].Init(AnimationCallback);
            }
            for (int i = 0; i < rewardAnimations.Length; i++)
            {
                rewardAnimations[i].Init(AnimationCallback);
            }
            for (int i = 0; i < boxAnimations.Length; i++)
            {
                boxAnimations[i].Init(AnimationCallback);
            }
            for (int i = 0; i < bottomPanelAnimations.Length; i++)
            {
                bottomPanelAnimations[i].Init(AnimationCallback);
            }
        }

        private void SetInfo()
        {
            
            int skulls = GlobalConfig.GetPenaltyTrophies(UIManager.Instance.zoneGamePlayView.levelTime);
            PlayerLevel playerLevel = (PlayerLevel)PlayerData.Instance.PlayerProgress.PlayerLevel;
            // If any revive was used this match, the penalty is fixed to the first TrophiePenalty
            // entry; otherwise it is derived from the level time.
            if ((GameManager.Instance.currentDeathReviveCounter > 0) || (GameManager.Instance.currentTimeOverReviveCounter > 0))
            {
                skulls = GlobalConfig.Instance.TrophiePenalty[0].Trophies;
            }
            else
            {
                skulls = GlobalConfig.GetPenaltyTrophies(UIManager.Instance.zoneGamePlayView.levelTime);
            }
            int xpRewards = GlobalConfig.GetRewardXPsIfLoss(playerLevel);
            // Both changes are made to progress before UpdatePlayerData, so a single save carries
            // them.
            PlayerData.Instance.PlayerProgress.Skulls -= skulls;
            PlayerData.Instance.PlayerProgress.XP += xpRewards;

            FirebaseManager.Instance.UpdatePlayerData();

            UIManager.Instance.mainView.homeView.missionBoxView.UpdateMissionChest(GameManager.Instance.totalAiKilled);
            
            skullText.text = "-" + skulls;
            heroImage.sprite = UIManager.Instance.herosView.GetHeroSprite(GameManager.Instance.pType);
            heroNameText.text = "You lose " + UIManager.Instance.herosView.GetHeroName(GameManager.Instance.pType);
            // The sequence starts only after the texts and hero sprite are set, so they are in
            // place when the animations reveal them.
            StartCoroutine(LoseAnimationHelper());

            
        }

        private void GoToMainMenu()
        {
            // Particles are stopped and cleared so none carry over into the menu. timeScale is set
            // back to 1 for normal speed before the grid is cleared and the main view opens.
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
            for (int i = 0; i < shineParticles.Length; i++)
            {
                shineParticles[i].Stop();
                shineParticles[i].Clear();
            }
            skullParticles.Stop();
            skullParticles.Clear();
        }

        private void AnimationCallback()
        {
            isAnimationRunning = false;
        }

        private IEnumerator LoseAnimationHelper()
        {
            SoundManager.Instance.PlayLoseMusic();
            // Each stage is awaited in turn, so the banner, skull, box and bottom-panel stages
            // play strictly one after another.
            yield return StartCoroutine(BannerAnimation());
            yield return StartCoroutine(SkullAnimation());
            yield return StartCoroutine(BoxAnimation());
            yield return StartCoroutine(ButtonPanelAnimation());
        }

        private IEnumerator BannerAnimation()
        {
            int i = 0;
            while (i < bannerAnimations.Length)
            {
                isAnimationRunning = true;
                bannerAnimations[i].Animate();
                SoundManager.Instance.PlayLoseImpact();
                // The laugh and the shine particles start 0.35 s after each banner item begins;
                // only then does the coroutine wait for that item's callback.
                yield return new WaitForSeconds(0.35f);
                SoundManager.Instance.PlayEvilLaugh();
                int j = 0;
                while(j < shineParticles.Length)
                {
                    shineParticles[j].Play();
                    j++;
                }
                while (isAnimationRunning)
                {
                    // Yielding 0 waits one frame before the flag is checked again.
                    yield return 0;
                }
                i++;
            }
        }

        private IEnumerator SkullAnimation()
        {
            int i = 0;
            while (i < rewardAnimations.Length)
            {
                isAnimationRunning = true;
                rewardAnimations[i].Animate();
                while (isAnimationRunning)
                {
                    yield return 0;
                }
                i++;
            }
        }
        
        private IEnumerator BoxAnimation()
        {
            // The flag is raised for the first box animator, and the fixed 0.5 s chest coroutine
            // runs to its end before the flag is checked. If that animator has already finished by
            // then, the wait loop exits at once.
            isAnimationRunning = true;
            boxAnimations[0].Animate();
            yield return StartCoroutine(ChestAnimation());
            
            while (isAnimationRunning)
            {
                yield return 0;
            }
            // Starts at 1 because index 0 was handled above, so boxAnimations needs at least one
            // element.
            int i = 1;
            while (i < boxAnimations.Length)
            {
                isAnimationRunning = true;
                boxAnimations[i].Animate();
                while (isAnimationRunning)
                {
                    yield return 0;
                }
                i++;
            }
        }

        private IEnumerator ChestAnimation()
        {
            // This stage is timed only by its waits: the impact sound plays 0.3 s after the hero
            // animation starts, and the burst particles start 0.2 s after that.
            heroImage.GetComponent<UIAnimatorBase>().Animate();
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
                isAnimationRunning = true;
                bottomPanelAnimations[i].Animate();
                while (isAnimationRunning)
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

        public void OnClickReplay()
        {
            // Uses the same teardown as GoToMainMenu but skips the menu music and main view. The
            // view only animates out here; which screen follows is decided by the two
            // hero-selection callbacks.
            StopParticlesEffects();
            GameManager.Instance.isGameRunning = false;
            Time.timeScale = 1.0f;
            GridGenerator.Instance.ClearLevelData();
            animationHelper.AnimateOut();
            UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.ZONE, OnHeroSelect, OnCloseHeroSelection);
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
            // Started by name; the loading overlay stays up until the coroutine starts the level.
            StartCoroutine("PlayByDelayForZone");
        }

        private IEnumerator PlayByDelayForZone()
        {
            // The overlay is held for a random 1 to 1.5 s before the zone level for the current
            // trophies loads and both views hide.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
            LevelManager.Instance.PlayFromZone(LevelManager.Instance.GetZoneByTrophies());
            UIManager.Instance.gameLoadingView.HideView();
            HideView();
        }
    }
}
