/*
 * Displays one reward card. For coins, souls or XP it shows "X" plus the count; when isHeroReward
 * is set, it shows a hero's copy count, name, card type label and picture instead. Its animations
 * go through easyTween: Animate toggles the card and AnimateIn always opens it.
 * ChangeAnimToCloseState and GetAnimOpenState let a caller rewind an open card before playing it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ChestRewardCardView : BaseView
    {
        public AnimationHelper animationHelper;
        public EasyTween easyTween;

        //View or UI element to show count like coins or souls
        public Text rewardCountText;

        //Hero reward card stuff
        public bool isHeroReward = false;

        //Text to show name of hero card
        public Text heroNameText;

        //Image for reference of hero
        public Image heroImage;

        //Text to show type of card
        public Text heroCardTypeText;

        public Color commonColor;
        public Color rareColor;

        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// The default arguments let coins and souls cards pass only a count. The hero arguments
        /// are read only when isHeroReward is true.
        /// </summary>
        public void Set(int rewardCount, PlayerType heroType = PlayerType.NONE, string heroName = "", Sprite heroSprite = null)
        {
            if (!isHeroReward)
            {
                rewardCountText.text = "X" + rewardCount;
            }
            else
            {
                rewardCountText.text = "" + rewardCount;
                heroNameText.text = heroName;

                // The label text and its colour both come from the hero's card type, looked up
                // through the heroes view.
                CardType cardType = GlobalConfig.GetPlayerCardType(heroType);

                heroCardTypeText.text = UIManager.Instance.herosView.GetNameFromCardType(cardType);
                heroCardTypeText.color = UIManager.Instance.herosView.GetColorFromCardType(cardType);

                // A null sprite keeps the previous hero image.
                if (heroSprite != null)
                {
                    //Set hero sprite
                    heroImage.sprite = heroSprite;
                }
            }
        }

        /// <summary>
        /// This toggles between open and closed, so calling it on a card that is already open
        /// closes it.
        /// </summary>
        public void Animate()
        {
            //Animate with easyTween
            easyTween.OpenCloseObjectAnimation();
        }

        public void ChangeAnimToCloseState()
        {
            easyTween.ChangeSetState(false);
        }

        public bool GetAnimOpenState()
        {
            return easyTween.GetOpenState();
        }

        public void AnimateIn()
        {
            easyTween.OpenObjectAnimation();
        }
    }
}
