/*
 * Lobby panel for a local network game. While enabled it listens for player connect, disconnect
 * and name-list events, and rebuilds the player list and Start button on each one. The host's
 * Start drops every connection whose player has not picked a hero, then starts the match. The
 * game-start event then charges the entry fee and swaps to the gameplay top bar. Losing the server
 * shows a message whose OK leaves the game.
 */
using System.Collections.Generic;
using System.Linq;
using TAG;
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;
using UnityEngine.UI;

public class OfflineGameJoiningView : BaseView
{

    public GameObject playerItem;
    public Transform playerItemParent;

    public Text connectedPlayers;
    public Button gameStartButton;

    void Start() {


    }

    void OnEnable() {
        NetworkManager.onNetworkPlayerConnected += NetworkManager_onNetworkPlayerConnected;
        NetworkManager.onNetworkPlayerDisConnected += NetworkManager_onNetworkPlayerDisConnected;
        MultiPlayerGameManager.onNetworkAllBManPlayerReceived += MultiPlayerGameManager_onNetworkAllNameReceived;
        NetworkManager.onNetworkDisconnectFromServer += NetworkManager_onNetworkDisconnectFromServer;
        GameManager.onGameStart += GameManager_onGameStart;
        SetConnectedPlayers();
        SetStartButton();
    }

    void GameManager_onGameStart() {

        Debug.Log("GameManager_onGameStart");

        // The entry fee is deducted locally and then pushed to the stored player data.
        PlayerData.Instance.PlayerProgress.Coins -= GameManager.Instance.entryFee;
        FirebaseManager.Instance.UpdatePlayerData();
        GUIManager.Instance.topBarView.HideView();
        HideView();
        GUIManager.Instance.topBarView.ShowView(TopBarContent.OFFLINE_GAMEPLAY_VIEW);
        Bomberman.UI.UIManager.Instance.mainView.HideView();
    }

    void Update() {
        // Refreshed every frame, so the count follows the connected-players dictionary even
        // between the events that rebuild the list.
        connectedPlayers.text = "Connected Players : " + MultiPlayerGameManager.Instance.networkConnectedPlayers.Count;
    }

    void MultiPlayerGameManager_onNetworkAllNameReceived(Dictionary<string, BManNetworkPlayer> names) {
        SetConnectedPlayers();
        SetStartButton();
    }

    void OnDisable() {
        NetworkManager.onNetworkPlayerConnected -= NetworkManager_onNetworkPlayerConnected;
        NetworkManager.onNetworkPlayerDisConnected -= NetworkManager_onNetworkPlayerDisConnected;
        MultiPlayerGameManager.onNetworkAllBManPlayerReceived -= MultiPlayerGameManager_onNetworkAllNameReceived;
        NetworkManager.onNetworkDisconnectFromServer -= NetworkManager_onNetworkDisconnectFromServer;
        GameManager.onGameStart -= GameManager_onGameStart;
    }

    void SetStartButton() {
        // Counts players with a hero chosen. Start is usable only on the host and only with at
        // least two ready players, so three connected with two ready enables it.
        int readyPlayers = (from x in MultiPlayerGameManager.Instance.networkConnectedPlayers where x.Value.isHeroSelected == true select x).Count();
        gameStartButton.interactable = (Network.isServer && readyPlayers > 1);
    }

    void SetConnectedPlayers() {
        // Old rows are cleared first so each rebuild shows exactly the current players.
        EmptyParent();
        foreach (KeyValuePair<string, BManNetworkPlayer> kvp in MultiPlayerGameManager.Instance.networkConnectedPlayers) {
            GameObject playerItemObject = Instantiate(playerItem);
            playerItemObject.transform.SetParent(playerItemParent);
            playerItemObject.transform.localPosition = Vector3.zero;
            PlayerItem pItem = playerItemObject.GetComponent<PlayerItem>();
            pItem.SetPlayerInfo(0, kvp.Value.playerName, AnimationManager.Instance.GetPlayerAnimConfig(kvp.Value.playerType).forwardSidesSprites[0]);
            pItem.SetVisualsForHeroSelected(kvp.Value.isHeroSelected);
            playerItemObject.transform.localScale = Vector3.one;
            playerItemObject.SetActive(true);
        }
    }

    void EmptyParent() {
        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs and every row is removed.
        for (int i = 0; i < playerItemParent.childCount; i++) {
            Destroy(playerItemParent.GetChild(i).gameObject);
        }
    }

    void NetworkManager_onNetworkDisconnectFromServer(NetworkDisconnection info) {
        GUIManager.Instance.topBarView.HideView();
        Bomberman.UI.UIManager.Instance.confirmationView.HideView();
        Bomberman.UI.UIManager.Instance.messageView.ShowViewWithAction("Disconnected from server.", OnLeaveGameClick, OnLeaveGameClick);
        Bomberman.UI.UIManager.Instance.randomHeroView.HideView();
        Bomberman.UI.UIManager.Instance.randomHeroSelectedView.HideView();
    }

    private void NetworkManager_onNetworkPlayerDisConnected(NetworkPlayer player) {
        SetConnectedPlayers();
        SetStartButton();
    }

    private void NetworkManager_onNetworkPlayerConnected(NetworkPlayer player) {
        SetConnectedPlayers();
        SetStartButton();
    }

    public void OnStartGameClick() {
        // Unready players are dropped before the game starts, so only players with a hero enter
        // the match.
        DisconnecOtherPlayer();
        MultiPlayerGameManager.Instance.StartLocalGame();
    }

    void DisconnecOtherPlayer() {

        List<NetworkPlayer> players = new List<NetworkPlayer>();

        foreach (KeyValuePair<string, BManNetworkPlayer> kvp in MultiPlayerGameManager.Instance.networkConnectedPlayers) {
            // Dictionary keys are NetworkPlayer strings, so the matching connection is found by
            // comparing each connection's ToString with the key.
            if (!kvp.Value.isHeroSelected) {

                for (int i = 0; i < Network.connections.Length; i++) {
                    if (Network.connections[i].ToString() == kvp.Key) {
                        players.Add(Network.connections[i]);
                    }
                }

            }
        }

        // Connections are gathered first and closed afterwards, so none is closed while the player
        // dictionary is still being enumerated.
        for (int i = 0; i < players.Count; i++) {
            Network.CloseConnection(players[i], true);
        }
    }

    public void OnLeaveGameClick() {
        // Leaving tears down the network, restores normal time scale, clears the level and resets
        // the hotspot before the main menu is used again.
        HideView();
        NetworkManager.Instance.DisconnectFromNetwork();
        Bomberman.UI.UIManager.Instance.mainView.ShowView();
        GUIManager.Instance.topBarView.HideView();
        GUIManager.Instance.blinkingView.StopBlinking();
        GameManager.Instance.isGameRunning = false;
        Time.timeScale = 1;
        GridGenerator.Instance.ClearLevelData();
        Bomberman.UI.WifiManager.Instance.ResetWifiHotspot();
    }
}
