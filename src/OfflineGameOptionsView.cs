/*
 * Options panel for local network play: hosting starts a server, and joining polls for servers and
 * connects to the first one found. Network events are subscribed only while the panel is enabled.
 * When hosting finishes initializing or joining connects, the panel hides and opens the team or
 * standard lobby according to the current game mode. A joining client then sends its own name,
 * hero and upgrade level, keyed by its network player string.
 */
using System.Collections;
using Bomberman.UI;
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;
using UnityEngine.UI;

public class OfflineGameOptionsView : BaseView
{
    public InputField noOfPlayers_InputFieds;
    public InputField playerName_InputFieds;
    public bool isServerFindRequested = false;

    void Start() {

    }

    void OnEnable() {

        // The name field is refilled from the saved profile name each time, falling back to Guest.
        playerName_InputFieds.text = PlayerPrefs.GetString("ProfileName", "Guest");
        isServerFindRequested = false;
        NetworkManager.onNetworkServerInitialized += NetworkManager_onNetworkServerInitialized;
        NetworkManager.onServerFound += NetworkManager_onServerFound;
        NetworkManager.onConnectedToNetworkServer += NetworkManager_onConnectedToNetworkServer;
        NetworkManager.onNetworkFailedToConnect += NetworkManager_onNetworkFailedToConnect;
    }

    void OnDisable() {
        NetworkManager.onNetworkServerInitialized -= NetworkManager_onNetworkServerInitialized;
        NetworkManager.onServerFound -= NetworkManager_onServerFound;
        NetworkManager.onConnectedToNetworkServer -= NetworkManager_onConnectedToNetworkServer;
        NetworkManager.onNetworkFailedToConnect -= NetworkManager_onNetworkFailedToConnect;
    }

    IEnumerator FindingServerThread() {
        int index = 0;
        // Polls ten times at two-second gaps, about twenty seconds in all. It then gives up with a
        // disconnect and a no-game message.
        int tries = 10;

        while (index < tries) {
            GUIManager.Instance.loaderView.ShowView("Finding Server.....");
            NetworkManager.Instance.RefreshServers(15001);
            yield return new WaitForSeconds(2f);
            index++;
        }
        NetworkManager.Instance.DisconnectFromNetwork();
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Sorry ! \n No Game Found.");
    }


    void NetworkManager_onNetworkServerInitialized() {
        GUIManager.Instance.loaderView.HideView();
        HideView();
        if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
        {
            Bomberman.UI.UIManager.Instance.offlineGameTeamJoiningView.ShowView();
        }
        else
        {
            Bomberman.UI.UIManager.Instance.offlineGameJoiningView.ShowView();
        }
        
    }

    void NetworkManager_onServerFound(Server server) {
        Debug.Log("Server Found " + server.name);
        // The search loop is stopped by name, which works because OnJoinGame started it with the
        // same string.
        StopCoroutine("FindingServerThread");
        GUIManager.Instance.loaderView.ShowView("Connecting To Server....");
        NetworkManager.Instance.ConnectToServer(server.address, server.port);
    }

    void NetworkManager_onNetworkFailedToConnect(NetworkConnectionError info) {
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Could not connect to server: " + info);
    }

    void NetworkManager_onConnectedToNetworkServer() {

        Debug.Log("zzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzz");
        GUIManager.Instance.loaderView.HideView();
        HideView();
        if (GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM)
        {
            Bomberman.UI.UIManager.Instance.offlineGameTeamJoiningView.ShowView();
        }
        else
        {
            Bomberman.UI.UIManager.Instance.offlineGameJoiningView.ShowView();
        }
        
        // The key matches the one the lobby compares with connection strings when it removes
        // unready players.
        MultiPlayerGameManager.Instance.SendMyNetworkNames((Network.player).ToString(), new BManNetworkPlayer() { playerName = PlayerPrefs.GetString("ProfileName", "Guest"), playerType = GameManager.Instance.pType, upgradeLevel = PlayerSelectionView.UpgradeLevel });
    }

    public void OnHostGame() {
        MultiPlayerGameManager.Instance.SetNetwork(true);
        GUIManager.Instance.loaderView.ShowView("Initializing Server...");
        // Only an exception thrown here is caught; it replaces the loader with a retry message.
        try {
            NetworkManager.Instance.InitializeServer("BomberMan", 14, 25000, 15000);
        }
        catch (System.Exception) {
            GUIManager.Instance.loaderView.HideView();
            GUIManager.Instance.messageView.ShowView("Failed to initialize game. \n Please try after some time.");
        }

    }

    public void OnJoinGame() {
        MultiPlayerGameManager.Instance.SetNetwork(true);
        // Marks that a search is running; OnEnable clears it again.
        isServerFindRequested = true;
        StartCoroutine("FindingServerThread");
    }

    public void OnNoOfPlayerInputChange() {
        int playerCount;
        // A failed parse leaves zero, which the clamp raises to 2. An entry of 20 becomes 14, and
        // the field is rewritten with the clamped value.
        int.TryParse(noOfPlayers_InputFieds.text, out playerCount);
        playerCount = Mathf.Clamp(playerCount, 2, 14);
        noOfPlayers_InputFieds.text = playerCount.ToString();
    }

    public void OnPlayerNameChange() {
        // Saved on each edit, so the name sent on connecting reads this value.
        PlayerPrefs.SetString("ProfileName", playerName_InputFieds.text);
    }
}
