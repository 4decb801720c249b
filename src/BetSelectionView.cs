/*
 * Bet selection screen. Each bet tier checks the player's coins, then joins an open listed Photon
 * room whose RoomType matches the tier, or creates a new room tagged with that tier. Photon room
 * events are subscribed only while the view is enabled. On success the menu views are replaced by
 * the game joining view; on failure the loader is hidden and a message is shown. Escape closes the
 * view.
 */
using UnityEngine;
using System.Collections;

public class BetSelectionView : BaseView
{
   void OnEnable()
    {
        PhotonNetworkManager.onPhotonJoinRoomFailed += OnJoinRoomFailed;
        PhotonNetworkManager.onJoinedRoom += OnJoinedRoom;
        PhotonNetworkManager.onCreatedRoom += OnCreatedRoom;
        PhotonNetworkManager.onPhotonCreateRoomFailed += OnPhotonCreateRoomFailed;
    }

    void OnDisable()
    {
        PhotonNetworkManager.onPhotonJoinRoomFailed -= OnJoinRoomFailed;
        PhotonNetworkManager.onJoinedRoom -= OnJoinedRoom;
        PhotonNetworkManager.onCreatedRoom -= OnCreatedRoom;
        PhotonNetworkManager.onPhotonCreateRoomFailed -= OnPhotonCreateRoomFailed;
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            HideView();
        }
    }

    public void OnBet(int betIndex)
    {
        // betIndex 0, 1 and 2 map to 200, 500 and 1000 coins; any other index does nothing. Coins
        // are only checked here, not deducted.
        switch (betIndex)
        {
            case 0:
                if (CanBet(200))
                {
                    JoinOrCreateRoom("BET-200", 14);
                }
                else
                {
                    GUIManager.Instance.messageView.ShowView("Sorry! \n Not enougth coins");
                }
                break;

            case 1:
                if (CanBet(500))
                {
                    JoinOrCreateRoom("BET-500", 14);
                }
                else
                {
                    GUIManager.Instance.messageView.ShowView("Sorry! \n Not enougth coins");
                }
                break;

            case 2:
                if (CanBet(1000))
                {
                    JoinOrCreateRoom("BET-1000", 14);
                }
                else
                {
                    GUIManager.Instance.messageView.ShowView("Sorry! \n Not enougth coins");
                }
                break;

            default:
                break;
        }
    }

    bool CanBet(int betAmount)
    {
        // An exact balance is enough: a player with 200 coins can take the 200 bet.
        if (DataManager.Instance.UserData.UserCoins >= betAmount)
        {
            return true;
        }

        return false;
    }

    string GetRoom(string roomProperties)
    {
        return string.Empty;
    }

    void JoinOrCreateRoom(string roomType, int noOfPlayer)
    {
        // GetRoomList returns the room list cached from the lobby. If it is empty, the loop finds
        // nothing and a new room is created.
        RoomInfo[] allRooms = PhotonNetwork.GetRoomList();

        foreach (RoomInfo r in allRooms)
        {
            // RoomType is visible here only because CreateNewRoom lists it in
            // customRoomPropertiesForLobby. The first open match wins. If the join is refused,
            // OnJoinRoomFailed reports it.
            if (r.open && r.customProperties != null && r.customProperties.ContainsKey("RoomType") && r.customProperties["RoomType"].ToString().Equals(roomType))
            {
                PhotonNetwork.JoinRoom(r.name);

                GUIManager.Instance.loaderView.ShowView("Joining Game. \n Please Wait...");

                // Returning here means a matching room is joined, never joined and created both.
                return;
            }
        }

        CreateNewRoom(roomType, noOfPlayer);
    }

    void CreateNewRoom(string roomType, int noOfPlayer)
    {
        // Each created room is tagged with its tier, so later players betting the same amount can
        // find it in the lobby list.
        ExitGames.Client.Photon.Hashtable customRoomsProperties = new ExitGames.Client.Photon.Hashtable();

        customRoomsProperties.Add("RoomType", roomType);

        RoomOptions roomOptions = new RoomOptions() { isVisible = true, isOpen = true, maxPlayers = (byte)noOfPlayer, customRoomProperties = customRoomsProperties, customRoomPropertiesForLobby = new string[] { "RoomType" } };

        // An empty name lets the Photon server assign a unique room name. The return value only
        // says whether the request was sent; the real result arrives later through OnCreatedRoom
        // or OnPhotonCreateRoomFailed.
        bool success = PhotonNetwork.CreateRoom(string.Empty, roomOptions, TypedLobby.Default);

        if (success)
        {
            GUIManager.Instance.loaderView.ShowView("Joining Game. \n Please Wait...");

            Debug.Log("Creating Room");
        }
        else
        {
            // The request was not sent, so no room callback will follow for it and the loader was
            // not shown.
            GUIManager.Instance.messageView.ShowView("Please Wait for sometimes");
        }
    }

    void OnPhotonCreateRoomFailed()
    {
        // The loader was shown when the create request went out, so it is hidden before the error
        // message appears.
        GUIManager.Instance.loaderView.HideView();

        GUIManager.Instance.messageView.ShowView("Can't create game (game name maybe already used)");
    }

    /// <summary>
    /// Performs the same view switch as OnJoinedRoom: hides this view and the main, loader and bar
    /// views, then shows the game joining view.
    /// </summary>
    void OnCreatedRoom()
    {
        HideView();
        GUIManager.Instance.mainView.HideView();
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.topBarView.HideView();
        GUIManager.Instance.bottomBarView.HideView();

        // The top bar was hidden just above and is shown again here with the game joining content
        // instead of the menu content.
        GUIManager.Instance.topBarView.ShowView(TopBarContent.GAME_JOINING_VIEW);

        GUIManager.Instance.gameJoiningView.ShowView();
    }

    void OnJoinedRoom()
    {
        HideView();
        GUIManager.Instance.mainView.HideView();
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.topBarView.HideView();
        GUIManager.Instance.bottomBarView.HideView();

        GUIManager.Instance.topBarView.ShowView(TopBarContent.GAME_JOINING_VIEW);

        GUIManager.Instance.gameJoiningView.ShowView();
    }

    /// <summary>
    /// Hides the loader shown when the join request went out, then explains the failure.
    /// </summary>
    void OnJoinRoomFailed()
    {
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Room Is Full \n or \n Not Exits");
    }
}
