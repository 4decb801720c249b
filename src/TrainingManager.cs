/*
 * Scripts the training tutorial as a chain of steps: welcome, walk to cell (3,3), place a bomb,
 * move away, wait for the blast, collect three power-ups, finish. Each step pauses the game with
 * Time.timeScale 0 and shows a message. The message's callback resumes time and attaches the
 * listener for the next step. Each listener detaches itself once it fires, and a player death
 * detaches them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainingManager : MonoBehaviour
{
	public static TrainingManager Instance;
	public TrainingStep trainingProgressStep;
	public TrainingView trainingView;
	public List<TrainingPowerConfig> trainingPowerConfigs;

	private int noOfMovements;
	private MovementSide lastMovementSide;
	public BomberManPhoton player;
	private int collectedPowerUps;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDisable()
	{
	}


	/// <summary>
	/// Detaching every handler first keeps a replayed training from subscribing twice; only the
	/// death handler is re-armed here.
	/// </summary>
	[ContextMenu( "GO" )]
	public void StartTrainig()
	{
		DeactiveAllDelegates();
		GameManager.onPlayerDie += GameManager_onPlayerDie;
		// Time is resumed before TrainingThread starts because its WaitForSeconds counts scaled
		// time and would never end at 0.
		Time.timeScale = 1;
		trainingView.HideAllView();
		StopCoroutine( "TrainingThread" );
		StartCoroutine( "TrainingThread" );
		trainingView.inputBombButton.SetActive( false );
		trainingProgressStep = TrainingStep.INITIAL;
		player = GameManager.Instance.aiTargets[ 0 ];
	}

	/// <summary>
	/// Removing a handler that is not attached does nothing in C#, so this can run at any step.
	/// </summary>
	void DeactiveAllDelegates()
	{
		GameManager.onPowerUpCollect -= GameManager_onPowerUpCollect;
		GameManager.onPlayerDie -= GameManager_onPlayerDie;
		InputManager.onBombPlaceCommand -= InputManager_onBombPlaceCommand;
		EventDelegates.onBombBlast -= EventDelegates_onBombBlast;
		GameManager.onPowerUpCollect -= GameManager_onPowerUpCollect;
	}

	private void GameManager_onPlayerDie()
	{
		DeactiveAllDelegates();
	}

	public void OnWelcomeMessageOk()
	{
		Time.timeScale = 1;
		InputManager.Instance.ChangeInput( InputModes.JOYSTICK );
		trainingView.ShowView();
		trainingView.HideAllView();
		trainingView.wallCloseCellInfo.gameObject.SetActive( true );
		trainingProgressStep = TrainingStep.MOVE;

		StopCoroutine( "WaitForPlayerToReachTargetCell" );
		StartCoroutine( "WaitForPlayerToReachTargetCell" );
	}

	/// <summary>
	/// Polls once per frame until the player's cell equals the grid position of row 3, column 3,
	/// then ends the movement step.
	/// </summary>
	IEnumerator WaitForPlayerToReachTargetCell()
	{
		Vector3 targetCell = GridGenerator.Instance.GetCellFromRowColumn( 3, 3 );
		while( true )
		{
			if( player.myCell == targetCell )
			{
				Debug.Log( "Yes Here U Are " );
				OnMovementStepDone();
				break;
			}
			yield return 0;
		}
	}

	public void OnMovementStepDone()
	{
		Time.timeScale = 0f;
		trainingView.HideAllView();
		GUIManager.Instance.messageView.ShowViewWithAction( "Well Done \n Now u know how to move player.\n Now lets place the bomb.", OnBombMessageOkay );
	}

	void OnBombMessageOkay()
	{
		Time.timeScale = 1;
		trainingView.bombPlaceInstruction.SetActive( true );
		trainingView.inputBombButton.SetActive( true );

		StopCoroutine( "BombHightLight" );
		StartCoroutine( "BombHightLight", Vector3.one * 1.25f );

		InputManager.onBombPlaceCommand += InputManager_onBombPlaceCommand;
	}

	/// <summary>
	/// Unsubscribes at once so that only the first bomb placed advances the tutorial.
	/// </summary>
	private void InputManager_onBombPlaceCommand()
	{
		InputManager.onBombPlaceCommand -= InputManager_onBombPlaceCommand;
		StartCoroutine( BombPlaceCo() );
		trainingView.inputBombButton.SetActive( false );
	}

	void OnMoveAwayMessage()
	{
		Time.timeScale = 1f;
		trainingView.HideAllView();
		trainingView.bombMoveAwayInstruction.SetActive( true );
		EventDelegates.onBombBlast += EventDelegates_onBombBlast;
	}

	void OnPowerCollectMessageOkay()
	{
		collectedPowerUps = 0;
		Time.timeScale = 1f;
		trainingView.HideAllView();
		GameManager.onPowerUpCollect += GameManager_onPowerUpCollect;
	}

	private void GameManager_onPowerUpCollect( Power power )
	{
		Debug.Log( "T Mode Power : " + power.ToString() );
		trainingView.HideAllView();
		Time.timeScale = 0;
		collectedPowerUps++;
		switch( power )
		{
			case Power.EXTRA_BOMB:
				trainingView.bombPowerInfo.SetActive( true );
				break;
			case Power.POWER_SIZE:
				trainingView.flamePowerInfo.SetActive( true );
				break;
			case Power.SPEED_UP:
				trainingView.speedPowerInfo.SetActive( true );
				break;
		}
	}

	public void OnPowerInfoOkay( Power power )
	{
		// The tutorial ends after the third collected power-up. For example, on the second
		// dismissal with 2 collected, play simply resumes.
		if( collectedPowerUps >= 3 )
		{
			GUIManager.Instance.messageView.ShowViewWithAction( "Well Done \n Now you know how to playe power bombers", OnTutorialFinish );
			Time.timeScale = 0;
		}
		else
		{
			trainingView.HideAllView();
			Time.timeScale = 1f;
		}
	}

	void OnTutorialFinish()
	{
		DeactiveAllDelegates();
		Time.timeScale = 1;
		trainingView.HideAllView();
		Debug.Log( "On Tutorial Finish" );
	}

	private void EventDelegates_onBombBlast()
	{
		StopCoroutine( "WaitAndShowPowerCollectMessage" );
		StartCoroutine( "WaitAndShowPowerCollectMessage" );
		EventDelegates.onBombBlast -= EventDelegates_onBombBlast;
	}


	/// <summary>
	/// Time is resumed before waiting so the one-second WaitForSeconds can elapse; the next message
	/// is skipped if the blast killed the player.
	/// </summary>
	IEnumerator WaitAndShowPowerCollectMessage()
	{
		if( !player.isKilled )
		{
			Time.timeScale = 1;
		}
		yield return new WaitForSeconds( 1f );
		if( !player.isKilled )
		{
			Time.timeScale = 0f;
			trainingView.HideAllView();
			GUIManager.Instance.messageView.ShowViewWithAction( "Awesome \n Now collect generated powerups", OnPowerCollectMessageOkay );
		}
	}

	IEnumerator BombPlaceCo()
	{
		yield return new WaitForSeconds( 0.50f );

		Time.timeScale = 0f;
		GUIManager.Instance.messageView.ShowViewWithAction( "Good \n Now move player away from bomb", OnMoveAwayMessage );

		StopCoroutine( "BombHightLight" );

		trainingView.inputBombButton.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Lerps the button scale toward toScale at rate 4 per second, so the move takes 0.25 s of
	/// scaled time. It then restarts itself with the starting scale as target, so the button pulses
	/// between 1 and 1.25 until BombPlaceCo stops it by name.
	/// </summary>
	IEnumerator BombHightLight( Vector3 toScale )
	{
		Vector3 fromScale = trainingView.inputBombButton.transform.localScale;
		float time = .25f;
		float i = 0.0f;
		float rate = 1.0f / time;
		while( i < 1.0f )
		{
			i += rate * Time.deltaTime;
			trainingView.inputBombButton.transform.localScale = Vector3.Lerp( fromScale, toScale, i );
			yield return 0;
		}
		StartCoroutine( "BombHightLight", fromScale );
	}

	/// <summary>
	/// Counts only changes of direction: NONE and a repeated side add nothing. The message appears
	/// when the count equals exactly 10, so inputs past ten do not reopen it.
	/// </summary>
	private void InputManager_onMovementInput( MovementSide side )
	{
		if( side != MovementSide.NONE && side != lastMovementSide )
		{
			noOfMovements++;
			lastMovementSide = side;
		}

		if( noOfMovements == 10 )
		{
			Time.timeScale = 0f;
			GUIManager.Instance.messageView.ShowViewWithAction( "Well Done \n Now u know how to move player.\n Now move player close to target wall", OnMovementStepDone );
		}
	}

	IEnumerator TrainingThread()
	{
		yield return new WaitForSeconds( 1f );
		Time.timeScale = 0f;
		GUIManager.Instance.messageView.ShowViewWithAction( "Welcome to world of X-Heroes. Let's make you familiar with rules and mechanics of game.", OnWelcomeMessageOk );
	}
}
