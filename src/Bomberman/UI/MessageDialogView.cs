/*
 * Shows a text dialog that can run optional actions when the player confirms or closes it. The
 * actions are stored when the dialog is shown and run once by OnMessageOK or OnClose before
 * hiding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bomberman.UI
{
	public class MessageDialogView : BaseView
	{
        public Text messageText;
		System.Action positiveAction;
        System.Action closeAction;

		#region PUBLIC_METHODS

		/// <summary>
		/// Clears both actions so callbacks from an earlier ShowViewWithAction are not run by this
		/// plain message.
		/// </summary>
		public override void ShowView(string message)
		{
			positiveAction = null;
            closeAction = null;
			messageText.text = message;
			base.ShowView(message);
		}

        /// <summary>
        /// Either action may be null, and then that button only hides the dialog.
        /// </summary>
        public void ShowViewWithAction(string message, System.Action pAction = null, System.Action cAction = null)
		{
			positiveAction = pAction;
            closeAction = cAction;
            messageText.text = message;
			base.ShowView(message);
		}

		public void OnMessageOK()
		{
			// The action runs before HideView, so it can open another view of its own.
			if (positiveAction != null) {
				positiveAction();
			}
			HideView();
		}

        public void OnClose()
        {
            if (closeAction != null)
            {
                closeAction();
            }
            HideView();
        }
		#endregion
	}
}
