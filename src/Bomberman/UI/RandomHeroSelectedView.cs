/*
 * Shows the hero picked by a spin, with its name, info, sprite and card-type label and color, and
 * offers to accept it or spin again. Accepting records the hero as the game's player type and
 * marks the current random-hero data so spin costs reset to the first-spin price on the next
 * opening. It then closes both views and raises the hero-select callback. Spinning again only
 * clears slot highlights and closes this view, so the spin view stays open at its respin price.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Bomberman.UI
{
    public class RandomHeroSelectedView : BaseView
    {
        public AnimationHelper animationHelper;
        public Text textHeroName;
        public Text heroCardTypeText;
        public Text textHeroInfo;
        public Image imageHero;
        private PlayerType selectedPlayerType;
        private RandomHeroViewType randomHeroViewType;

        public float hideDelayTime = 0.76f;

        public RandomHeroSelectedView()
        {

        }

        public override void Start()
        {
            base.Start();
            if (animationHelper == null) { animationHelper = GetComponent<AnimationHelper>(); }
            // Starts hidden, after the same delay used for the out-animation.
            HideByDelay(hideDelayTime);
        }

        public void ShowView(RandomHeroViewType viewType, PlayerType selectedPlayer)
        {
            base.ShowView();
            animationHelper.AnimateIn();
            randomHeroViewType = viewType;
            selectedPlayerType = selectedPlayer;
            textHeroName.text = UIManager.Instance.herosView.GetHeroName(selectedPlayerType);
            textHeroInfo.text = GlobalConfig.GetPlayerInfo(selectedPlayerType);
            imageHero.sprite = UIManager.Instance.herosView.GetHeroSprite(selectedPlayerType);
            CardType cardType = GlobalConfig.GetPlayerCardType(selectedPlayer);
            heroCardTypeText.text = UIManager.Instance.herosView.GetNameFromCardType(cardType);
            heroCardTypeText.color = UIManager.Instance.herosView.GetColorFromCardType(cardType);
        }

        public override void HideView()
        {
            animationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
        }

        public void OnStart()
        {
            // canResetSoul is set before the views close so the next SetView restores
            // FirstSpinSoul costs.
            UIManager.Instance.randomHeroView.GetCurrentViewData().canResetSoul = true;
            GameManager.Instance.pType = selectedPlayerType;
            UIManager.Instance.randomHeroView.HideView();
            HideView();
            UIManager.Instance.randomHeroView.RaiseOnHeroSelect();
        }

        public void OnSpinAgain()
        {
            UIManager.Instance.randomHeroView.HideSlotsHighlight();
            HideView();
        }
    }
}
