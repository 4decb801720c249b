/*
 * Top bar for joining a local-network game. It re-checks the start button whenever a player
 * connects or disconnects, or the full player set arrives. The button shows only on the server and
 * only with more than one connected player. OnBack hides the joining view that matches team or
 * non-team mode, disconnects from the network and returns to the main view.
 */
using System.Collections.Generic;
using Bomberman.UI;
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;
using UnityEngine.UI;

public class OfflineGameJoiningTopBar : BaseView
{
	public TopBarView topBarView;
	public GameObject gameStartButton;

	private void OnEnable()
	{
        TAG.LocalNetwork.Peer2Peer.NetworkManager.onNetworkPlayerConnected += NetworkManager_onNetworkPlayerConnected;
        TAG.LocalNetwork.Peer2Peer.NetworkManager.onNetworkPlayerDisConnected += NetworkManager_onNetworkPlayerDisConnected;
        MultiPlayerGameManager.onNetworkAllBManPlayerReceived += MultiPlayerGameManager_onNetworkAllNameReceived;
		// Setting the button right away covers connections that happened while the handlers were
		// detached.
		SetStartButton();
	}

	

	private void OnDisable()
    {
        TAG.LocalNetwork.Peer2Peer.NetworkManager.onNetworkPlayerConnected -= NetworkManager_onNetworkPlayerConnected;
        TAG.LocalNetwork.Peer2Peer.NetworkManager.onNetworkPlayerDisConnected -= NetworkManager_onNetworkPlayerDisConnected;
        MultiPlayerGameManager.onNetworkAllBManPlayerReceived -= MultiPlayerGameManager_onNetworkAllNameReceived;
    }

	public void StartGame()
	{
		MultiPlayerGameManager.Instance.StartLocalGame ();
	}

	public void SetStartButton()
    {
		// For example, a server with two connected players sees the button, while a client or a
		// server with no other players does not.
		gameStartButton.SetActive( Network.isServer && MultiPlayerGameManager.Instance.networkConnectedPlayers.Count > 1 );
    }

    private void MultiPlayerGameManager_onNetworkAllNameReceived(Dictionary<string, BManNetworkPlayer> names)
	{
		SetStartButton();
	}

	private void NetworkManager_onNetworkPlayerDisConnected(NetworkPlayer player)
    {
		SetStartButton();
	}

	private void NetworkManager_onNetworkPlayerConnected(NetworkPlayer player)
    {
		SetStartButton();
	}

	#region OnMenuAction

	public void OnBack()
	{
		Debug.Log (Network.player.ToString ());
        topBarView.HideView();
		// Team mode has its own joining view, so only the view for the current mode is hidden.
		if( GameManager.Instance.multiplayerGameMode == MultiplayerGameMode.TEAM )
		{
			Bomberman.UI.UIManager.Instance.offlineGameTeamJoiningView.HideView();
		} else {
			Bomberman.UI.UIManager.Instance.offlineGameJoiningView.HideView();
		}
        // The network disconnect comes after the joining views are hidden, and the main view is
        // shown last.
        NetworkManager.Instance.DisconnectFromNetwork ();
		Bomberman.UI.UIManager.Instance.mainView.ShowView ();
	}

	#endregion
} 
