/*
 * Implements the no-connection dialog with Retry and Quit buttons. Show and hide run the animation
 * and toggle canvas interaction. Retry restarts the loading view's initialisation and hides the
 * dialog.
 */
using UnityEngine;

namespace Bomberman.UI
{
    public class NoConnectionView : BaseView
    {
        public AnimationHelper animationHelper;
        public float hideDelayTime = 0.76f;
        /// <summary>
        /// Interaction is turned off as soon as hiding starts, so buttons cannot be pressed again
        /// during the out animation.
        /// </summary>
        public CanvasGroup canvasGroup;


        #region UNITY_BUILTIN
        public override void Start()
        {
            base.Start();
            if (animationHelper == null)
            {
                animationHelper = GetComponent<AnimationHelper>();
            }
            // The dialog starts hidden once the out animation time has passed.
            HideByDelay(hideDelayTime);
        }
        #endregion

        #region BASE_CLASS_METHODS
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
            canvasGroup.interactable = false;
        }

        #endregion

        public void OnRetry()
        {
            Debug.Log("Retry");
            // Loading is restarted before hiding. If the connection still fails, the loading flow
            // can show this dialog again.
            UIManager.Instance.loadingView.Init();
            HideView();
        }
        public void OnQuit()
        {
            Debug.Log("Quit");
            Application.Quit();
        }
    }
}
