/*
 * Holds the achievement items; the menu button hides this view and shows the main view.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementView : BaseView
{
	public List<AchievementItem> items;

	public void OnMenu()
	{
		HideView ();
		GUIManager.Instance.mainView.ShowView ();
	}
}
