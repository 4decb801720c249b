/*
 * Finds LAN game hosts over UDP and runs the match over Unity's legacy Network API with
 * NetworkView RPCs. A host calls InitializeServer, which starts the game server and opens a UDP
 * listener that answers each discovery request with the game name and then reopens itself. A
 * client calls RefreshServers, which opens its own UDP receiver on a free port and then sends that
 * port number to port 15000 on the broadcast address. Replies arrive on thread-pool callbacks that
 * add the server to a locked list and set a flag; Update polls the flag on the main thread and
 * raises onServerFound. The remaining [RPC] methods and Send methods carry gameplay events between
 * peers through static events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace TAG.LocalNetwork.Peer2Peer
{
    public class NetworkManager : MonoBehaviour
    {

        /// <summary>
        /// Text of the most recent discovery reply, decoded as ASCII.
        /// </summary>
        public string receiveData = string.Empty;
        /// <summary>
        /// Game name last sent back to a client in a discovery reply.
        /// </summary>
        public string sentData = string.Empty;
        public string LocalAddress = "127.0.0.1";
        /// <summary>
        /// When true, StartServer never asks for NAT.
        /// </summary>
        public bool LANOnly = true;

        /// <summary>
        /// Static and shared by every instance; the discovery paths set it to true.
        /// </summary>
        public static bool waitingResponse;

        /// <summary>
        /// Port that the most recent discovery request asked the reply to be sent to.
        /// </summary>
        public int clientPort;
        public int netstate;

        public GameObject RemotePlayerPrefab;
        public GameObject LocalPlayerPrefab;

        /// <summary>
        /// Snapshot of the found server names, rebuilt whenever a server is added.
        /// </summary>
        public String[] displayLocalServers;

        public GameObject serverSpotPrefab;
        public GameObject clientSpotPrefab;

        /// <summary>
        /// The client's discovery receiver; ListenServer points both this and clientUDP at the same
        /// socket.
        /// </summary>
        private UdpClient broadcastClient;
        /// <summary>
        /// Its endpoint; FindServer reads its port to tell hosts where to reply.
        /// </summary>
        private IPEndPoint broadcastEndPoint;

        private GameObject PlayerObject;
        private int playerCount;
        private String multiGameName;
        private float nextNetworkUpdateTime;
        private Vector3 lastPlayerPosition;

        private String ServerAddress;
        /// <summary>
        /// Port ListenServer tries first; a failed bind raises it by one per attempt.
        /// </summary>
        private int listenPort;


        public delegate void OnConnectedToNetworkServer();

        public delegate void OnNetworkBatPosition(Vector3 position);

        public delegate void OnNetworkBomb(Vector3 pos);

        public delegate void OnNetworkDisconnectFromServer(NetworkDisconnection info);

        public delegate void OnNetworkFailedToConnect(NetworkConnectionError info);

        public delegate void OnNetworkInputSide(MovementSide side);

        public delegate void OnNetworkManKilled(Vector3 pos);

        public delegate void OnNetworkPlayerConnected(NetworkPlayer player);

        public delegate void OnNetworkPlayerDisConnected(NetworkPlayer player);
        public delegate void OnNetworkPosition(Vector3 pos);

        public delegate void OnNetworkServerHit(Vector3 velocity);

        public delegate void OnNetworkServerInitialized();

        public delegate void OnNetwrokStartGame();

        public delegate void OnServerFound(Server server);

        /// <summary>
        /// Set in Awake to the most recently awoken instance.
        /// </summary>
        public static NetworkManager Instance = null;
        private float networkUpdateIntervalMax = .1f;
        /// <summary>
        /// Written by the receive callback thread and read by Update, so the add and the
        /// notification loop both lock it.
        /// </summary>
        private List<Server> localServers = new List<Server>();
        /// <summary>
        /// Hands discovery results from the callback thread to Update on the main thread, so
        /// onServerFound subscribers run on the main thread.
        /// </summary>
        internal bool isNewServerFound = false;


        public UdpClient clientUDP;

        /// <summary>
        /// The host's discovery listener, reopened after each request it answers.
        /// </summary>
        private IPEndPoint clientListenerEndPoint;
        private UdpClient clientListener;
        private UdpState clientListenerState;
        private AsyncCallback clientListenerCallback;

        public static event OnConnectedToNetworkServer onConnectedToNetworkServer;

        public static event OnNetworkServerInitialized onNetworkServerInitialized;

        public static event OnNetworkPlayerConnected onNetworkPlayerConnected;

        public static event OnNetworkDisconnectFromServer onNetworkDisconnectFromServer;

        public static event OnNetworkFailedToConnect onNetworkFailedToConnect;

        public static event OnNetworkPlayerDisConnected onNetworkPlayerDisConnected;
        public static event OnServerFound onServerFound;

        public static event OnNetworkServerHit onNetworkServerHit;

        public static event OnNetworkBatPosition onNetworkBatPosition;

        public static event OnNetwrokStartGame onNetwrokStartGame;

        public static event OnNetworkInputSide onNetworkInputSide;

        public static event OnNetworkBomb onNetworkBomb;
        public static event OnNetworkPosition onNetworkPosition;

        public static event OnNetworkManKilled onNetworkManKilled;
        #region Invokes

        /// <summary>
        /// Each Raise method checks for subscribers first, because invoking an event with none
        /// attached throws a NullReferenceException.
        /// </summary>
        public static void RaiseOnConnectedToNetworkServer()
        {
            if (onConnectedToNetworkServer != null)
            {
                onConnectedToNetworkServer();
            }
        }


        public static void RaiseOnNetworkServerInitialized()
        {
            if (onNetworkServerInitialized != null)
            {
                onNetworkServerInitialized();
            }
        }

        public static void RaiseOnNetworkPlayerConnected(NetworkPlayer player)
        {
            if (onNetworkPlayerConnected != null)
            {
                onNetworkPlayerConnected(player);
            }
        }

        public static void RaiseOnNetworkDisconnectFromServer(NetworkDisconnection info)
        {
            if (onNetworkDisconnectFromServer != null)
            {
                onNetworkDisconnectFromServer(info);
            }
        }

        public static void RaiseOnNetworkFailedToConnect(NetworkConnectionError info)
        {
            if (onNetworkFailedToConnect != null)
            {
                onNetworkFailedToConnect(info);
            }
        }

        public static void RaiseOnNetworkPlayerDisConnected(NetworkPlayer player)
        {
            if (onNetworkPlayerDisConnected != null)
            {
                onNetworkPlayerDisConnected(player);
            }
        }

        #endregion

        // Use this for initialization
        void Awake()
        {


            // The object survives scene loads, so discovery sockets and event wiring outlive the
            // menu scene.
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }

        // Use this for initialization
        void Start()
        {

            // At startup the list is normally empty, so this gives an empty array.
            displayLocalServers = localServers.Select(x => x.name).ToArray();

        }



        // Update is called once per frame
        void Update()
        {




            if (isNewServerFound)
            {
                // The flag is cleared before the loop, so a server added while the loop runs sets
                // it again and is reported next frame.
                isNewServerFound = false;
                lock (localServers)
                {
                    // Every server in the list is reported, not only the newest, so subscribers
                    // see earlier entries again. For example, when a third server arrives, all
                    // three are raised.
                    for (int i = 0; i < localServers.Count; i++)
                    {
                        if (onServerFound != null)
                            onServerFound(localServers[i]);
                    }
                }



            }

        }

        void OnPlayerConnected(NetworkPlayer player)
        {
        }

        public void ListenServer()
        {

            try
            {

                // Any previous receiver is closed first, so only one discovery socket is open at a
                // time.
                if (clientUDP != null)
                    clientUDP.Close();



                // Binds on all local addresses at listenPort; the bind throws if the port is
                // taken.
                IPEndPoint ep = new IPEndPoint(IPAddress.Any, listenPort);
                UdpClient uc = new UdpClient(ep);
                clientUDP = uc;


                UdpState s = new UdpState();
                s.e = ep;
                s.u = uc;

                // The receive is started before broadcastEndPoint is stored; FindServer reads that
                // endpoint, so ListenServer must run before it, as RefreshServers does.
                uc.BeginReceive(new AsyncCallback(ListenServerCallback), s);

                broadcastClient = uc;
                broadcastEndPoint = ep;

                Debug.Log("Broadcast listener opened on port " + broadcastEndPoint.Port);
            }
            catch (Exception ex)
            {
                // On any failure the next port is tried recursively until listenPort reaches
                // 16000. For example, with 15001 busy it retries on 15002; past 16000 it only
                // logs.
                if (listenPort < 16000)
                {
                    listenPort++;
                    ListenServer();

                }
                else
                {

                    Debug.Log("Sorry Try To Enter Other Port No");
                }
            }

        }

        public void FindServer()
        {
            UdpClient client = new UdpClient();

            // The payload is the receiver's port as four bytes in machine byte order, which the
            // host decodes with BitConverter.ToInt32.
            Byte[] sendBytes = BitConverter.GetBytes(broadcastEndPoint.Port);
            client.EnableBroadcast = true;

            // The target address comes from the UNITY_BROADCAST_ADDRESS environment variable and
            // falls back to loopback; port 15000 matches ListenForClients' default. A malformed
            // value makes IPAddress.Parse throw.
            IPEndPoint broadcastEp = new IPEndPoint(IPAddress.Parse(Environment.GetEnvironmentVariable("UNITY_BROADCAST_ADDRESS") ?? "127.0.0.1"), 15000);

            // A throwaway client sends the request; FindServerCallback closes it once the send
            // completes.
            client.BeginSend(sendBytes, sendBytes.Length, broadcastEp, new AsyncCallback(FindServerCallback), client);

            waitingResponse = true;


            Debug.Log("Find server message sent on broadcast listener");

        }

        public void FindServerCallback(IAsyncResult ar)
        {
            UdpClient c = (UdpClient)ar.AsyncState;
            int bytesSent = c.EndSend(ar);



            c.Close();
        }

        /// <summary>
        /// Runs on a thread-pool thread once a host's reply arrives.
        /// </summary>
        public void ListenServerCallback(IAsyncResult ar)
        {
            UdpClient c = ((UdpState)(ar.AsyncState)).u;
            IPEndPoint e = ((UdpState)(ar.AsyncState)).e;

            Byte[] receiveBytes;
            try
            {
                // EndReceive fills e with the replying host's address and the port it sent from.
                receiveBytes = c.EndReceive(ar, ref e);
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException)
            {
                // The listener was closed (a refresh or a disconnect): nothing more comes.
                return;
            }

            receiveData = Encoding.ASCII.GetString(receiveBytes);


            Debug.Log("AP: " + e.Port);

            // The reply text becomes the server name, with the sender's address and port.
            AddLocalServer(receiveData, e.Address.ToString(), e.Port);


            Debug.Log("Server responded to find server message over broadcast listener");
            // The socket is closed and a new one is opened by ListenServer, so the client keeps
            // hearing replies from other hosts.
            c.Close();
            Debug.Log("Broadcast listener closed");

            //Start Listening again
            ListenServer();
        }

        /// <summary>
        /// Assumes broadcastClient is set; RefreshServers only calls this after that check.
        /// </summary>
        public void StopBroadcastListener()
        {
            broadcastClient.Close();

            Debug.Log("Broadcast listener closed");
        }

        public void ConnectToServer(String address, int port)
        {

            Debug.Log("P : " + port);

            // Exceptions from Network.Connect are logged and not rethrown, so callers get no
            // failure signal from this method.
            try
            {

                Network.Connect(address, 25000);

            }
            catch (Exception ex)
            {
                Debug.Log("zdfzsdfdf : " + ex.Message);
            }


        }

        /// <summary>
        /// A host closes its discovery listener and a client closes its discovery receiver before
        /// Network.Disconnect. The matching socket must already exist.
        /// </summary>
        public void DisconnectFromNetwork()
        {
            if (Network.isServer)
            {
                clientListener.Close();
                Network.Disconnect();
            }
            else
            {

                clientUDP.Close();

                Network.Disconnect();
            }
        }

        public void MName(IAsyncResult ar)
        {

        }

        /// <summary>
        /// Binds the discovery listener and remembers gameName as the reply text for every later
        /// request.
        /// </summary>
        public void ListenForClients(String gameName, int listeningPort = 15000)
        {
            clientListenerEndPoint = new IPEndPoint(IPAddress.Any, listeningPort);
            clientListener = new UdpClient(clientListenerEndPoint);

            clientListenerState = new UdpState();
            clientListenerState.e = clientListenerEndPoint;
            clientListenerState.u = clientListener;

            clientListenerCallback = new AsyncCallback(ListenForClientsCallback);
            clientListener.BeginReceive(clientListenerCallback, clientListenerState);

            multiGameName = gameName;

            waitingResponse = true;

            Debug.Log("Server listening port opened");
        }

        /// <summary>
        /// Runs on a thread-pool thread for each discovery request.
        /// </summary>
        public void ListenForClientsCallback(IAsyncResult ar)
        {
            Debug.Log("Client message received on server listening port");

            UdpClient c = ((UdpState)(ar.AsyncState)).u;
            IPEndPoint e = ((UdpState)(ar.AsyncState)).e;

            Byte[] receiveBytes;
            try
            {
                receiveBytes = c.EndReceive(ar, ref e);
            }
            catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException)
            {
                // The listener was closed (a refresh or a disconnect): nothing more comes.
                return;
            }

            // Reads the client's reply port from the first four bytes. For example, a request sent
            // by a client listening on 15001 gives clientPort 15001, and the reply goes to the
            // sender's address on 15001.
            clientPort = BitConverter.ToInt32(receiveBytes, 0);

            Debug.Log("Client is listening for reply on broadcast port " + clientPort);

            sentData = multiGameName;

            Byte[] sendBytes = Encoding.ASCII.GetBytes(sentData);


            UdpClient client = new UdpClient();

            IPEndPoint clientEp = new IPEndPoint(e.Address, clientPort);
            // A new client sends the reply; RespondClientCallback closes it after the send.
            client.BeginSend(sendBytes, sendBytes.Length, clientEp, new AsyncCallback(RespondClientCallback), client);

            // The listener is closed and then reopened with the stored game name, so the host can
            // answer the next client.
            c.Close();
            Debug.Log("server listening port closed");

            //Start listerning again
            ListenForClients(multiGameName, 15000);

            waitingResponse = true;
        }

        public void RespondClientCallback(IAsyncResult ar)
        {
            UdpClient c = (UdpClient)ar.AsyncState;
            int bytesSent = c.EndSend(ar);



            c.Close();

            waitingResponse = true;
        }

        /// <summary>
        /// With an empty game name nothing starts. Otherwise the game server starts first, and only
        /// then does the discovery listener start answering clients.
        /// </summary>
        public void InitializeServer(String gameName, int noOfPlayers = 2, int port = 25000, int listeningPort = 15000)
        {
            if (gameName != string.Empty)
            {
                StartServer(noOfPlayers, port);
                ListenForClients(gameName, listeningPort);
            }
        }

        public void StartServer(int noOfPlayer, int port)
        {
            // Skipped when this peer is already a server, so a second call does not start a second
            // one.
            if (!Network.isServer)
            {
                bool useNat = false;

                if (LANOnly)
                {
                    useNat = false;
                }
                else
                {
                    // NAT is requested only off-LAN and only when the machine has no public
                    // address.
                    useNat = !Network.HavePublicAddress();
                }

                Debug.Log("Players : " + noOfPlayer);

                Network.InitializeServer(noOfPlayer, port, useNat);


            }
        }



        /// <summary>
        /// The default 15001 is one above the host's discovery port 15000, so a single machine can
        /// run both a host and a client without a bind clash.
        /// </summary>
        public void RefreshServers(int pNo = 15001)
        {
            listenPort = pNo;
            // Old results are dropped before the new search, so only hosts that answer this time
            // are listed.
            localServers.Clear();

            if (broadcastClient != null)
                StopBroadcastListener();

            ListenServer();
            FindServer();
        }



        /// <summary>
        /// Called from the receive callback thread; the list and the name snapshot are updated
        /// together under the lock, and the flag is set after.
        /// </summary>
        void AddLocalServer(string serverName, string address, int port)
        {
            lock (localServers)
            {
                localServers.Add(new Server(serverName, address, port));
                displayLocalServers = localServers.Select(x => x.name).ToArray();
            }
            isNewServerFound = true;

        }

        public void ClearLocalServer()
        {
            localServers.Clear();
        }

        /// <summary>
        /// Creates the chosen prefab and destroys it two seconds later.
        /// </summary>
        [RPC]
        public void AddSpot(bool isServer)
        {
            if (isServer)
            {
                Destroy(Instantiate(serverSpotPrefab), 2f);
            }
            else
            {
                Destroy(Instantiate(clientSpotPrefab), 2f);
            }
        }

        [RPC]
        public void NetworkChat(string message)
        {


        }

        [RPC]
        public void NetworkServiceHit(Vector3 velocity)
        {

        }

        [RPC]
        public void OnGrid(string data)
        {

        }

        /// <summary>
        /// The level index passed to GenerateLevel is fixed here rather than received.
        /// </summary>
        [RPC]
        public void OnSeed(int seed, int rows, int column)
        {
            Debug.Log("Grid Received : " + seed);

            GridGenerator.Instance.GenerateLevel(seed, rows, column, 6);

        }

        [RPC]
        public void OnStartGame()
        {

            // Each legacy handler raises its static event only when it has subscribers.
            if (onNetwrokStartGame != null)
            {
                onNetwrokStartGame();
            }
        }

        [RPC]
        public void NetworkInputSide(int side)
        {
            if (onNetworkInputSide != null)
            {
                onNetworkInputSide((MovementSide)side);
            }
        }

        [RPC]
        public void NetworkBomb(Vector3 pos)
        {


            if (onNetworkBomb != null)
            {
                onNetworkBomb(pos);
            }
        }

        [RPC]
        public void NetworkPosition(Vector3 pos)
        {


            if (onNetworkPosition != null)
            {
                onNetworkPosition(pos);
            }
        }

        [RPC]
        public void OnNetworkBomberManKilled(Vector3 pos)
        {
            if (onNetworkManKilled != null)
            {
                onNetworkManKilled(pos);
            }
        }

        public void SendPosition(Vector3 pos)
        {
            // All legacy Send methods require a NetworkView component on this same GameObject.
            GetComponent<NetworkView>().RPC("NetworkPosition", RPCMode.Others, pos);
        }

        public void SendSideInput(MovementSide side)
        {

            GetComponent<NetworkView>().RPC("NetworkInputSide", RPCMode.Others, (int)side);

        }

        public void SendBomberManKilled(Vector3 pos)
        {

            GetComponent<NetworkView>().RPC("OnNetworkBomberManKilled", RPCMode.Others, pos);

        }

        public void SendBomb(Vector3 pos)
        {
            GetComponent<NetworkView>().RPC("NetworkBomb", RPCMode.Others, pos);
        }

        public void SendSeed(int seed, int rows, int columns)
        {
            // Sent to All, so the host also generates the level from the same seed.
            GetComponent<NetworkView>().RPC("OnSeed", RPCMode.All, seed, rows, columns);
        }

        public void StartNetworkGame()
        {
            // Sent to All, so every peer, the sender included, raises onNetwrokStartGame.
            GetComponent<NetworkView>().RPC("OnStartGame",RPCMode.All);
        }

        public void SendBallHit()
        {

        }

        public void SendBatPosition(Vector3 position)
        {

            float[] fpos = {position.x,position.y,position.z};

        }

        public void StartGame()
        {

            if (Network.isServer)
            {

            }
            else
            {

            }
        }

        public void InitConfigs()
        {
        }
    }
}
