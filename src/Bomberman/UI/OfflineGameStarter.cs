/*
 * Drives local-network matches from the menu. Hosting starts a server named after the Wi-Fi SSID,
 * while joining polls for servers and connects to the one whose name matches that SSID. Network
 * events are handled only while the component is enabled, because the handlers are attached in
 * OnEnable and removed in OnDisable. Either path ends by showing the team or free-for-all joining
 * view, chosen by the game manager's multiplayer mode. A joining client then announces its name,
 * hero, upgrade level and team. Search timeouts and connection failures close the loader and show
 * a message.
 */
using UnityEngine;
using System.Collections;
using TAG.LocalNetwork.Peer2Peer;

namespace Bomberman.UI
{
    /// <summary>
    /// initialize offline game, start finding and joining
    /// </summary>
    public class OfflineGameStarter : BaseView
    {
        public const string SERVER_NAME_DEATH_MODE = "PowerBombersDeath";
        public const string SERVER_NAME_TEAM_MODE = "PowerBombersTeam";

        /// <summary>
        /// Static handle to the latest instance, set in Awake.
        /// </summary>
        public static OfflineGameStarter Instance;
        public bool isServerFindRequested;
        public OfflineGameStarter()
        {

        }

        public override void Awake()
        {
            Instance = this;
            base.Awake();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Each enable starts with no pending search request; OnJoinGame sets it again.
            isServerFindRequested = false;
            NetworkManager.onNetworkServerInitialized += NetworkManager_onNetworkServerInitialized;
            NetworkManager.onServerFound += NetworkManager_onServerFound;
            NetworkManager.onConnectedToNetworkServer += NetworkManager_onConnectedToNetworkServer;
            NetworkManager.onNetworkFailedToConnect += NetworkManager_onNetworkFailedToConnect;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            NetworkManager.onNetworkServerInitialized -= NetworkManager_onNetworkServerInitialized;
            NetworkManager.onServerFound -= NetworkManager_onServerFound;
            NetworkManager.onConnectedToNetworkServer -= NetworkManager_onConnectedToNetworkServer;
            NetworkManager.onNetworkFailedToConnect -= NetworkManager_onNetworkFailedToConnect;
        }

        /// <summary>
        /// Polls for servers every two seconds. With waitTime 2 and a 15-second limit, the loop
        /// runs at elapsed 0, 2, ..., 14, so there are eight refreshes over about 16 seconds; after
        /// that the network is disconnected and "No Game Found" is shown. A matching server stops
        /// this coroutine early.
        /// </summary>
        private IEnumerator FindingServerThread()
        {
            int waitTime = 2;
            int elapseTime = 0;
            int time = 15;
            while (elapseTime < time)
            {
                UIManager.Instance.loaderView.ShowView("Finding Server.....");
                NetworkManager.Instance.RefreshServers(15001);
                yield return new WaitForSeconds(waitTime);
                elapseTime += waitTime;
            }
            NetworkManager.Instance.DisconnectFromNetwork();
            UIManager.Instance.loaderView.HideView();
            UIManager.Instance.messageView.ShowView("Sorry ! \n No Game Found.");
        }

        /// <summary>
        /// Reached on the hosting side once the server is up.
        /// </summary>
        void NetworkManager_onNetworkServerInitialized()
        {
            UIManager.Instance.loaderView.HideView();
            if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
            {
                UIManager.Instance.offlineGameTeamJoiningView.ShowView();
            }
            else
            {
                UIManager.Instance.offlineGameJoiningView.ShowView();
            }

        }

        void NetworkManager_onServerFound(Server server)
        {
            // Servers from other hotspots are ignored; only the one named after the current SSID
            // is joined.
            if (server.name != WifiManager.SSID)
            {
                return;
            }
            NetworkManager.Instance.isNewServerFound = false;
            Debug.Log("Server Found " + server.name);
            // Stopping by name works because OnJoinGame starts this coroutine by its string name.
            // Stopping it here keeps the timeout branch from disconnecting the new connection.
            StopCoroutine("FindingServerThread");
            UIManager.Instance.loaderView.ShowView("Connecting To Server....");
            NetworkManager.Instance.ConnectToServer(server.address, server.port);
        }

        void NetworkManager_onNetworkFailedToConnect(UnityEngine.NetworkConnectionError info)
        {
            UIManager.Instance.loaderView.HideView();
            // A full server is reported as a game already in progress; other errors show their
            // value.
            if (info == UnityEngine.NetworkConnectionError.TooManyConnectedPlayers)
            {
                UIManager.Instance.messageView.ShowView("Sorry, Game is running.");
            }
            else
            {
                UIManager.Instance.messageView.ShowView("Could not connect to server: " + info);
            }

        }

        /// <summary>
        /// On the client, the team id sent with the player's details is Random.Range(0, 2), which
        /// for ints yields 0 or 1.
        /// </summary>
        void NetworkManager_onConnectedToNetworkServer()
        {
            Debug.Log("NetworkManager_onConnectedToNetworkServer");
            UIManager.Instance.loaderView.HideView();
            UIManager.Instance.wifiListView.HideView();

            if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
            {
                UIManager.Instance.offlineGameTeamJoiningView.ShowView();
            }
            else
            {
                UIManager.Instance.offlineGameJoiningView.ShowView();
            }
            //sent other player in the game with network name

            MultiPlayerGameManager.Instance.SendMyNetworkNames(Network.player.ToString(), new BManNetworkPlayer
            {
                playerName = PlayerData.Instance.UserName,
                playerType = GameManager.Instance.pType,
                upgradeLevel = PlayerSelectionView.UpgradeLevel,
                teamID = Random.Range(0, 2)

            });

        }

        public void OnHostGame()
        {
            MultiPlayerGameManager.Instance.SetNetwork(true);
            UIManager.Instance.loaderView.ShowView("Initializing Server...");
            try
            {
                // Initialization errors are caught so the loader is closed and a retry message
                // appears instead.
                NetworkManager.Instance.InitializeServer(WifiManager.SSID, 14, 25000, 15000);
            }
            catch (System.Exception)
            {
                UIManager.Instance.loaderView.HideView();
                UIManager.Instance.messageView.ShowView("Failed to initialize game. \n Please try after some time.");
            }
        }

        public void OnJoinGame()
        {
            MultiPlayerGameManager.Instance.SetNetwork(true);
            isServerFindRequested = true;
            // Started by name so NetworkManager_onServerFound can stop it with
            // StopCoroutine("FindingServerThread").
            StartCoroutine("FindingServerThread");
        }
    }
}
