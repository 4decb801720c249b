/*
 * Routes UI button events from a demo panel: hosting goes to the shared NetworkManager instance,
 * and closing deactivates the panel's own GameObject.
 */
using UnityEngine;
using TAG.LocalNetwork.Peer2Peer;

/// <summary>
/// Connection View for demo purposes
/// </summary>
public class ConnectionView : MonoBehaviour
{
    // -------------------------------------
    // Unity Methods
    // -------------------------------------
    private void OnEnable ()
    {
    }

    // -------------------------------------
    // UI Events
    // -------------------------------------
    public void OnHostGame ()
    {
		// All arguments are literals, so every host starts a server with identical settings.
		NetworkManager.Instance.InitializeServer("Minofen", 2, 25000, 15000);
	}

    public void OnJoinGame ()
    {
	}

    public void OnClose ()
    {
        // Deactivating the GameObject also disables this component, so OnEnable runs again when
        // the panel is reactivated.
        gameObject.SetActive(false);
    }

    private void OnServerInitialized ()
    {
        Debug.Log("Server Initialized");
	}

    private void OnPlayerConnected (NetworkPlayer player)
    {
    }
}
