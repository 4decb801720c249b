/*
 * Keeps the top bar in step with player progress. Awake registers observers for coins, skulls,
 * souls and XP, each writing its new value into a text. It also subscribes to LoadingView's
 * player-data event to fill in the name and profile picture. Update copies the two chest cycle
 * indexes into texts every frame once progress exists. XP values are turned into a level label and
 * a slider fill ratio.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class HeaderView : BaseView
    {
        public Text soulsText;
        public Text coinsText;
        public Text skulsText;
        public Text xpText;
        public Text nameText;
        public Slider xpSlider;
        public Text ccycl;
        public Text mccycl;
        public Image imageProfilePicture;
        public override void Awake()
        {
            base.Awake();
            Init();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Turns off InputManager's mobile controls whenever the header is enabled; the null
            // check covers enabling before InputManager exists.
            if (InputManager.Instance != null)
            {
                InputManager.Instance.DeactiveAllMobile();
            }
        }

        public override void Update()
        {
            base.Update();
            if (PlayerData.Instance != null && PlayerData.Instance.PlayerProgress != null)
            {
                ccycl.text = PlayerData.Instance.PlayerProgress.ChestCycleIndex.ToString();
                mccycl.text = PlayerData.Instance.PlayerProgress.MissionChestCycleIndex.ToString();
            }
        }
        private void Init()
        {
            AddObservers();
        }

        private void AddObservers()
        {
            PlayerProgressObservers.AddCoinsObserver(OnCoinsUpdated);
            PlayerProgressObservers.AddSkulsObservers(OnSkullsUpdated);
            PlayerProgressObservers.AddSoulsObservers(OnSoulsUpdated);
            PlayerProgressObservers.AddXPObservers(OnXpUpdated);
            LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
        }

        public void SetName()
        {
            nameText.text = PlayerData.Instance.UserName;
        }

        public void SetProfilePicture()
        {
            // An empty or missing URL leaves the current picture unchanged.
            if (string.IsNullOrEmpty(PlayerData.Instance.ImgUrl))
            {
                return;
            }
            StartCoroutine(LoadPictureFromUrl(PlayerData.Instance.ImgUrl));
        }

        private void OnCoinsUpdated(int value)
        {
            coinsText.text = value.ToString();
        }

        private void OnSkullsUpdated(int value)
        {
            skulsText.text = value.ToString();
        }

        private void OnSoulsUpdated(int value)
        {
            soulsText.text = value.ToString();
        }

        private void OnXpUpdated(int value)
        {
            int currentLevel = GlobalConfig.GetPlayerLevel(value);
            // The next level is clamped to 14, so at the top level both thresholds use level 14.
            int levelForNextLevel = Mathf.Clamp(currentLevel + 1, 0, 14);
            int nextLevelXp = GlobalConfig.GetNextLevelXP((PlayerLevel)levelForNextLevel);
            int prevLevelXP = GlobalConfig.GetNextLevelXP((PlayerLevel)currentLevel);
            xpText.text = "" + (currentLevel + 1);
            int levelXpRange = nextLevelXp - prevLevelXP;
            // Example: if the thresholds are 100 for the current level and 250 for the next, a
            // value of 160 gives a range of 150. That yields 90 still needed, so 150 - 90 = 60
            // gained and a fill of 0.4.
            int levelXp = nextLevelXp - value;
            levelXp = levelXpRange - levelXp;
            // A range of zero or less, as at the clamped top level, shows a full bar instead of
            // dividing by zero.
            xpSlider.value = levelXpRange > 0 ? levelXp / (float)levelXpRange : 1;
        }

        private int GetLevelBasedOnXP()
        {
            return 1;
        }

        private void LoadingView_onPlayerDataInit()
        {
            SetName();
            SetProfilePicture();
        }

        private IEnumerator LoadPictureFromUrl(string imgUrl)
        {
            WWW www = new WWW(imgUrl);
            // Waits for the download to finish; the sprite is set only if a texture came back.
            yield return www;
            if (www.texture != null)
            {
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                imageProfilePicture.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
                imageProfilePicture.gameObject.SetActive(true);
            }
        }

        public void OnSkullsShopClick()
        {
        }

        public void OnCoinsShopClick()
        {
            UIManager.Instance.mainView.GoToShop();
        }

        public void OnSoulsShopClick()
        {
            UIManager.Instance.mainView.GoToShop();
        }
    }
}
