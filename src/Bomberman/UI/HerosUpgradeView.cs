/*
 * Drives the hero detail panel. It shows the selected hero's name, art, card-type colours and
 * level, then exactly one of four status panels: not upgradable, locked, fully upgraded or
 * upgradable. For an upgradable hero it sets current stats beside the next upgrade entry and
 * enables the upgrade button only when both the card count and the coins suffice. OnClickUpgrade
 * checks both again, charges them, applies the stats through Upgrade, saves through Firebase,
 * redraws, and raises the static onHeroUpgrade event that hero list items listen to. For a
 * non-normal hero, heroItemView must be set before ShowView, because SetUpgradeStatus reads its
 * isUnlocked flag.
 */
namespace Bomberman.UI
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	/****************************Attach with Hero Upgrade View***************************/

	/// <summary>
	/// Heros upgrade view.
	/// </summary>
	public class HerosUpgradeView : BaseView
	{
		/// <summary>
		/// Hero the panel shows; every lookup and write in this class is keyed on it.
		/// </summary>
		public PlayerType currentSelectedPType;
		public AnimationHelper animationHelper;

		public Text selectedHeroNameText, selectedHeroLevelText, selectedHeroCardTypeText;
		public Image selectedHeroImage;
		public Image imageHeroBG, imageHeroBorder;
		public Text selectedHeroInfo;
		public Text textRequiredCoin;
		public Slider sliderRequiredInstance;
		public Text textRequiredInstance;

		public Text[] xTimeUpgradeTexts;
		public Image[] xTimeUpgradeImages;
		public Text[] xPowerUpgradeTexts;
		public Image[] xPowerUpgradeImages;
		public Text[] flameUpgradeTexts;
		public Image[] flameUpgradeImages;
		public Text[] bombUpgradeTexts;
		public Image[] bombUpgradeImages;
		public Text[] speedUpgradeTexts;
		public Image[] speedUpgradeImages;

		public Color selectedColor, selectedOldColor;
		public Color disabledColor, disabledOldColor;
		public Color selectedTextColor, disabledTextColor;

		public Button upgradeButton;
		public GameObject disableUpgradeGO;
		/// <summary>
		/// Seconds passed to HideByDelay, both from Start and after the out animation begins in
		/// HideView.
		/// </summary>
		public float hideDelayTime = 0.76f;

		public GameObject goNotUpgradable, goLocked, goUpgradable, goFullyUpgraded;
		public ParticleSystem psUpgrade;

		/// <summary>
		/// List item of the selected hero; its isUnlocked flag selects the locked panel.
		/// </summary>
		internal HeroItemView heroItemView;

		bool isInit;
		bool isShown;

		CardType currentCardType;
		/// <summary>
		/// requiredCoin and requiredCardInstance are set only by SetNextUpgradeDetails, and
		/// OnClickUpgrade checks and charges them.
		/// </summary>
		int requiredCoin;
		int requiredCardInstance;

		/// <summary>
		/// Entry one step above the current upgrade index, stored so Upgrade can apply the same
		/// values the panel shows.
		/// </summary>
		NewUpgrade nextUpgrade;

		public delegate void OnHeroUpgrade(PlayerType heroType);
		/// <summary>
		/// Static, so every subscriber hears about every hero's upgrade; RaiseOnHeroUpgrade skips
		/// the call when no one is subscribed.
		/// </summary>
		public static event OnHeroUpgrade onHeroUpgrade;

		public static void RaiseOnHeroUpgrade(PlayerType heroType)
		{
			if(onHeroUpgrade != null)
				onHeroUpgrade(heroType);
		}

		public override void Start()
		{
			base.Start();

			if(animationHelper == null)
			{
				// Falls back to a helper on the same object when none was assigned, since ShowView
				// and HideView call it directly.
				animationHelper = GetComponent<AnimationHelper>();
			}

			// Schedules a hide right after start-up, using the same delay as HideView.
			HideByDelay(hideDelayTime);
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
		}

		void Init()
		{
			
		}

		void SetViewDetails()
		{
			// Without GlobalConfig the name comes from the heroes view and is reused as the info
			// text.
			if(GlobalConfig.Instance != null)
			{
				selectedHeroNameText.text = GlobalConfig.GetPlayerName(currentSelectedPType);
				selectedHeroInfo.text = GlobalConfig.GetPlayerInfo(currentSelectedPType);
			}
			else
			{
				selectedHeroNameText.text = UIManager.Instance.herosView.GetHeroName(currentSelectedPType);
				selectedHeroInfo.text = selectedHeroNameText.text;
			}

			selectedHeroImage.sprite = UIManager.Instance.herosView.GetHeroSprite(currentSelectedPType);

			// Cached for the price and card lookups in SetNextUpgradeDetails; the same card-type
			// colour tints the label, background and border.
			currentCardType = GlobalConfig.GetPlayerCardType(currentSelectedPType);
			selectedHeroCardTypeText.text = UIManager.Instance.herosView.GetNameFromCardType(currentCardType);
			selectedHeroCardTypeText.color = UIManager.Instance.herosView.GetColorFromCardType(currentCardType);
			imageHeroBG.color = UIManager.Instance.herosView.GetColorFromCardType(currentCardType);
			imageHeroBorder.color = UIManager.Instance.herosView.GetColorFromCardType(currentCardType);

			SetUpgradeStatus();
		}

		void HideAll()
		{
			goNotUpgradable.SetActive(false);
			goLocked.SetActive(false);
			goUpgradable.SetActive(false);
			goFullyUpgraded.SetActive(false);
		}

		void SetUpgradeStatus()
		{
			// The upgrade index is zero-based, so index 2 reads "Level - 3".
			selectedHeroLevelText.text = "Level - " + (PlayerData.Instance.PlayerProgress.GetCurrentUpgradeIndex(currentSelectedPType) + 1);

			// Clears all four status panels so that exactly one is turned on by the branches
			// below.
			HideAll();

			if(currentSelectedPType == PlayerType.NORMAL)
			{
				ResetCurrentUpgradeFields();
				ResetNextUpgradeFields();

				goNotUpgradable.SetActive(true);
			}
			else
			{
				// Normal and locked heroes show dashes in both stat columns and never reach
				// SetNextUpgradeDetails.
				if(!heroItemView.isUnlocked)
				{
					ResetCurrentUpgradeFields();
					ResetNextUpgradeFields();

					goLocked.SetActive(true);
				}
				else if(PlayerData.Instance.PlayerProgress.GetCurrentUpgradeIndex(currentSelectedPType) == GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[currentSelectedPType].Count - 1)
				{
					// When the current index is the last upgrade entry, current stats are still
					// shown but the next column is dashed.
					goFullyUpgraded.SetActive(true);
					SetCurrentUpgradeDetail();
					ResetNextUpgradeFields();
				}
				else
				{
					goUpgradable.SetActive(true);
					SetCurrentUpgradeDetail();
					SetNextUpgradeDetails();
				}
			}
		}

		void ResetCurrentUpgradeFields()
		{
			// In each stat's text array, index 1 is the current-value cell, index 2 the next-value
			// cell, and index 0 is only recoloured.
			xTimeUpgradeTexts[1].text = "-";
			xPowerUpgradeTexts[1].text = "-";
			flameUpgradeTexts[1].text = "-";
			bombUpgradeTexts[1].text = "-";
			speedUpgradeTexts[1].text = "-";
		}

		void ResetNextUpgradeFields()
		{
			xTimeUpgradeTexts[2].text = "-";
			xPowerUpgradeTexts[2].text = "-";
			flameUpgradeTexts[2].text = "-";
			bombUpgradeTexts[2].text = "-";
			speedUpgradeTexts[2].text = "-";
		}

		void SetCurrentUpgradeDetail()
		{
			// Only the time stat gets a SEC suffix; the other stats show the plain number.
			xTimeUpgradeTexts[1].text = PlayerData.Instance.PlayerProgress.GetXPowerTimeUpgradeValue(currentSelectedPType) + " SEC";
			xPowerUpgradeTexts[1].text = PlayerData.Instance.PlayerProgress.GetXPowerStrengthUpgradeValue(currentSelectedPType).ToString();
			flameUpgradeTexts[1].text = PlayerData.Instance.PlayerProgress.GetFlameUpgradeValue(currentSelectedPType).ToString();
			bombUpgradeTexts[1].text = PlayerData.Instance.PlayerProgress.GetBombUpgradeValue(currentSelectedPType).ToString();
			speedUpgradeTexts[1].text = PlayerData.Instance.PlayerProgress.GetSpeedUpgradeValue(currentSelectedPType).ToString();
		}

		void SetNextUpgradeDetails()
		{
			int currentUpgradeIndex = PlayerData.Instance.PlayerProgress.GetCurrentUpgradeIndex(currentSelectedPType);
			// Reads the entry after the current one; at level 2 (index 1) it loads entry 2.
			nextUpgrade = GlobalConfig.GetUpgradeByIndex(currentSelectedPType, currentUpgradeIndex + 1);

			SetXPowerTimeDetails(nextUpgrade);
			SetXPowerDetails(nextUpgrade);
			SetFlameDetails(nextUpgrade);
			SetBombDetails(nextUpgrade);
			SetSpeedDetails(nextUpgrade);

			// Price and card count use the current index, not the next one; upgrading from index 1
			// costs what index 1 lists for this card type.
			requiredCoin = GlobalConfig.GetUpgradePriceByType(currentCardType, currentUpgradeIndex);
			requiredCardInstance = GlobalConfig.GetUpgradeCardByType(currentCardType, currentUpgradeIndex);

			textRequiredCoin.text = requiredCoin.ToString();

			int currentInstance = PlayerData.Instance.PlayerProgress.GetPlayerInstances(currentSelectedPType);
			// Example: 3 of 5 cards fills the bar to 0.6 and reads "3/5"; spare cards clamp the
			// bar to full.
			sliderRequiredInstance.value = Mathf.Clamp01((float)currentInstance / (float)requiredCardInstance);
			textRequiredInstance.text = currentInstance + "/" + requiredCardInstance;

			// Cards and coins must both suffice; otherwise the cover object is shown and the
			// button stops taking clicks.
			if(currentInstance >= requiredCardInstance && PlayerData.Instance.PlayerProgress.Coins >= requiredCoin)
			{
				disableUpgradeGO.SetActive(false);
				upgradeButton.enabled = true;
			}
			else
			{
				disableUpgradeGO.SetActive(true);
				upgradeButton.enabled = false;
			}
		}

		void SetXPowerTimeDetails(NewUpgrade nextUpgrad)
		{
			// A negative value means this upgrade leaves the stat alone: the row is greyed and the
			// next cell shows a dash. Zero still counts as a change and is shown. The current
			// cell's text stays grey in both cases; only its image colour differs.
			if(nextUpgrad.XPowerTime >= 0)
			{
				xTimeUpgradeTexts[0].color = selectedTextColor;
				xTimeUpgradeImages[0].color = selectedColor;
				xTimeUpgradeTexts[1].color = disabledTextColor;
				xTimeUpgradeImages[1].color = selectedOldColor;
				xTimeUpgradeTexts[2].color = selectedTextColor;
				xTimeUpgradeImages[2].color = selectedColor;
				xTimeUpgradeTexts[2].text = nextUpgrad.XPowerTime + " SEC";
			}
			else
			{
				xTimeUpgradeTexts[0].color = disabledTextColor;
				xTimeUpgradeImages[0].color = disabledColor;
				xTimeUpgradeTexts[1].color = disabledTextColor;
				xTimeUpgradeImages[1].color = disabledOldColor;
				xTimeUpgradeTexts[2].color = disabledTextColor;
				xTimeUpgradeImages[2].color = disabledColor;
				xTimeUpgradeTexts[2].text = "-";
			}
		}

		/// <summary>
		/// Same pattern as the time row, for strength.
		/// </summary>
		void SetXPowerDetails(NewUpgrade nextUpgrad)
		{
			if(nextUpgrad.XPowerStrength >= 0)
			{
				xPowerUpgradeTexts[0].color = selectedTextColor;
				xPowerUpgradeImages[0].color = selectedColor;
				xPowerUpgradeTexts[1].color = disabledTextColor;
				xPowerUpgradeImages[1].color = selectedOldColor;
				xPowerUpgradeTexts[2].color = selectedTextColor;
				xPowerUpgradeImages[2].color = selectedColor;
				xPowerUpgradeTexts[2].text = nextUpgrad.XPowerStrength.ToString();
			}
			else
			{
				xPowerUpgradeTexts[0].color = disabledTextColor;
				xPowerUpgradeImages[0].color = disabledColor;
				xPowerUpgradeTexts[1].color = disabledTextColor;
				xPowerUpgradeImages[1].color = disabledOldColor;
				xPowerUpgradeTexts[2].color = disabledTextColor;
				xPowerUpgradeImages[2].color = disabledColor;
				xPowerUpgradeTexts[2].text = "-";
			}
		}

		/// <summary>
		/// Same pattern as the time row, for flame.
		/// </summary>
		void SetFlameDetails(NewUpgrade nextUpgrad)
		{
			if(nextUpgrad.Flame >= 0)
			{
				flameUpgradeTexts[0].color = selectedTextColor;
				flameUpgradeImages[0].color = selectedColor;
				flameUpgradeTexts[1].color = disabledTextColor;
				flameUpgradeImages[1].color = selectedOldColor;
				flameUpgradeTexts[2].color = selectedTextColor;
				flameUpgradeImages[2].color = selectedColor;
				flameUpgradeTexts[2].text = nextUpgrad.Flame.ToString();
			}
			else
			{
				flameUpgradeTexts[0].color = disabledTextColor;
				flameUpgradeImages[0].color = disabledColor;
				flameUpgradeTexts[1].color = disabledTextColor;
				flameUpgradeImages[1].color = disabledOldColor;
				flameUpgradeTexts[2].color = disabledTextColor;
				flameUpgradeImages[2].color = disabledColor;
				flameUpgradeTexts[2].text = "-";
			}
		}

		/// <summary>
		/// Same pattern as the time row, for bombs.
		/// </summary>
		void SetBombDetails(NewUpgrade nextUpgrad)
		{
			if(nextUpgrad.Bombs >= 0)
			{
				bombUpgradeTexts[0].color = selectedTextColor;
				bombUpgradeImages[0].color = selectedColor;
				bombUpgradeTexts[1].color = disabledTextColor;
				bombUpgradeImages[1].color = selectedOldColor;
				bombUpgradeTexts[2].color = selectedTextColor;
				bombUpgradeImages[2].color = selectedColor;
				bombUpgradeTexts[2].text = nextUpgrad.Bombs.ToString();
			}
			else
			{
				bombUpgradeTexts[0].color = disabledTextColor;
				bombUpgradeImages[0].color = disabledColor;
				bombUpgradeTexts[1].color = disabledTextColor;
				bombUpgradeImages[1].color = disabledOldColor;
				bombUpgradeTexts[2].color = disabledTextColor;
				bombUpgradeImages[2].color = disabledColor;
				bombUpgradeTexts[2].text = "-";
			}
		}

		/// <summary>
		/// Same pattern as the time row, for speed.
		/// </summary>
		void SetSpeedDetails(NewUpgrade nextUpgrad)
		{
			if(nextUpgrad.Speed >= 0)
			{
				speedUpgradeTexts[0].color = selectedTextColor;
				speedUpgradeImages[0].color = selectedColor;
				speedUpgradeTexts[1].color = disabledTextColor;
				speedUpgradeImages[1].color = selectedOldColor;
				speedUpgradeTexts[2].color = selectedTextColor;
				speedUpgradeImages[2].color = selectedColor;
				speedUpgradeTexts[2].text = nextUpgrad.Speed.ToString();
			}
			else
			{
				speedUpgradeTexts[0].color = disabledTextColor;
				speedUpgradeImages[0].color = disabledColor;
				speedUpgradeTexts[1].color = disabledTextColor;
				speedUpgradeImages[1].color = disabledOldColor;
				speedUpgradeTexts[2].color = disabledTextColor;
				speedUpgradeImages[2].color = disabledColor;
				speedUpgradeTexts[2].text = "-";
			}
		}

		void Upgrade()
		{
			// Time and strength are replaced by the entry's value, while flame, bombs and speed
			// add it to the stored value; a stored flame of 2 plus an entry of 1 stores 3.
			if(nextUpgrade.XPowerTime >= 0)
				PlayerData.Instance.PlayerProgress.SetXPowerTimeUpgradeValue(currentSelectedPType, nextUpgrade.XPowerTime);

			if(nextUpgrade.XPowerStrength >= 0)
				PlayerData.Instance.PlayerProgress.SetXPowerStrengthUpgradeValue(currentSelectedPType, nextUpgrade.XPowerStrength);

			if(nextUpgrade.Flame >= 0)
				PlayerData.Instance.PlayerProgress.SetFlameUpgradeValue(currentSelectedPType, PlayerData.Instance.PlayerProgress.GetFlameUpgradeValue(currentSelectedPType) + nextUpgrade.Flame);

			if(nextUpgrade.Bombs >= 0)
				PlayerData.Instance.PlayerProgress.SetBombUpgradeValue(currentSelectedPType, PlayerData.Instance.PlayerProgress.GetBombUpgradeValue(currentSelectedPType) + nextUpgrade.Bombs);

			if(nextUpgrade.Speed >= 0)
				PlayerData.Instance.PlayerProgress.SetSpeedUpgradeValue(currentSelectedPType, PlayerData.Instance.PlayerProgress.GetSpeedUpgradeValue(currentSelectedPType) + nextUpgrade.Speed);

			// The index moves up only after the stats are written, so the redraw below sees the
			// new level and picks the next entry or the fully upgraded panel.
			PlayerData.Instance.PlayerProgress.IncreaseCurrentUpgradeIndexByOne(currentSelectedPType);

			// Saves the changed coins, cards, stats and level together after the local update.
			FirebaseManager.Instance.UpdatePlayerData();

			SetUpgradeStatus();

			// Raised last so list items re-read the index that was already increased.
			RaiseOnHeroUpgrade(currentSelectedPType);
		}

		public override void ShowView()
		{
			base.ShowView();

			// The in animation starts before the fields are filled, so the contents are set in the
			// same frame it begins.
			animationHelper.AnimateIn();

			SetViewDetails();
		}

		public override void HideView()
		{
			// The hide is delayed by hideDelayTime once the out animation has started.
			animationHelper.AnimateOut();

			HideByDelay(hideDelayTime);
		}

		IEnumerator DoUpgradeParticleFX()
		{
			// The emission module is a struct handle; setting enabled on it still changes the
			// particle system.
			var emmision = psUpgrade.emission;
			emmision.enabled = true;

			// Particles keep emitting for two seconds, then emission is switched off.
			yield return new WaitForSeconds(2f);
			emmision.enabled = false;
		}

		public void OnClickUpgrade()
		{
			// check requirements before upgrading
			if(PlayerData.Instance.PlayerProgress.GetPlayerInstances(currentSelectedPType) >= requiredCardInstance && PlayerData.Instance.PlayerProgress.Coins >= requiredCoin)
			{
				// update current coin amount
				PlayerData.Instance.PlayerProgress.Coins -= requiredCoin;

				// update player instances
				PlayerData.Instance.PlayerProgress.RemovePlayerInstances(currentSelectedPType, requiredCardInstance);

				// advance hero type upgrade level
				Upgrade();

				// do fx or animation for upgrade
				StopCoroutine("DoUpgradeParticleFX");
				// Stopping by name first restarts the two-second window on quick repeat upgrades,
				// so an earlier run cannot switch emission off early.
				StartCoroutine("DoUpgradeParticleFX");
			}
			else
			{
				// When the requirements are not met, only a log line is written; no coins, cards
				// or stats change.
				Debug.Log("Cannot upgrade");
			}
		}

		public void OnClickClose()
		{
			HideView();
			// Emission is also switched off here in case the panel closes during the two-second
			// effect.
			var emmision = psUpgrade.emission;
			emmision.enabled = false;
		}
	}
}
