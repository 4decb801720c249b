/*
 * Turns Photon's by-name callbacks into static C# events, so other scripts can subscribe without
 * being Photon listeners. Each callback calls a Raise method, which invokes its event only when
 * someone has subscribed. Awake stores the component in the static Instance, and
 * ConnectToPhotonNetwork starts the connection that later triggers OnConnectedToMaster and
 * OnJoinedLobby. Player stats live in the local player's Photon custom properties: OnGameStart
 * sets three counters to zero and the other game-action methods add one to theirs, sending the
 * whole table again each time. A disconnect also hides the loader and offers a message that
 * reloads the first scene.
 */
using UnityEngine;
using System.Collections;

public class PhotonNetworkManager : MonoBehaviour {

    #region Instance
    /// <summary>
    /// Holds the last instance to run Awake; nothing here clears it.
    /// </summary>
    public static PhotonNetworkManager Instance;
    #endregion

    #region Private void

    #region Event Listener

    /// <summary>
    /// Each delegate and static event pair below fires only through its Raise method. The events
    /// are static and outlive scenes, so subscribers must unsubscribe themselves.
    /// </summary>
    public delegate void OnReceivedRoomListUpdatePhoton();
    public static event OnReceivedRoomListUpdatePhoton onReceivedRoomListUpdatePhoton;

    public delegate void OnPhotonPlayerConnectedToRoom(PhotonPlayer player);
    public static event OnPhotonPlayerConnectedToRoom onPhotonPlayerConnected;

    public delegate void OnPhotonPlayerDisconnectedFromRoom(PhotonPlayer player);
    public static event OnPhotonPlayerDisconnectedFromRoom onPhotonPlayerDisconnected;

    public delegate void OnLeftRoomFromPhoton();
    public static event OnLeftRoomFromPhoton onLeftRoomFromPhoton;

    public delegate void OnMasterClientSwitchedOnPhoton(PhotonPlayer player);
    public static event OnMasterClientSwitchedOnPhoton onMasterClientSwitched;

    public delegate void OnJoinedRoomDone();
    public static event OnJoinedRoomDone onJoinedRoom;

    public delegate void OnDisconnectedFromPhotonNetwork();
    public static event OnDisconnectedFromPhotonNetwork onDisconnectedFromPhoton;

    public delegate void OnJoinRoomFailed();
    public static event OnJoinRoomFailed onPhotonJoinRoomFailed;

    public delegate void OnCreateRoomFailed();
    public static event OnCreateRoomFailed onPhotonCreateRoomFailed;

    public delegate void OnPhotonCreatedRoom();
    public static event OnPhotonCreatedRoom onCreatedRoom;

    public delegate void OnFailedToConnectToPhotonNetwork();
    public static event OnFailedToConnectToPhotonNetwork onFailedToConnectToPhoton;

    public delegate void OnConnectedToPhotonNetwork();
    public static event OnConnectedToPhotonNetwork onConnectedToPhotonNetwork;
    #endregion


    #endregion

    #region Life Cycle Events
    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        GameManager.onGameStart += OnGameStart;
        GameManager.onManKilled += OnManKilled;
        GameManager.onPowerUpCollect += OnPowerUpCollect;
        GameManager.onBricksBroken += OnBricksBroken;
    }


    private void OnDisable()
    {
        GameManager.onGameStart -= OnGameStart;
        GameManager.onManKilled -= OnManKilled;
        GameManager.onPowerUpCollect -= OnPowerUpCollect;
        GameManager.onBricksBroken -= OnBricksBroken;
    }

    #endregion

    #region Main Functions
    //Connect To master Photon Network
    public void ConnectToPhotonNetwork()
    {
        // Keeps the game updating when the window loses focus, so the connection keeps being
        // serviced.
        Application.runInBackground = true;
        // Makes Photon join the lobby after the master connection, which brings OnJoinedLobby and
        // room list updates.
        PhotonNetwork.autoJoinLobby = true;
        // Uses the same version string as the lobby view, so both reach the same clients.
        PhotonNetwork.ConnectUsingSettings("0.9");
    }
    #endregion

    #region Custom Events

    #region Game Actions
    /// <summary>
    /// Stores 0 as an int under all three keys, which the counters rely on because they unbox the
    /// stored value as int. Sending the table updates this player's stats for the room.
    /// </summary>
    private void OnGameStart()
    {
        ExitGames.Client.Photon.Hashtable _myCustomProperties = PhotonNetwork.player.customProperties;
        _myCustomProperties["ManKilled"] = 0;
        _myCustomProperties["PowerUpsCollected"] = 0;
        _myCustomProperties["BricksBroken"] = 0;

        PhotonNetwork.player.SetCustomProperties(_myCustomProperties);
    }

    /// <summary>
    /// Adds one to ManKilled, creating it at 1 when it is missing: a stored 2 becomes 3. The null
    /// branch builds a table that holds only this key.
    /// </summary>
    private void OnManKilled()
    {
        //Refresh the custom properties list
        ExitGames.Client.Photon.Hashtable _myCustomProperties = PhotonNetwork.player.customProperties;
        string _key = "ManKilled";
        if (_myCustomProperties == null)
        {
            _myCustomProperties = new ExitGames.Client.Photon.Hashtable();
            _myCustomProperties.Add(_key, 1);
        }
        else if (_myCustomProperties.ContainsKey(_key))
        {
            // The unboxing cast needs the stored value to be an int, which is how OnGameStart and
            // this method write it.
            _myCustomProperties[_key] = (int)_myCustomProperties[_key] + 1;
        }
        else
        {
            _myCustomProperties.Add(_key, 1);
        }
        PhotonNetwork.player.SetCustomProperties(_myCustomProperties);
    }

    /// <summary>
    /// Counts PowerUpsCollected the same way OnManKilled counts kills.
    /// </summary>
    private void OnPowerUpCollect(Power power)
    {
        //Refresh the custom properties list
        ExitGames.Client.Photon.Hashtable _myCustomProperties = PhotonNetwork.player.customProperties;
        string _key = "PowerUpsCollected";
        if (_myCustomProperties == null)
        {
            _myCustomProperties = new ExitGames.Client.Photon.Hashtable();
            _myCustomProperties.Add(_key, 1);
        }
        else if (_myCustomProperties.ContainsKey(_key))
        {
            _myCustomProperties[_key] = (int)_myCustomProperties[_key] + 1;
        }
        else
        {
            _myCustomProperties.Add(_key, 1);
        }
        PhotonNetwork.player.SetCustomProperties(_myCustomProperties);
    }
    /// <summary>
    /// Public, so it can be called through Instance; it counts BricksBroken the same way as the
    /// other counters.
    /// </summary>
    public void OnBricksBroken()
    {
        //Refresh the custom properties list
        ExitGames.Client.Photon.Hashtable _myCustomProperties = PhotonNetwork.player.customProperties;
        string _key = "BricksBroken";
        if (_myCustomProperties == null)
        {
            _myCustomProperties = new ExitGames.Client.Photon.Hashtable();
            _myCustomProperties.Add(_key, 1);
        }
        else if (_myCustomProperties.ContainsKey(_key))
        {
            _myCustomProperties[_key] = (int)_myCustomProperties[_key] + 1;
        }
        else
        {
            _myCustomProperties.Add(_key, 1);
        }
        PhotonNetwork.player.SetCustomProperties(_myCustomProperties);
    }
    #endregion


    #endregion




    #region Raise Event Function

    /// <summary>
    /// Each Raise method checks for null because invoking an event with no subscribers would throw.
    /// They are static, so callers such as the lobby view need no Instance.
    /// </summary>
    public static void RaiseOnReceivedRoomListUpdatePhoton()
    {
        if (onReceivedRoomListUpdatePhoton != null)
        {
            onReceivedRoomListUpdatePhoton();
        }
    }

    public static void RaiseOnPhotonPlayerConnectedToRoom(PhotonPlayer player)
    {
        if (onPhotonPlayerConnected != null)
        {
            onPhotonPlayerConnected(player);
        }
    }
    public static void RaiseOnPhotonPlayerDisconnectedFromRoom(PhotonPlayer player)
    {
        if (onPhotonPlayerDisconnected != null)
        {
            onPhotonPlayerDisconnected(player);
        }
    }

    public static void RaiseOnLeftRoomFromPhoton()
    {
        if (onLeftRoomFromPhoton != null)
        {
            onLeftRoomFromPhoton();
        }
    }

    public static void RaiseOnMasterClientSwitched(PhotonPlayer player)
    {
        if (onMasterClientSwitched != null)
        {
            onMasterClientSwitched(player);
        }
    }

    public static void RaiseOnJoinedRoom()
    {
        if (onJoinedRoom != null)
        {
            onJoinedRoom();
        }
    }

    public static void RaiseOnDisconnectedFromPhoton()
    {
        if (onDisconnectedFromPhoton != null)
        {
            onDisconnectedFromPhoton();
        }
    }

    public static void RaiseOnPhotonJoinRoomFailed()
    {
        if (onPhotonJoinRoomFailed != null)
        {
            onPhotonJoinRoomFailed();
        }
    }

    public static void RaiseOnPhotonCreateRoomFailed()
    {
        if (onPhotonCreateRoomFailed != null)
        {
            onPhotonCreateRoomFailed();
        }
    }

    public static void RaiseOnCreatedRoom()
    {
        if (onCreatedRoom != null)
        {
            onCreatedRoom();
        }
    }

    public static void RaiseOnFailedToConnectToPhoton()
    {
        if (onFailedToConnectToPhoton != null)
        {
            onFailedToConnectToPhoton();
        }
    }

    public static void RaiseOnConnectedToPhotonNetwork()
    {
        if (onConnectedToPhotonNetwork != null)
        {
            onConnectedToPhotonNetwork();
        }
    }

    #endregion


    #region Call-Back Functions Of Photon
    /// <summary>
    /// Photon calls these by name on this component; most only forward to the matching Raise
    /// method.
    /// </summary>
    public void OnJoinedRoom()
    {
        // Called after we joined a room via PhotonNetwork.CreateRoom() or PhotonNetwork.JoinRoom() or PhotonNetwork.JoinRandomRoom()
        Debug.Log("OnJoinedRoom");
        RaiseOnJoinedRoom();
    }

    public void OnPhotonCreateRoomFailed()
    {
        RaiseOnPhotonCreateRoomFailed();
    }

    public void OnPhotonJoinRoomFailed()
    {
        RaiseOnPhotonJoinRoomFailed();
    }

    /// <summary>
    /// Only logs; no event exists for a failed random join.
    /// </summary>
    public void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
    }

    public void OnCreatedRoom()
    {
        RaiseOnCreatedRoom();
        Debug.Log("OnCreatedRoom");
    }

    void OnTryAgain()
    {
        // Index 0 is the first scene in the build settings.
        Application.LoadLevel(0);
    }
    /// <summary>
    /// Raises the event first, then replaces the loader with a message whose action reloads the
    /// first scene.
    /// </summary>
    public void OnDisconnectedFromPhoton()
    {
        RaiseOnDisconnectedFromPhoton();
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowViewWithAction("Disconnected From Network.\n Please Try To Connect Again", OnTryAgain);
        Debug.Log("Disconnected from Photon.");
    }

    public void OnFailedToConnectToPhoton(object parameters)
    {
        RaiseOnFailedToConnectToPhoton();
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.networkingPeer.ServerAddress);
    }

    public void OnConnectedToPhoton()
    {
    }

    /// <summary>
    /// OnConnectedToMaster and OnJoinedLobby raise the same event, so with autoJoinLobby set,
    /// subscribers hear it twice per connection and must allow for that.
    /// </summary>
    public void OnConnectedToMaster()
    {
        Debug.Log("Connected To Master");
        RaiseOnConnectedToPhotonNetwork();
    }

    public void OnJoinedLobby()
    {
        Debug.Log("Connected To Lobby");
        RaiseOnConnectedToPhotonNetwork();
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        RaiseOnMasterClientSwitched(player);
    }

    public void OnLeftRoom()
    {
        RaiseOnLeftRoomFromPhoton();
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        RaiseOnPhotonPlayerConnectedToRoom(player);
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        RaiseOnPhotonPlayerDisconnectedFromRoom(player);
    }

    public void OnReceivedRoomListUpdate()
    {
        RaiseOnReceivedRoomListUpdatePhoton();
    }


    #endregion
}
