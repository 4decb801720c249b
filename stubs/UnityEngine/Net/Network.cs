// Stand-in for Unity's legacy networking (Network, NetworkView, NetworkPlayer, RPCMode, [RPC]): a server and clients over TCP, RPCs by method name.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has buffered variants of these modes, kept for players who join later; there are
    /// none here.
    /// </summary>
    public enum RPCMode { Server = 0, Others = 1, All = 2 }
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 21 }
    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -2, ConnectionFailed = 15, TooManyConnectedPlayers = 18 }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPCAttribute : Attribute { }

    public struct NetworkPlayer
    {
        internal int index;
        internal NetworkPlayer(int index) { this.index = index; }
        public override string ToString() => index.ToString();
        public override bool Equals(object o) => o is NetworkPlayer p && p.index == index;
        public override int GetHashCode() => index;
    }

    // Views are told apart across processes by their object's path in the hierarchy (both sides build the same scene).
    public class NetworkView : Behaviour
    {
        internal static readonly List<NetworkView> live = new List<NetworkView>();
        void Awake() => live.Add(this);
        void OnDestroy() => live.Remove(this);

        public void RPC(string name, RPCMode mode, params object[] args) => Network.Send(this, name, (int)mode, -1, args);
        public void RPC(string name, NetworkPlayer target, params object[] args) => Network.Send(this, name, -1, target.index, args);
    }

    public static class Network
    {
        class Peer
        {
            public int id;
            public TcpClient tcp;
        }

        static TcpListener listener;
        static Peer server, pending;
        static readonly List<Peer> clients = new List<Peer>();
        static int me = -1, nextId;
        public static int maxConnections;

        public static bool isServer => listener != null;
        public static bool isClient => server != null;
        public static NetworkPlayer player => new NetworkPlayer(me);
        public static NetworkPlayer[] connections =>
            isServer ? clients.Select(c => new NetworkPlayer(c.id)).ToArray() : isClient ? new[] { new NetworkPlayer(0) } : new NetworkPlayer[0];
        /// <summary>
        /// Always false here; Unity reports whether this machine has a public IP address.
        /// </summary>
        public static bool HavePublicAddress() => false;

        /// <summary>
        /// useNat is ignored here; in Unity it turns on NAT punchthrough.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            var l = new TcpListener(IPAddress.Any, listenPort);
            try
            {
                l.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("Failed to initialize network interface: " + e.Message);
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            listener = l;
            maxConnections = connections;
            me = 0;
            nextId = 1;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var tcp = l.AcceptTcpClient();
                        Engine.Post(() => Admit(l, tcp));
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            Engine.Post(() => { if (listener == l) Message("OnServerInitialized"); });
            return NetworkConnectionError.NoError;
        }

        static void Admit(TcpListener l, TcpClient tcp)
        {
            if (listener != l || clients.Count >= maxConnections)
            {
                if (listener == l)
                    Write(tcp, new JObject { ["k"] = "full" });
                tcp.Close();
                return;
            }
            var p = new Peer { id = nextId++, tcp = tcp };
            clients.Add(p);
            Write(tcp, new JObject { ["k"] = "hi", ["id"] = p.id });
            new Thread(() => Pump(p)) { IsBackground = true }.Start();
            Message("OnPlayerConnected", new NetworkPlayer(p.id));
        }

        public static NetworkConnectionError Connect(string ip, int remotePort)
        {
            var p = pending = new Peer { tcp = new TcpClient() };
            new Thread(() =>
            {
                try
                {
                    p.tcp.Connect(ip, remotePort);
                }
                catch (Exception)
                {
                    Engine.Post(() => { if (pending == p) { pending = null; Message("OnFailedToConnect", NetworkConnectionError.ConnectionFailed); } });
                    return;
                }
                Pump(p);
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        // Reads frames (a 4-byte big-endian length, then that much JSON) from one link for the main thread, and then the link's end.
        static void Pump(Peer p)
        {
            var graceful = true;
            try
            {
                var s = p.tcp.GetStream();
                var head = new byte[4];
                while (true)
                {
                    s.ReadExactly(head);
                    var body = new byte[BinaryPrimitives.ReadInt32BigEndian(head)];
                    s.ReadExactly(body);
                    var m = JObject.Parse(Encoding.UTF8.GetString(body));
                    Engine.Post(() => Receive(p, m));
                }
            }
            catch (EndOfStreamException) { }
            catch (Exception)
            {
                graceful = false;
            }
            Engine.Post(() => Lost(p, graceful));
        }

        static void Receive(Peer p, JObject m)
        {
            switch ((string)m["k"])
            {
                case "hi":
                case "full":
                    if (pending != p)
                        return;
                    pending = null;
                    if ((string)m["k"] == "full")
                    {
                        p.tcp.Close();
                        Message("OnFailedToConnect", NetworkConnectionError.TooManyConnectedPlayers);
                        return;
                    }
                    server = p;
                    me = (int)m["id"];
                    Message("OnConnectedToServer");
                    break;
                case "rpc":
                    if (isServer && clients.Contains(p))
                        Route(m, p.id);
                    else if (server == p)
                        Deliver(m);
                    break;
            }
        }

        static void Lost(Peer p, bool graceful)
        {
            if (clients.Remove(p))
                Message("OnPlayerDisconnected", new NetworkPlayer(p.id));
            else if (server == p)
            {
                server = null;
                me = -1;
                Message("OnDisconnectedFromServer", graceful ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
            }
            else if (pending == p)
            {
                pending = null;
                Message("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            }
        }

        public static void Disconnect()
        {
            if (pending != null)
            {
                pending.tcp.Close();
                pending = null;
            }
            if (listener == null && server == null)
                return;
            listener?.Stop();
            listener = null;
            foreach (var c in clients)
                c.tcp.Close();
            clients.Clear();
            server?.tcp.Close();
            server = null;
            me = -1;
            Message("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        /// <summary>
        /// sendDisconnectionNotification is ignored here, so the link is always closed at once;
        /// Unity sends the player a disconnect notice only when it is true.
        /// </summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
            var p = clients.FirstOrDefault(c => c.id == target.index);
            if (p == null)
                return;
            clients.Remove(p);
            p.tcp.Close();
            Message("OnPlayerDisconnected", target);
        }

        internal static void Send(NetworkView view, string name, int mode, int target, object[] args)
        {
            var m = new JObject { ["k"] = "rpc", ["v"] = view.Path, ["m"] = name, ["mode"] = mode, ["to"] = target, ["a"] = new JArray(args.Select(Pack)) };
            if (isServer)
                Route(m, 0);
            else if (isClient)
            {
                if (mode == (int)RPCMode.All)
                    Deliver(m);
                Write(server.tcp, m);
            }
            else
                Debug.LogError("Can't send RPC function since no connection was started");
        }

        // On the server: runs an RPC from player `from` here and/or passes it on to the clients its mode or target names.
        static void Route(JObject m, int from)
        {
            int mode = (int)m["mode"], to = (int)m["to"];
            if (to >= 0 ? to == 0 : mode != (int)RPCMode.Others || from != 0)
                Deliver(m);
            foreach (var c in clients.ToList())
                if (c.id != from && (to >= 0 ? c.id == to : mode != (int)RPCMode.Server))
                    Write(c.tcp, m);
        }

        static void Deliver(JObject m)
        {
            string path = (string)m["v"], name = (string)m["m"];
            var view = NetworkView.live.FirstOrDefault(v => v && v.Path == path);
            var calls = view ? Engine.Rpcs(view.gameObject, name, typeof(RPCAttribute), m["a"].Select(Unpack).ToArray()) : new List<Action>();
            foreach (var call in calls)
                Engine.Guard(call);
            if (calls.Count == 0)
                Debug.LogError($"RPC call failed because the function '{name}' does not exist in any script attached to '{path}'");
        }

        internal static JArray Pack(object a)
        {
            switch (a)
            {
                case int i: return new JArray("i", i);
                case float f: return new JArray("f", f);
                case string s: return new JArray("s", s);
                case bool b: return new JArray("b", b);
                case Vector3 v: return new JArray("v", v.x, v.y, v.z);
                case int[] ia: return new JArray("ia", new JArray(ia));
                case NetworkPlayer p: return new JArray("p", p.index);
            }
            throw new ArgumentException("RPC argument of unsupported type " + a?.GetType());
        }

        internal static object Unpack(JToken t)
        {
            var a = (JArray)t;
            switch ((string)a[0])
            {
                case "i": return (int)a[1];
                case "f": return (float)a[1];
                case "s": return (string)a[1];
                case "b": return (bool)a[1];
                case "v": return new Vector3((float)a[1], (float)a[2], (float)a[3]);
                case "ia": return a[1].ToObject<int[]>();
                default: return new NetworkPlayer((int)a[1]);
            }
        }

        // Network messages reach every active MonoBehaviour, as Unity sends them.
        static void Message(string name, object arg = null)
        {
            foreach (var g in Engine.objects.Where(g => g.transform.parent == null).ToList())
                g.BroadcastMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Write(TcpClient tcp, JObject m)
        {
            var body = Encoding.UTF8.GetBytes(m.ToString(Newtonsoft.Json.Formatting.None));
            var frame = new byte[4 + body.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, body.Length);
            body.CopyTo(frame, 4);
            try
            {
                tcp.GetStream().Write(frame);
            }
            catch (Exception) { }
        }
    }
}
