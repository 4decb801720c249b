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

        private bool isWinnerAnimationRunning;
        public float hideDelayTime = 0.76f;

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
            Debug.Log("GameLostView");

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
                StartCoroutine(WinAnimationHelper());
            }
        }
       
        public override void ShowView()
        {
            base.ShowView();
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
                bannerAnimations[i].Init(WinnerAnimationCallback);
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

        private void SetInfo()
        {
            
            int skulls = GlobalConfig.GetPenaltyTrophies(UIManager.Instance.zoneGamePlayView.levelTime);
            PlayerLevel playerLevel = (PlayerLevel)PlayerData.Instance.PlayerProgress.PlayerLevel;
            if ((GameManager.Instance.currentDeathReviveCounter > 0) || (GameManager.Instance.currentTimeOverReviveCounter > 0))
            {
                skulls = GlobalConfig.Instance.TrophiePenalty[0].Trophies;
            }
            else
            {
                skulls = GlobalConfig.GetPenaltyTrophies(UIManager.Instance.zoneGamePlayView.levelTime);
            }
            int xpRewards = GlobalConfig.GetRewardXPsIfLoss(playerLevel);
            PlayerData.Instance.PlayerProgress.Skulls -= skulls;
            PlayerData.Instance.PlayerProgress.XP += xpRewards;

            FirebaseManager.Instance.UpdatePlayerData();

            UIManager.Instance.mainView.homeView.missionBoxView.UpdateMissionChest(GameManager.Instance.totalAiKilled);
            
            skullText.text = "-" + skulls;
            heroImage.sprite = UIManager.Instance.herosView.GetHeroSprite(GameManager.Instance.pType);
            heroNameText.text = "You lose " + UIManager.Instance.herosView.GetHeroName(GameManager.Instance.pType);
            StartCoroutine(WinAnimationHelper());

            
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
            for (int i = 0; i < shineParticles.Length; i++)
            {
                shineParticles[i].Stop();
                shineParticles[i].Clear();
            }
            skullParticles.Stop();
            skullParticles.Clear();
        }

        private void WinnerAnimationCallback()
        {
            isWinnerAnimationRunning = false;
        }

        private IEnumerator WinAnimationHelper()
        {
            SoundManager.Instance.PlayLoseMusic();
            yield return StartCoroutine(WinnerBannerAnimation());
            yield return StartCoroutine(WinningSkullAnimation());
            yield return StartCoroutine(WinBoxAnimation());
            yield return StartCoroutine(ButtonPanelAnimation());
        }

        private IEnumerator WinnerBannerAnimation()
        {
            int i = 0;
            while (i < bannerAnimations.Length)
            {
                isWinnerAnimationRunning = true;
                bannerAnimations[i].Animate();
                SoundManager.Instance.PlayLoseImpact();
                yield return new WaitForSeconds(0.35f);
                SoundManager.Instance.PlayEvilLaugh();
                int j = 0;
                while(j < shineParticles.Length)
                {
                    shineParticles[j].Play();
                    j++;
                }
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
        
        private IEnumerator WinBoxAnimation()
        {
            isWinnerAnimationRunning = true;
            boxAnimations[0].Animate();
            yield return StartCoroutine(ChestAnimation());
            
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

        private IEnumerator ChestAnimation()
        {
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

        public void OnClickReplay()
        {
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
            StartCoroutine("PlayByDelayForZone");
        }

        private IEnumerator PlayByDelayForZone()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.5f));
            LevelManager.Instance.PlayFromZone(LevelManager.Instance.GetZoneByTrophies());
            UIManager.Instance.gameLoadingView.HideView();
            HideView();
        }
    }
}
