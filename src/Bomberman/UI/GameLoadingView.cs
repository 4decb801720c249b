/*
 * Loading overlay that is shown after a hero is picked and hidden once the zone level starts; it
 * animates through AnimationHelper.
 */
using UnityEngine;

namespace Bomberman.UI
{
    public class GameLoadingView : BaseView
    {
        public AnimationHelper animationHelper;
        public float hideDelayTime = 0.76f;

        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            // Hides the overlay shortly after start, so it stays hidden until ShowView is called.
            HideByDelay(hideDelayTime);
        }

        public override void ShowView()
        {
            base.ShowView();
            animationHelper.AnimateIn();
        }

        public override void HideView()
        {
            animationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
        }
    }
}
