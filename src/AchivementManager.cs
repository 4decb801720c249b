/*
 * Counts achievement progress for signed-in players by listening to game events. Game starts,
 * broken bricks, killed characters and collected power-ups each add to the user's stored
 * achievements, while guest play records nothing.
 */
using UnityEngine;

public class AchivementManager : MonoBehaviour 
{
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static events from calling this
	/// object while it is disabled or destroyed.
	/// </summary>
	void OnEnable()
	{
		GameManager.onGameStart += OnGameStart;
		GameManager.onBricksBroken += OnBricksBroken;
		GameManager.onManKilled += OnManKilled;
		GameManager.onPowerUpCollect += OnPowerUpCollect;

	}
	void OnDisable()
	{
		GameManager.onGameStart -= OnGameStart;
		GameManager.onBricksBroken -= OnBricksBroken;
		GameManager.onManKilled -= OnManKilled;
		GameManager.onPowerUpCollect -= OnPowerUpCollect;
	}

	void OnPowerUpCollect(Power power)
	{
		if(!GameManager.Instance.IsPlayAsGuest)
			DataManager.Instance.UserData.UserAchievements.UpdatePowerUpsCollected(power);
	}
	void OnManKilled()
	{
		if(!GameManager.Instance.IsPlayAsGuest)
			DataManager.Instance.UserData.UserAchievements.UpdateOtherAchievements(AchievementsType.TOTAL_MANS_KILLED);
	}
	void OnBricksBroken()
	{
		if(!GameManager.Instance.IsPlayAsGuest)
			DataManager.Instance.UserData.UserAchievements.UpdateOtherAchievements(AchievementsType.BRICKS);
	}

	void OnGameStart()
	{
		if(!GameManager.Instance.IsPlayAsGuest)
			DataManager.Instance.UserData.UserAchievements.UpdateOtherAchievements(AchievementsType.TOTAL_GAMES_PLAYED);
	}


}
