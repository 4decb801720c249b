/*
 * A yes/no dialog that shows a message and runs the stored callback for the chosen answer before
 * hiding. Each ShowView call replaces both callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class ConfirmationView : BaseView
    {
        public Text messageText;
        private System.Action positiveAction;
        private System.Action negativeAction;

        public void ShowView(string message, System.Action positiveAction = null, System.Action negativeAction = null)
        {
            this.positiveAction = positiveAction;
            this.negativeAction = negativeAction;
            // This overload upper-cases the message. ShowViewWithAction shows the message as given
            // and clears the negative callback.
            messageText.text = message.ToUpper();
            base.ShowView(message);
        }

        public void ShowViewWithAction(string message, System.Action action = null)
        {
            positiveAction = action;
            negativeAction = null;
            messageText.text = message;
            base.ShowView(message);
        }

        public void OnYes()
        {
            if (positiveAction != null)
            {
                // The callback runs while the dialog is still shown; the dialog hides afterwards.
                positiveAction();
            }
            HideView();
        }

        public void OnNo()
        {
            if (negativeAction != null)
            {
                negativeAction();
            }
            HideView();
        }

        /// <summary>
        /// Closing the dialog counts as a no and runs the same callback as OnNo.
        /// </summary>
        public void OnClose()
        {
            if (negativeAction != null)
            {
                negativeAction();
            }
            HideView();
        }
    }
}
