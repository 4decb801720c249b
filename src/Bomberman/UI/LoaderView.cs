/*
 * An overlay that sets its message text before BaseView shows it.
 */
using UnityEngine.UI;

namespace Bomberman.UI
{
    public class LoaderView : BaseView
    {
        #region Public Variables
        public Text messageText;
        #endregion

        public override void ShowView(string message)
        {
            messageText.text = message;
            base.ShowView(message);
        }
    }
}
