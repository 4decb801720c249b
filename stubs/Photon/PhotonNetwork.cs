// Stand-in for Photon PUN classic's PhotonNetwork (no Photon server here): one process is one client, the server (lobby, rooms) is an in-process registry, callbacks reach active MonoBehaviours by name on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum PeerState
{
    PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnected
}

public class ServerSettings
{
    public string AppID = string.Empty;
}

public class NetworkingPeer
{
    public string ServerAddress { get { return PhotonNetwork.connected ? "127.0.0.1" : "<not connected>"; } }
}

public static class PhotonNetwork
{
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static PeerState state = PeerState.PeerCreated;

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    public static readonly ServerSettings PhotonServerSettings = new ServerSettings();
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
    public static readonly PhotonPlayer player = new PhotonPlayer(true);

    public static Room room { get; private set; }
    public static PeerState connectionStateDetailed { get { return state; } }
    public static bool connecting { get { return state == PeerState.ConnectingToMasterserver; } }
    public static bool connected { get { return state != PeerState.PeerCreated && state != PeerState.Disconnected && !connecting; } }
    public static string ServerAddress { get { return networkingPeer.ServerAddress; } }
    public static string playerName { get { return player.name; } set { player.name = value ?? string.Empty; } }
    public static bool isMasterClient { get { return room != null && room.masterId == player.ID; } }
    public static PhotonPlayer[] playerList { get { return room != null ? room.players.ToArray() : new[] { player }; } }
    public static int countOfRooms { get { return rooms.Count; } }
    public static int countOfPlayers { get { return rooms.Values.Sum(r => r.players.Count) + (connected && room == null ? 1 : 0); } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != PeerState.PeerCreated && state != PeerState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + state);
            return false;
        }
        state = PeerState.ConnectingToMasterserver;
        Engine.Post(() =>
        {
            if (state != PeerState.ConnectingToMasterserver)
                return;
            state = PeerState.ConnectedToMaster;
            Engine.Broadcast("OnConnectedToPhoton");
            OnMaster();
        });
        return true;
    }

    public static void Disconnect()
    {
        if (state == PeerState.PeerCreated || state == PeerState.Disconnected)
            return;
        if (room != null)
            Leave(room);
        state = PeerState.Disconnected;
        Engine.Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
    }

    public static RoomInfo[] GetRoomList()
    {
        return connected ? rooms.Values.Where(r => r.visible).Select(r => r.ForLobby()).ToArray() : new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return RoomOperation("CreateRoom", () =>
        {
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (rooms.ContainsKey(name))
                return "OnPhotonCreateRoomFailed";
            rooms[name] = new Room(name, roomOptions ?? new RoomOptions());
            Enter(rooms[name]);
            Engine.Broadcast("OnCreatedRoom");
            return "OnJoinedRoom";
        });
    }

    public static bool JoinRoom(string roomName)
    {
        return RoomOperation("JoinRoom", () =>
        {
            Room r;
            if (roomName == null || !rooms.TryGetValue(roomName, out r) || !r.open || (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers))
                return "OnPhotonJoinRoomFailed";
            Enter(r);
            return "OnJoinedRoom";
        });
    }

    public static bool LeaveRoom()
    {
        if (state != PeerState.Joined)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room. State: " + state);
            return false;
        }
        state = PeerState.Leaving;
        Engine.Post(() =>
        {
            if (state != PeerState.Leaving)
                return;
            Leave(room);
            Engine.Broadcast("OnLeftRoom");
            OnMaster();
        });
        return true;
    }

    // Another client's room (one process is one client here), for tests: one remote player with the given properties.
    public static void TestRemoteRoom(string roomName, RoomOptions roomOptions, ExitGames.Client.Photon.Hashtable playerProperties)
    {
        Room r = rooms[roomName] = new Room(roomName, roomOptions);
        PhotonPlayer other = new PhotonPlayer(false) { ID = ++r.lastActorId, name = "Remote" + r.lastActorId };
        other.SetCustomProperties(playerProperties);
        r.players.Add(other);
        r.masterId = other.ID;
    }

    static bool RoomOperation(string operation, Func<string> run)
    {
        if (state != PeerState.ConnectedToMaster && state != PeerState.JoinedLobby)
        {
            Debug.LogError(operation + " failed. Client is not on the master server or not yet ready (state " + state + "). Wait for OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        PeerState back = state;
        state = PeerState.Joining;
        Engine.Post(() =>
        {
            if (state != PeerState.Joining)
                return;
            state = back;
            Engine.Broadcast(run());
        });
        return true;
    }

    static void Enter(Room r)
    {
        player.ID = ++r.lastActorId;
        r.players.Add(player);
        if (r.players.Count == 1)
            r.masterId = player.ID;
        room = r;
        state = PeerState.Joined;
    }

    static void Leave(Room r)
    {
        r.players.Remove(player);
        if (r.players.Count == 0)
            rooms.Remove(r.name);
        room = null;
        player.ID = -1;
    }

    static void OnMaster()
    {
        state = PeerState.ConnectedToMaster;
        if (!autoJoinLobby)
        {
            Engine.Broadcast("OnConnectedToMaster");
            return;
        }
        state = PeerState.JoinedLobby;
        Engine.Broadcast("OnJoinedLobby");
        Engine.Broadcast("OnReceivedRoomListUpdate");
    }

}
