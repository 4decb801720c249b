/*
 * Shows one achievement's name and its collected count. The count is reloaded from user data every
 * time the item is enabled, looked up by the type's enum name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : BaseView
{

	public AchievementsType type;
	public Text title_Text;
	public Text value_Text;

	void OnEnable()
	{
		SetAchievementsValues ();
	}

	void OnDisable()
	{

	}

	void SetAchievementsValues()
	{
		title_Text.text = type.ToString ();
		// The dictionary must contain the type's name, or indexing throws.
		value_Text.text = ""+DataManager.Instance.UserData.UserAchievements.AchievementsCollected [type.ToString ()];
	}
}
