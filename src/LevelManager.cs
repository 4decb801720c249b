/*
 * Runs single-player levels. Each start path picks a level config (a Resources asset, a saved or
 * generated zone level, or the training level), resumes time, rebuilds the grid, clears blast
 * particles and raises onLevelStart. During play it listens to GameManager events, re-broadcasts
 * progress through onLevelStatusUpdate and schedules a delayed win/lose check that compares the
 * live tally in currentLevelStatus with the target in currentRunningLevel. It also handles its own
 * onLevelOver and onTimeOver events, stopping play and opening the result or retry views.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bomberman.UI;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class LevelManager : MonoBehaviour
{
	public delegate void OnLevelOver( bool isSuccess );

	public delegate void OnLevelStart( LevelConfig level );

	public delegate void OnLevelStatusUpdate( LevelConfig currentLevelStatus, LevelConfig targetLevel );

	public delegate void OnTimeOver();

	public static LevelManager Instance;
	public int totalLevels;
	public int runningLevelIndex;
	/// <summary>
	/// Target conditions of the level being played, which GetLevelStatus measures
	/// currentLevelStatus against.
	/// </summary>
	public LevelConfig currentRunningLevel;
	/// <summary>
	/// Live tally for the running level, replaced by a fresh LevelConfig on every game start, so
	/// its kill count restarts at 0.
	/// </summary>
	public LevelConfig currentLevelStatus;
	public List<Zone> gameZones;

	public static event OnLevelStart onLevelStart;
	public static event OnLevelOver onLevelOver;
	public static event OnTimeOver onTimeOver;
	public static event OnLevelStatusUpdate onLevelStatusUpdate;

	public LevelConfig trainingLevel;
	public bool isTrainingLevel;
	public int trainingLevelSeed = 90;

	/// <summary>
	/// Each Raise method invokes its static event only when a handler is attached, because invoking
	/// a null delegate would throw.
	/// </summary>
	public static void RaiseOnLevelStart( LevelConfig level )
	{
		if( onLevelStart != null )
		{
			onLevelStart( level );
		}
	}

	public static void RaiseOnLevelOver( bool isSuccess )
	{
		if( onLevelOver != null )
		{
			onLevelOver( isSuccess );
		}
	}

	public static void RaiseOnTimeOver()
	{
		if( onTimeOver != null )
		{
			onTimeOver();
		}
	}

	public static void RaiseOnLevelStatusUpdate( LevelConfig currentLevelStatus, LevelConfig targetLevel )
	{
		if( onLevelStatusUpdate != null )
		{
			onLevelStatusUpdate( currentLevelStatus, targetLevel );
		}
	}


	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// LevelManager subscribes to its own onLevelOver and onTimeOver, so a RaiseOnLevelOver from
	/// the status check comes back into LevelManager_onLevelOver; OnDisable removes every handler
	/// added here.
	/// </summary>
	private void OnEnable()
	{
		GameManager.onGameStart += GameManager_onGameStart;
		GameManager.onBricksBroken += GameManager_onBricksBroken;
		GameManager.onMultipleBricksBroken += GameManager_onMultipleBricksBroken;
		GameManager.onPowerUpCollect += GameManager_onPowerUpCollect;
		GameManager.onAIKilled += GameManager_onAIKilled;
		GameManager.onBombPlace += GameManager_onBombPlace;
		LevelManager.onLevelOver += LevelManager_onLevelOver;
		LevelManager.onTimeOver += LevelManager_onTimeOver;

		FirebaseManager.onZoneDataReceived += FirebaseManager_onZoneDataReceived;
	}

	/// <summary>
	/// PlayFromZone indexes this list by zone id, so the zone data must arrive before a zone is
	/// played.
	/// </summary>
	private void FirebaseManager_onZoneDataReceived( List<Zone> zones )
	{
		gameZones = zones;
	}

	private void OnDisable()
	{
		GameManager.onGameStart -= GameManager_onGameStart;
		GameManager.onBricksBroken -= GameManager_onBricksBroken;
		GameManager.onMultipleBricksBroken -= GameManager_onMultipleBricksBroken;
		GameManager.onPowerUpCollect -= GameManager_onPowerUpCollect;
		GameManager.onAIKilled -= GameManager_onAIKilled;
		GameManager.onBombPlace -= GameManager_onBombPlace;
		LevelManager.onLevelOver -= LevelManager_onLevelOver;
		LevelManager.onTimeOver -= LevelManager_onTimeOver;
		FirebaseManager.onZoneDataReceived -= FirebaseManager_onZoneDataReceived;
	}

	void Update()
	{
	}

	void GameManager_onGameStart()
	{
		currentLevelStatus = new LevelConfig();
		RaiseOnLevelStatusUpdate( currentLevelStatus, currentRunningLevel );
	}

	/// <summary>
	/// The brick, power-up and bomb handlers leave the tally unchanged; they only refresh listeners
	/// and reschedule the check.
	/// </summary>
	void GameManager_onBricksBroken()
	{
		RaiseOnLevelStatusUpdate( currentLevelStatus, currentRunningLevel );
		CheckLevelStatus();
	}

	void GameManager_onMultipleBricksBroken( int bricks )
	{
		RaiseOnLevelStatusUpdate( currentLevelStatus, currentRunningLevel );
		CheckLevelStatus();
	}

	void GameManager_onPowerUpCollect( Power power )
	{
		RaiseOnLevelStatusUpdate( currentLevelStatus, currentRunningLevel );
		CheckLevelStatus();
	}

	/// <summary>
	/// Only this handler advances the tally: it adds one kill, then broadcasts and reschedules the
	/// check.
	/// </summary>
	void GameManager_onAIKilled()
	{
		currentLevelStatus.killNoOfOpponents++;
		RaiseOnLevelStatusUpdate( currentLevelStatus, currentRunningLevel );
		CheckLevelStatus();
	}

	void GameManager_onBombPlace()
	{
		RaiseOnLevelStatusUpdate( currentLevelStatus, currentRunningLevel );
		CheckLevelStatus();
	}

	void LevelManager_onLevelOver( bool isSuccess )
	{
		GameManager.Instance.isGameRunning = false;
		if( isSuccess )
		{
			Bomberman.UI.UIManager.Instance.gameWinView.ShowView();
		}
		else
		{
			Bomberman.UI.UIManager.Instance.gameLostView.ShowView();
		}
		StartCoroutine( "WaitAndSetTimeScale" );
	}

	void LevelManager_onTimeOver()
	{
		// Zone play answers its time over with its own TimeOverView.
		if( Bomberman.UI.UIManager.Instance.zoneGamePlayView.gameObject.activeInHierarchy )
		{
			return;
		}
		GameManager.Instance.isGameRunning = false;
		Bomberman.UI.UIManager.Instance.confirmationView.ShowView( "Sorry ! TimeOver. \n Do u wan to play again ?", Instance.RestartCurrentLevel, GUIManager.Instance.messageView.RestartScene );
		StartCoroutine( "WaitAndSetTimeScale" );
	}

	void SetTime( float time = 0 )
	{
		Time.timeScale = time;
	}

	/// <summary>
	/// Restarting the coroutine by name debounces the check: a burst of events within two seconds
	/// gives one evaluation, two seconds after the last event.
	/// </summary>
	void CheckLevelStatus()
	{

		StopCoroutine( "WaitAndCheckStatus" );
		StartCoroutine( "WaitAndCheckStatus" );
	}

	IEnumerator WaitAndCheckStatus()
	{
		// WaitForSeconds counts scaled time, so the check is held while Time.timeScale is 0.
		yield return new WaitForSeconds( 2f );
		if( GameManager.Instance.isGameRunning && GameManager.Instance.gameMode != GameMode.ONLINE )
		{
			LevelStatus lStatus = GetLevelStatus();
			switch( lStatus )
			{
				case LevelStatus.RUNNING:
					break;
				case LevelStatus.SUCCESS:

					// Even when the kill target is met, the level counts as won only if
					// aiTargets[0] is alive and the revive view is closed; otherwise it is
					// reported as lost.
					if( !GameManager.Instance.aiTargets[ 0 ].isKilled && !Bomberman.UI.UIManager.Instance.reviveView.gameObject.activeSelf )
					{
						RaiseOnLevelOver( true );
					}
					else
					{
						RaiseOnLevelOver( false );
					}

					break;
				case LevelStatus.FAILED:
					RaiseOnLevelOver( false );
					break;
			}
		}
	}


	/// <summary>
	/// zoneID serves as the revive-data key (as ZoneType), as the theme (as ThemeType) and as the
	/// index into gameZones, so all three must line up. The revive counters reset for each zone
	/// run.
	/// </summary>
	public void PlayFromZone( int zoneID )
	{
		GameManager.Instance.currentZoneReviveTemplate = GlobalConfig.Instance.ReviveData.AllZoneReviveData[ ( ZoneType )zoneID ];
		GameManager.Instance.currentDeathReviveCounter = 0;
		GameManager.Instance.currentTimeOverReviveCounter = 0;
		isTrainingLevel = false;

		ThemeManager.Instance.currentThemeType = ( ThemeType )zoneID;
		ThemeManager.Instance.LoadThemeFromResource( ( ThemeType )zoneID );

		Zone zone = gameZones[ zoneID ];

		//Load Last Level of Zone
		var lastLevel = JsonConvert.DeserializeObject<LevelConfig>( PlayerPrefs.GetString( "LastFailedLevel", string.Empty ) );
		if( PlayerPrefs.GetInt( "LastFailedLevelZone", - 1 ) != zoneID )
		{
			lastLevel = null;
		}

		// A save is reused only if it was stored for this same zone. Otherwise a new zone level is
		// generated and stored with the zone id, so later calls for this zone replay the same
		// layout.
		if( lastLevel == null )
		{
			lastLevel = zone.GetZoneLevel();
			PlayerPrefs.SetString( "LastFailedLevel", JsonConvert.SerializeObject( lastLevel ) );
			PlayerPrefs.SetInt( "LastFailedLevelZone", zoneID );
		}

		GameManager.Instance.totalAiKilled = 0;

		StopCoroutine( "WaitAndSetTimeScale" );

		SetTime( 1f );
		Instance.runningLevelIndex = 0;
		Instance.currentRunningLevel = lastLevel;
		// GridGenerator.Instance is dereferenced right after this check, so the gameplay object is
		// activated first when no generator is registered.
		if( !GridGenerator.Instance )
		{
			GameManager.Instance.gamePlay.SetActive( true );
		}
		GridGenerator.Instance.GenerateOfflineLevel( lastLevel );
		MultiPlayerGameManager.Instance.isGameRunning = true;
		Bomberman.UI.UIManager.Instance.zoneGamePlayView.ShowView();
		Bomberman.UI.UIManager.Instance.zoneGamePlayView.SetZoneTitle( zoneID );
		PoolManager.Pools[ "BlastParticle" ].DespawnAll();
		RaiseOnLevelStart( lastLevel );
	}

	public void PlayTrainigLevel()
	{
		isTrainingLevel = true;
		ThemeManager.Instance.currentThemeType = ThemeType.THEME_1;
		ThemeManager.Instance.LoadThemeFromResource( ThemeManager.Instance.currentThemeType );
		LevelConfig level = this.trainingLevel;

		StopCoroutine( "WaitAndSetTimeScale" );

		SetTime( 1f );
		Instance.runningLevelIndex = 0;
		Instance.currentRunningLevel = level;
		if( !GridGenerator.Instance )
		{
			GameManager.Instance.gamePlay.SetActive( true );
		}
		GridGenerator.Instance.GenerateTrainingLevel( level, trainingLevelSeed );
		MultiPlayerGameManager.Instance.isGameRunning = true;
		GUIManager.Instance.levelStatusView.ShowView();
		PoolManager.Pools[ "BlastParticle" ].DespawnAll();
		RaiseOnLevelStart( level );
		TrainingManager.Instance.StartTrainig();
	}

	/// <summary>
	/// Outside training, a player type other than NORMAL loses one instance and the player data is
	/// pushed to Firebase. In training, the player is offered a retry of the training level
	/// instead.
	/// </summary>
	public void OnPlayerDestroy()
	{
		if( GameManager.Instance.isGameRunning )
		{
			if( !isTrainingLevel )
			{
				StartCoroutine( WaitAndSetTimeScale() );
				if( GameManager.Instance.pType != PlayerType.NORMAL )
				{
					PlayerData.Instance.PlayerProgress.DecreaseInstance( GameManager.Instance.pType );
					FirebaseManager.Instance.UpdatePlayerData();
				}
			}
			else
			{
				Bomberman.UI.UIManager.Instance.confirmationView.ShowView( "Sorry ! Training Failed. \n Do u wan to play again ?", Instance.PlayTrainigLevel, GUIManager.Instance.messageView.RestartScene );
			}
		}
	}

	/// <summary>
	/// Success is tested first, so it wins over failure. For example, a target of 3 kills with 3
	/// counted returns SUCCESS. Otherwise FAILED comes when the tally's timeLimit is larger than
	/// the level's; anything else is RUNNING.
	/// </summary>
	public LevelStatus GetLevelStatus()
	{
		if( currentRunningLevel.CompareLevelConfigWithMe( currentLevelStatus ) )
		{
			return LevelStatus.SUCCESS;
		}
		else if( currentRunningLevel.timeLimit < currentLevelStatus.timeLimit )
		{
			return LevelStatus.FAILED;
		}

		return LevelStatus.RUNNING;
	}

	/// <summary>
	/// index is zero-based, but asset names start at 1, so index 0 loads Levels/Level1;
	/// Resources.Load returns null for a missing asset, and level.level then throws.
	/// </summary>
	public void StartLevel( int index )
	{
		isTrainingLevel = false;
		Level level = Resources.Load<Level>( "Levels/Level" + ( index + 1 ) );
		StopCoroutine( "WaitAndSetTimeScale" );

		SetTime( 1f );
		Instance.runningLevelIndex = index;
		Instance.currentRunningLevel = level.level;
		if( !GridGenerator.Instance )
		{
			GameManager.Instance.gamePlay.SetActive( true );
		}
		GridGenerator.Instance.GenerateOfflineLevel( level.level );
		MultiPlayerGameManager.Instance.isGameRunning = true;
		GUIManager.Instance.levelStatusView.ShowView();
		PoolManager.Pools[ "BlastParticle" ].DespawnAll();
		RaiseOnLevelStart( level.level );
	}

	/// <summary>
	/// The index is advanced before loading, so from index 0 the asset loaded is Levels/Level2.
	/// </summary>
	public void LoadNextLevel()
	{
		isTrainingLevel = false;
		StopCoroutine( "WaitAndSetTimeScale" );
		SetTime( 1f );
		runningLevelIndex++;
		Level level = Resources.Load<Level>( "Levels/Level" + ( runningLevelIndex + 1 ) );

		Instance.currentRunningLevel = level.level;
		if( !GridGenerator.Instance )
		{
			GameManager.Instance.gamePlay.SetActive( true );
		}
		GridGenerator.Instance.GenerateOfflineLevel( level.level );
		MultiPlayerGameManager.Instance.isGameRunning = true;
		GUIManager.Instance.levelStatusView.ShowView();
		PoolManager.Pools[ "BlastParticle" ].DespawnAll();
		RaiseOnLevelStart( level.level );
	}

	/// <summary>
	/// Rebuilds the grid from currentRunningLevel without reloading it; this is the retry action
	/// offered on time over.
	/// </summary>
	public void RestartCurrentLevel()
	{
		isTrainingLevel = false;
		StopCoroutine( "WaitAndSetTimeScale" );
		SetTime( 1f );
		if( !GridGenerator.Instance )
		{
			GameManager.Instance.gamePlay.SetActive( true );
		}
		GridGenerator.Instance.GenerateOfflineLevel( currentRunningLevel );
		MultiPlayerGameManager.Instance.isGameRunning = true;
		GUIManager.Instance.levelStatusView.ShowView();
		PoolManager.Pools[ "BlastParticle" ].DespawnAll();
		RaiseOnLevelStart( currentRunningLevel );
	}

	/// <summary>
	/// Thresholds are sorted ascending, and the first one at or above the player's Skulls gives the
	/// zone index. With thresholds 0, 100 and 300, 100 skulls returns 1 and 150 returns 2. Anything
	/// above 300 falls back to the last index, 2; an empty table returns -1.
	/// </summary>
	public int GetZoneByTrophies()
	{
		List<int> values = GlobalConfig.Instance.RequiredTrophiesForZone.OrderBy( x => x.Value ).Select( x => x.Value ).ToList();
		for( int i = 0 ; i < values.Count ; i++ )
		{
			if( PlayerData.Instance.PlayerProgress.Skulls <= values[ i ] )
			{
				return i;
			}
		}
		return values.Count - 1;
	}

	/// <summary>
	/// Started and stopped elsewhere by its string name, so renaming it breaks those calls.
	/// </summary>
	IEnumerator WaitAndSetTimeScale()
	{
		yield return new WaitForSeconds( 2f );
	}
}

/// <summary>
/// Serves both as a level's target (kills, time limit, grid and AI setup) and, as
/// currentLevelStatus, as the running tally.
/// </summary>
[System.Serializable]
public class LevelConfig
{
	public CapsuleType rewardCapsule;
	public GridConfig gridConfigs;
	public bool spwanPlayerAtSpeficPosition;
	public int killNoOfOpponents;
	public List<AIConfig> aiConfigs;
	public float timeLimit = 120;


	/// <summary>
	/// Called on the target with the tally as argument; it returns true once the tally's kills
	/// reach the target's, so a target of 0 is met at once.
	/// </summary>
	public bool CompareLevelConfigWithMe( LevelConfig targetLevel )
	{
		if( killNoOfOpponents <= targetLevel.killNoOfOpponents )
		{
			return true;
		}
		return false;
	}
}


public class PlayerCellConditions
{
	public List<CellCondition> cellConditions;

	private int index;

	/// <summary>
	/// Cells (1,1), (1,2) and (2,1) always count; any other cell counts only if a condition lists
	/// it, and a null cellConditions list throws for those cells.
	/// </summary>
	public bool IsPlayerCell( int i, int j, int row, int column )
	{
		if( ( i == 1 && j == 1 ) || ( i == 1 && j == 2 ) || ( i == 2 && j == 1 ) )
		{
			return true;
		}
		foreach( CellCondition cellCondition in cellConditions )
		{
			if( i == cellCondition.targetI && j == cellCondition.targetJ )
			{
				return true;
			}
		}
		return false;
	}
}

public class CellCondition
{
	public int targetI;
	public int targetJ;
}
