/*
 * Defines the serializable hero record and the list item that renders one hero. Set fills in the
 * name, sprite, level and card-type tint. SetInstances then uses the player's progress and a card
 * count to choose between the lock markers and the upgrade bar with its effects. While enabled,
 * the item listens to HerosUpgradeView's static upgrade event and refreshes its level label when
 * its own hero is upgraded. SetInstances reads upgradeIndex and cardType, so Set must run first.
 */
namespace Bomberman.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;

	/****************************Attach with Hero Item Prefab***************************/

	/// <summary>
	/// Hero information. It is serialized and can be viewed in the Inspector.
	/// </summary>
	[Serializable]
	public class HeroInfo
	{
		public PlayerType heroType;
		public Sprite heroSprite;
		public string heroName;
	}

	/// <summary>
	/// Hero item view. It is prefab of single hero item.
	/// </summary>
	public class HeroItemView : MonoBehaviour
	{
		public PlayerType heroType;
		public Text heroNameText;
		public Image heroImage;
		public Text heroLevelText;
		public Text heroCardTypeText;
		public Image[] imagesCardTypeSignificant;
		public GameObject goUpgrade;
		public Text textUpgrade;
		public Slider sliderUpgrade;

		public GameObject[] upgradeFxObjects;
		public GameObject[] lockObjects;

        public Button button;

		internal int instance;
		internal bool isUnlocked;
		internal int upgradeIndex;
		/// <summary>
		/// Filled by Set and reused by SetInstances to look up how many cards the next upgrade
		/// needs.
		/// </summary>
		CardType cardType;

		void OnEnable()
		{
			HerosUpgradeView.onHeroUpgrade += HerosUpgradeView_onHeroUpgrade;
		}

		void OnDisable()
		{
			// Removing the handler here keeps the static event from calling items that are no
			// longer enabled.
			HerosUpgradeView.onHeroUpgrade -= HerosUpgradeView_onHeroUpgrade;
		}

		/// <summary>
		/// Set hero information and level.
		/// </summary>
		/// <param name="heroInfo">Hero info.</param>
		public void Set(HeroInfo heroInfo)
		{
			heroType = heroInfo.heroType;
			heroNameText.text = heroInfo.heroName;
			heroImage.sprite = heroInfo.heroSprite;

			ResetHeroLevel();

			cardType = GlobalConfig.GetPlayerCardType(heroInfo.heroType);
			SetCardTypeSignificantImageColor(UIManager.Instance.herosView.GetColorFromCardType(cardType));

			if(heroType == PlayerType.NORMAL)
			{
				goUpgrade.SetActive(false);
				SetLockObjects(false);
			}
		}

		void SetCardTypeSignificantImageColor(Color color)
		{
			for(int i = 0; i < imagesCardTypeSignificant.Length; i++)
			{
				// Keeps each image's own alpha and replaces only its RGB, so images with different
				// fades all take the same tint.
				color.a = imagesCardTypeSignificant[i].color.a;
				imagesCardTypeSignificant[i].color = color;
			}
		}

		public void ResetHeroLevel()
		{
			upgradeIndex = PlayerData.Instance.PlayerProgress.GetCurrentUpgradeIndex(heroType);
			// upgradeIndex is zero-based, so index 0 is shown as LVL 1.
			heroLevelText.text = "LVL  " + (upgradeIndex + 1);
		}

		public void SetInstances(int instances)
		{
			// The normal hero never shows lock or upgrade UI and stores no instance count.
			if(heroType == PlayerType.NORMAL)
			{
				goUpgrade.SetActive(false);
				SetLockObjects(false);
				return;
			}

			instance = instances;
			isUnlocked = PlayerData.Instance.PlayerProgress.GetPlayerIsUnlocked(heroType);

			if(isUnlocked)
			{
				SetLockObjects(false);

				// At the last entry of the hero's upgrade list the bar is hidden; with 5 entries,
				// index 4 is the top.
				if(upgradeIndex == GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[heroType].Count - 1)
				{
					goUpgrade.SetActive(false);
				}
				else
				{
					goUpgrade.SetActive(true);

					int upgradeByType = GlobalConfig.GetUpgradeCardByType(cardType, upgradeIndex);
					// Example: 3 cards held of 5 needed gives 0.6; 7 of 5 clamps to 1 and also
					// turns the upgrade effects on below.
					sliderUpgrade.value = Mathf.Clamp01((float)instances / (float)upgradeByType);

					SetUpgradeFxObjects(instances >= upgradeByType);
				}
			}
			else
			{
				goUpgrade.SetActive(false);

				// A locked hero loses its card-type tint and is shown in white.
				SetCardTypeSignificantImageColor(Color.white);

				SetLockObjects(true);
			}
		}

		void SetLockObjects(bool isLocked)
		{
			for(int i = 0; i < lockObjects.Length; i++)
			{
				lockObjects[i].SetActive(isLocked);
			}
		}

		void SetUpgradeFxObjects(bool isUpgradable)
		{
			for(int i = 0; i < upgradeFxObjects.Length; i++)
				upgradeFxObjects[i].SetActive(isUpgradable);
		}

		void HerosUpgradeView_onHeroUpgrade(PlayerType heroType)
		{
			// The event is static and reaches every enabled item, so each one filters on its own
			// hero type.
			if(this.heroType == heroType)
				ResetHeroLevel();
		}
	}
}
