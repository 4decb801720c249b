/*
 * Lets the player pick an input mode; offline games pause at timeScale zero while it is open, and
 * choosing or closing hides it and restores timeScale one.
 */
using UnityEngine;

namespace Bomberman.UI
{
    public class InputSettingView : BaseView 
	{
        #region Public Methods
        public new void OnEnable()
        {
            if (GameManager.Instance.gameMode == GameMode.OFFLINE)
            {
                Time.timeScale = GlobalConstant.ZERO;
            }
        }

        public void OnInput(int input)
        {
            InputModes inputMode = (InputModes)input;
            InputManager.Instance.ChangeInput(inputMode);
            HideView();
            Time.timeScale = GlobalConstant.ONE;
        }

        public void OnClose()
        {
            HideView();
            Time.timeScale = GlobalConstant.ONE;
        }

        #endregion
    }
}
