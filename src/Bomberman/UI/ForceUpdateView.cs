/*
 * Shows a modal panel whose two buttons either open a store page in the browser or quit the
 * application. It animates in and out through AnimationHelper and hides itself shortly after
 * Start.
 */
using UnityEngine;

namespace  Bomberman.UI
{
    public class ForceUpdateView : BaseView
    {
        public AnimationHelper animationHelper;
        public CanvasGroup canvasGroup;
        public float hideDelayTime = 0.76f;

        /// <summary>
        /// Falls back to an AnimationHelper on the same object when none is assigned, because
        /// ShowView and HideView call it without a null check.
        /// </summary>
        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            HideByDelay(hideDelayTime);
        }

        public override void ShowView()
        {
            base.ShowView();
            animationHelper.AnimateIn();
            canvasGroup.interactable = true;
        }

        public override void HideView()
        {
            animationHelper.AnimateOut();
            HideByDelay(hideDelayTime);
            // Interaction is switched off as the out animation starts, so the buttons stop
            // responding while the panel fades.
            canvasGroup.interactable = false;
        }

        public void OnUpdate()
        {
            Debug.Log("Update");
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME");
        }

        public void OnQuit()
        {
            Debug.Log("Quit");
            Application.Quit();
        }
    }
}
