/*
 * Applies the chosen input mode and then closes the view.
 */
using UnityEngine;

public class InputSettingView : BaseView
{

    public void OnEnable()
    {

    }

    public void OnInput(int input)
    {
        // The int from the UI is cast straight to InputModes, so it must match one of the enum's
        // values.
        InputModes inputModes = (InputModes)input;

        InputManager.Instance.ChangeInput(inputModes);
        HideView();
    }
}
