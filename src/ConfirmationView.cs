/*
 * A yes/no prompt that stores the callbacks given when it is shown. Each button runs its callback,
 * if there is one, and then hides the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConfirmationView : BaseView
{
	public Text messageText;

	private Action positiveAction;
	private Action negativeAction;

	public void ShowView(string message, Action positiveAction = null, Action negativeAction = null)
	{
		this.positiveAction = positiveAction;
		// Both callbacks are replaced on every show, so a null argument clears any callback left
		// from an earlier prompt.
		this.negativeAction = negativeAction;

		messageText.text = message.ToUpper ();
		base.ShowView (message);
	}

    public void ShowViewWithAction(string message,Action action = null)
    {
        // Sets the positive action and clears any earlier negative action. The message is
        // shown without changing its case.
        positiveAction = action;
        negativeAction = null;
        messageText.text = message;
        base.ShowView(message);
    }

	public void OnYes()
	{
		if (positiveAction != null) {
			positiveAction ();
		}
		HideView();
	}

	public void OnNo()
	{
		if (negativeAction != null) {
			negativeAction ();
		}
		HideView ();
	}

	public void OnClose()
	{
		if (negativeAction != null) {
			negativeAction ();
		}
		HideView ();
	}
}
