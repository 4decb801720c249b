using UnityEngine;
using System.Collections;
using System;

public class LevelStatusView : BaseView
{
	/// <summary>
	/// The level titel_ text.
	/// </summary>
	public UnityEngine.UI.Text levelTitel_Text;

	/// <summary>
	/// The no of brick brocken_ text.
	/// </summary>
	public UnityEngine.UI.Text noOfBrickBrocken_Text;

	/// <summary>
	/// The no of killed_ text.
	/// </summary>
	public UnityEngine.UI.Text noOfKilled_Text;

	/// <summary>
	/// The no of power ups_ text.
	/// </summary>
	public UnityEngine.UI.Text noOfPowerUps_Text;

	/// <summary>
	/// The no of bomb placed_ text.
	/// </summary>
	public UnityEngine.UI.Text noOfBombPlaced_Text;

	/// <summary>
	/// The level time_ text.
	/// </summary>
	public UnityEngine.UI.Text levelTime_Text;

	/// <summary>
	/// The no of two brick in one brocken_ text.
	/// </summary>
	public UnityEngine.UI.Text noOfTwoBrickInOneBrocken_Text;

	/// <summary>
	/// The no of three brick in one brocken_ text.
	/// </summary>
	public UnityEngine.UI.Text noOfThreeBrickInOneBrocken_Text;
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable ()
	{
		//Register Callback
		LevelManager.onLevelStatusUpdate += LevelManager_onLevelStatusUpdate;
		LevelManager.onLevelStart += LevelManager_onLevelStart;
		LevelManager.onLevelOver += LevelManager_onLevelOver;
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable ()
	{
		//UnRegister Callback
		LevelManager.onLevelStatusUpdate -= LevelManager_onLevelStatusUpdate;
		LevelManager.onLevelStart -= LevelManager_onLevelStart;
		LevelManager.onLevelOver -= LevelManager_onLevelOver;
	}

	/// <summary>
	/// Sets the level status texts.
	/// </summary>
	void SetLevelStatus()
	{
	}

	/// <summary>
	/// Raises the level status update event.
	/// </summary>
	/// <param name="currentLevelStatus">Current level status.</param>
	/// <param name="targetLevel">Target level.</param>
	void LevelManager_onLevelStatusUpdate(LevelConfig currentLevelStatus, LevelConfig targetLevel)
	{
		//No need to set any data when game is over.
		if (GameManager.Instance.isGameRunning)
		{
			
			if (targetLevel.killNoOfOpponents > 0)
			{
				noOfKilled_Text.gameObject.SetActive(true);
				if (currentLevelStatus.killNoOfOpponents >= targetLevel.killNoOfOpponents)
				{
					noOfKilled_Text.text = "Killed = <color=green>" 
						+ currentLevelStatus.killNoOfOpponents + "/" + targetLevel.killNoOfOpponents
						+ "</color>";
				}else
				{
					noOfKilled_Text.text = "Killed = <color=red>" 
						+ currentLevelStatus.killNoOfOpponents + "/" + targetLevel.killNoOfOpponents
						+ "</color>";
				}
			}else
			{
				noOfKilled_Text.gameObject.SetActive(false);
			}

		}
	}

	/// <summary>
	/// Raises the level start event.
	/// </summary>
	/// <param name="level">Level.</param>
	void LevelManager_onLevelStart(LevelConfig level)
	{
		int level_no = LevelManager.Instance.runningLevelIndex + 1;
		levelTitel_Text.text = "LEVEL : " + level_no ;

		if (level.timeLimit > 0)
		{
			StopAllCoroutines ();
			StartCoroutine (LevelTimerView(level.timeLimit));
		}else
		{
			levelTime_Text.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Raises the level over event.
	/// </summary>
	void LevelManager_onLevelOver (bool isSuccess)
	{
		StopAllCoroutines ();
	}
	
	/// <summary>
	/// Levels the timer view.
	/// </summary>
	/// <returns>The timer view.</returns>
	/// <param name="time">Time.</param>
	IEnumerator LevelTimerView(float time)
	{
		float i = 0;
		float rate = 1 / time;

		levelTime_Text.gameObject.SetActive (true);
			
		while (i < 1) {
			
			i += rate * Time.deltaTime;
			TimeSpan ts = TimeSpan.FromSeconds (Mathf.Lerp (time, 0, i));
			levelTime_Text.text ="Time = <color=red>"+String.Format("{0} : {1}", ts.Minutes, ts.Seconds)+"</color>";
			yield return 0;
		}

		LevelManager.RaiseOnTimeOver();
	}
}
