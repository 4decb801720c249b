/*
 * Shows a chest's possible rewards and the souls it costs to open right away, tied to the slot the
 * chest came from. ShowView fills in the name, the sprites and the min-to-max ranges from a
 * CapsuleReward, and remembers the slot. Update then refreshes the souls cost every frame from
 * that slot's status and remaining time. OpenNow either spends the souls and asks the slot to open
 * its capsule, or sends the player to the shop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ChestPreviewView : BaseView
    {
        public AnimationHelper animationHelper;
        public AnimationHelper bgAnimationHelper;

        //This is for chest name text
        public Text textChestName;

        //This is for chest reward background like bronze silver gold
        public Image backgroundImage;

        //chestBoxParent is to add the chest prefab for reward
        public RectTransform chestBoxParent;

        public Image chestImage;
        public Image chestBGImage;

        //Rewards showing stuff
        public Text coinsText;
        public Text soulText;
        public Text cardsText;

        public ChestSlotView chestSlotView;
        public Text requiredSoulsText;

        private ChestBoxView chestBoxView;
        public CapsuleReward currentCapsuleReward;

        public float hideDelayTime = 0.76f; // time for going back to hidden state

        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            // The view starts out hidden once this delay has passed.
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
            // The cost is recomputed every frame because the slot's remaining time keeps counting
            // down while the preview is open.
            if (chestSlotView != null && chestSlotView.playerCapsule != null)
            {
                requiredSoulsText.text = "" + GetRequiredSouls();
            }
        }

        /// <summary>
        /// Charges one soul per 600 seconds of waiting. An in-progress capsule uses its remaining
        /// seconds, so 3600 s left costs 6. A locked capsule uses its full duration, so 180 minutes
        /// gives 10800 / 600 = 18. An open capsule costs 0, and Clamp turns a negative remainder
        /// into 0. Integer division drops partial blocks, so 599 s left costs 0.
        /// </summary>
        private int GetRequiredSouls()
        {
            if (chestSlotView.playerCapsule.CapsuleStatus == CapsuleStatus.IN_PROGRESS)
                return Mathf.Clamp((int)(chestSlotView.remainingTimeInSec / 600), 0, 5000000);
            else if (chestSlotView.playerCapsule.CapsuleStatus == CapsuleStatus.OPEN)
                return 0;
            else
            {
                int openingTime = CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(chestSlotView.playerCapsule.CapsuleType) * 60;
                return Mathf.Clamp(openingTime / 600, 0, 5000000);
            }
        }


        public override void ShowView()
        {
            base.ShowView();
            animationHelper.AnimateIn();
            bgAnimationHelper.AnimateIn();
        }

        public void ShowView(CapsuleReward currentCapsuleReward, CapsuleType type, ChestSlotView associatedSlot)
        {
            base.ShowView();
            animationHelper.AnimateIn();
            bgAnimationHelper.AnimateIn();

            this.currentCapsuleReward = currentCapsuleReward;
            chestSlotView = associatedSlot;

            textChestName.text = CapsuleManager.Instance.GetCapsuleName(type);

            // Each range is shown as "min - max", for example "10 - 20".
            coinsText.text = "" + currentCapsuleReward.Coins.MinValue + " - " + currentCapsuleReward.Coins.MaxValue;
            soulText.text = "" + currentCapsuleReward.Souls.MinValue + " - " + currentCapsuleReward.Souls.MaxValue;
            cardsText.text = "" + currentCapsuleReward.CardInstances.MinValue + " - " + currentCapsuleReward.CardInstances.MaxValue;

            chestImage.sprite = CapsuleManager.Instance.GetCapsuleSprite(type);
            chestBGImage.sprite = CapsuleManager.Instance.GetCapsuleBackgroundSprite(type);
        }

        public override void HideView()
        {
            currentCapsuleReward = null;
            animationHelper.AnimateOut();
            bgAnimationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
        }

        public void OnClickChest()
        {
            if (chestBoxView != null)
            {
                if (!chestBoxView.isRewardOver)
                {
                    chestBoxView.OnChestClick();
                }
                else
                {
                    HideView();
                }
            }
        }

        public void OpenNow()
        {
            // The price is taken at the moment of the click, from the same rule the label uses.
            int requiredSouls = GetRequiredSouls();
            if (PlayerData.Instance.PlayerProgress.Souls >= requiredSouls)
            {
                // The preview closes first. Then the souls are deducted, and the slot opens the
                // capsule, which shows the reward view and empties the slot.
                HideView();

                PlayerData.Instance.PlayerProgress.Souls -= requiredSouls;

                // Zone ids are 0-based, so zone id 0 is logged as "Zone1".
                AnalyticsManager.Instance.LogEvent("OpenChest", "Zone" + (chestSlotView.playerCapsule.CapsuleZoneId + 1), "" + chestSlotView.playerCapsule.CapsuleType, 1);

                chestSlotView.OpenCapsule();
            }
            else
            {
                // Without enough souls, nothing is spent and the player is sent to the shop.
                UIManager.Instance.mainView.GoToShop();
                HideView();
            }
        }
    }
}
