using UnityEngine;

public class LevelItemView : BaseView
{
	/// <summary>
	/// The level no_ text.
	/// </summary>
	public UnityEngine.UI.Text levelNo_Text;

	/// <summary>
	/// The level no.
	/// </summary>
	public int levelNo;

	/// <summary>
	/// Inits the item.
	/// </summary>
	/// <param name="levelNo">Level no.</param>
	public void InitItem(int levelNo)
	{
		levelNo_Text.text = string.Empty + (levelNo + 1);
		this.levelNo = levelNo;
	}

	/// <summary>
	/// Raises the select level event.
	/// </summary>
	public void OnSelectLevel()
	{
		LevelManager.Instance.StartLevel (levelNo);
	}
}
