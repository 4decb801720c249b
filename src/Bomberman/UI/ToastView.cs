/*
 * Shows a message with an OK button that can run an optional callback once before the toast hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ToastView : BaseView
    {
        public Text messageText;

        private System.Action positiveAction;
        public override void ShowView(string message)
        {
            // Cleared so that a plain message never runs the callback of an earlier
            // ShowViewWithAction.
            positiveAction = null;
            messageText.text = message;
            base.ShowView(message);
        }

        public void ShowViewWithAction(string message, System.Action action = null)
        {
            positiveAction = action;
            messageText.text = message;
            base.ShowView(message);
        }

        /// <summary>
        /// The callback runs before HideView; with no callback, OK only hides the toast.
        /// </summary>
        public void OnMessageOK()
        {
            if (positiveAction != null)
            {
                positiveAction();
            }
            HideView();
        }
    }
}
