/*
 * Loading overlay whose message is set on opening and may change while it is shown.
 */
using UnityEngine;

public class LoaderView : BaseView
{
	public UnityEngine.UI.Text loadingText;

	public void SetLoadingText(string text)
	{
		loadingText.text = text;
	}

    public override void ShowView(string message)
    {
        loadingText.text = message;
        base.ShowView(message);
    }
}
