/*
 * Shows a message panel with an OK button; OK runs the action stored by the last show call, if
 * there is one, then hides the panel.
 */
using Bomberman;
using Bomberman.UI;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MessageView : BaseView
{
    public Text messageText;
    private Action positiveAction;

    public override void ShowView(string message) {
        // Cleared so OK does not rerun an action left from an earlier message.
        positiveAction = null;
        messageText.text = message;
        base.ShowView(message);
    }

    public void ShowViewWithAction(string message, Action action = null) {
        positiveAction = action;
        messageText.text = message;
        base.ShowView(message);
    }

    public void OnMessageOK() {
        if (positiveAction != null) {
            positiveAction();

        }
        HideView();
    }

    public void RestartScene() {
        Bomberman.UI.UIManager.Instance.GoToMainMenu();
    }
}
