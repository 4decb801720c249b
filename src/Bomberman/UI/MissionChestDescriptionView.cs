/*
 * Shows a chest's reward ranges and lets the player open the chest at once by paying souls. The
 * overloaded ShowView fills coin and soul ranges and sprites, and keeps the slot the chest belongs
 * to. OpenNow charges the price from GetRequiredSouls and opens that slot's capsule, or sends the
 * player to the shop when they cannot afford it. Show and hide drive two animation helpers, and
 * hiding waits hideDelayTime before deactivating.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class MissionChestDescriptionView : BaseView
    {
        public AnimationHelper animationHelper;
        public AnimationHelper bgAnimationHelper;
        public Image backgroundImage;

        //Chest
        public RectTransform chestBoxParent;

        public Image chestImage;
        public Image chestBGImage;

        public Text coinsText;
        public Text soulText;

        /// <summary>
        /// Slot whose capsule is being described. GetRequiredSouls and OpenNow read it, so the
        /// overload that sets it must be used before paying.
        /// </summary>
        public ChestSlotView chestSlotView;
        ChestBoxView chestBoxView;

        /// <summary>
        /// Reward ranges being shown. HideView clears it.
        /// </summary>
        public CapsuleReward currentCapsuleReward;

        public float hideDelayTime = 0.76f;


        #region UNITY_BUILTIN
        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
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
            if (chestSlotView != null && chestSlotView.playerCapsule !=null)
            {
            }
        }
        #endregion

        #region BASE_CLASS_METHODS

        /// <summary>
        /// The price is one soul per full 600 seconds (ten minutes), rounded down. An in-progress
        /// chest uses its remaining time, so 3,599 seconds cost 5 souls. Any other chest uses its
        /// full open time, so 180 minutes cost 18 souls.
        /// </summary>
        int GetRequiredSouls()
        {
            if (chestSlotView.playerCapsule.CapsuleStatus == CapsuleStatus.IN_PROGRESS)
            {
                return Mathf.Clamp((int)(chestSlotView.remainingTimeInSec / 600), 0, 5000000);
            }
            else
            {
                int timeInSeconds = CapsuleManager.Instance.GetCapsuleOpenTimeInMinutes(chestSlotView.playerCapsule.CapsuleType) * 60;
                return Mathf.Clamp(timeInSeconds / 600, 0, 5000000);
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
            this.chestSlotView = associatedSlot;
            // Ranges are shown as "min - max", for example "20 - 40".
            coinsText.text = currentCapsuleReward.Coins.MinValue + " - " + currentCapsuleReward.Coins.MaxValue;
            soulText.text = currentCapsuleReward.Souls.MinValue + " - " + currentCapsuleReward.Souls.MaxValue;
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
        #endregion

        #region PUBLIC_METHODS

        public void OnClickChest()
        {
            // Clicks pass to the chest box until its rewards are all given out. The next click
            // then closes the view.
            if (chestBoxView != null)
            {
                if (!chestBoxView.isRewardOver)
                    chestBoxView.OnChestClick();
                else
                    HideView();
            }
        }

        public void OpenNow()
        {
            int souls = GetRequiredSouls();
            // The view hides before souls are deducted and the slot's capsule is opened.
            if (PlayerData.Instance.PlayerProgress.Souls >= souls)
            {
                HideView();
                PlayerData.Instance.PlayerProgress.Souls -= souls;
                chestSlotView.OpenCapsule();
            }
            else
            {
                // Without enough souls, the player is taken to the shop page and nothing is
                // deducted.
                UIManager.Instance.mainView.GoToShop();
                HideView();
            }
        }

        #endregion

    }
}
