/*
 * Builds and maintains a hero roster UI. Once player data finishes loading, it creates one item
 * view per entry in heroInfos, fills in each item's name and instance count from player progress,
 * and orders the items. It re-reads instance counts and re-sorts in two cases: when the main
 * horizontal scroll snaps onto page 2, and two frames after the upgrade view reports an upgrade.
 * Clicking an item records the hero type and hands it, with the matching item view, to the upgrade
 * view, which is then shown. Lookup helpers map hero types to info, sprite and name, and card
 * types to display name and color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bomberman.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class HerosView : MonoBehaviour {
        /// <summary>
        /// Static, so subscribers hear upgrades raised through any instance. RaiseOnHeroUpgrade
        /// checks for null because invoking an event with no handlers throws a
        /// NullReferenceException.
        /// </summary>
        public static event OnHeroUpgrade onHeroUpgrade;
        public delegate void OnHeroUpgrade(PlayerType heroType);
        public static void RaiseOnHeroUpgrade(PlayerType heroType)
        {
            if (onHeroUpgrade != null) {
                onHeroUpgrade(heroType);
            }
        }

        public RectTransform herosContainer;
        public GameObject heroPrefab;
        /// <summary>
        /// The order of this list fixes each hero's slot in heroItemViews. CheckForHeroSelection
        /// skips slot 0, so the first entry's count is only set in Init.
        /// </summary>
        public List<HeroInfo> heroInfos = new List<HeroInfo>();    
        
        public Text selectedHeroNameText;
        public Text selectedHeroLevelText;
        public Text selectedHeroCardTypeText;
        public Image selectedHeroImage;
        public Text selectedHeroInfo;

        public Text upgradePriceText;
        /// <summary>
        /// ClearUpgradeBars and UpgradeHero index entries 0 to 2 of all three arrays, so each array
        /// needs at least three objects.
        /// </summary>
        public GameObject[] flameUpgradeBars;
        public GameObject[] bombUpgradeBars;
        public GameObject[] speedUpgradeBars;
        public GameObject disableUpgradeGO;
        public GameObject disableUpgradeSectionGO;
        public ParticleSystem upgradeGlowParticles;

        public List<CardTypeDetail> cardTypeDetails = new List<CardTypeDetail>();

        public UIPlayerAnimation2 selectedPlayerAnimation;

        [Header("Test")]
        public PlayerType pTypeForAddInstance;
        public int instanceToAdd;

        /// <summary>
        /// Scratch reference reused by the Init loop. After Init it points at the last item
        /// created.
        /// </summary>
        private HeroItemView heroItemView;
        private HeroItemView[] heroItemViews;

        /// <summary>
        /// isInit stops Update from touching heroItemViews before Init has built it. isShown tracks
        /// whether page 2 was already handled, so the refresh fires once per arrival rather than
        /// every frame.
        /// </summary>
        private bool isInit = false;
        private bool isShown = false;

        /// <summary>
        /// Set by item clicks. It is read by SetSelectedHeroInfo, OnClickUpgrade and the upgrade
        /// handler.
        /// </summary>
        private PlayerType currentSelectedPType;
        private int currentUpgradePrice;

        /// <summary>
        /// Init runs only when the loading view raises onPlayerDataInit after this subscription has
        /// been made.
        /// </summary>
        private void Start()
        {
            LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
        }

        private void OnEnable()
        {
            // Tied to the enabled state: while this object is disabled, upgrades from the upgrade
            // view do not trigger a refresh.
            HerosUpgradeView.onHeroUpgrade += HerosUpgradeView_onHeroUpgrade;
        }

        private void OnDisable()
        {
            HerosUpgradeView.onHeroUpgrade -= HerosUpgradeView_onHeroUpgrade;
        }

        /// <summary>
        /// Example: the page goes 1 → 2, so RefreshView runs once. The page stays on 2, so nothing
        /// happens. The page moves to 3, so isShown resets and the next return to 2 refreshes
        /// again.
        /// </summary>
        private void Update()
        {
            if (isInit) {
                if (!isShown && UIManager.Instance.mainView.hScrollSnap.CurrentPage == 2) {
                    isShown = true;
                    RefreshView();
                    Debug.Log("Sorting");
                } else if (isShown && UIManager.Instance.mainView.hScrollSnap.CurrentPage != 2) {
                    isShown = false;
                }
            }
        }

        /// <summary>
        /// Names are refreshed first so that Set receives the configured names. isInit is set
        /// before sorting, which enables the Update polling.
        /// </summary>
        void Init()
        {
            RefreshPlayerNames();

            // Init Heros list
            heroItemViews = new HeroItemView[heroInfos.Count];
            for (int i = 0; i < heroInfos.Count; i++) {
                heroItemView = Instantiate(heroPrefab, Vector3.zero, Quaternion.identity, herosContainer).GetComponent<HeroItemView> ();
                heroItemView.transform.localPosition = Vector3.zero;
                heroItemView.name = heroInfos [i].heroName;
                heroItemViews [i] = heroItemView;
                heroItemView.Set (heroInfos [i]);

                heroItemView.SetInstances (PlayerData.Instance.PlayerProgress.GetPlayerInstances (heroInfos[i].heroType));

                heroItemView.button.onClick.RemoveAllListeners ();
                // The hero type is copied into a per-iteration local so each click lambda captures
                // its own value. Capturing the heroItemView field instead would give every lambda
                // whatever that field holds at click time.
                PlayerType playerType = heroItemView.heroType;
                heroItemView.button.onClick.AddListener (() => {
                    OnHeroItemClick (playerType);
                });
            }
            isInit = true;

            SortHeroes ();
        }

        void RefreshPlayerNames()
        {
            for (int i = 0; i < heroInfos.Count; i++) {
                if (GlobalConfig.Instance.PlayerUpgradeData.PlayerNames.ContainsKey (heroInfos [i].heroType)) {
                    heroInfos [i].heroName = GlobalConfig.Instance.PlayerUpgradeData.PlayerNames [heroInfos [i].heroType];
                }
            }
        }

        /// <summary>
        /// Orders unlocked items before locked ones, because false sorts before true. Ties go to
        /// the higher upgradeIndex, then the higher instance count. The NORMAL hero is then forced
        /// to the front. Example: unlocked A(2,5), unlocked B(2,7) and locked C give B, A, C, then
        /// NORMAL is placed ahead of them. Sibling indices apply the order to the layout.
        /// </summary>
        void SortHeroes()
        {
            List<HeroItemView> heroes = heroItemViews.ToList ();
            var sortHeroes = heroes.OrderBy (x => !x.isUnlocked).ThenByDescending (x => x.upgradeIndex).ThenByDescending (x => x.instance).ToList();

            var defaultH = sortHeroes.Find (x => x.heroType == PlayerType.NORMAL);
            sortHeroes.Remove (defaultH);
            sortHeroes.Insert (0, defaultH);

            for (int i = 0; i < sortHeroes.Count; i++) {
                sortHeroes [i].transform.SetSiblingIndex (i);
            }
        }

        /// <summary>
        /// Returns the key's position in the dictionary's enumeration order, or -1 if it is absent.
        /// Each step re-enumerates through Skip, so the cost grows quadratically with size.
        /// </summary>
        public int GetIndex(Dictionary<PlayerType, int> dictionary, PlayerType key)
        {
            for (int i = 0; i < dictionary.Count; i++) {
                if (dictionary.Skip (i).First ().Key == key) {
                    return i;
                }
            }
            return -1;
        }

        void SetSelectedHeroInfo(PlayerType playerType)
        {
            // Without a GlobalConfig instance, the name comes from heroInfos and the info text
            // simply repeats that name.
            if (GlobalConfig.Instance != null) {
                selectedHeroNameText.text = GlobalConfig.GetPlayerName (playerType);
                selectedHeroInfo.text = GlobalConfig.GetPlayerInfo (playerType);
            } else {
                selectedHeroNameText.text = GetHeroName (playerType);
                selectedHeroInfo.text = selectedHeroNameText.text;
            }

            selectedPlayerAnimation.SetAnimationSprites (playerType);
            selectedPlayerAnimation.SetRandomAnimationSide ();

            selectedHeroImage.sprite = GetHeroSprite (playerType);
            // The stored upgrade index is zero-based, so index 0 displays "Level - 1".
            selectedHeroLevelText.text = "Level - " + (PlayerData.Instance.PlayerProgress.GetCurrentUpgradeIndex (currentSelectedPType) + 1);
            CardType cardType = GlobalConfig.GetPlayerCardType (playerType);
            selectedHeroCardTypeText.text = cardType.ToString () + "  BOMBER";
            selectedHeroCardTypeText.color = GetColorFromCardType (cardType);
        }

        void ClearUpgradeBars()
        {
            for (int i = 0; i < 3; i++) {
                flameUpgradeBars [i].SetActive (false);
                bombUpgradeBars [i].SetActive (false);
                speedUpgradeBars [i].SetActive (false);
            }
        }

        /// <summary>
        /// The upgrade id is clamped into 0–8 so it can index the price table. For example, an id
        /// of 11 reads the price at index 8. Each stat lights as many bars as its stored upgrade
        /// value.
        /// </summary>
        void SetSelectedHeroUpgrade(PlayerType playerType)
        {
            ClearUpgradeBars ();
            int currentUpgradeIndex = PlayerData.Instance.PlayerProgress.GetCurrentUpgradeId (playerType);
            currentUpgradeIndex = Mathf.Clamp (currentUpgradeIndex, 0, 8);

            for (int i = 0; i < PlayerData.Instance.PlayerProgress.GetFlameUpgradeValue(playerType); i++) {
                flameUpgradeBars [i].SetActive (true);
            }

            for (int i = 0; i < PlayerData.Instance.PlayerProgress.GetBombUpgradeValue (playerType); i++) {
                bombUpgradeBars [i].SetActive (true);
            }

            for (int i = 0; i < PlayerData.Instance.PlayerProgress.GetSpeedUpgradeValue (playerType); i++) {
                speedUpgradeBars [i].SetActive (true);
            }
            currentUpgradePrice = GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgradesCoins[GlobalConfig.GetPlayerCardType (playerType)][currentUpgradeIndex];
            upgradePriceText.text = string.Empty + currentUpgradePrice;
        }

        /// <summary>
        /// Ids cycle flame, bomb, speed: id n sets stat n % 3 to n / 3 + 1 and animates bar n / 3.
        /// For example, id 4 sets bomb to 2 and glows bombUpgradeBars[1]. Ids outside 0–8 change
        /// nothing, but the event is still raised.
        /// </summary>
        void UpgradeHero(PlayerType playerType)
        {
            int currentUpgradeIndex = PlayerData.Instance.PlayerProgress.GetCurrentUpgradeId (playerType);

            switch (currentUpgradeIndex) {
            case 0:
                PlayerData.Instance.PlayerProgress.SetFlameUpgradeValue (playerType, 1);
                UpgradeAnimation (flameUpgradeBars[0]);
                break;
            case 1:
                PlayerData.Instance.PlayerProgress.SetBombUpgradeValue (playerType, 1);
                UpgradeAnimation (bombUpgradeBars[0]);
                break;
            case 2:
                PlayerData.Instance.PlayerProgress.SetSpeedUpgradeValue (playerType, 1);
                UpgradeAnimation (speedUpgradeBars[0]);
                break;
            case 3:
                PlayerData.Instance.PlayerProgress.SetFlameUpgradeValue (playerType, 2);
                UpgradeAnimation (flameUpgradeBars[1]);
                break;
            case 4:
                PlayerData.Instance.PlayerProgress.SetBombUpgradeValue (playerType, 2);
                UpgradeAnimation (bombUpgradeBars [1]);
                break;
            case 5:
                PlayerData.Instance.PlayerProgress.SetSpeedUpgradeValue (playerType, 2);
                UpgradeAnimation (speedUpgradeBars[1]);
                break;
            case 6:
                PlayerData.Instance.PlayerProgress.SetFlameUpgradeValue (playerType, 3);
                UpgradeAnimation (flameUpgradeBars[2]);
                break;
            case 7:
                PlayerData.Instance.PlayerProgress.SetBombUpgradeValue (playerType, 3);
                UpgradeAnimation (bombUpgradeBars[2]);
                break;
            case 8:
                PlayerData.Instance.PlayerProgress.SetSpeedUpgradeValue (playerType, 3);
                UpgradeAnimation (speedUpgradeBars[2]);
                break;
            default:
                break;
            }
            RaiseOnHeroUpgrade (playerType);
        }

        void UpgradeAnimation(GameObject upgradeObject)
        {
            StartCoroutine (GlowUpgradeAnimation (upgradeObject));
        }

        void RefreshHeroList()
        {
        }

        /// <summary>
        /// Starts at slot 1, so the first item's instance count is not refreshed here.
        /// </summary>
        void CheckForHeroSelection()
        {
            int count = 0;
            for (int i = 1; i < heroItemViews.Length; i++) {
                count = PlayerData.Instance.PlayerProgress.GetPlayerInstances (heroItemViews [i].heroType);
                heroItemViews [i].SetInstances (count);
            }
        }

        void OnHeroItemClick(PlayerType heroType)
        {
            currentSelectedPType = heroType;
            OnClickUpgrade ();
        }

        /// <summary>
        /// Counts are updated before sorting because SortHeroes orders by each item's instance
        /// value.
        /// </summary>
        public void RefreshView()
        {
            RefreshHeroList ();
            CheckForHeroSelection ();
            SortHeroes ();
        }

        /// <summary>
        /// This lookup and the two below return the first matching entry. On a miss they return
        /// null, null and an empty string respectively.
        /// </summary>
        public HeroInfo GetHeroInfo(PlayerType playerType)
        {
            for (int i = 0; i < heroInfos.Count; i++) {
                if (heroInfos[i].heroType == playerType) {
                    return heroInfos [i];
                }
            }
            return null;
        }

        public Sprite GetHeroSprite(PlayerType playerType)
        {
            for (int i = 0; i < heroInfos.Count; i++) {
                if (heroInfos[i].heroType == playerType) {
                    return heroInfos [i].heroSprite;
                }
            }
            return null;
        }

        public string GetHeroName(PlayerType playerType)
        {
            for (int i = 0; i < heroInfos.Count; i++) {
                if (heroInfos[i].heroType == playerType) {
                    return heroInfos [i].heroName;
                }
            }
            return string.Empty;
        }

        public string GetNameFromCardType(CardType cardType) {
            var cardTypeDetail = cardTypeDetails.Find (x => x.cardType == cardType);
            if (cardTypeDetail != null) {
                return cardTypeDetail.name;
            }

            return string.Empty;
        }

        /// <summary>
        /// A card type with no detail entry falls back to the color of the PRIVATE entry.
        /// </summary>
        public Color GetColorFromCardType(CardType cardType) {
            var cardTypeDetail = cardTypeDetails.Find (x => x.cardType == cardType);
            if (cardTypeDetail != null) {
                return cardTypeDetail.color;
            }

            return cardTypeDetails.Find (x => x.cardType == CardType.PRIVATE).color;
        }

        #region Event Receivers
        
        void LoadingView_onPlayerDataInit ()
        {
            Init ();
        }

        void HerosUpgradeView_onHeroUpgrade (PlayerType heroType)
        {
            // Only the currently selected hero's level text is updated; the list refresh always
            // runs.
            if (currentSelectedPType == heroType) {
                selectedHeroLevelText.text = "Level - " + (PlayerData.Instance.PlayerProgress.GetCurrentUpgradeIndex (currentSelectedPType) + 1);
            }
            StartCoroutine(WaitAndRefreshView());
        }

        /// <summary>
        /// Yields twice, so RefreshView runs two frames after the upgrade event rather than inside
        /// its handler.
        /// </summary>
        IEnumerator WaitAndRefreshView() {
            yield return null;
            yield return null;
            RefreshView();
        }
        #endregion

        #region UI Button Callback

        public void OnClickUpgrade()
        {
            // The selection and its item view must be assigned before ShowView, which is called
            // last. Find returns null if no item has the selected type.
            UIManager.Instance.herosUpgradeView.currentSelectedPType = currentSelectedPType;
            UIManager.Instance.herosUpgradeView.heroItemView = heroItemViews.ToList().Find(x => x.heroType == currentSelectedPType);
            UIManager.Instance.herosUpgradeView.ShowView();
        }

        #endregion

        #region General Functions

        IEnumerator GlowUpgradeAnimation(GameObject upgradeObject)
        {
            // The particle system is moved to the upgraded bar and played. The loop then only
            // waits about half a second (i grows by 2 per second up to 1) before ending, and the
            // particles are not stopped here.
            upgradeGlowParticles.transform.position = upgradeObject.transform.position;
            upgradeGlowParticles.Play ();
            float i = 0;
            while (i < 1) {
                i += 2 * Time.deltaTime;
                yield return 0;
            }
        }

        #endregion
    }

    /// <summary>
    /// Serializable so the cardTypeDetails list can be edited in the Inspector. The color defaults
    /// to white when not set.
    /// </summary>
    [Serializable]
    public class CardTypeDetail {
        public CardType cardType;
        public string name;
        public Color color = Color.white;
    }
}
