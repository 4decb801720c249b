// Stand-in for Photon PUN classic's RoomInfo, Room, RoomOptions, TypedLobby and PhotonPlayer (no Photon server here): a room is a JSON file in PhotonNetwork's shared folder (name, open, visible, max players, properties, lobby keys, players, master).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Newtonsoft.Json.Linq;

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class RoomInfo
{
    protected bool isOpen;
    protected int count;

    internal RoomInfo(string name, bool open, int maxPlayers, int playerCount, Hashtable properties)
    {
        this.name = name;
        isOpen = open;
        this.maxPlayers = maxPlayers;
        count = playerCount;
        customProperties = properties;
    }

    public string name { get; private set; }
    public bool open { get { return isOpen; } }
    public int maxPlayers { get; private set; }
    public virtual int playerCount { get { return count; } }
    public Hashtable customProperties { get; private set; }
}

/// <summary>
/// Unlike PUN's Room, this one has no SetCustomProperties and no public setters for visible or
/// maxPlayers, so these stay as the room was created.
/// </summary>
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly bool visible;
    internal readonly string[] lobbyKeys;
    internal int masterId, lastActorId;

    internal Room(string name, RoomOptions options)
        : base(name, options.isOpen, options.maxPlayers, 0, PhotonPlayer.Merge(new Hashtable(), options.customRoomProperties))
    {
        visible = options.isVisible;
        lobbyKeys = options.customRoomPropertiesForLobby ?? new string[0];
    }

    // Any client in the room may open or close it: the change goes to the room's file.
    public new bool open
    {
        get { return isOpen; }
        set
        {
            if (isOpen != value && this == PhotonNetwork.room)
                PhotonNetwork.Change(r => r.isOpen = value);
            isOpen = value;
        }
    }

    public override int playerCount { get { return players.Count; } }

    // What the room's file now says, but for the players.
    internal void Take(Room now)
    {
        isOpen = now.isOpen;
        masterId = now.masterId;
        lastActorId = now.lastActorId;
        customProperties.Clear();
        PhotonPlayer.Merge(customProperties, now.customProperties);
    }

    internal RoomInfo ForLobby()
    {
        Hashtable listed = new Hashtable();
        foreach (string key in lobbyKeys.Where(k => customProperties.ContainsKey(k)))
            listed[key] = customProperties[key];
        return new RoomInfo(name, isOpen, maxPlayers, players.Count, listed);
    }

    // What the room's file holds.
    internal JObject ToJson()
    {
        return new JObject
        {
            ["name"] = name, ["open"] = isOpen, ["visible"] = visible, ["maxPlayers"] = maxPlayers, ["properties"] = PhotonPlayer.ToJson(customProperties),
            ["lobbyKeys"] = new JArray(lobbyKeys), ["master"] = masterId, ["lastActor"] = lastActorId,
            ["players"] = new JArray(players.Select(p => new JObject { ["id"] = p.ID, ["name"] = p.name, ["properties"] = PhotonPlayer.ToJson(p.customProperties) })),
        };
    }

    internal static Room FromJson(JObject o)
    {
        Room r = new Room((string)o["name"], new RoomOptions
        {
            isOpen = (bool)o["open"], isVisible = (bool)o["visible"], maxPlayers = (byte)(int)o["maxPlayers"],
            customRoomProperties = PhotonPlayer.FromJson(o["properties"]), customRoomPropertiesForLobby = o["lobbyKeys"].ToObject<string[]>(),
        }) { masterId = (int)o["master"], lastActorId = (int)o["lastActor"] };
        foreach (JToken p in o["players"])
            r.players.Add(new PhotonPlayer(false) { ID = (int)p["id"], name = (string)p["name"] }.Set(PhotonPlayer.FromJson(p["properties"])));
        return r;
    }
}

public class PhotonPlayer
{
    internal PhotonPlayer(bool isLocal)
    {
        this.isLocal = isLocal;
        ID = -1;
        name = string.Empty;
        customProperties = new Hashtable();
    }

    public int ID { get; internal set; }
    public string name { get; internal set; }
    public bool isLocal { get; private set; }
    public Hashtable customProperties { get; private set; }

    // The local player's properties also go to the room's file, for the others in the room.
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        // expectedValues and webForward are ignored, so the change is never conditional and no
        // OnPhotonPlayerPropertiesChanged callback follows; in PUN expectedValues makes the server
        // apply the change only if the current values match.
        Merge(customProperties, propertiesToSet);
        if (isLocal && PhotonNetwork.room != null)
            PhotonNetwork.Change(r => r.players.Where(p => p.ID == ID).ToList().ForEach(p => Merge(p.customProperties, propertiesToSet)));
    }

    internal PhotonPlayer Set(Hashtable properties)
    {
        customProperties.Clear();
        Merge(customProperties, properties);
        return this;
    }

    internal static Hashtable Merge(Hashtable target, Hashtable changes)
    {
        if (changes == null)
            return target;
        foreach (KeyValuePair<object, object> pair in changes.ToList())
        {
            if (pair.Value == null)
                target.Remove(pair.Key);
            else
                target[pair.Key] = pair.Value;
        }
        return target;
    }

    // Properties as [key, value] pairs, each in the typed form the legacy Network stand-in gives RPC arguments.
    internal static JArray ToJson(Hashtable table)
    {
        return new JArray(table.Select(pair => new JArray(UnityEngine.Network.Pack(pair.Key), UnityEngine.Network.Pack(pair.Value))));
    }

    internal static Hashtable FromJson(JToken pairs)
    {
        Hashtable table = new Hashtable();
        foreach (JToken pair in pairs)
            table[UnityEngine.Network.Unpack(pair[0])] = UnityEngine.Network.Unpack(pair[1]);
        return table;
    }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + name + "'";
    }
}
