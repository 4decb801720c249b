/*
 * Holds the training tutorial's UI panels and forwards the power-info OK buttons to
 * TrainingManager.OnPowerInfoOkay with the matching power.
 */
using UnityEngine;

public class TrainingView : BaseView
{
	public GameObject joyStickMovement;
	public GameObject wallCloseCellInfo;
	public GameObject bombPlaceInstruction;
	public GameObject bombMoveAwayInstruction;
	public GameObject inputBombButton;
	public GameObject flamePowerInfo;
	public GameObject bombPowerInfo;
	public GameObject speedPowerInfo;

	/// <summary>
	/// inputBombButton is left out here; TrainingManager shows and hides it on its own.
	/// </summary>
	public void HideAllView()
	{
		joyStickMovement.SetActive( false );
		wallCloseCellInfo.SetActive( false );
		bombPlaceInstruction.SetActive( false );
		bombMoveAwayInstruction.SetActive( false );
		flamePowerInfo.SetActive( false );
		bombPowerInfo.SetActive( false );
		speedPowerInfo.SetActive( false );
	}

	/// <summary>
	/// Each OK handler hands its power to OnPowerInfoOkay, which ends or resumes the tutorial based
	/// on the count of collected power-ups.
	/// </summary>
	public void OnFlamePowerInfoOk()
	{
		TrainingManager.Instance.OnPowerInfoOkay( Power.POWER_SIZE );
	}

	public void OnSpeedPowerInfoOk()
	{
		TrainingManager.Instance.OnPowerInfoOkay( Power.SPEED_UP );
	}

	public void OnBombPowerInfoOk()
	{
		TrainingManager.Instance.OnPowerInfoOkay( Power.BOMB_CONTROL );
	}
}
