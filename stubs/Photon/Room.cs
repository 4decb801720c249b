// Stand-in for Photon PUN classic's RoomInfo, Room, RoomOptions, TypedLobby and PhotonPlayer (no Photon server here): rooms live in PhotonNetwork's in-process registry.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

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

    public new bool open { get { return isOpen; } set { isOpen = value; } }
    public override int playerCount { get { return players.Count; } }

    internal RoomInfo ForLobby()
    {
        Hashtable listed = new Hashtable();
        foreach (string key in lobbyKeys.Where(k => customProperties.ContainsKey(k)))
            listed[key] = customProperties[key];
        return new RoomInfo(name, isOpen, maxPlayers, players.Count, listed);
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

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        Merge(customProperties, propertiesToSet);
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

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + name + "'";
    }
}
