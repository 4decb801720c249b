// Stand-in for Photon PUN classic's PhotonNetwork (no Photon server here): one process is one client; the server's rooms are files in the folder UNITY_PHOTON_DIR (default /tmp/unity-photon) that this machine's processes share, a room's RPCs a log of JSON lines each client reads on; callbacks reach active MonoBehaviours by name on a later frame.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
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
    /// <summary>
    /// A fixed loopback address once connected; PUN gives the address of the server it is connected
    /// to.
    /// </summary>
    public string ServerAddress { get { return PhotonNetwork.connected ? "127.0.0.1" : "<not connected>"; } }
}

public static class PhotonNetwork
{
    static PeerState state = PeerState.PeerCreated;
    static string seen;
    static long read;

    public static bool autoJoinLobby = true;
    /// <summary>
    /// Nothing reads this here; in PUN, when set, the other clients load the level the master
    /// client loads.
    /// </summary>
    public static bool automaticallySyncScene;
    public static readonly ServerSettings PhotonServerSettings = new ServerSettings();
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
    public static readonly PhotonPlayer player = new PhotonPlayer(true);

    static PhotonNetwork()
    {
        Engine.Frame += Poll;
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (room != null) Leave(room); };
    }

    public static Room room { get; private set; }
    public static PeerState connectionStateDetailed { get { return state; } }
    public static bool connecting { get { return state == PeerState.ConnectingToMasterserver; } }
    public static bool connected { get { return state != PeerState.PeerCreated && state != PeerState.Disconnected && !connecting; } }
    public static string ServerAddress { get { return networkingPeer.ServerAddress; } }
    public static string playerName { get { return player.name; } set { player.name = value ?? string.Empty; } }
    public static bool isMasterClient { get { return room != null && room.masterId == player.ID; } }
    public static PhotonPlayer[] playerList { get { return room != null ? room.players.ToArray() : new[] { player }; } }
    public static int countOfRooms { get { return Rooms().Length; } }
    public static int countOfPlayers { get { return Rooms().Sum(r => r.players.Count) + (connected && room == null ? 1 : 0); } }

    /// <summary>
    /// The game version and PhotonServerSettings.AppID are ignored, so every process on this
    /// machine shares the same rooms; in PUN both keep players of other apps and versions apart.
    /// </summary>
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
        // Read from the folder on every call whenever connected, even inside a room; PUN returns
        // the list the lobby last received.
        return connected ? Rooms().Where(r => r.visible).Select(r => r.ForLobby()).ToArray() : new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return RoomOperation("CreateRoom", () =>
        {
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            using (Lock())
            {
                if (Load(PathOf(name, ".json")) != null)
                    return "OnPhotonCreateRoomFailed";
                File.WriteAllText(PathOf(name, ".log"), "");
                Enter(new Room(name, roomOptions ?? new RoomOptions()));
            }
            Engine.Broadcast("OnCreatedRoom");
            return "OnJoinedRoom";
        });
    }

    public static bool JoinRoom(string roomName)
    {
        return RoomOperation("JoinRoom", () =>
        {
            using (Lock())
            {
                Room r = roomName == null ? null : Load(PathOf(roomName, ".json"));
                if (r == null || !r.open || (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers))
                    return "OnPhotonJoinRoomFailed";
                Enter(r);
            }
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

    // Under the folder's lock: the room read from its file, with this player added.
    static void Enter(Room r)
    {
        player.ID = ++r.lastActorId;
        r.players.Add(player);
        if (r.players.Count == 1)
            r.masterId = player.ID;
        Save(r);
        room = r;
        seen = null;
        read = new FileInfo(PathOf(r.name, ".log")).Length;
        state = PeerState.Joined;
    }

    // The last one out removes the room; a leaving master hands over to the player who joined first after it.
    static void Leave(Room r)
    {
        using (Lock())
        {
            Room now = Load(PathOf(r.name, ".json"));
            if (now != null)
            {
                now.players.RemoveAll(p => p.ID == player.ID);
                if (now.players.Count == 0)
                {
                    File.Delete(PathOf(r.name, ".json"));
                    File.Delete(PathOf(r.name, ".log"));
                }
                else
                {
                    if (now.masterId == player.ID)
                        now.masterId = now.players[0].ID;
                    Save(now);
                }
            }
        }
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
        // Sent once, on reaching the lobby; PUN sends it again as the server's room list changes,
        // so here GetRoomList has to be called again to see newer rooms.
        Engine.Broadcast("OnReceivedRoomListUpdate");
    }

    // A change to the current room, made in its file under the folder's lock.
    internal static void Change(Action<Room> change)
    {
        using (Lock())
        {
            Room now = Load(PathOf(room.name, ".json"));
            if (now != null)
            {
                change(now);
                Save(now);
            }
        }
    }

    // An RPC for the others in the room: to 0 is everyone else, -1 the master client, else that player's ID.
    internal static void Send(string view, string method, int to, object[] args)
    {
        JObject m = new JObject { ["from"] = player.ID, ["to"] = to, ["view"] = view, ["method"] = method, ["args"] = new JArray(args.Select(Network.Pack)) };
        File.AppendAllText(PathOf(room.name, ".log"), m.ToString(Newtonsoft.Json.Formatting.None) + "\n");
    }

    // Each frame in a room: the room's file against what this client last saw (players come and go, the master
    // changes), then the RPCs the others appended to the room's log since the last read.
    static void Poll()
    {
        if (state != PeerState.Joined)
            return;
        string text = Read(PathOf(room.name, ".json"));
        if (text != null && text != seen)
            Sync(Room.FromJson(JObject.Parse(seen = text)));
        byte[] bytes;
        using (FileStream log = new FileStream(PathOf(room.name, ".log"), FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
        {
            log.Seek(read, SeekOrigin.Begin);
            bytes = new byte[log.Length - read];
            log.ReadExactly(bytes);
        }
        int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
        read += end;
        foreach (string line in Encoding.UTF8.GetString(bytes, 0, end).Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            JObject m = JObject.Parse(line);
            int from = (int)m["from"], to = (int)m["to"];
            if (state == PeerState.Joined && from != player.ID && (to == 0 || to == player.ID || (to == -1 && isMasterClient)))
                PhotonView.Receive((string)m["view"], (string)m["method"], m["args"].Select(Network.Unpack).ToArray(),
                    room.players.FirstOrDefault(p => p.ID == from) ?? new PhotonPlayer(false) { ID = from });
        }
    }

    static void Sync(Room now)
    {
        PhotonPlayer[] gone = room.players.Where(p => now.players.All(q => q.ID != p.ID)).ToArray();
        PhotonPlayer[] players = now.players.Select(q => q.ID == player.ID ? player : room.players.FirstOrDefault(p => p.ID == q.ID)?.Set(q.customProperties) ?? q).ToArray();
        PhotonPlayer[] came = players.Where(p => !room.players.Contains(p)).ToArray();
        int master = room.masterId;
        room.players.Clear();
        room.players.AddRange(players);
        room.Take(now);
        foreach (PhotonPlayer p in gone)
            Engine.Broadcast("OnPhotonPlayerDisconnected", p);
        foreach (PhotonPlayer p in came)
            Engine.Broadcast("OnPhotonPlayerConnected", p);
        if (room != null && room.masterId != master)
            Engine.Broadcast("OnMasterClientSwitched", room.players.First(p => p.ID == room.masterId));
    }

    static string Dir
    {
        get { return Engine.Folder("UNITY_PHOTON_DIR", Path.Combine(Path.GetTempPath(), "unity-photon")); }
    }

    static string PathOf(string roomName, string extension)
    {
        return Path.Combine(Dir, Uri.EscapeDataString(roomName) + extension);
    }

    static Room[] Rooms()
    {
        return Directory.GetFiles(Dir, "*.json").Select(Load).Where(r => r != null).ToArray();
    }

    static Room Load(string path)
    {
        string text = Read(path);
        return text == null ? null : Room.FromJson(JObject.Parse(text));
    }

    static string Read(string path)
    {
        try
        {
            return File.ReadAllText(path);
        }
        catch (FileNotFoundException)
        {
            return null;
        }
    }

    // Written whole to a temporary file and renamed over the room's file, so readers never see half of it.
    static void Save(Room r)
    {
        string path = PathOf(r.name, ".json"), temp = path + "." + Environment.ProcessId + ".tmp";
        File.WriteAllText(temp, r.ToJson().ToString());
        File.Move(temp, path, true);
    }

    // The folder's lock: the lock file held open for this process alone, around every read-modify-write of a room.
    static FileStream Lock()
    {
        for (;; Thread.Sleep(1))
        {
            try
            {
                return new FileStream(Path.Combine(Dir, "lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
            }
        }
    }
}
