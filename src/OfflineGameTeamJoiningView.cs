/*
 * Lobby screen for a local network team game: connected players are listed under two team columns,
 * and the host decides when the match begins. While enabled, the view listens for connect,
 * disconnect, player-list and game-start events, and each roster event rebuilds the lists and
 * rechecks the start button. Starting first drops the connections of players with no hero
 * selected, then asks the multiplayer manager to start a few frames later. Leaving, or losing the
 * server, resets network, timing, level and hotspot state and returns to the main view.
 */
using System.Linq;
using Bomberman.UI;
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Bomberman;

public class OfflineGameTeamJoiningView : BaseView
{
    public GameObject teamPlayerItem;
    public Transform playerItemParentForTeam0,playerItemParentForTeam1;
    public Text connectedPlayers;
    public Button gameStartButton;

    void Start()
    {

    }

    private void OnEnable()
    {
        NetworkManager.onNetworkPlayerConnected += NetworkManager_onNetworkPlayerConnected;
        NetworkManager.onNetworkPlayerDisConnected += NetworkManager_onNetworkPlayerDisConnected;
        MultiPlayerGameManager.onNetworkAllBManPlayerReceived += MultiPlayerGameManager_onNetworkAllNameReceived;
        NetworkManager.onNetworkDisconnectFromServer += NetworkManager_onNetworkDisconnectFromServer;
        GameManager.onGameStart += GameManager_onGameStart;
        // Builds the lists on enable, so players who joined before the handlers were attached are
        // shown too.
        SetConnectedPlayers();
        SetStartButton();
    }

   
    private void GameManager_onGameStart()
    {
        Debug.Log("GameManager_onGameStart");
        // Charges the entry fee when the match begins and saves the player data, then swaps the
        // top bar to its gameplay content.
        PlayerData.Instance.PlayerProgress.Coins -= GameManager.Instance.entryFee;
        FirebaseManager.Instance.UpdatePlayerData();
        GUIManager.Instance.topBarView.HideView();
        HideView();
        GUIManager.Instance.topBarView.ShowView(TopBarContent.OFFLINE_GAMEPLAY_VIEW);

        Bomberman.UI.UIManager.Instance.mainView.HideView();
    }
    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the count follows the player collection even between roster events.
        connectedPlayers.text = "Connected Players : " + MultiPlayerGameManager.Instance.networkConnectedPlayers.Count;
    }

    private void MultiPlayerGameManager_onNetworkAllNameReceived(System.Collections.Generic.Dictionary<string, BManNetworkPlayer> names)
    {
        SetConnectedPlayers();
        SetStartButton();
    }

    private void OnDisable()
    {
        NetworkManager.onNetworkPlayerConnected -= NetworkManager_onNetworkPlayerConnected;
        NetworkManager.onNetworkPlayerDisConnected -= NetworkManager_onNetworkPlayerDisConnected;
        MultiPlayerGameManager.onNetworkAllBManPlayerReceived -= MultiPlayerGameManager_onNetworkAllNameReceived;
        NetworkManager.onNetworkDisconnectFromServer -= NetworkManager_onNetworkDisconnectFromServer;
        GameManager.onGameStart -= GameManager_onGameStart;
    }

   
    public void ChangeTeam(string ID)
    {
        // Flips a player between teams and broadcasts the new roster; 0 becomes 1, and any other
        // team ID, not just 1, becomes 0.
        int teamID = MultiPlayerGameManager.Instance.networkConnectedPlayers[ID].teamID;
        MultiPlayerGameManager.Instance.networkConnectedPlayers[ID].teamID = teamID == 0 ? 1 : 0;
        MultiPlayerGameManager.Instance.SendAllNetworkNames();
    }

    void SetStartButton()
    {
        // A coroutine cannot be started on an inactive object, so a hidden view just disables the
        // button.
        if (gameObject.activeSelf)
            StartCoroutine(DoWaitAndSetStartButton());
        else
            gameStartButton.interactable = false;
    }

    IEnumerator DoWaitAndSetStartButton()
    {
        // Waits one frame before counting. Only the host can start, and only when each team has at
        // least one player with a hero selected; for example, two ready players in team 0 and none
        // in team 1 leave the button disabled.
        yield return null;
        var team0Player = MultiPlayerGameManager.Instance.networkConnectedPlayers.Count(x => x.Value.isHeroSelected && x.Value.teamID == 0);
        var team1Player = MultiPlayerGameManager.Instance.networkConnectedPlayers.Count(x => x.Value.isHeroSelected && x.Value.teamID == 1);
        gameStartButton.interactable = (Network.isServer && team0Player > 0 && team1Player > 0);
    }

    void SetConnectedPlayers()
    {
        EmptyParent();
        foreach (var bMan in MultiPlayerGameManager.Instance.networkConnectedPlayers)
        {
            var go = Instantiate(teamPlayerItem);
            // A team ID of 0 goes to the first column and any other value to the second.
            go.transform.SetParent(bMan.Value.teamID == 0 ? playerItemParentForTeam0 : playerItemParentForTeam1);
            // Position and scale are reset after reparenting so the item sits at its parent's
            // origin at unit size.
            go.transform.localPosition = Vector3.zero;
            var playerItem = go.GetComponent<TeamPlayerItem>();
            playerItem.SetPlayerInfo(0, bMan.Value.playerName, AnimationManager.Instance.GetPlayerAnimConfig(bMan.Value.playerType).forwardSidesSprites[0], bMan.Key, bMan.Value.teamID);
            playerItem.SetVisualsForHeroSelected(bMan.Value.isHeroSelected);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
        }
    }

    private void EmptyParent()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every child is visited.
        for (var i = 0; i < playerItemParentForTeam0.childCount; i++)
            Destroy(playerItemParentForTeam0.GetChild(i).gameObject);
        for (var i = 0; i < playerItemParentForTeam1.childCount; i++)
            Destroy(playerItemParentForTeam1.GetChild(i).gameObject);
    }
    private void NetworkManager_onNetworkDisconnectFromServer(NetworkDisconnection info)
    {
        GUIManager.Instance.topBarView.HideView();
        Bomberman.UI.UIManager.Instance.confirmationView.HideView();
        // The message's confirm and dismiss actions both run the leave routine.
        Bomberman.UI.UIManager.Instance.messageView.ShowViewWithAction("Disconnected from server.", OnLeaveGameClick, OnLeaveGameClick);
        Bomberman.UI.UIManager.Instance.randomHeroView.HideView();
        Bomberman.UI.UIManager.Instance.randomHeroSelectedView.HideView();
    }

    private void NetworkManager_onNetworkPlayerDisConnected(NetworkPlayer player)
    {
        SetConnectedPlayers();
        SetStartButton();
    }

    private void NetworkManager_onNetworkPlayerConnected(NetworkPlayer player)
    {
        SetConnectedPlayers();
        SetStartButton();
    }
    
    public void OnStartGameClick()
    {
        DisconnecOtherPlayer();
        StartCoroutine(WairAndStartGame());
    }

    IEnumerator WairAndStartGame()
    {
        // Three frames pass between closing those connections and starting the local game.
        yield return null;
        yield return null;
        yield return null;
        MultiPlayerGameManager.Instance.StartLocalGame();
    }

    void DisconnecOtherPlayer()
    {
        // Matches each roster key against the string form of every open connection, collecting
        // matches first and closing them only after the search.
        var players = new System.Collections.Generic.List<NetworkPlayer>();
        foreach (var bMan in MultiPlayerGameManager.Instance.networkConnectedPlayers)
        {
            if (!bMan.Value.isHeroSelected)
            {
                for (int i = 0; i < Network.connections.Length; i++)
                    if (Network.connections[i].ToString() == bMan.Key) { players.Add(Network.connections[i]);}
            }
            
        }

        for (int i = 0; i < players.Count; i++)
            Network.CloseConnection(players[i], true);
     
    }

    /// <summary>
    /// Also used as the disconnect message's action; among other resets it puts the time scale back
    /// to 1.
    /// </summary>
    public void OnLeaveGameClick()
    {
        HideView();
        NetworkManager.Instance.DisconnectFromNetwork();
        Bomberman.UI.UIManager.Instance.mainView.ShowView();
        GUIManager.Instance.topBarView.HideView();
        GUIManager.Instance.blinkingView.StopBlinking();
        GameManager.Instance.isGameRunning = false;
        Time.timeScale = 1;
        GridGenerator.Instance.ClearLevelData();
        WifiManager.Instance.ResetWifiHotspot();
    }

}
