/*
 * Shows an on-screen lobby for local-network peer-to-peer play through NetworkManager. Before any
 * choice, it offers a player-count field, an Initialize button that starts hosting, and a Join
 * button that searches for servers. Hosting switches to a waiting message, while joining lists
 * each found server with a Connect button. Servers arrive through onServerFound, subscribed only
 * while the component is enabled, and are copied into ServerItem entries. Once
 * isConnetionProcessOver is true, nothing is drawn.
 */
using UnityEngine;
using System.Collections.Generic;
using TAG.LocalNetwork.Peer2Peer;

public class WifiMultiplayer : Singleton<WifiMultiplayer>
{

    void OnEnable()
    {
        NetworkManager.onServerFound += OnServerFound;
    }

    void OnDisable()
    {
        NetworkManager.onServerFound -= OnServerFound;
    }


    bool isConnectRequest = false,joinRequest=false;
    public bool isConnetionProcessOver = false;

    List<ServerItem> servers;

    int noOfPlayers;


    void OnGUI()
    {

        if (isConnetionProcessOver)
            return;

        if (!isConnectRequest && !joinRequest)
        {
            int parsedPlayers;
            // The field shows the current count and is parsed back each frame, and text that fails
            // to parse keeps the old count. The count is then held between 2 and 14, so typing 1
            // gives 2 and 20 gives 14, and the starting 0 shows as 2 from the second frame.
            if (int.TryParse(GUI.TextField(new Rect(Screen.width/2-Screen.width*0.10f, Screen.height / 2 - Screen.height * 0.18f, Screen.width*0.20f, Screen.height * 0.05f),string.Empty+noOfPlayers), out parsedPlayers))
                noOfPlayers = parsedPlayers;

            noOfPlayers = Mathf.Clamp(noOfPlayers, 2, 14);
            if (GUI.Button(new Rect(Screen.width / 2 - Screen.width * 0.10f, Screen.height / 2 - Screen.height * 0.10f, Screen.width * 0.20f, Screen.height * 0.10f), "Initialize"))
            {
                // The host name gets a random float from 0 to 5000 appended, and the count and two
                // port numbers are passed as given.
                NetworkManager.Instance.InitializeServer("Host" + Random.Range(0f, 5000f), noOfPlayers, 25000, 15000);
                isConnectRequest = true;
            }

        }
        else
        {
            if (!joinRequest)
            {
                GUI.Label(new Rect(Screen.width / 2 - Screen.width * 0.10f, Screen.height / 2 - Screen.height * 0.3f, Screen.width * 0.20f, Screen.height * 0.10f), "Waiting For Other User...");
                return;
            }
        }

        if (!joinRequest)
        {
            if (GUI.Button(new Rect(Screen.width / 2 - Screen.width * 0.10f, Screen.height / 2 - Screen.height * 0.3f, Screen.width * 0.20f, Screen.height * 0.10f), "Join"))
            {
                joinRequest=true;
                // A new empty list is created before the search starts, because OnServerFound
                // appends each found server to it.
                servers = new List<ServerItem>();
                NetworkManager.Instance.RefreshServers(15001);
            }
        }
        else
        {
            GUI.Label(new Rect(Screen.width / 2 - Screen.width * 0.10f, Screen.height / 2 - Screen.height * 0.3f, Screen.width * 0.20f, Screen.height * 0.10f), "Searching Room ..");


            // Each found server gets its own row a tenth of the screen height lower, starting one
            // row below the centre, with its name on the left and a Connect button on the right.
            for (int i = 0; i < servers.Count; i++)
            {
                GUI.Label(new Rect(Screen.width / 2 - Screen.width * 0.10f, Screen.height / 2 + Screen.height * 0.10f * (i + 1), Screen.width * 0.20f, Screen.height * 0.10f), string.Empty + servers[i].serverName);

                if (GUI.Button(new Rect(Screen.width / 2 + Screen.width * 0.10f, Screen.height / 2 + Screen.height * 0.10f * (i + 1), Screen.width * 0.20f, Screen.height * 0.10f), "Connect"))
                {
                    NetworkManager.Instance.ConnectToServer(servers[i].addressIp, servers[i].port);
                }
            }

         
        }
    }

    void OnServerFound(Server server)
    {
        ServerItem serverItem = new ServerItem();
        serverItem.serverName = server.name;
        serverItem.addressIp = server.address;
        serverItem.port = server.port;
        servers.Add(serverItem);
    }

    void OnConnectedToServer()
    {
        isConnetionProcessOver = true;
    }

    
}



public class ServerItem
{
    public string serverName;
    public string addressIp;
    public int port;

    public ServerItem()
    {

    }

    public ServerItem(string name, string ip, int p)
    {
        serverName = name;

        addressIp = ip;

        port = p;
    }
}
