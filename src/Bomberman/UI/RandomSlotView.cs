/*
 * A single slot machine that spins through hero sprites and lands on a hero chosen by weighted
 * card-type odds. InitView runs once player data loads: it stores the template, records which card
 * types have a nonzero percentage and sets the first-spin cost. SetView then builds the pool of
 * candidate heroes from unlocked heroes of those types, and locks the slot if fewer than three
 * exist. OnSpin charges souls, picks the hero, moves it to the front of the pool and runs
 * DoAutoSelection. That coroutine scrolls the reel, rotates the images and finally calls
 * RandomHeroView.OnSpinOver. The spinning flag lives on RandomHeroView, so only one slot spins at
 * a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Bomberman.UI
{
    public class RandomSlotView : BaseView
    {
        public SlotType slotType;
        public RandomHeroTemplate randomHeroTemplate;
        public ScrollRect scrollRect;
        public AnimationCurve curve;
        /// <summary>
        /// Seconds of the main spin; finalSnapTime is the settle that follows.
        /// </summary>
        public float time = 5f;
        /// <summary>
        /// The reel stops at this value plus 0.5, so 15 gives about fifteen and a half turns. Image
        /// swaps after the reel passes this value show the chosen hero.
        /// </summary>
        public float targetVerticalPosition = 15;
        public float finalSnapTime = 1f;
        /// <summary>
        /// With isTesting on, this inspector value is used as the result instead of a random pick.
        /// </summary>
        public PlayerType playerTypeToSelect;
        /// <summary>
        /// Reel images; the middle one, at items.Count / 2, is where the result is shown.
        /// </summary>
        public List<Image> items = new List<Image>();
        public List<RandomSlotItemTemplate> slotItems = new List<RandomSlotItemTemplate>();
        public List<CardType> cardTypes = new List<CardType>();

        public Text textTitle;

        public GameObject goFreeSpin;
        public GameObject goSoulSpin;
        public Text textSoulForSpin;
        public int _soulForSpin;
        public bool isLocked;
        public GameObject[] lockObjects;
        public GameObject[] highlights;
        public RandomSlotArrowAnimation[] arrowAnimations;
        [Header("Debug")]
        public bool isTesting;
        /// <summary>
        /// Setting the cost also switches the button art: a positive value shows the soul cost,
        /// while zero or less shows the free-spin badge.
        /// </summary>
        public int SoulForSpin
        {
            get
            {
                return _soulForSpin;
            }
            set
            {
                _soulForSpin = value;
                if (value > 0)
                {
                    goFreeSpin.SetActive(false);
                    goSoulSpin.SetActive(true);
                    textSoulForSpin.text = value.ToString();
                }
                else
                {
                    goFreeSpin.SetActive(true);
                    goSoulSpin.SetActive(false);
                }
            }
        }
        public float verticalPosition;

        #region INIT_VIEW
        public void InitView(RandomHeroTemplate randomHeroTemplate)
        {
            this.randomHeroTemplate = randomHeroTemplate;
            textTitle.text = randomHeroTemplate.Title;
            // Only card types with a nonzero chance are added, and SetView admits only unlocked
            // heroes of these types, apart from the normal hero.
            if (randomHeroTemplate.CommonPercentage > 0)
            {
                cardTypes.Add(CardType.PRIVATE);
            }
            if (randomHeroTemplate.RarePercentage > 0)
            {
                cardTypes.Add(CardType.COMMANDO);
            }
            if (randomHeroTemplate.EpicPercentage > 0)
            {
                cardTypes.Add(CardType.MERCENARY);
            }
            if (randomHeroTemplate.LegendaryPercentage > 0)
            {
                cardTypes.Add(CardType.ELITE);
            }
            SoulForSpin = randomHeroTemplate.FirstSpinSoul;
        }

        public void SetView()
        {
            slotItems = new List<RandomSlotItemTemplate>();
            // The normal hero is added directly whenever common cards can drop, without an unlock
            // check.
            if (randomHeroTemplate.CommonPercentage > 0)
            {
                RandomSlotItemTemplate randomSlotItemTemplate = new RandomSlotItemTemplate();
                randomSlotItemTemplate.playerSprite = UIManager.Instance.herosView.GetHeroSprite(PlayerType.NORMAL);
                randomSlotItemTemplate.playerType = PlayerType.NORMAL;
                randomSlotItemTemplate.cardType = CardType.PRIVATE;
                slotItems.Add(randomSlotItemTemplate);
            }
            for (int i = 0; i < UIManager.Instance.herosView.heroInfos.Count; i++)
            {
                PlayerType playerType = UIManager.Instance.herosView.heroInfos[i].heroType;
                if (PlayerData.Instance.PlayerProgress.GetPlayerIsUnlocked(playerType))
                {
                    CardType cardType = GlobalConfig.GetPlayerCardType(playerType);
                    if (cardTypes.Contains(cardType))
                    {
                        RandomSlotItemTemplate randomSlotItemTemplate = new RandomSlotItemTemplate();
                        // In the first slot, mercenary and elite heroes appear as a question mark
                        // instead of their own sprite.
                        if (slotType == SlotType.SLOT_1 && (cardType == CardType.MERCENARY || cardType == CardType.ELITE))
                        {
                            randomSlotItemTemplate.playerSprite = UIManager.Instance.randomHeroView.spriteQuestionMark;
                        }
                        else
                        {
                            randomSlotItemTemplate.playerSprite = UIManager.Instance.herosView.GetHeroSprite(playerType);
                        }
                        randomSlotItemTemplate.playerType = playerType;
                        randomSlotItemTemplate.cardType = cardType;
                        slotItems.Add(randomSlotItemTemplate);
                    }
                }
            }
            SetInitialRandomItem();
            // A random start position, so each opening shows the reel at a different spot.
            scrollRect.verticalNormalizedPosition = UnityEngine.Random.value;
            // Fewer than three candidates locks the slot and shows its lock objects; OnSpin then
            // refuses to spin.
            isLocked = slotItems.Count < 3;
            SetLock(isLocked);
        }
        #endregion

        #region HIGHLIGHT_VIEW
        public void SetHighlight(bool isActive)
        {
            for (int i = 0; i < highlights.Length; i++)
            {
                highlights[i].SetActive(isActive);
            }
        }
        #endregion

        #region DATA_MANIPULATION
        private void SetInitialRandomItem()
        {
            for (int i = 0; i < items.Count; i++)
            {
                SetRandomDetail(items[i]);
            }
        }

        /// <summary>
        /// Called once per reel turn. The top half of the images is copied into the bottom half;
        /// with 5 images, half is 2, so 0 goes to 3 and 1 goes to 4. The top half then gets new
        /// random sprites. The middle image gets a random sprite, or on the last round
        /// slotItems[0], which OnSpin set to the chosen hero.
        /// </summary>
        private void UpdateItems(bool isLaseRound)
        {
            int half = items.Count / 2;

            for (int i = 0; i < half; i++)
            {
                CopyItem(items[i], items[i + half + 1]);
            }

            for (int i = 0; i < half; i++)
            {
                SetRandomDetail(items[i]);
            }
            if (isLaseRound)
            {
                SetSelectedDetail(items[half]);
            }
            else
            {
                SetRandomDetail(items[half]);
            }
        }

        private void CopyItem(Image from, Image to)
        {
            to.sprite = from.sprite;
        }

        private void SetRandomDetail(Image item)
        {
            item.sprite = slotItems[UnityEngine.Random.Range(0, slotItems.Count)].playerSprite;
        }
        private void SetSelectedDetail(Image item)
        {
            item.sprite = slotItems[0].playerSprite;
        }

        /// <summary>
        /// Draws a card type weighted by the template's four percentages, then a random hero of
        /// that type from the pool. If the pool has no hero of the drawn type, any hero in the pool
        /// is taken.
        /// </summary>
        private void SetPlayerTypeToSelect()
        {
            RandomCardCalculator randomCardCalculator = new RandomCardCalculator();
            randomCardCalculator.Add(CardType.PRIVATE, randomHeroTemplate.CommonPercentage);
            randomCardCalculator.Add(CardType.COMMANDO, randomHeroTemplate.RarePercentage);
            randomCardCalculator.Add(CardType.MERCENARY, randomHeroTemplate.EpicPercentage);
            randomCardCalculator.Add(CardType.ELITE, randomHeroTemplate.LegendaryPercentage);
            CardType cardTypeToSelect = randomCardCalculator.GetRandomCard();
            Debug.Log("Random cardType = " + cardTypeToSelect);
            List<RandomSlotItemTemplate> candidates = slotItems.FindAll(x => x.cardType == cardTypeToSelect);
            if (candidates.Count == 0) { candidates = slotItems; }
            playerTypeToSelect = candidates[UnityEngine.Random.Range(0, candidates.Count)].playerType;
            Debug.Log("Random playerType = " + playerTypeToSelect);
        }

        private void SetLock(bool isLocked)
        {
            for (int i = 0; i < lockObjects.Length; i++)
            {
                lockObjects[i].SetActive(isLocked);
            }
        }

        #endregion

        #region ANIMATION
        /// <summary>
        /// Phase one eases verticalPosition from 0 to targetVerticalPosition + 0.5 + offset along
        /// the curve over time seconds. Every whole number it crosses triggers UpdateItems, and the
        /// scroll shows only the fractional part. The offset is random within half an item's height
        /// (with 5 items, ±0.1), so the reel first stops slightly off. Phase two eases that offset
        /// out over finalSnapTime, ending at fraction 0.5, the middle image, and then reports the
        /// result.
        /// </summary>
        private IEnumerator DoAutoSelection()
        {
            float i = 0;
            float rate = 1 / time;
            float valueForSwap = 1;
            float offset = (1f / items.Count) * 0.5f;
            offset = UnityEngine.Random.Range(-offset, offset);
            StartArrowAnimations(time, finalSnapTime);
            while (i < 1)
            {
                i += UnityEngine.Time.deltaTime * rate;
                verticalPosition = UnityEngine.Mathf.Lerp(0, targetVerticalPosition + .5f + offset, curve.Evaluate(i));
                if (verticalPosition > valueForSwap)
                {
                    // Once past targetVerticalPosition, the middle image receives the chosen hero.
                    UpdateItems(verticalPosition > targetVerticalPosition);
                    valueForSwap += 1;
                }
                scrollRect.verticalNormalizedPosition = verticalPosition % 1;
                yield return null;
            }

            i = 0;
            rate = 1 / finalSnapTime;
            while (i < 1)
            {
                i += UnityEngine.Time.deltaTime * rate;
                verticalPosition = UnityEngine.Mathf.Lerp(targetVerticalPosition + .5f + offset, targetVerticalPosition + .5f, curve.Evaluate(i));
                scrollRect.verticalNormalizedPosition = verticalPosition % 1;
                yield return null;
            }
            UIManager.Instance.randomHeroView.OnSpinOver(playerTypeToSelect);
        }

        /// <summary>
        /// start arrow animations
        /// </summary>
        private void StartArrowAnimations(float time, float finalSnapTime)
        {
            for (int i = 0; i < arrowAnimations.Length; i++)
            {
                arrowAnimations[i].StartAnimation(time, finalSnapTime);
            }
        }
        #endregion

        #region ON_CLICK
        public void OnSpin()
        {
            // The spin is blocked while any slot is spinning, when this slot is locked, or when
            // souls are short. A free spin (cost 0) skips both the charge and the save.
            if (UIManager.Instance.randomHeroView.isSpinning) { return; }
            if (isLocked) { return; }
            if (PlayerData.Instance.PlayerProgress.Souls < SoulForSpin)
            {
                UIManager.Instance.messageView.ShowView("Not enough souls");
                return;
            }
            if (SoulForSpin > 0)
            {
                PlayerData.Instance.PlayerProgress.Souls -= SoulForSpin;
                FirebaseManager.Instance.UpdatePlayerData();
            }
            if (!isTesting)
            {
                SetPlayerTypeToSelect();
            }
            // move this type to top
            RandomSlotItemTemplate randomSlotItemTemplateToSelect = slotItems.Find(x => x.playerType == playerTypeToSelect);
            // The chosen hero is moved to index 0 so SetSelectedDetail shows it on the last round;
            // a type not in the pool ends the spin here.
            if (randomSlotItemTemplateToSelect == null) { Debug.Log(playerTypeToSelect + " not present"); return; }
            slotItems.Remove(randomSlotItemTemplateToSelect);
            slotItems.Insert(0, randomSlotItemTemplateToSelect);

            //set soul for reset
            SoulForSpin = randomHeroTemplate.RespinSoul;
            // Every later spin costs RespinSoul, stored in the view data so the price survives
            // closing and reopening.
            UIManager.Instance.randomHeroView.GetCurrentViewData().soulsForSlots[slotType] = SoulForSpin;
            UIManager.Instance.randomHeroView.isSpinning = true;
            SetHighlight(true);
            StartCoroutine(DoAutoSelection());
        }
        #endregion
    }

    [Serializable]
    public class RandomSlotItemTemplate
    {
        public Sprite playerSprite;
        public CardType cardType;
        public PlayerType playerType;

        public RandomSlotItemTemplate()
        {

        }
    }
}
