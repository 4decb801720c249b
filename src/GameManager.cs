/*
 * Central match controller: it holds a static Instance, relays game-wide static events through
 * null-checked Raise methods, and spawns human and AI players for offline levels, online death
 * matches and team matches. Spawning starts from LevelManager.onLevelStart or
 * MultiPlayerGameManager.onNetworkStartGame, both subscribed in OnEnable. Each path rebuilds
 * connectedPlayers, places players on grid positions, then sets isGameRunning and raises
 * onGameStart. CheckForWinner later scans connectedPlayers after a 3-second wait and raises
 * onGameStop once, guarded by isResultDeclared. It also credits coins for broken bricks and
 * collected power ups according to betAmount, and caches cropped power-up textures at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bomberman.UI;
using Bomberman.VFX;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// These events are static, so they belong to the class rather than to one GameManager.
    /// Subscribers must detach themselves, as OnEnable and OnDisable do here. Each event has a
    /// matching Raise method below.
    /// </summary>
    public delegate void OnRespawnPlayer(PlayerNo pNo);
    public static event OnRespawnPlayer onRespawnPlayer;

    public delegate void OnRespwanThreadStart(int seconds);
    public static event OnRespwanThreadStart onRespwanThreadStart;

    public delegate void OnBombPlace();
    public static event OnBombPlace onBombPlace;

    public delegate void OnGameStart();
    public static event OnGameStart onGameStart;

    public delegate void OnPlayerDie();
    public static event OnPlayerDie onPlayerDie;

    public delegate void OnGameStop(bool itsTie, int winnerViewID);
    public static event OnGameStop onGameStop;

    public delegate void OnWallXRayPower(float wallXrayTime);
    public static event OnWallXRayPower onWallXRayPower;

    public delegate void OnPowerUpCollect(Power power);
    public static event OnPowerUpCollect onPowerUpCollect;

    public delegate void OnBricksBroken();
    public static event OnBricksBroken onBricksBroken;

    public delegate void OnMultipleBricksBroken(int bricks);
    public static event OnMultipleBricksBroken onMultipleBricksBroken;

    public delegate void OnManKilled();
    public static event OnManKilled onManKilled;

    public delegate void OnAIKilled();
    public static event OnAIKilled onAIKilled;

    public delegate void OnActiveShield();
    public static event OnActiveShield onActiveShield;

    public delegate void OnInvisibilityPower();
    public static event OnInvisibilityPower onInvisibilityPower;

    public delegate void OnBonusCoinCollected();
    public static event OnBonusCoinCollected onBonusCoinCollected;

    public float respawnModeGameTime = 5f;

    public static GameManager Instance;

    public GameMode gameMode;
    public MultiplayerGameMode multiplayerGameMode;

    public int entryFee;

    /// <summary>
    /// -1 means not assigned. ResetVariableForNetworkGame restores all three, and the network spawn
    /// methods fill in the local player's values.
    /// </summary>
    public int localPlayerTeamId = -1;
    public int localPlayerViewID = -1;

    public int crownPlayerViewID = -1;

    /// <summary>
    /// Is Game Running Status
    /// </summary>
    public bool isGameRunning;

    /// <summary>
    /// Is Bonus Round For Rivival Mode
    /// </summary>
    public bool isBonusRound;

    /// <summary>
    /// Coin Collect Animation When bricks Destory
    /// </summary>
    public GameObject collectCoin;

    /// <summary>
    /// Power UP Prefab
    /// Which Holds Power UP Values
    /// </summary>
    public GameObject power;

    public GameObject[] mixPowers;

    /// <summary>
    /// Static Coin Prefab
    /// </summary>
    public GameObject coin;

    /// <summary>
    /// World UI Holders 
    /// </summary>
    public Transform wordUI;

    /// <summary>
    /// All Powers On power Scriptable Object
    /// Which Holds Power UP Cross Hair Texuture
    /// </summary>
    public List<PowerSprite> powerSprites;

    /// <summary>
    /// All Special Powers Configs which Holds On this model
    /// </summary>
    public List<SpecialPowerConfigs> specialPowerConfigs;

    /// <summary>
    /// Holds Coin Counter Sprites for Coin particles
    /// </summary>
    public List<Sprite> coinCounterSprites;

    public List<IdealAnimations> idelAnimations;

    /// <summary>
    /// RootLevel Container Which Holds All Gameplay Stuffs
    /// </summary>
    public GameObject gamePlay;

    /// <summary>
    /// Every player spawned for the current match, human or AI, in spawn order. Winner checks and
    /// active counts scan this list, and each start path replaces it with a new one.
    /// </summary>
    public List<BomberManPhoton> connectedPlayers;

    /// <summary>
    /// Network Role In Several Modes
    /// </summary>
    public bool isLocalMultiplayer;

    /// <summary>
    /// Carbon Copy Of BomberMan For Create Bomberman Instace
    /// </summary>
    public GameObject bomberMan;

    /// <summary>
    /// Carbon Copy Of BomberManAI For Create BomberManAI Instace
    /// </summary>
    public GameObject bomberManAI;

    /// <summary>
    /// Carbon Copy Of Ghost that shows Valid Bomb position
    /// </summary>
    public GameObject ghost;

    /// <summary>
    /// AI-controlled players of the current offline level. ActiveLevelAIPlayer adds to it.
    /// </summary>
    public List<BomberManPhoton> aiPlayers = new List<BomberManPhoton>();

    /// <summary>
    /// Players that the AI can target
    /// </summary>
    public List<BomberManPhoton> aiTargets = new List<BomberManPhoton>();

    public bool IsPlayAsGuest;

    public int betAmount;

    public GameObject levelSelectionView;

    public GameObject bombBeltPrediction;

    internal int currentZone;
    internal int totalAiKilled;
    internal ReviveTemplate currentZoneReviveTemplate;
    internal int currentDeathReviveCounter;
    internal int currentTimeOverReviveCounter;
    

    /// <summary>
    /// Set when onGameStop is raised. The delayed winner checks skip while it is true, and each
    /// online start resets it to false.
    /// </summary>
    public bool isResultDeclared;

    public PlayerType pType;


    public static void RaiseOnRespawnPlayer(PlayerNo pNo)
    {
        // Invoking only when non-null makes raising with no subscribers a no-op. Every Raise
        // method below uses the same check.
        if (onRespawnPlayer != null)
        {
            onRespawnPlayer(pNo);
        }
    }

    public static void RaiseOnRespwanThreadStart(int seconds)
    {
        if (onRespwanThreadStart != null)
        {
            onRespwanThreadStart(seconds);
        }
    }

    /// <summary>
    /// After successfull Bomb is placed by player then this event is raelised
    /// </summary>
    public static void RaiseOnBombPlace()
    {
        if(onBombPlace != null)
        {
            onBombPlace();
        }
    }

    /// <summary>
    /// After successfull GameStart Via Lobby Then This Event Would Raised
    /// </summary> 
    public static void RaiseOnGameStart()
    {
        if(onGameStart != null)
        {
            onGameStart();
        }
    }

    /// <summary>
    /// This Event raised On Master Client After Collecting Player Died Event
    /// <see cref="BomberManPhoton"/>
    /// </summary>
    public static void RaiseOnPlayerDie()
    {
        if(onPlayerDie != null)
        {
            onPlayerDie();
        }
    }

    /// <summary>
    /// Raised when the game is stopped with a winner or a tie
    /// </summary>
    /// <param name="tie">True when the game ended in a draw</param>
    /// <param name="winnerViewID"> Declared player Photon ViewID or winning team</param>
    public static void RaiseOnGameStop(bool tie, int winnerViewID)
    {
        
        if(onGameStop != null)
        {
            onGameStop(tie,winnerViewID);
        }
    }

    /// <summary>
    /// Raised when the wall x-ray power is activated
    /// </summary>
    /// <param name="wallXrayTime"></param>
    public static void RaiseOnWallXRayPower(float wallXrayTime)
    {
        Debug.Log("ActivetedMe");
        if(onWallXRayPower != null)
        {
            onWallXRayPower(wallXrayTime);
        }
    }

    /// <summary>
    /// Raised when a power up is collected
    /// </summary>
    public static void RaiseOnPowerUpCollect(Power power)
    {
        if(onPowerUpCollect != null)
        {
            onPowerUpCollect(power);
        }
    }

    /// <summary>
    /// Evry brikc Destroyed then this Event riased on it's effected range
    /// Raised by <see cref="PhotonBomb"/>
    /// </summary>
    public static void RaiseOnBricksBroken()
    {
        if(onBricksBroken != null)
        {
            onBricksBroken();
        }
    }

    /// <summary>
    /// At once if Multiple bricks or crystals are destroyed
    /// then indirectly this event is raised then local bomberman
    /// avalibale bombs are droped to deffected count
    /// </summary>
    /// <param name="bricks"></param>
    public static void RaiseOnMultipleBricksBroken(int bricks)
    {
        if(onMultipleBricksBroken != null)
        {
            onMultipleBricksBroken(bricks);
        }
    }

    public static void RaiseOnManKilled()
    {
        if(onManKilled != null)
        {
            onManKilled();
        }
    }

    public static void RaiseOnAIKilled()
    {
        if(onAIKilled != null)
        {
            onAIKilled();
        }
    }

    public static void RaiseOnActiveShield()
    {
        if(onActiveShield != null)
        {
            onActiveShield();
        }
    }

    public static void RaiseOnInvisibilityPower()
    {
        if(onInvisibilityPower != null)
        {
            onInvisibilityPower();
        }
    }

    public static void RaiseOnBonusCoinCollected()
    {
        if(onBonusCoinCollected != null)
        {
            onBonusCoinCollected();
        }
    }

    void Awake()
    {
        // The most recent Awake takes Instance. NeverSleep keeps the device screen on during play.
        Instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Use this for initialization
    void Start()
    {
        AssignEachPowerTextures();
    }

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so the static events keep no
        // reference to a disabled or destroyed manager.
        MultiPlayerGameManager.onNetworkStartGame += OnNetworkStartGame;
        LevelManager.onLevelStart += LevelManager_onLevelStart;
    }

    void OnDisable()
    {
        MultiPlayerGameManager.onNetworkStartGame -= OnNetworkStartGame;
        LevelManager.onLevelStart -= LevelManager_onLevelStart;
    }

    public void CheckForWinner()
    {
        // StopCoroutine followed by StartCoroutine with the same name restarts the 3-second wait.
        // Several deaths in quick succession therefore lead to one check after the last of them.
        // Both calls must use the same string for the stop to find the running coroutine.
        if(Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
        {
            StopCoroutine("CheckForWinnerAfterWaitingTeamMode");
            StartCoroutine("CheckForWinnerAfterWaitingTeamMode");
        }
        else
        {
            StopCoroutine("CheckForWinnerAfterWaiting");
            StartCoroutine("CheckForWinnerAfterWaiting");
        }
    }


    public void DeclareWinnerTeam(int teamID)
    {
        Instance.isGameRunning = false;

        // onGameStop is raised before isResultDeclared is set, so its handlers still see the flag
        // as false.
        RaiseOnGameStop(false, teamID);
        isResultDeclared = true;

        // Stopping the pending team check keeps it from raising a second onGameStop after this
        // direct result.
        StopCoroutine("CheckForWinnerAfterWaitingTeamMode");
    }

    IEnumerator CheckForWinnerAfterWaitingTeamMode()
    {
        // Deaths within this wait are counted together, so two teams emptied by the same blast end
        // in a draw rather than a win.
        yield return new WaitForSeconds(3f);

        if(!isResultDeclared)
        {
            int teamOnePlayers = GetTeamActivePlayers(0);
            int teamTwoPlayers = GetTeamActivePlayers(1);

            Debug.Log("Team one : " + teamOnePlayers);
            Debug.Log("Team Two : " + teamTwoPlayers);

            // Both teams at 0 alive is a tie with -1. Only team 0 empty passes 1 as the winner,
            // and only team 1 empty passes 0. If both teams still have players, nothing is raised
            // and the match goes on.
            if(teamOnePlayers == teamTwoPlayers && teamOnePlayers == 0)
            {
                Debug.Log("Draw");

                Instance.isGameRunning = false;

                isResultDeclared = true;

                RaiseOnGameStop(true, -1);
            }
            else if(teamOnePlayers == 0)
            {
                Debug.Log("Win");

                Instance.isGameRunning = false;

                RaiseOnGameStop(false, 1);
                isResultDeclared = true;
            }
            else if(teamTwoPlayers == 0)
            {
                Debug.Log("Win");
                Instance.isGameRunning = false;

                RaiseOnGameStop(false, 0);
                isResultDeclared = true;
            }
        }
    }

    internal int GetTeamActivePlayers(int teamID)
    {
        // Counts living members of one team, skipping null entries. In Unity, destroyed objects
        // compare equal to null. Example: teamIDs 0, 0, 1 with the second team-0 player killed
        // gives 1 for team 0 and 1 for team 1.
        int activeCount = 0;

        foreach(BomberManPhoton bMan in connectedPlayers)
        {
            if(bMan != null)
            {
                if(bMan.playerInfo.teamID == teamID)
                {
                    if(!bMan.isKilled)
                    {
                        activeCount++;
                    }
                }
            }
        }
        return activeCount;
    }

    IEnumerator CheckForWinnerAfterWaiting()
    {
        yield return new WaitForSeconds(3f);

        if (!isResultDeclared)
        {
            // One pass counts dead players and remembers the last living one seen; that player
            // wins only when exactly one is alive. Example with 4 players: 3 killed means Count -
            // 1 == 3, so the survivor's view ID is sent. 4 killed is a draw, and 2 killed gives no
            // result yet.
            int killedCount = 0;

            BomberManPhoton lastMan = null;

            foreach(BomberManPhoton bMan in connectedPlayers)
            {
                if(bMan.isKilled)
                {
                    killedCount += 1;
                }
                else
                {
                    lastMan = bMan;
                }
            }

            if(connectedPlayers.Count - 1 == killedCount)
            {
                Debug.Log("Win");

                Instance.isGameRunning = false;

                RaiseOnGameStop(false, MultiPlayerGameManager.Instance.GetViewID(lastMan.playerNo));
                isResultDeclared = true;
            }
            else if(connectedPlayers.Count == killedCount)
            {
                Debug.Log("Draw");

                Instance.isGameRunning = false;

                isResultDeclared = true;

                RaiseOnGameStop(true, -1);
            }
        }
    }

    /// <summary>
    /// Using for ai Heuristic
    /// </summary>
    /// <returns></returns>
    public int GetActiveBomberMans()
    {
        // Counts every entry of connectedPlayers not flagged isKilled, across all teams.
        int counter = 0;

        foreach (BomberManPhoton bManPho in connectedPlayers)
        {
            if(!bManPho.isKilled)
            {
                counter++;
            }
        }
        return counter;
    }

    public void RespawnMeAfterTime(PlayerNo playerNo, int seconds)
    {
        // The countdown runs as a coroutine on this component. StopRespawnThread, or disabling the
        // object, cancels it before the respawn event fires.
        StartCoroutine(RespwanThread(playerNo, seconds));
    }

    IEnumerator RespwanThread(PlayerNo playerNo, int seconds)
    {
        // The duration is announced at once, but the player number is only raised after the full
        // wait.
        RaiseOnRespwanThreadStart(seconds);
        yield return new WaitForSeconds(seconds);

        RaiseOnRespawnPlayer(playerNo);
    }

    public void StopRespawnThread()
    {
        // StopAllCoroutines cancels every coroutine on this GameManager, including a pending
        // winner check, not only respawn timers.
        StopAllCoroutines();
    }

    public void ReloadScene()
    {
        // Static delegates on these managers are cleared before scene 0 is reloaded, because
        // static events keep their subscribers across scene loads. The collection and
        // UnloadUnusedAssets then release what the old scene held.
        FirebaseManager.ClearDelegates();
        LoadingView.ClearDelegates();
        PlayerProgressObservers.ClearPlayerProgressObservers();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    void LevelManager_onLevelStart(LevelConfig level)
    {
        // In an offline level the local human is always spawn index 0 and PLAYER1, and the AIs
        // follow.
        gameMode = GameMode.OFFLINE;
        Instance.connectedPlayers = new List<BomberManPhoton>();
        UIManager.Instance.pNo = PlayerNo.PLAYER1;

        aiPlayers = new List<BomberManPhoton>();

        ActiveLevelPlayer(0, pType, true);

        // The configs are shuffled first, so the AI placed at each spawn depends on the new order.
        // With spwanPlayerAtSpeficPosition set, each config uses its own spawnIndex. Otherwise
        // config i takes index i + 1, so three AIs go to 1, 2 and 3 after the human at 0.
        level.aiConfigs.Shuffle();
        for (int i = 0; i < level.aiConfigs.Count; i++)
        {
            if(level.spwanPlayerAtSpeficPosition)
            {
                ActiveLevelAIPlayer(level.aiConfigs[i].spawnIndex, level.aiConfigs[i]);
            }
            else
            {
                ActiveLevelAIPlayer(i + 1, level.aiConfigs[i]);
            }
        }

        // Both flags are set before onGameStart, so listeners see a running game.
        MultiPlayerGameManager.Instance.isGameStarted = true;
        isGameRunning = true;

        RaiseOnGameStart();
    }

    public void ActiveLevelPlayer(int playerIndex, PlayerType pType, bool isMine = false)
    {
        // aiTargets is emptied and then holds only this player, so each call replaces the AI
        // target list with the newest human.
        aiTargets.Clear();

        GameObject obj = Instantiate(bomberMan, GridGenerator.Instance.GetPlayerPositionBasedOnGrid(playerIndex), Quaternion.identity);
        obj.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
        BomberManPhoton bMan = obj.GetComponent<BomberManPhoton>();
        MainCamera.Instance.targetPlayer = obj.transform;
        aiTargets.Add(bMan);
        bMan.playerType = pType;
        // playerIndex serves as the PlayerNo value and as the index into nameLabels and colors, so
        // it must be within the range of both lists.
        bMan.playerNo = (PlayerNo)playerIndex;
        bMan.isMine = isMine;
        bMan.SetupInputDelagates();
        bMan.SetInitialPowerUpgrade();

        bMan.playerInfo.playerName = UIManager.Instance.nameLabels[playerIndex];
        bMan.playerInfo.SetNameForLevel("You", playerIndex);


        bMan.bombBlastParticleColor = MultiPlayerGameManager.Instance.colors[playerIndex];

        bMan.GetComponent<BomberManAnimationController>().SetAnimationSprites(pType);

        // GetVFX supplies a component type chosen by the player type, which is added to the object
        // at runtime.
        bMan.gameObject.AddComponent(VFXFactory.GetVFX(pType));

        connectedPlayers.Add(bMan);

        if (isMine)
        {
            bMan.AnimateMyPlayer();
        }
    }

    public void ActiveLevelAIPlayer(int playerIndex, AIConfig config)
    {
        // AI players go into aiPlayers and connectedPlayers but not into aiTargets, and they never
        // become the camera target.
        GameObject obj = Instantiate(bomberManAI, GridGenerator.Instance.GetPlayerPositionBasedOnGrid(playerIndex), Quaternion.identity);
        obj.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
        BomberManPhoton bMan = obj.GetComponent<BomberManPhoton>();
        aiPlayers.Add(bMan);

        bMan.isAIMan = true;
        bMan.playerNo = (PlayerNo)playerIndex;
        bMan.isMine = false;

        bMan.playerInfo.playerName = UIManager.Instance.nameLabels[playerIndex];
        bMan.playerInfo.SetNameForLevel("AI", playerIndex, true);

        bMan.playerType = config.playerType;

        bMan.GetComponent<BomberManAI>().aiConfigs = config;


        bMan.GetComponent<BomberManAnimationController>().SetAiAnimation(config.playerType);

        bMan.bombBlastParticleColor = MultiPlayerGameManager.Instance.colors[playerIndex];

        bMan.gameObject.AddComponent(VFXFactory.GetVFX(config.playerType));

        connectedPlayers.Add(bMan);
        // Input delegates are wired last, after aiConfigs has been assigned on the BomberManAI
        // component.
        bMan.SetupInputDelagates();

    }

    /// <summary>
    /// Called When master client  StartLobby and Updated all player lobby property
    /// </summary>
    /// <param name="playerNo"></param>
    void OnNetworkStartGame(int playerNo)
    {
        // Resetting the -1 markers first means only the local player's spawn below writes real
        // IDs.
        ResetVariableForNetworkGame();
        if(Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
        {
            OnTeamMode(playerNo);
        }
        else
        {
            OnDeathMode(playerNo);
        }
    }

    private void ResetVariableForNetworkGame()
    {
        localPlayerTeamId = -1;
        localPlayerViewID = -1;
        crownPlayerViewID = -1;
    }

    void OnDeathMode(int playerNo)
    {
        isResultDeclared = false;

        Instance.gameMode = GameMode.ONLINE;
        Instance.connectedPlayers = new List<BomberManPhoton>();

        //Updating Localplayer at first
        UIManager.Instance.pNo = (PlayerNo)playerNo;

        // Local multiplayer spawns the configured maximum; online play spawns one player per
        // member of the Photon room.
        int localMaxPlayers = Instance.isLocalMultiplayer ? MultiPlayerGameManager.Instance.maxPlayersInLocalMultiplayer : PhotonNetwork.room.playerCount;

        // GetRange copies the first localMaxPlayers spawn points into a new list, so shuffling it
        // leaves photonPositions in order. Player i then takes poss[i].
        List<Vector3> poss = MultiPlayerGameManager.Instance.photonPositions.GetRange(0, localMaxPlayers);

        GridGenerator.Instance.Shuffle(poss);

        for (int i = 0; i < localMaxPlayers; i++)
        {
            // Only the slot equal to the local playerNo is spawned with isMine set; every other
            // slot is a remote player.
            if (playerNo == i)
            {
                ActivePlayerOverNetworkForDeathMode(i, poss, true);
            }
            else
            {
                ActivePlayerOverNetworkForDeathMode(i, poss, false);
            }
        }

        MultiPlayerGameManager.Instance.isGameStarted = true;
        isGameRunning = true;

        RaiseOnGameStart();
    }

    void OnTeamMode(int playerNo)
    {
        isResultDeclared = false;

        Instance.gameMode = GameMode.ONLINE;
        Instance.connectedPlayers = new List<BomberManPhoton>();

        //Updating Localplayer at first
        UIManager.Instance.pNo = (PlayerNo)playerNo;

        int localMaxPlayers = Instance.isLocalMultiplayer ? MultiPlayerGameManager.Instance.maxPlayersInLocalMultiplayer : PhotonNetwork.room.playerCount;

        List<Vector3> teamOnePosition = new List<Vector3>();
        List<Vector3> teamTwoPosition = new List<Vector3>();

        // Spawn points alternate between teams by index: even indices go to team 0 and odd ones to
        // team 1, each capped at that team's size. Example: 6 points with teams of 2 and 2 give
        // team 0 points 0 and 2 and team 1 points 1 and 3, leaving points 4 and 5 unused.
        for(int i = 0;i<MultiPlayerGameManager.Instance.photonPositions.Count;i++)
        {
            if((i % 2) == 0)
            {
                if(MultiPlayerGameManager.Instance.GetTeamLength(0) > teamOnePosition.Count)
                {
                    teamOnePosition.Add(MultiPlayerGameManager.Instance.photonPositions[i]);
                }
            }
            else
            {
                if(MultiPlayerGameManager.Instance.GetTeamLength(1) > teamTwoPosition.Count)
                {
                    teamTwoPosition.Add(MultiPlayerGameManager.Instance.photonPositions[i]);
                }
            }
        }

        GridGenerator.Instance.Shuffle(teamOnePosition);
        GridGenerator.Instance.Shuffle(teamTwoPosition);

        // Each player takes and removes the first point of its team's shuffled list, so teammates
        // never share a point. Each team list needs at least one point per team member.
        for (int i = 0; i < localMaxPlayers; i++)
        {
            if (playerNo == i)
            {
                if(MultiPlayerGameManager.Instance.GetBmanNetworkPlayer(i).teamID==0)
                {
                    Vector3 teamOnePlayerPosition = teamOnePosition[0];
                    teamOnePosition.RemoveAt(0);

                    ActivePlayerOverNetworkForTeamMode(i, teamOnePlayerPosition, true);
                }
                else
                {
                    Vector3 teamTwoPlayerPosition = teamTwoPosition[0];
                    teamTwoPosition.RemoveAt(0);


                    ActivePlayerOverNetworkForTeamMode(i, teamTwoPlayerPosition, true);
                }
            }
            else
            {
                if (MultiPlayerGameManager.Instance.GetBmanNetworkPlayer(i).teamID == 0)
                {
                    Vector3 teamOnePlayerPosition = teamOnePosition[0];
                    teamOnePosition.RemoveAt(0);

                    ActivePlayerOverNetworkForTeamMode(i, teamOnePlayerPosition, false);
                }
                else
                {
                    Vector3 teamTwoPlayerPosition = teamTwoPosition[0];
                    teamTwoPosition.RemoveAt(0);

                    ActivePlayerOverNetworkForTeamMode(i, teamTwoPlayerPosition, false);
                }
            }
        }

        MultiPlayerGameManager.Instance.isGameStarted = true;
        isGameRunning = true;

        RaiseOnGameStart();
    }

    void AssignEachPowerTextures()
    {
        // Runs once from Start. For each Power other than NONE that has a sprite, the sprite's
        // region is cropped into its own texture and stored on the matching powerSprites entry,
        // which GetPowerTexture later returns.
        foreach (Power power in System.Enum.GetValues(typeof(Power)))
        {
            if (power != Power.NONE)
            {
                Sprite s = GetPowerSprite(power);
                if (s != null)
                {
                    Texture2D texture = GetTextureFromSprite(s);
                    try
                    {
                        // The entry is read, changed and written back at the same index. If
                        // PowerSprite is a struct, changing the copy alone would leave the list
                        // unchanged.
                        int index = powerSprites.FindIndex(x => x.power == power);
                        PowerSprite powerSprite = powerSprites[index];
                        powerSprite.powerTexture = texture;
                        powerSprites[index] = powerSprite;
                    }
                    catch (System.ArgumentNullException)
                    {
                        Debug.Log("Texture not found");
                    }
                }
            }
        }
    }

    public Texture2D GetPowerTexture(Power power)
    {
        // Returns the texture cached by AssignEachPowerTextures, or null when no entry matches or
        // before Start has run.
        for (int i = 0; i < powerSprites.Count; i++)
        {
            if (powerSprites[i].power == power)
            {
                return powerSprites[i].powerTexture;
            }
        }
        return null;
    }

    public void ActivePlayerOverNetworkForDeathMode(int playerIndex,List<Vector3> gridPositions, bool isMine = false)
    {
        // gridPositions is indexed by playerIndex, so the shuffled list must hold one point per
        // player.
        GameObject obj = Instantiate(bomberMan, gridPositions[playerIndex], Quaternion.identity);
        obj.transform.parent = GridGenerator.Instance.gamePlayObjectParent;

        BomberManPhoton bMan = obj.GetComponent<BomberManPhoton>();

        bMan.playerNo = (PlayerNo)playerIndex;
        // Upgrade level, character type and name all come from MultiPlayerGameManager under the
        // same playerIndex.
        bMan.SetInitialUpgradePowerValues(MultiPlayerGameManager.Instance.GetBmanNetworkPlayer(playerIndex).upgradeLevel);
        bMan.isMine = isMine;
        bMan.playerType = MultiPlayerGameManager.Instance.GetPlayerCharacterType(playerIndex);
        bMan.SetupInputDelagates();

        bMan.playerInfo.playerName = UIManager.Instance.nameLabels[playerIndex];
        bMan.playerInfo.SetNameForDeathMode(MultiPlayerGameManager.Instance.GetPlayerNameByViewID(playerIndex), playerIndex);

        bMan.bomberManAnimationController.SetAnimationSprites(MultiPlayerGameManager.Instance.GetPlayerCharacterType(playerIndex));

        bMan.gameObject.AddComponent(VFXFactory.GetVFX(MultiPlayerGameManager.Instance.GetPlayerCharacterType(playerIndex)));

        bMan.bombBlastParticleColor = MultiPlayerGameManager.Instance.colors[playerIndex];

        if (isMine)
        {
            MainCamera.Instance.targetPlayer = bMan.transform;
            bMan.AnimateMyPlayer();
            // Only the local player sets the camera target and localPlayerViewID.
            localPlayerViewID = MultiPlayerGameManager.Instance.GetViewID(bMan.playerNo);
        }
        connectedPlayers.Add(bMan);
    }

    public void ActivePlayerOverNetworkForTeamMode(int playerIndex, Vector3 gridPositions, bool isMine = false)
    {
        GameObject obj = Instantiate(bomberMan, gridPositions, Quaternion.identity);
        obj.transform.parent = GridGenerator.Instance.gamePlayObjectParent;

        BomberManPhoton bMan = obj.GetComponent<BomberManPhoton>();

        bMan.playerNo = (PlayerNo)playerIndex;
        bMan.SetInitialUpgradePowerValues(MultiPlayerGameManager.Instance.GetBmanNetworkPlayer(playerIndex).upgradeLevel);
        bMan.isMine = isMine;
        bMan.playerType = MultiPlayerGameManager.Instance.GetPlayerCharacterType(playerIndex);
        bMan.SetupInputDelagates();

        bMan.playerInfo.playerName = UIManager.Instance.nameLabels[playerIndex];
        bMan.playerInfo.SetNameForTeamMode(MultiPlayerGameManager.Instance.GetPlayerNameByViewID(playerIndex), playerIndex, MultiPlayerGameManager.Instance.GetPlayerTeamID(playerIndex));

        bMan.bomberManAnimationController.SetAnimationSprites(MultiPlayerGameManager.Instance.GetPlayerCharacterType(playerIndex));


        bMan.gameObject.AddComponent(VFXFactory.GetVFX(MultiPlayerGameManager.Instance.GetPlayerCharacterType(playerIndex)));

        bMan.bombBlastParticleColor = MultiPlayerGameManager.Instance.colors[playerIndex];
        
        if (isMine)
        {
            MainCamera.Instance.targetPlayer = bMan.transform;
            bMan.AnimateMyPlayer();
            localPlayerViewID = MultiPlayerGameManager.Instance.GetViewID(bMan.playerNo);
            // Team mode also records the local team, which the other players' team IDs can be
            // compared against.
            localPlayerTeamId = MultiPlayerGameManager.Instance.GetPlayerTeamID(playerIndex);
        }
        connectedPlayers.Add(bMan);
    }

    public void ActiveBonusLevelPlayer(int playerIndex)
    {
        // The bonus-level player is always local, is placed at photonPositions[playerIndex] and is
        // tinted through its SpriteRenderer. Unlike the other spawn methods, it is not added to
        // connectedPlayers.
        GameObject obj = Instantiate(bomberMan, MultiPlayerGameManager.Instance.photonPositions[playerIndex], Quaternion.identity);
        obj.transform.parent = GridGenerator.Instance.gamePlayObjectParent;

        BomberManPhoton bMan = obj.GetComponent<BomberManPhoton>();

        bMan.playerNo = (PlayerNo)playerIndex;
        bMan.isMine = true;
        bMan.SetupInputDelagates();

        bMan.playerInfo.playerName = UIManager.Instance.nameLabels[playerIndex];
        bMan.playerInfo.SetBonusLevelPlayerName(PhotonNetwork.playerName, playerIndex);
        bMan.GetComponent<SpriteRenderer>().color = MultiPlayerGameManager.Instance.colors[playerIndex];

        bMan.AnimateMyPlayer();
    }

    public void GenerateGhost(Vector3 pos)
    {
        GameObject obj = Instantiate(ghost, pos, Quaternion.identity);
        // Ghosts are parented under the static wall container rather than the gameplay object
        // parent.
        obj.transform.parent = GridGenerator.Instance.staticWallParent;
    }

    public int GetBrickPriceCoin()
    {
        // Coin reward per broken brick by bet: 200 gives 1, 500 gives 3, 1000 gives 5, and any
        // other amount gives 0.
        if (betAmount == 200)
        {
            return 1;
        }
        else if (betAmount == 500)
        {
            return 3;
        }
        else if (betAmount == 1000)
        {
            return 5;
        }
        return 0;
    }

    public int GetPowerUpPriceCoin()
    {
        // Coin reward per power up by bet: 200 gives 3, 500 gives 5, 1000 gives 10, and any other
        // amount gives 0.
        if (betAmount == 200)
        {
            return 3;
        }
        else if (betAmount == 500)
        {
            return 5;
        }
        else if (betAmount == 1000)
        {
            return 10;
        }
        return 0;
    }

    public void GenerateCoinCollectAnimationFromBirck(Vector3 position)
    {
        int playerPrice = GetBrickPriceCoin();

        GameObject obj = Instantiate(collectCoin, position, Quaternion.identity);
        obj.transform.parent = wordUI;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        obj.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "+" + playerPrice;

        // Both popup children are scaled by a lerp with t = price / 10: 0 coins gives 0.75, 1
        // gives 0.8, 5 gives 1.0 and 10 gives 1.25. Lerp clamps t, so prices above 10 stay at
        // 1.25.
        obj.transform.GetChild(0).GetChild(0).localScale = Vector3.Lerp(Vector3.one * 0.75f, Vector3.one * 1.25f, playerPrice / 10f);
        obj.transform.GetChild(0).GetChild(1).localScale = Vector3.Lerp(Vector3.one * 0.75f, Vector3.one * 1.25f, playerPrice / 10f);


        // Coins are credited at once rather than when the popup ends, and the update event carries
        // the new total. The popup is destroyed after 1 second.
        DataManager.Instance.UserData.UserCoins += playerPrice;
        DataManager.RaiseOnUserCoinUpdate(DataManager.Instance.UserData.UserCoins);

        Destroy(obj, 1f);
    }

    public void GenerateCoinCollectAnimationFromPowerup(Vector3 position)
    {
        int playerPrice = GetPowerUpPriceCoin();

        // Unlike the brick popup, which appears on the position, this one is spawned 8 units to
        // its right.
        GameObject obj = Instantiate(collectCoin, position + Vector3.right * 8f, Quaternion.identity);
        obj.transform.parent = wordUI;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        obj.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "+" + playerPrice;

        obj.transform.GetChild(0).GetChild(0).localScale = Vector3.Lerp(Vector3.one * 0.75f, Vector3.one * 1.25f, playerPrice / 10f);
        obj.transform.GetChild(0).GetChild(1).localScale = Vector3.Lerp(Vector3.one * 0.75f, Vector3.one * 1.25f, playerPrice / 10f);

        DataManager.Instance.UserData.UserCoins += playerPrice;
        DataManager.RaiseOnUserCoinUpdate(DataManager.Instance.UserData.UserCoins);
        Destroy(obj, 1f);
    }

    public void StartLevelGame(LevelConfig level)
    {
        // gamePlay is switched on only when no GridGenerator instance exists yet. The grid is
        // generated before the level start is raised.
        if (!GridGenerator.Instance)
        {
            gamePlay.SetActive(true);
        }

        GUIManager.Instance.levelStatusView.ShowView();
        GridGenerator.Instance.GenerateOfflineLevel(level);
        MultiPlayerGameManager.Instance.isGameRunning = true;

        LevelManager.RaiseOnLevelStart(level);
    }

    public void OnAiDestroy()
    {
        if (aiPlayers.Count == 0)
        {
        }
    }

    public SpecialPowerConfigs GetSpecialPowerConfig(PlayerType type)
    {
        // Linear search by PlayerType. When no config matches, a new SpecialPowerConfigs is
        // returned instead of null.
        for (int i = 0; i < specialPowerConfigs.Count; i++)
        {
            if(specialPowerConfigs[i].specialPower == type)
            {
                return specialPowerConfigs[i];
            }
        }
        return new SpecialPowerConfigs();
    }

    public Sprite GetPowerSprite(Power power)
    {
        // The first matching entry wins, and null means the power has no sprite.
        // AssignEachPowerTextures skips such powers.
        foreach (PowerSprite ps in powerSprites)
        {
            if (ps.power == power)
            {
                return ps.sprite;
            }
        }
        return null;
    }

    public Color GetPowerSpriteColor(Power power)
    {
        // Color.white is the fallback for a power without an entry.
        for (int i = 0; i < powerSprites.Count; i++)
        {
            if (powerSprites[i].power == power)
            {
                return powerSprites[i].powerColor;
            }
        }
        return Color.white;
    }

    public Texture2D GetTextureFromSprite(Sprite sprite)
    {
        // Copies the sprite's rectangle out of its shared texture into a new texture. The rect is
        // truncated to ints.
        Texture2D textur = sprite.texture;
        Rect textureRect = sprite.textureRect;
        return CropTexture(textur, (int)textureRect.x, (int)textureRect.y, (int)textureRect.width, (int)textureRect.height);

    }
    Texture2D CropTexture(Texture2D pSource, int left, int top, int width, int height)
    {
        // A negative offset shrinks the size by the overhang, and a rect that runs past the right
        // or upper edge is cut at the border. Example on a 64-wide source: left -4 with width 20
        // gives left 0 and width 16, and left 60 with width 10 gives width 4.
        if (left < 0)
        {
            width += left;
            left = 0;
        }

        if (top < 0)
        {
            height += top;
            top = 0;
        }

        if (left + width > pSource.width)
        {
            width = pSource.width - left;
        }

        if (top + height > pSource.height)
        {
            height = pSource.height - top;
        }

        // If no area is left after clamping, the method returns null.
        if (width <= 0 || height <= 0)
        {
            return null;
        }

        // GetPixels(0) returns mip level 0 as one row-major array starting at the bottom row, and
        // the source texture must be readable for this call. Row y of the crop therefore starts at
        // (y + top) * source width + left. Example: width 64, top 2 and left 3 put the first row
        // at index 131.
        Color[] aSourceColor = pSource.GetPixels(0);
        Texture2D oNewTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);

        //*** Make New
        int oSize = width * height;
        Color[] aColor = new Color[oSize];

        int pixelCount = 0;
        for (int y = 0; y < height; y++)
        {
            int pos = ((y + top) * pSource.width) + left;
            for (int x = 0; x < width; x++)
            {
                aColor[pixelCount++] = aSourceColor[pos++];
            }
        }

        //*** Set Pixels
        oNewTexture.SetPixels(aColor);
        // Apply uploads the pixels set above to the new texture; until then they exist only in CPU
        // memory.
        oNewTexture.Apply();

        //*** Return
        return oNewTexture;
    }
}
