/*
 * Draws the lobby with immediate-mode GUI. A first screen picks local-network or Photon play, and
 * after that OnGUI routes every draw to LocalUI or PhotonUI until Back is pressed. Awake starts
 * the Photon connection and sets a default name. Photon callbacks forward to
 * PhotonNetworkManager's static events and set ErrorDialog or connectFailed, which PhotonUI reads
 * on the next draw. Local play polls for hosts through the WaitForServerFind coroutine and
 * collects them in servers via OnServerFound. Polling stops on Back, on Create Room or at the
 * first accepted host, and both hosting and joining a local server end by loading the game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TAG.LocalNetwork.Peer2Peer;
using ExitGames.Client.Photon;

public class PhotonConnectionView:MonoBehaviour
{


    #region Properies

    /// <summary>
    /// Setting a non-empty message starts a 4-second display window: an error set at Time.time 10
    /// gets timeToClearDialog 14, and the first draw after that clears it. Setting it empty leaves
    /// the timer unchanged.
    /// </summary>
    public string ErrorDialog { 
        get {
            return this.errorDialog; 
        }
        private set {

            this.errorDialog = value;
            if (!string.IsNullOrEmpty(value)) {
                this.timeToClearDialog = Time.time + 4.0F;
            }
        }
    }

    #endregion
   
    /// <summary>
    /// Unity runs this before OnEnable and before any GUI, so the connection attempt and the
    /// default name exist by the first draw. The state check skips connecting once the peer has
    /// left its initial state.
    /// </summary>
    public void Awake()
    {
        // This makes sure we can use PhotonNetwork.LoadLevel() on the master client and all clients in the same room sync their level automatically
        PhotonNetwork.automaticallySyncScene = true;
        
        // Connect to the photon master-server. We use the settings saved in PhotonServerSettings (a .asset file in this project)
        if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
        {
            // The "0.9" string is the game version; Photon only matches clients that connect with
            // the same version, and Try Again and PhotonNetworkManager pass the same value.
            PhotonNetwork.ConnectUsingSettings("0.9");
        }

        // Generate a name for this player, if none is assigned yet
        if (string.IsNullOrEmpty(PhotonNetwork.playerName))
        {
            // Random.Range with int arguments excludes the upper bound, so names run from RD1 to
            // RD998.
            PhotonNetwork.playerName = "RD" + UnityEngine.Random.Range(1, 999);
        }
    }

    #region Inputs UI

    /// <summary>
    /// Set by OnFailedToConnectToPhoton and cleared by Try Again; while it is true, PhotonUI shows
    /// the retry block.
    /// </summary>
    private bool connectFailed = false;
    private string errorDialog;
    /// <summary>
    /// Time.time after which a shown ErrorDialog is wiped; it only matters while ErrorDialog is
    /// non-empty.
    /// </summary>
    private double timeToClearDialog;
   
    /// <summary>
    /// Both flags start false, so the mode picker shows first; isLocalMultiplayerModeSelected only
    /// matters once a mode is picked.
    /// </summary>
    bool isMultiplayerModeSelected;
    bool isLocalMultiplayerModeSelected;



    /// <summary>
    /// Unity may call this several times per frame, once per GUI event, so each call redraws the
    /// whole current screen from these fields.
    /// </summary>
    public void OnGUI()
    {
        if (isMultiplayerModeSelected)
        {
            if (isLocalMultiplayerModeSelected)
                LocalUI();
            else
                PhotonUI();

            if (GUI.Button(new Rect(Screen.width * 0.01F, Screen.height * 0.01F, Screen.width * 0.1F, Screen.height * 0.05F), "Back"))
            {
                isMultiplayerModeSelected = false;
                // Stopping by name works here because LocalUI starts the coroutine by name; this
                // ends discovery polling when the player leaves the local screen.
                StopCoroutine("WaitForServerFind");
            }
        }
        else
        {
            if (GUI.Button(new Rect(Screen.width / 2 - Screen.width * 0.1F, Screen.height / 2 - Screen.height * 0.1F, Screen.width * 0.2F, Screen.height * 0.1F), "Local Multiplayer"))
            {
                isMultiplayerModeSelected = true;
                // Local mode stores 0 under IsLocalMultiplayer and Photon mode stores 1.
                PlayerPrefs.SetInt("IsLocalMultiplayer", 0);
                isLocalMultiplayerModeSelected = true;
            }
            if (GUI.Button(new Rect(Screen.width / 2 - Screen.width * 0.1F, Screen.height / 2 + Screen.height * 0.1F, Screen.width * 0.2F, Screen.height * 0.1F), "Photon Multiplayer"))
            {
                PlayerPrefs.SetInt("IsLocalMultiplayer", 1);
                isMultiplayerModeSelected = true;
                isLocalMultiplayerModeSelected = false;
            }
        }
    }

    /// <summary>
    /// While not connected, it shows only the connection status and, after a failure, a retry
    /// button, then returns early. Room creation and joining are therefore never offered without a
    /// connection.
    /// </summary>
    private void PhotonUI()
    {
        if (!PhotonNetwork.connected)
        {
            if (PhotonNetwork.connecting)
            {
                GUILayout.Label("Connecting to: " + PhotonNetwork.ServerAddress);
            }
            else
            {
                GUILayout.Label("Not connected. Check console output. Detailed connection state: " + PhotonNetwork.connectionStateDetailed + " Server: " + PhotonNetwork.ServerAddress);
            }

            if (connectFailed)
            {
                GUILayout.Label("Connection failed. Check setup and use Setup Wizard to fix configuration.");
                GUILayout.Label(string.Format("Server: {0}", new object[] { PhotonNetwork.ServerAddress }));
                GUILayout.Label("AppId: " + PhotonNetwork.PhotonServerSettings.AppID);

                if (GUILayout.Button("Try Again", GUILayout.Width(100)))
                {
                    this.connectFailed = false;
                    // Reconnects with the same version string as Awake, so this client is matched
                    // with the same clients as before.
                    PhotonNetwork.ConnectUsingSettings("0.9");
                }
            }

            return;
        }

        GUI.skin.box.fontStyle =  FontStyle.Bold;
        GUI.Box(new Rect(Screen.width * 0.1F, Screen.height * 0.1F, Screen.width * 0.8F, Screen.height * 0.8F), "Join or Create a Room");
        GUILayout.BeginArea(new Rect(Screen.width * 0.1F, Screen.height * 0.1F, Screen.width * 0.8F, Screen.height * 0.8F));
        GUILayout.Space(25);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Player name:", GUILayout.Width(100));
        PhotonNetwork.playerName = GUILayout.TextField(PhotonNetwork.playerName);

        GUILayout.Space(105);
        // GUI.changed turns true when any control above changed during this GUI event, so editing
        // the name field stores it under playerName in PlayerPrefs.
        if (GUI.changed)
        {
            // Save name
            PlayerPrefs.SetString("playerName", PhotonNetwork.playerName);
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(15);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Roomname:", GUILayout.Width(100));
        roomName = GUILayout.TextField(roomName);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Space(105);
        GUILayout.Label("MaxPlayers:", GUILayout.Width(100));
        // The field is rebuilt from maxPlayer on every draw and parsed back, so the typed text
        // becomes the stored value; text that is no number, such as a cleared field, stores 0.
        int.TryParse(GUILayout.TextField("" + maxPlayer), out maxPlayer);
        if (GUILayout.Button("Create Room", GUILayout.Width(100)))
        {
            // The byte cast keeps the low eight bits, so 300 becomes 44. Success comes back
            // through OnCreatedRoom and OnJoinedRoom, and failure through
            // OnPhotonCreateRoomFailed.
            PhotonNetwork.CreateRoom(roomName, new RoomOptions() { maxPlayers = (byte)maxPlayer }, null);
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        if (!string.IsNullOrEmpty(ErrorDialog))
        {
            GUILayout.Label(ErrorDialog);
            // The message stays on screen until its 4-second window passes; clearing it then also
            // zeroes the timer.
            if (timeToClearDialog < Time.time)
            {
                timeToClearDialog = 0;
                ErrorDialog = string.Empty;
            }
        }

        GUILayout.Space(15);
        GUILayout.BeginHorizontal();
        GUILayout.Label(PhotonNetwork.countOfPlayers + " users are online in " + PhotonNetwork.countOfRooms + " rooms.");
        GUILayout.EndHorizontal();
        GUILayout.Space(15);

        // GetRoomList returns Photon's cached list of lobby rooms, so no request is sent here;
        // each draw shows the latest list.
        if (PhotonNetwork.GetRoomList().Length == 0)
        {
            GUILayout.Label("Currently no games are available.");
            GUILayout.Label("Rooms will be listed here, when they become available.");
        }
        else
        {
            GUILayout.Label(PhotonNetwork.GetRoomList().Length + " currently available. Join either:");
            // Room listing: simply call GetRoomList: no need to fetch/poll whatever!
            this.scrollPos = GUILayout.BeginScrollView(this.scrollPos);
            foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(roomInfo.name + " " + roomInfo.playerCount + "/" + roomInfo.maxPlayers);
                if (GUILayout.Button("Join"))
                {
                    // The result comes back through OnJoinedRoom or OnPhotonJoinRoomFailed.
                    PhotonNetwork.JoinRoom(roomInfo.name);
                }
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();
        }



        GUILayout.EndArea();
    }

    // Local multiplayer UI_START
    #region Local Multiplayer UI
    List<Server> servers;
    /// <summary>
    /// Name for local play, loaded from PlayerPrefs in OnEnable and saved there on edit; it is
    /// separate from PhotonNetwork.playerName.
    /// </summary>
    string playerName = "Guest";
    /// <summary>
    /// Shared by both screens as the room or server name; OnEnable replaces the default with Guest1
    /// to Guest499.
    /// </summary>
    string roomName = "Guest";
    int maxPlayer = 2;
    /// <summary>
    /// Used both to host a local server and to join one, so the host and the joiner must enter the
    /// same value.
    /// </summary>
    int portNo = 25000;
    /// <summary>
    /// Passed to server discovery and to InitializeServer.
    /// </summary>
    int listeningPortNo = 15000;

    Vector2 scrollPos = Vector2.zero;

    /// <summary>
    /// Shown in place of the Available Rooms heading; OnFailedToConnect sets it and Refresh Server
    /// resets it to empty.
    /// </summary>
    string lastConnectionError;

    public static readonly string SceneNameMenu = "Init";
    /// <summary>
    /// Both host and client load this scene once a local connection is made; the name must match a
    /// scene in the build.
    /// </summary>
    public static readonly string SceneNameGame = "Mutliplayer";

    /// <summary>
    /// Subscribes to the local network manager's static server-found event. OnDisable removes the
    /// handler, so a disabled or destroyed view gets no more calls.
    /// </summary>
    private void OnEnable()
    {
        if (PlayerPrefs.HasKey("playerName"))
        {
            playerName = PlayerPrefs.GetString("playerName");
        }
        roomName = "Guest" + UnityEngine.Random.Range(1, 500);
        TAG.LocalNetwork.Peer2Peer.NetworkManager.onServerFound += OnServerFound;
    }

    private void OnDisable()
    {
        TAG.LocalNetwork.Peer2Peer.NetworkManager.onServerFound -= OnServerFound;
    }

    /// <summary>
    /// Mirrors PhotonUI's layout for local play and adds port fields, a Refresh Server button that
    /// starts discovery, and a list of found hosts.
    /// </summary>
    void LocalUI()
    {
        GUI.skin.box.fontStyle = FontStyle.Bold;
        GUI.Box(new Rect(Screen.width * 0.1F, Screen.height * 0.1F, Screen.width * 0.8F, Screen.height * 0.8F), "Join or Create a Room");
        GUILayout.BeginArea(new Rect(Screen.width * 0.1F, Screen.height * 0.1F, Screen.width * 0.8F, Screen.height * 0.8F));
        GUILayout.Space(25);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Player name:", GUILayout.Width(100));
        playerName = GUILayout.TextField(playerName);
        GUILayout.Space(105);
        if (GUI.changed)
        {
            // Save name
            PlayerPrefs.SetString("playerName", playerName);
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(15);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Roomname:", GUILayout.Width(100));
        roomName = GUILayout.TextField(roomName);
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Space(105);
        GUILayout.Label("MaxPlayers:", GUILayout.Width(100));
        int.TryParse(GUILayout.TextField("" + maxPlayer), out maxPlayer);

        if (GUILayout.Button("Create Room", GUILayout.Width(100)))
        {
            // Discovery polling stops before hosting, so this client no longer searches for other
            // hosts.
            StopCoroutine("WaitForServerFind");
            TAG.LocalNetwork.Peer2Peer.NetworkManager.Instance.InitializeServer(roomName, maxPlayer, portNo, listeningPortNo);
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Space(105);
        GUILayout.Label("Port No:", GUILayout.Width(100));
        int.TryParse(GUILayout.TextField(("" + portNo)), out portNo);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Space(105);
        GUILayout.Label("Listening Port No:", GUILayout.Width(100));
        int.TryParse(GUILayout.TextField(("" + listeningPortNo)), out listeningPortNo);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        if (!string.IsNullOrEmpty(ErrorDialog))
        {
            GUILayout.Label(ErrorDialog);
            if (timeToClearDialog < Time.time)
            {
                timeToClearDialog = 0;
                ErrorDialog = string.Empty;
            }
        }

        GUILayout.Space(15);
        GUILayout.BeginHorizontal();

        if (GUILayout.Button("Refresh Server"))
        {
            lastConnectionError = string.Empty;
            // A fresh list drops earlier results, and stopping before starting keeps a single
            // polling loop even on repeated clicks.
            servers = new List<Server>();
            StopCoroutine("WaitForServerFind");
            StartCoroutine("WaitForServerFind");
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        

        GUILayout.Space(15);
        if (lastConnectionError != string.Empty)
        {
            GUILayout.Label(lastConnectionError);
        }
        else
        {
            GUILayout.Label("Available Rooms :");
        }

        // servers is null until the first Refresh, so no list is drawn before discovery has run.
        if (servers != null)
        {
            scrollPos = GUILayout.BeginScrollView(scrollPos);

            foreach (Server server in servers)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(server.name + " ");
                if (GUILayout.Button("Join"))
                {
                    // Joins on the Port No field's value rather than on anything taken from the
                    // found server.
                    TAG.LocalNetwork.Peer2Peer.NetworkManager.Instance.ConnectToServer(server.address, portNo);
                }

                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();
        }


        GUILayout.EndArea();
    }

    /// <summary>
    /// Asks for servers every 0.25 seconds, four times a second, until Back, Create Room, another
    /// Refresh or the first accepted server stops it.
    /// </summary>
    private IEnumerator WaitForServerFind()
    {
        while (true)
        {
            TAG.LocalNetwork.Peer2Peer.NetworkManager.Instance.RefreshServers(listeningPortNo);
            yield return new WaitForSeconds(0.25F);
        }
    }

    #region Photon
    /// <summary>
    /// Photon calls these by name. Each forwards to PhotonNetworkManager's static events, and the
    /// failure handlers also set the message that the UI shows for 4 seconds.
    /// </summary>
    public  void OnJoinedRoom()
    {
        // Called after we joined a room via PhotonNetwork.CreateRoom() or PhotonNetwork.JoinRoom() or PhotonNetwork.JoinRandomRoom()
        Debug.Log("OnJoinedRoom");
        PhotonNetworkManager.RaiseOnJoinedRoom();
    }

    public  void OnPhotonCreateRoomFailed()
    {
        PhotonNetworkManager.RaiseOnPhotonCreateRoomFailed();
        ErrorDialog = "Error: Can't create room (room name maybe already used).";
        Debug.Log("OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
    }

    public void OnPhotonJoinRoomFailed()
    {
        PhotonNetworkManager.RaiseOnPhotonJoinRoomFailed();
        ErrorDialog = "Error: Can't join room (full or unknown room name).";
        Debug.Log("OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
    }

    /// <summary>
    /// Unlike the other failure handlers, this only sets the message and raises no event.
    /// </summary>
    public  void OnPhotonRandomJoinFailed()
    {
        ErrorDialog = "Error: Can't join random room (none found).";
        Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
    }

    public  void OnCreatedRoom()
    {
        PhotonNetworkManager.RaiseOnCreatedRoom();

        Debug.Log("OnCreatedRoom");
    }

    public void OnDisconnectedFromPhoton()
    {
        PhotonNetworkManager.RaiseOnDisconnectedFromPhoton();
        Debug.Log("Disconnected from Photon.");
    }

    public void OnFailedToConnectToPhoton(object parameters)
    {
        PhotonNetworkManager.RaiseOnFailedToConnectToPhoton();
        // connectFailed makes PhotonUI show the Try Again button.
        this.connectFailed = true;
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.networkingPeer.ServerAddress);
    }
    #endregion

    private void OnFailedToConnect(NetworkConnectionError error)
    {
        // The message stays until the next Refresh Server.
        lastConnectionError = "Could not connect to server. Server Is full or not available for you";

        Debug.Log("Could not connect to server: " + error);
    }

    /// <summary>
    /// Hosts whose name starts with ?: are ignored. The first accepted host stops polling and is
    /// added to servers.
    /// </summary>
    private void OnServerFound(Server server)
    {
        if (!server.name.StartsWith("?:"))
        {
            StopCoroutine("WaitForServerFind");
            servers.Add(server);
        }
    }

    /// <summary>
    /// Client side of local play: joining a host moves straight to the game scene.
    /// </summary>
    private void OnConnectedToServer()
    {
        Application.LoadLevel(SceneNameGame);
    }

    /// <summary>
    /// Host side: once the server is initialized, the host also loads the game scene.
    /// </summary>
    private void OnServerInitialized()
    {
        Debug.Log("Server Initialized");
        Application.LoadLevel(SceneNameGame);
    }

    private void OnPlayerConnected(NetworkPlayer player)
    {

    }
    #endregion

    #endregion
}
