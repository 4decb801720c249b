/*
 * Coordinates multiplayer matches for both Photon rooms and legacy Unity local-network sessions
 * from one singleton component. SetNetwork chooses an INetwork implementation and swaps in the
 * matching RPC receiver component, and every Send method then goes through that connection. The
 * host starts a match by fixing player order in viewIDs, where list index equals PlayerNo, and by
 * broadcasting a level seed with a grid size chosen from the player count. The local-network
 * roster, networkConnectedPlayers, is keyed by each NetworkPlayer's string form, and the server
 * rebroadcasts the whole roster whenever it changes. Incoming network events reach gameplay code
 * through the static Raise methods and events.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TAG.LocalNetwork.Peer2Peer;

public class MultiPlayerGameManager : Photon.MonoBehaviour
{
    public bool isGameStarted=true;
    /// <summary>
    /// Singleton reference, assigned in Awake; the static Send wrappers and other scripts reach the
    /// manager through it.
    /// </summary>
    public static MultiPlayerGameManager Instance;
    public delegate void OnNetworkNameBManReceived(string playerId,BManNetworkPlayer player);
    /// <summary>
    /// The events are static, so their subscriptions outlive any one instance and survive scene
    /// changes until they are removed explicitly.
    /// </summary>
    public static event OnNetworkNameBManReceived onNetworkBManReceived;
    public delegate void OnNetworkNameUpdateBManReceived(string playerId,BManNetworkPlayer player);
    public static event OnNetworkNameUpdateBManReceived onNetworkNameUpdateBManReceived;
    public delegate void OnNetworkAllBManPlayerReceived(Dictionary<string,BManNetworkPlayer> players);
    public static event OnNetworkAllBManPlayerReceived onNetworkAllBManPlayerReceived;
    public delegate void OnNetworkServerHit(Vector3 velocity);
    public static event OnNetworkServerHit onNetworkServerHit;
    public delegate void OnNetworkBatPosition(Vector3 position);
    public static event OnNetworkBatPosition onNetworkBatPosition;

    public delegate void OnNetwrokStartGame(int playerNo);
    public static event OnNetwrokStartGame onNetworkStartGame;
    public delegate void OnNetwrokStartGameTimeCounter(int seconds);
    public static event OnNetwrokStartGameTimeCounter onNetworkStartGameTimeCounter;

    public delegate void OnNetworkInputSide(MovementSide side);
    public static event OnNetworkInputSide onNetworkInputSide;
    public delegate void OnNetworkBomb(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide side);
    public static event OnNetworkBomb onNetworkBomb;
    public delegate void OnNetworkBrick(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide side);
    public static event OnNetworkBrick onNetworkBrick;

    public delegate void OnNetworkBrickBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    public static event OnNetworkBrickBullet onNetworkBrickBullet;
    public delegate void OnNetworkBombBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    public static event OnNetworkBombBullet onNetworkBombBullet;
    public delegate void OnNetworkPlayerBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    public static event OnNetworkPlayerBullet onNetworkPlayerBullet;
    public delegate void OnNetworkLaserBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side);
    public static event OnNetworkLaserBullet onNetworkLaserBullet;



    public delegate void OnNetworkPosition(Vector3 pos);
    public static event OnNetworkPosition onNetworkPosition;

    public delegate void OnNetworkManKilled(Vector3 pos, PlayerNo no, PlayerNo killerNo);
    public static event OnNetworkManKilled onNetworkManKilled;


    public delegate void OnNetworkRespawnPlayer(PlayerNo no, Vector3 pos);
    public static event OnNetworkRespawnPlayer onNetworkRespawnPlayer;


    public delegate void OnNetworkPositionAndSide(Vector3 pos, MovementSide side, PlayerNo no);
    public static event OnNetworkPositionAndSide onNetworkPositionAndSide;

    public delegate void OnNetworkPowerUpdate(Power power, PlayerNo no);
    public static event OnNetworkPowerUpdate onNetworkPowerUpdate;


    public delegate void OnNetworkPlayerDisconnect(PlayerNo no);
    public static event OnNetworkPlayerDisconnect onNetworkPlayerDisconnect;

    public delegate void OnReversePowerControl(PlayerNo pNo);
    public static event OnReversePowerControl onReversePowerControl;

    public delegate void OnMixCharacterPower(PlayerNo pNo,int characterIndex, float powerTime, float powerStrength);
    public static event OnMixCharacterPower onMixCharacterPower;

    public delegate void OnSlowMotion(PlayerNo pNo, float powerTime, float powerStrength);
    public static event OnSlowMotion onSlowMotion;

    public delegate void OnNetworkShieldActive(PlayerNo pNo);
    public static event OnNetworkShieldActive onNetworkShieldActive;

    public delegate void OnNetworkInvisibleActive(PlayerNo pNo);
    public static event OnNetworkInvisibleActive onNetworkInvisibleActive;

    public delegate void OnNetworkShieldDeactivation(PlayerNo pNo);
    public static event OnNetworkShieldDeactivation onNetworkShieldDeactivation;


    public delegate void OnNetworkUniversalBombBlast();
    public static event OnNetworkUniversalBombBlast onNetworkUniversalBombBlast;

    public delegate void OnNetworkCrownDrop(Vector3 crownPos, PlayerNo playerNo);
    public static event OnNetworkCrownDrop onNetworkCrownDrop;


    /// <summary>
    /// Indexed by the level index, which is clamped to 0..6, so these two lists and defaultRows
    /// must each hold at least seven entries.
    /// </summary>
    public List<int> defaultColumns;
    public List<int> defaultRows;
    public List<PhotonPlayer> photonPlayers;
    public List<NetworkPlayer> networkPlayers;
   
    /// <summary>
    /// Spawn positions filled in by SetGridPlayersPostion; the list must already hold 14 elements,
    /// because indexed assignment on a List cannot grow it.
    /// </summary>
    public List<Vector3> photonPositions;
    public Color[] colors;
    public GridGenerator gridGenerator;
    public List<string> playerNames;
    public NetworkView nView;
    
    public int maxPlayersInLocalMultiplayer;
    public bool isGameRunning = false;
    /// <summary>
    /// Local-network roster keyed by NetworkPlayer.ToString(), which is the same number that
    /// viewIDs stores as an int, so lookups build the key with string.Empty + viewIDs[i].
    /// </summary>
    public Dictionary<string,BManNetworkPlayer> networkConnectedPlayers=new Dictionary<string, BManNetworkPlayer>();
	/// <summary>
	/// Null until SetNetwork runs, so any Send call made before then throws a
	/// NullReferenceException.
	/// </summary>
	internal INetwork networkConnection;
	internal int gridConfirmationCount;
	internal List<PhotonPlayer> cashedPlayers;
	/// <summary>
	/// Position in this list is the PlayerNo; the value is a Photon player ID or a parsed
	/// NetworkPlayer number, and GetViewID and the disconnect handlers translate between the two.
	/// </summary>
	public List<int> viewIDs;

    /// <summary>
    /// The GameManager flag is set first, because later lookups such as GetPlayerNameByViewID
    /// branch on it. Only one RPC receiver component is kept so that RPCs are handled by the
    /// transport in use; Destroy only takes effect at the end of the frame, so the old component
    /// lingers briefly.
    /// </summary>
    public void SetNetwork(bool isLocal)
    {
        GameManager.Instance.isLocalMultiplayer = isLocal;

        if (isLocal)
        {
            networkConnection = new LocalNetworkConnection(nView);
            if (this.GetComponent<PhotonNetworkRPC>() != null)
                Destroy(this.GetComponent<PhotonNetworkRPC>());
            if (this.GetComponent<LocalNetworkRPC>() == null)
                this.gameObject.AddComponent<LocalNetworkRPC>();
        }
        else
        {

            networkConnection = new PhotonNetworkConnection(photonView);
            if (this.GetComponent<LocalNetworkRPC>() != null)
                Destroy(this.GetComponent<LocalNetworkRPC>());
            if (this.GetComponent<PhotonNetworkRPC>() == null)
                this.gameObject.AddComponent<PhotonNetworkRPC>();

        }

        
    }

	/// <summary>
	/// Spawn points are computed once here, so they reflect the gridGenerator dimensions at Awake
	/// time; changing the grid size later needs another call.
	/// </summary>
	public void Awake()
    {
        Instance = this;
	    SetGridPlayersPostion();
    }

	/// <summary>
	/// Positions 0-3 are the corners and 4-7 the edge midpoints, at distances of (n-1)*4; positions
	/// 8-13 are three per side at (n+1)*2. For example, with 7 columns and 5 rows, index 0 is
	/// (-24,16), index 5 is (24,0), and index 9 is (-16,12).
	/// </summary>
	public void SetGridPlayersPostion()
	{

		int offsetv = (gridGenerator.gridColums - 1) * 4;
		int offseth = (gridGenerator.gridRows - 1) * 4;
		
		photonPositions[0] = new Vector3(-offsetv, offseth, 0);
		photonPositions[1] = new Vector3(offsetv, -offseth, 0);
		photonPositions[2] = new Vector3(-offsetv, -offseth, 0);
		photonPositions[3] = new Vector3(offsetv, offseth, 0);
		
		photonPositions[4] = new Vector3(-offsetv, 0, 0);
		photonPositions[5] = new Vector3(offsetv, 0, 0);
		photonPositions[6] = new Vector3(0, offseth, 0);
		photonPositions[7] = new Vector3(0, -offseth, 0);
		
		offsetv = (gridGenerator.gridColums + 1) * 2;
		offseth = (gridGenerator.gridRows + 1) * 2;
		
		photonPositions[8] = new Vector3(-offsetv, 0, 0);
		photonPositions[9] = new Vector3(-offsetv, offseth, 0);
		photonPositions[10] = new Vector3(-offsetv, -offseth, 0);
		
		photonPositions[11] = new Vector3(offsetv, 0, 0);
		photonPositions[12] = new Vector3(offsetv, offseth, 0);
		photonPositions[13] = new Vector3(offsetv, -offseth, 0);
	}


    void Start()
    {


    }

    public void OnGUI()
    {
    }
   
    /// <summary>
    /// Subscriptions to static events must be removed in OnDisable, otherwise a destroyed instance
    /// stays referenced and its handlers keep firing.
    /// </summary>
    void OnEnable()
    {
        GameManager.onGameStart += OnGameStart;
        GameManager.onGameStop += OnGameStop;
        onNetworkAllBManPlayerReceived += MultiPlayerGameManager_onNetworkAllBManPlayerReceived;
        MultiPlayerGameManager.onNetworkBManReceived += MultiPlayerGameManager_onNetworkBmanReceived;
        onNetworkNameUpdateBManReceived += MultiPlayerGameManager_onNetworkNameUpdateBManReceived;

    }
    void OnDisable()
    {
        GameManager.onGameStart -= OnGameStart;
        GameManager.onGameStop -= OnGameStop;
        onNetworkAllBManPlayerReceived -= MultiPlayerGameManager_onNetworkAllBManPlayerReceived;
        MultiPlayerGameManager.onNetworkBManReceived -= MultiPlayerGameManager_onNetworkBmanReceived;
        onNetworkNameUpdateBManReceived -= MultiPlayerGameManager_onNetworkNameUpdateBManReceived;
    }   


    /// <summary>
    /// Pausing mid-match disconnects and reloads scene 0, since a paused client cannot keep up with
    /// the other players; the check reads GameManager's isGameRunning flag, not this component's
    /// field.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus && GameManager.Instance.isGameRunning)
        {
            NetworkManager.Instance.DisconnectFromNetwork();

            Application.LoadLevel(0);
        }
    }

    void OnGameStart()
    {
        isGameRunning = true;
        CloseRoom();
    }

    /// <summary>
    /// The server clears every player's hero choice so that all players pick again, then broadcasts
    /// the updated roster to all clients.
    /// </summary>
    void OnGameStop(bool itsTie, int winnerID)
    {
        
        isGameRunning = false;
        if (Network.isServer) {
            foreach (var player in networkConnectedPlayers) {
                player.Value.isHeroSelected=false;
            }
            SendAllNetworkNames();
        }
    }

	/// <summary>
	/// With zero allowed connections, the legacy server refuses new clients while a match runs;
	/// OpenRoom sets the limit back to 14.
	/// </summary>
	private void CloseRoom()
	{
        if (Network.isServer)
            Network.maxConnections = 0;
	}

	public void OpenRoom()
	{
        if (Network.isServer)
            Network.maxConnections = 14;
	}

	/// <summary>
	/// SetNetwork must run before SendSeed so that the seed goes out over Photon. Player count maps
	/// to a level index, for example 4 players gives index 2 and 9 players is clamped to 6.
	/// Random.Range with int bounds gives seeds 0..4999. Closing the room stops new players from
	/// joining after the layout is fixed.
	/// </summary>
	public void StartPhotonGame()
	{
        SetNetwork(false);
		PhotonNetwork.room.open = false;
		int index = Mathf.Clamp(PhotonNetwork.room.playerCount - 2, 0, 6);
		int row = defaultRows[index];
		int column = defaultColumns[index];
		SendSeed(UnityEngine.Random.Range(0, 5000), row, column, index);
		SetPlayersOnPhotonLevel();
	}

	/// <summary>
	/// The roster is broadcast before anything else so clients hold names and teams before the
	/// match begins. Connections exclude the server, so 3 clients make 4 players and index 2. View
	/// IDs are set before the seed goes out, and both travel over the local connection chosen by
	/// SetNetwork(true).
	/// </summary>
	public void StartLocalGame()
	{
        SendAllNetworkNames();
        Network.maxConnections = Network.connections.Length;
        
        SetNetwork(true);

        gridConfirmationCount = 0;
        int index = Mathf.Clamp(Network.connections.Length+1 - 2, 0, 6);
        
        Network.maxConnections = Network.connections.Length + 1;

        int row = defaultRows[index];
        int column = defaultColumns[index];

        SetPlayersOnLocalLevel();
		SendSeed(UnityEngine.Random.Range(0, 5000), row, column, index);
	}

    /// <summary>
    /// Single-player path with no network traffic; the level argument selects the grid directly and
    /// is clamped to 0..6.
    /// </summary>
    public void StartGameAIGame(int level)
    {
        int index = Mathf.Clamp(level, 0, 6);

        int row = defaultRows[index];
        int column = defaultColumns[index];

        // The gameplay object is activated first so that a GridGenerator instance exists before
        // GenerateLevel is called on it.
        if (!GridGenerator.Instance){
            GameManager.Instance.gamePlay.SetActive(true);
        }
        GridGenerator.Instance.GenerateLevel(UnityEngine.Random.Range(0, 5000), row, column, index);
        
        Instance.isGameRunning = true;
        // The start event is raised locally with player number 1 instead of arriving from the
        // network.
        if (onNetworkStartGame != null)
            onNetworkStartGame(1);
            
    }

    /// <summary>
    /// Player order follows PhotonNetwork.playerList, so the first listed player becomes PlayerNo 0
    /// and so on. cashedPlayers refers to the same list object as photonPlayers, not a copy.
    /// </summary>
    public void SetPlayersOnPhotonLevel()
    {
       
        photonPlayers = new List<PhotonPlayer>(PhotonNetwork.playerList);
        cashedPlayers = photonPlayers;
        viewIDs = new List<int>();

        foreach (var player in photonPlayers) {
            viewIDs.Add(player.ID);
        }
       
        SetViewIDS(viewIDs);

        int index = 0;

        foreach (var player in photonPlayers)
        {
            StartNetworkGame((PlayerNo)index++, player);
        }

    }

    /// <summary>
    /// The server's own entry is added first, so the host is always PlayerNo 0 in local matches.
    /// int.Parse relies on NetworkPlayer.ToString() yielding the numeric player index.
    /// </summary>
    public void SetPlayersOnLocalLevel()
    {
        viewIDs=new List<int>(); 
        viewIDs.Add(int.Parse((Network.player.ToString())));
        foreach (var conn in Network.connections)
        {
            viewIDs.Add(int.Parse((conn.ToString())));
        }

        SetViewIDS(viewIDs);
    }


    /// <summary>
    /// The argument is a PlayerNo index, not a view ID. On Photon it returns "NA" when no player in
    /// the room has the mapped ID. On the local network a missing roster entry throws
    /// KeyNotFoundException.
    /// </summary>
    public string GetPlayerNameByViewID(int playerID)
    {
        if (!GameManager.Instance.isLocalMultiplayer)
        {
        int viewID = viewIDs[playerID];
            foreach (var player in PhotonNetwork.playerList){
                if (player.ID == viewID){
                    return player.name;
                }
            }
        }
        else
        {
            return networkConnectedPlayers[string.Empty + viewIDs[playerID]].playerName;
        }
       
        return "NA";
    }

    /// <summary>
    /// Under Photon the entry is made from the room's player (no hero choice, no upgrade).
    /// </summary>
    public BManNetworkPlayer GetBmanNetworkPlayer(int playerID)
    {
        if (!GameManager.Instance.isLocalMultiplayer)
        {
            return new BManNetworkPlayer() { playerType = GetPlayerCharacterType(playerID), playerName = GetPlayerNameByViewID(playerID) };
        }
        return networkConnectedPlayers[string.Empty + viewIDs[playerID]];
    }

    /// <summary>
    /// Photon matches carry no hero choice here, so every Photon player reports PlayerType.DUMB_1.
    /// </summary>
    public PlayerType GetPlayerCharacterType(int playerID)
    {
       
        if (!GameManager.Instance.isLocalMultiplayer)
        {
            return PlayerType.DUMB_1;
        }
        else
        {
            return networkConnectedPlayers[string.Empty + viewIDs[playerID]].playerType;
        }
    }

    /// <summary>
    /// Photon matches have no teams here: every player gets team 0.
    /// </summary>
    public int GetPlayerTeamID(int playerID)
    {
        
        if (!GameManager.Instance.isLocalMultiplayer)
        {
            return 0;
        }
        else
        {
            return networkConnectedPlayers[string.Empty + viewIDs[playerID]].teamID;
        }
    }

    /// <summary>
    /// Counts every roster entry with the team ID, including players who connected but are not in
    /// viewIDs; under Photon the roster is normally empty, giving 0.
    /// </summary>
    public int GetTeamLength(int teamID)
    {
        int teamCount=0;
        foreach (var item in networkConnectedPlayers)
        {
            if (item.Value.teamID == teamID)
                teamCount++;
        }
        return teamCount;
    }

    /// <summary>
    /// Takes an actual Photon player ID, unlike GetPlayerNameByViewID, and returns null when that
    /// player has left the room.
    /// </summary>
    public PhotonPlayer GetPlayerByViewID(int playerViewID)
    {
        foreach (var player in PhotonNetwork.playerList){
            if (player.ID == playerViewID){
                return player;
            }
        }
        return null;
    }

    public int GetTotalPlayerLength()
    {
        return viewIDs.Count;
    }

    public int GetViewID(PlayerNo no)
    {
        return viewIDs[(int)no];
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        Debug.Log("OnMasterClientSwitched: " + player);
        
        string message;
        InRoomChat chatComponent = GetComponent<InRoomChat>();  // if we find a InRoomChat component, we print out a short message
        if (chatComponent != null)
        {
            // to check if this client is the new master...
            if (player.isLocal){
                message = "You are Master Client now.";
            }
            else{
                message = player.name +  " is Master Client now.";
            }
            
            
            chatComponent.AddLine(message);
        }
    }
   
    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom (local)");
    }

    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");
    }

    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        Debug.Log("OnPhotonInstantiate " + info.sender);
    }

    /// <summary>
    /// Only the master client reacts, so exactly one peer generates and sends the seed; the match
    /// starts automatically once the room is full.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {

        if(!PhotonNetwork.isMasterClient)
            return;

        if (PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
        {
            
            StartPhotonGame();
        }
        Debug.Log("OnPhotonPlayerConnected: " + player);
    }

    /// <summary>
    /// The Contains check must run before photonPlayers.Remove, because both fields hold the same
    /// list. The loop turns the Photon ID into a PlayerNo by its position in viewIDs.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient && cashedPlayers != null && cashedPlayers.Contains(player))
        {
            for (int i = 0; i < viewIDs.Count; i++)
            {
                if (player.ID == viewIDs[i])
                    SendRemoveDisconnectedPlayer((PlayerNo)i);
            }
        }

        if (photonPlayers != null && photonPlayers.Contains(player))
            photonPlayers.Remove(player);
    }
   
    public void OnFailedToConnectToPhoton()
    {
        Debug.Log("OnFailedToConnectToPhoton");
    }

    /// <summary>
    /// Only clients forward this event; the server also receives it when it shuts itself down.
    /// </summary>
    void OnDisconnectedFromServer(NetworkDisconnection info) {
        if (!Network.isServer){
            NetworkManager.RaiseOnNetworkDisconnectFromServer(info);
        }
    }
    
    void OnFailedToConnect(NetworkConnectionError error) {
        Debug.Log("Could not connect to server: "+ error);
        NetworkManager.RaiseOnNetworkFailedToConnect(error);
    }
    
    void OnPlayerConnected(NetworkPlayer player) {
        networkPlayers.Add(player);
        NetworkManager.RaiseOnNetworkPlayerConnected(player);
    }

    /// <summary>
    /// The entry is removed from the roster before the roster is rebroadcast, so clients drop the
    /// leaver. During a match, the leaver's position in viewIDs gives the PlayerNo that is sent for
    /// removal.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer player) {
       
        networkConnectedPlayers.Remove(player.ToString());
       
        networkPlayers.Remove (player);
        NetworkManager.RaiseOnNetworkPlayerDisConnected(player);
        SendAllNetworkNames();
        if(Network.isServer && GameManager.Instance.isGameRunning)
        {
            var index = Instance.viewIDs.IndexOf(Int32.Parse(player.ToString()));
            SendRemoveDisconnectedPlayer((PlayerNo)index);
           
        }
    }
	
	/// <summary>
	/// The host starts a fresh roster containing only itself, already marked as having chosen a
	/// hero, because it picks its hero before hosting.
	/// </summary>
	void OnServerInitialized() {
        Debug.Log("Server Initialized");
        networkConnectedPlayers = new Dictionary<string, BManNetworkPlayer>();
        networkPlayers = new List<NetworkPlayer>();
        networkPlayers.Add(Network.player);
        networkConnectedPlayers.Add(Network.player.ToString(),new BManNetworkPlayer() { playerType = GameManager.Instance.pType,upgradeLevel=PlayerSelectionView.UpgradeLevel, playerName = PlayerData.Instance.UserName,isHeroSelected=true });
        NetworkManager.RaiseOnNetworkServerInitialized();
    }

    /// <summary>
    /// The client resets its lists and switches to the local transport; its roster stays empty
    /// until the server's full-roster broadcast replaces it.
    /// </summary>
    void OnConnectedToServer() {
    	
        networkConnectedPlayers= new Dictionary<string, BManNetworkPlayer>();
        networkPlayers = new List<NetworkPlayer>();
        networkPlayers.Add(Network.player);
        foreach (var player in Network.connections)
        {
            networkPlayers.Add(player);
        }
        SetNetwork(true);
        NetworkManager.RaiseOnConnectedToNetworkServer();
    }

    void OnServerFound(Server server) {

    }

    /// <summary>
    /// Runs for a first-time hero choice. The server marks the player as ready, stores the entry
    /// (adding or overwriting it), and rebroadcasts the whole roster.
    /// </summary>
    void MultiPlayerGameManager_onNetworkBmanReceived(string playerId, BManNetworkPlayer player)
    {
        
        player.isHeroSelected = true;
        networkConnectedPlayers[playerId] = player;       
       SendAllNetworkNames();
    }

    /// <summary>
    /// Overwrites the entry without changing isHeroSelected and without rebroadcasting, so other
    /// peers see the change only on the next full broadcast.
    /// </summary>
    void MultiPlayerGameManager_onNetworkNameUpdateBManReceived(string playerId, BManNetworkPlayer player)
    {
        networkConnectedPlayers[playerId] = player;
    }

    /// <summary>
    /// Replaces the dictionary reference wholesale, so entries held only locally are discarded.
    /// </summary>
    void MultiPlayerGameManager_onNetworkAllBManPlayerReceived(Dictionary<string, BManNetworkPlayer> players)
    {
        networkConnectedPlayers=players;
    }

    /// <summary>
    /// A client sends its updated entry to the server as JSON; the server writes it directly, since
    /// it holds the authoritative roster.
    /// </summary>
    public void UpdateMyNetworkNames(string playerId, BManNetworkPlayer nPlayer)
    {
        if (!Network.isServer)
        {
            nView.RPC("OnNameUpdateReceived", RPCMode.Server, playerId, Newtonsoft.Json.JsonConvert.SerializeObject(nPlayer));
        }
        else
        {
            networkConnectedPlayers[playerId] = nPlayer;
        }
        
        
    }

    public void SendMyNetworkNames(string playerId, BManNetworkPlayer nPlayer)
    {
        nView.RPC("OnNameReceived", RPCMode.Server, playerId, Newtonsoft.Json.JsonConvert.SerializeObject(nPlayer));
    }

    /// <summary>
    /// The whole roster is serialized to a single JSON string, and RPCMode.All also delivers it
    /// back to the sender.
    /// </summary>
    public void SendAllNetworkNames()
    {
        
        nView.RPC("OnAllNetworkConnectNames", RPCMode.All, Newtonsoft.Json.JsonConvert.SerializeObject(networkConnectedPlayers));
    }

   


    /// <summary>
    /// Each Raise method checks for null so that raising an event with no subscribers does nothing,
    /// instead of throwing.
    /// </summary>
    public static void RaiseOnNetworkNameBManReceived(string playerId, BManNetworkPlayer player)
    {
        if (onNetworkBManReceived != null)
            onNetworkBManReceived(playerId, player);
    }

    public static void RaiseOnNetworkNameUpdateBManReceived(string playerId, BManNetworkPlayer player)
    {
        if (onNetworkNameUpdateBManReceived != null)
            onNetworkNameUpdateBManReceived(playerId, player);
    }

    public static void RaiseOnNetworkAllBManPlayerReceived(Dictionary<string, BManNetworkPlayer> players)
    {
        if (onNetworkAllBManPlayerReceived != null)
            onNetworkAllBManPlayerReceived(players);
    }

    public static void RaiseOnNetworkServerHit(Vector3 velocity)
    {
        if (onNetworkServerHit != null)
            onNetworkServerHit(velocity);
    }

    public static void RaiseOnNetworkBatPosition(Vector3 position)
    {
        if (onNetworkBatPosition != null)
            onNetworkBatPosition(position);
    }
    
    public static void RaiseOnNetwrokStartGame(int playerNo)
    {
        if (onNetworkStartGame != null)
            onNetworkStartGame(playerNo);
    }

    public static void RaiseOnNetwrokStartGameTimeCounter(int seconds)
    {
        if (onNetworkStartGameTimeCounter != null)
            onNetworkStartGameTimeCounter(seconds);
    }

    public static void RaiseOnNetworkInputSide(MovementSide side)
    {
        if (onNetworkInputSide != null)
            onNetworkInputSide(side);
    }

    public static void RaiseOnNetworkBomb(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (onNetworkBomb != null)
            onNetworkBomb(pos, pNo, pPos, side);
    }

    public static void RaiseOnNetworkBrick(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (onNetworkBrick != null)
            onNetworkBrick(pos, pNo, pPos, side);
    }

    public static void RaiseOnNetworkBrickBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (onNetworkBrickBullet != null)
        {
            onNetworkBrickBullet(dir, pNo,pPos,side);
        }
    }

    public static void RaiseOnNetworkBombBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (onNetworkBombBullet != null)
        {
            onNetworkBombBullet(dir, pNo, pPos, side);
        }
    }
    public static void RaiseOnNetworkPlayerBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (onNetworkPlayerBullet != null)
        {
            onNetworkPlayerBullet(dir, pNo, pPos, side);
        }
    }
    public static void RaiseOnNetworkLaserBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (onNetworkLaserBullet != null)
        {
            onNetworkLaserBullet(dir, pNo, pPos, side);
        }
    }

    public static void RaiseOnNetworkPosition(Vector3 pos)
    {
        if (onNetworkPosition != null)
            onNetworkPosition(pos);
    }

    public static void RaiseOnNetworkManKilled(Vector3 pos, PlayerNo no, PlayerNo killerNo)
    {
        if (onNetworkManKilled != null)
            onNetworkManKilled(pos, no,killerNo);
    }

    public static void RaiseOnNetworkRespawnPlayer(PlayerNo no, Vector3 pos)
    {
        if (onNetworkRespawnPlayer != null)
            onNetworkRespawnPlayer(no, pos);
    }

    public static void RaiseOnNetworkPositionAndSide(Vector3 pos, MovementSide side, PlayerNo no)
    {
        if (onNetworkPositionAndSide != null)
            onNetworkPositionAndSide(pos, side, no);
    }

    public static void RaiseOnNetworkPowerUpdate(Power power,PlayerNo no)
    {
        if (onNetworkPowerUpdate != null)
            onNetworkPowerUpdate(power, no);
    }

    public static void RaiseOnNetworkPlayerDisconnect(PlayerNo no)
    {
        if (onNetworkPlayerDisconnect != null)
            onNetworkPlayerDisconnect(no);
    }

    public static void RaiseOnReversePowerControl(PlayerNo pNo)
    {
        if (onReversePowerControl != null)
        {
            onReversePowerControl(pNo);
        }
    }

    public static void RaiseOnMixCharacterPower(PlayerNo pNo,int characterIndex, float powerTime, float powerStrength)
    {
        if (onMixCharacterPower != null)
        {
            onMixCharacterPower(pNo,characterIndex,powerTime,powerStrength);
        }
    }


    public static void RaiseOnSlowMotion(PlayerNo pNo,float powerTime, float powerStrength)
    {
        if (onSlowMotion != null)
        {
            onSlowMotion(pNo, powerTime, powerStrength);
        }
    }

    public static void RaiseOnNetworkShieldActive(PlayerNo pNo)
    {
        if (onNetworkShieldActive != null)
        {
            onNetworkShieldActive(pNo);
        }
    }

    public static void RaiseOnNetworkInvisibleActive(PlayerNo pNo)
    {
        if (onNetworkInvisibleActive != null)
        { 
            onNetworkInvisibleActive(pNo);
        }
    }

    public static void RaiseOnNetworkShieldDeactivation(PlayerNo pNo)
    {
        if (onNetworkShieldDeactivation != null)
        {
            onNetworkShieldDeactivation(pNo);
        }
    }

    public static void RaiseOnNetworkUniversalBombBlast()
    {
        if (onNetworkUniversalBombBlast != null)
        {
            onNetworkUniversalBombBlast();
        }
    }

    public static void RaiseOnNetworkCrownDrop(Vector3 crownPos,PlayerNo playerNo)
    {
        if (onNetworkCrownDrop != null)
        {
            onNetworkCrownDrop(crownPos,playerNo);
        }
    }

   

    /// <summary>
    /// Most Send wrappers are skipped while GameManager reports a bonus round, so that round stays
    /// local and nothing is sent.
    /// </summary>
    public void SendPosition(Vector3 pos)
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.SendPosition(pos);
    }

    /// <summary>
    /// Respawns are sent even during a bonus round.
    /// </summary>
    public void SendRepwanPlayer(PlayerNo pNo, Vector3 pos)
    {
        networkConnection.RespawnNetworkPlayer(pNo, pos);
    }

    public void SendSideInput(MovementSide side)
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.SendSideInput(side);
    }

    public void SendBomberManKilled(Vector3 pos, PlayerNo pNo, PlayerNo killerNo)
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.SendBomberManKilled(pos, pNo,killerNo);
    }

    public void SendBomb(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.SendBomb(pos, pNo,pPos,lastSide);
    }

    public void SendBrick(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.SendBrick(pos, pNo, pPos, lastSide);
    }

    public void SendBrickBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {
        if (!GameManager.Instance.isBonusRound)
            networkConnection.SendBrickBullet(dir, pNo, pPos, lastSide);
    }
    public void SendBombBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {
        if (!GameManager.Instance.isBonusRound)
            networkConnection.SendBombBullet(dir, pNo, pPos, lastSide);
    }
    public void SendPlayerBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {
        if (!GameManager.Instance.isBonusRound)
            networkConnection.SendPlayerBullet(dir, pNo, pPos, lastSide);
    }
    public void SendLaserBullet(Vector3 dir, PlayerNo pNo, Vector3 pPos, MovementSide lastSide)
    {
        if (!GameManager.Instance.isBonusRound)
            networkConnection.SendLaserBullet(dir, pNo, pPos, lastSide);
    }

    /// <summary>
    /// Because this is gated too, StartPhotonGame and StartLocalGame send no seed if a bonus round
    /// flag is set.
    /// </summary>
    public void SendSeed(int seed, int rows, int columns, int levelIndex)
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.SendSeed(seed, rows, columns, levelIndex);
    }

    public void StartNetworkGame(PlayerNo playerNo, PhotonPlayer player)
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.StartNetworkGame(playerNo, player);
    }

    public void SendBallHit()
    {
    }

    public void SendGridConfirmationToTheServer()
    {
        if (!GameManager.Instance.isBonusRound)
		networkConnection.SendGridConfirmationToTheServer();
    }

    public void SendPositionAndSide(Vector3 pos, MovementSide side, PlayerNo playerNo)
    {
        if (!GameManager.Instance.isBonusRound)
        networkConnection.SendPositionAndSide(pos, side, playerNo);
    }

    public void SendPowerUpdate(Power power, PlayerNo playerNo)
    {
        if (!GameManager.Instance.isBonusRound)
        networkConnection.SendPowerUpdate(power, playerNo);
    }

    public void SendRemoveDisconnectedPlayer(PlayerNo no)
    {
		if (!GameManager.Instance.isBonusRound)
            networkConnection.SendRemoveDisconnectedPlayer(no);
    }

    /// <summary>
    /// Not gated on the bonus round; it must follow SetNetwork so the IDs reach the selected
    /// connection.
    /// </summary>
    public void SetViewIDS(List<int> ids)
    {
        networkConnection.SetViewIDS(ids);
    }

    /// <summary>
    /// The power messages below, except invisibility and shield deactivation, are sent regardless
    /// of bonus round.
    /// </summary>
    public void SendReverseControlPower(PlayerNo pNo)
    {
            networkConnection.SendReverseControlPower(pNo);
    }

    public void SendSlowMotionPower(PlayerNo pNo,float powerTime,float powerStrength)
    {
            networkConnection.SendSlowMotionPower(pNo,powerTime,powerStrength);
    }

    public void SendMixCharacterPower(PlayerNo pNo,int characterIndex, float powerTime, float powerStrength)
    {
            networkConnection.SendMixCharacterPower(pNo, characterIndex, powerTime, powerStrength);
    }

    public void SendUniversalBombBlast()
    {
            networkConnection.SendUniversalBombBlast();
    }

    public void SendActiveShield(PlayerNo pNo)
    {
            networkConnection.SendActiveShield(pNo);
    }

    public void SendInvisiblePower(PlayerNo pNo)
    {
        if (!GameManager.Instance.isBonusRound)
        networkConnection.SendInvisiblePower(pNo);
    }

    public void SendShieldDeactivation(PlayerNo pNo)
    {
        if (!GameManager.Instance.isBonusRound)
            networkConnection.SendShieldDeactivation(pNo);
    }

    /// <summary>
    /// A null player is passed through to the connection as is; targeting is decided by the
    /// INetwork implementation.
    /// </summary>
    public void SendGameStartTime(int seconds, PhotonPlayer player = null)
    {
        networkConnection.SendGameStartTime(seconds,player);
    }

    public void SendDropCrown(Vector3 crownPos,PlayerNo playerNo)
    {
        if (!GameManager.Instance.isBonusRound)
            networkConnection.SendDropCrown(crownPos,playerNo);
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
