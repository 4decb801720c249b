/*
 * Rolls a chest's rewards, credits them, and then reveals them one click at a time as an animated
 * sequence. Load looks up the capsule settings and the reward ranges for the zone. It then picks
 * coins, souls and hero cards, adds them to the player's progress and pushes an update, all before
 * anything is shown. Clicks then walk rewardSequence: at 0 a click plays the Open trigger and
 * OnInitialChestOpen shows the coins, at 1 the souls appear, and at 2 each hero card is dealt in
 * turn. isRewardOver is raised once the last item is on screen, so the owning view closes instead
 * of forwarding more clicks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Bomberman.UI
{
    public class ChestBoxView : BaseView
    {
        public Animator animator;

        public ChestRewardCardView heroReward;
        public ChestRewardCardView coinsReward;
        public ChestRewardCardView soulsReward;
        public ChestRewardCardView xpReward;

        public GameObject blastParticleGO;

        /// <summary>
        /// The owning view reads this on each click; once it is true, the click closes the view
        /// instead of advancing the rewards.
        /// </summary>
        public bool isRewardOver = false;
        /// <summary>
        /// Stage of the reveal: 0 before the coins are shown, 1 while the souls are next, and 2
        /// while hero cards are being dealt.
        /// </summary>
        private int rewardSequence;

        private int coinsRewardCount;
        private int soulsRewardCount;
        private int xpRewardCount;

        private Capsule capsule;
        private CapsuleReward capsuleReward;
        /// <summary>
        /// Maps each hero won to the number of copies granted for it. Each hero appears at most
        /// once, with its copies summed.
        /// </summary>
        private Dictionary<PlayerType, int> cardsInstances = new Dictionary<PlayerType, int>();
        /// <summary>
        /// Index of the next cardsInstances entry to show.
        /// </summary>
        private int cardInstanceCounter;

        /// <summary>
        /// Stops repeated clicks at stage 0 from firing the Open trigger again while the opening
        /// animation plays.
        /// </summary>
        private bool isSetOpenTrigger = false;

        public override void Start()
        {
            base.Start();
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

        public void Load(CapsuleType capsuleType, int zoneId)
        {
            capsule = GlobalConfig.GetCapsule(capsuleType);
            capsuleReward = GlobalConfig.GetCapsuleReward(capsuleType, zoneId);

            Debug.Log("JJJ " + JsonConvert.SerializeObject(capsuleReward));

            // Rolling and crediting happen here, so the player's progress already holds every
            // reward before the first click.
            CalculateRandomInstancesAndRewards();

            // These are reset on every load so that a reused box starts its sequence from the
            // beginning.
            rewardSequence = 0;
            isRewardOver = false;
            isSetOpenTrigger = false;
            cardInstanceCounter = 0;

            animator.SetTrigger("Load");
            SoundManager.Instance.PlayChestLoad();
        }

        private void GiveReward()
        {
            coinsRewardCount = Random.Range(1, 5);
            // Stage 1 shows the souls. Stage 0 is handled by OnInitialChestOpen, not by this
            // method.
            if (rewardSequence == 1)
            {
                GiveSoulsReward();
            }
            else if (rewardSequence == 2)
            {
                // When no hero cards were won, stage 2 only ends the sequence.
                if (cardsInstances.Count <= 0)
                {
                    isRewardOver = true;
                    return;
                }

                GiveCardsReward();
            }
        }

        private void GiveCoinsReward()
        {
            coinsReward.Set(coinsRewardCount);
            coinsReward.Animate();
            rewardSequence++;

            SoundManager.Instance.PlayChestCardPopUp();

            // A souls roll of zero skips stage 1, so the next click goes straight to the hero
            // cards.
            if (soulsRewardCount <= 0)
            {
                rewardSequence = 2;
            }
        }

        private void GiveSoulsReward()
        {
            soulsReward.Set(soulsRewardCount);
            soulsReward.Animate();
            SoundManager.Instance.PlayChestCardPopUp();
            coinsReward.gameObject.SetActive(false);
            rewardSequence++;

            // With no hero cards the souls card is the last item, so the next click closes the
            // view.
            if (cardsInstances.Count <= 0)
            {
                isRewardOver = true;
            }
        }

        private void GiveXPReward()
        {
            xpReward.Set(xpRewardCount);
            xpReward.Animate();
            SoundManager.Instance.PlayChestCardPopUp();
            coinsReward.gameObject.SetActive(false);
            soulsReward.gameObject.SetActive(false);
            rewardSequence++;
        }

        private void GiveCardsReward()
        {
            // Shows one hero per call. An unchanged Dictionary enumerates Keys and Values in the
            // same order, so one index picks a hero and its copy count from the two lists.
            if (cardInstanceCounter < cardsInstances.Count)
            {
                HeroInfo heroInfo = UIManager.Instance.herosView.GetHeroInfo(cardsInstances.Keys.ToList()[cardInstanceCounter]);

                heroReward.Set(cardsInstances.Values.ToList()[cardInstanceCounter], heroInfo.heroType, heroInfo.heroName, heroInfo.heroSprite);

                // An already open card is switched to its closed state first, so that AnimateIn
                // replays the entrance for each new hero.
                if (heroReward.GetAnimOpenState())
                {
                    heroReward.ChangeAnimToCloseState();
                }
                heroReward.AnimateIn();

                SoundManager.Instance.PlayChestCardPopUp();

                // The souls card is hidden only when the first hero appears.
                if (cardInstanceCounter == 0)
                {
                    soulsReward.gameObject.SetActive(false);
                }

                // This is raised on the last hero; with 3 heroes it happens on the call where the
                // counter is 2, and the following click closes the view.
                if (cardInstanceCounter == (cardsInstances.Count - 1))
                {
                    isRewardOver = true;
                }

                cardInstanceCounter++;
            }
        }

        private void CalculateRandomInstancesAndRewards()
        {
            // The +1 is needed because the integer overload of UnityEngine.Random.Range excludes
            // its upper bound; a range of 10 to 20 yields any value from 10 through 20.
            coinsRewardCount = Random.Range(capsuleReward.Coins.MinValue, capsuleReward.Coins.MaxValue + 1);
            soulsRewardCount = Random.Range(capsuleReward.Souls.MinValue, capsuleReward.Souls.MaxValue + 1);

            // Locked cards are added first into an empty dictionary, so their Add calls cannot hit
            // a duplicate key.
            cardsInstances.Clear();

            CalculateLockedCardInstances();
            CalculateUnlockedCardInstances();

            //Save reward in playerdata
            PlayerData.Instance.PlayerProgress.Coins += coinsRewardCount;
            PlayerData.Instance.PlayerProgress.Souls += soulsRewardCount;
            PlayerData.Instance.PlayerProgress.XP += xpRewardCount;

            // Every hero's copies are added to the saved progress.
            foreach (KeyValuePair<PlayerType, int> keyValuePair in cardsInstances)
            {
                PlayerData.Instance.PlayerProgress.AddPlayerInstances(keyValuePair.Key, keyValuePair.Value);
            }

            // Pushes the updated progress once all the rewards have been added.
            FirebaseManager.Instance.UpdatePlayerData();
        }

        private void CalculateLockedCardInstances()
        {
            // Mission capsules choose the card type from a cycle index. That index advances on
            // every mission capsule, even when no card type or no locked hero is found.
            if (capsule.CapsuleType == CapsuleType.MISSION_CAPSULE)
            {
                // set cardType according to cycle
                CardType cardType = GlobalConfig.GetUnlockPlayerCardTypeForMissionCapsule(PlayerData.Instance.PlayerProgress.MissionChestCycleIndex);
                
                if (cardType != CardType.NONE)
                {
                    PlayerType playerType = PlayerData.Instance.PlayerProgress.GetRandomLockedPlayer(cardType);
                    
                    if (playerType != PlayerType.NONE)
                    {
                        Debug.Log("LockedCardInstances for " + capsule.CapsuleType + " : " + playerType);
                        // A newly unlocked hero arrives with two copies.
                        cardsInstances.Add(playerType, 2);
                    }
                }
                PlayerData.Instance.PlayerProgress.MissionChestCycleIndex++;
            }
            else if (capsule.UnlockNewCard)
            {
                PlayerType playerType = PlayerData.Instance.PlayerProgress.GetRandomLockedPlayer();
                
                if (playerType != PlayerType.NONE)
                {
                    Debug.Log("LockedCardInstances for " + capsule.CapsuleType + " : " + playerType);
                    cardsInstances.Add(playerType, 2);
                }
            }
        }

        private void CalculateUnlockedCardInstances()
        {
            // Copies of already unlocked heroes are drawn only when GetPlayerCount(true) is
            // positive.
            if (PlayerData.Instance.PlayerProgress.GetPlayerCount(true) > 0)
            {
                // The number of draws is picked inclusively from the capsule's CardInstances
                // range.
                int randomCardInstances = Random.Range(capsuleReward.CardInstances.MinValue, capsuleReward.CardInstances.MaxValue + 1);

                Debug.Log("UnlockedCardInstances totle : " + randomCardInstances);

                for (int i = 0; i < randomCardInstances; i++)
                {
                    PlayerType playerType = PlayerType.NONE;
                    CardType cardType = CardType.NONE;

                    // Each draw uses a fresh weighted picker, loaded with the capsule's percentage
                    // for each of the four card types.
                    RandomCardCalculator calculator = new RandomCardCalculator();

                    calculator.Add(CardType.PRIVATE, capsule.PrivateCardInstancesPercentages);
                    calculator.Add(CardType.COMMANDO, capsule.CommandoCardInstancesPercentages);
                    calculator.Add(CardType.MERCENARY, capsule.MercenaryCardInstancesPercentages);
                    calculator.Add(CardType.ELITE, capsule.EliteCardInstancesPercentages);

                    cardType = calculator.GetRandomCard();

                    if (cardType == CardType.PRIVATE)
                    {
                        playerType = PlayerData.Instance.PlayerProgress.GetUnlockedPrivatePlayer();
                    }
                    else if (cardType == CardType.COMMANDO)
                    {
                        playerType = PlayerData.Instance.PlayerProgress.GetUnlockedCommandoPlayer();
                    }
                    else if (cardType == CardType.MERCENARY)
                    {
                        playerType = PlayerData.Instance.PlayerProgress.GetUnlockedMercenaryPlayer();
                    }
                    else if (cardType == CardType.ELITE)
                    {
                        playerType = PlayerData.Instance.PlayerProgress.GetUnlockedElitePlayer();
                    }

                    // A draw that finds no hero of the chosen type adds nothing, so fewer copies
                    // than draws can result.
                    if (playerType != PlayerType.NONE)
                    {
                        Debug.Log("UnlockedCardInstances " + playerType);

                        // Repeated draws of the same hero add up; three draws landing on one hero
                        // leave a single entry with a count of 3.
                        if (cardsInstances.ContainsKey(playerType))
                        {
                            cardsInstances[playerType]++;
                        }
                        else
                        {
                            cardsInstances.Add(playerType, 1);
                        }
                    }
                }
            }
        }

        IEnumerator LoadChest(float delay)
        {
            yield return new WaitForSeconds(delay);
        }

        public void OnChestClick()
        {
            Debug.Log("chest click from box " + rewardSequence);
            // At stage 0 a click only starts the opening animation; the coins appear later,
            // through OnInitialChestOpen.
            if (rewardSequence == 0)
            {
                if (!isSetOpenTrigger)
                {
                    isSetOpenTrigger = true;
                    animator.SetTrigger("Open");
                    SoundManager.Instance.PlayChestOpen();
                }
            }
            else
            {
                // Each later click replays the Reward trigger and advances the reveal by one item.
                animator.SetTrigger("Reward");
                GiveReward();
            }
        }

        public void OnInitialChestOpen()
        {
            Debug.Log("OnInitialChestOpen");

            if (blastParticleGO != null)
            {
                blastParticleGO.SetActive(true);
            }

            // The coins are dealt only while the sequence is still at its start, so they appear
            // once.
            if (rewardSequence == 0)
            {
                GiveCoinsReward();
            }
        }
    }
}
