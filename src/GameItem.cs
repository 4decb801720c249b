/*
 * Shows one room in the game list and keeps itself in step with Photon's room list. The
 * GameObject's name must equal the room name. On each room list update the item looks itself up by
 * that name. It destroys itself when the room is closed, gone or filtered out, and otherwise
 * refreshes its texts. OnJoinGame checks the bet against the user's coins unless the user plays as
 * guest, then joins the room of the same name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameItem : MonoBehaviour
{
    public Text gameName_Text;
    public Text playerCounter_Text;
    public Text batAmount_Text;

    private void OnEnable()
    {
        PhotonNetworkManager.onReceivedRoomListUpdatePhoton += OnReceivedRoomListUpdatePhoton;
    }

    private void OnDisable()
    {
        PhotonNetworkManager.onReceivedRoomListUpdatePhoton -= OnReceivedRoomListUpdatePhoton;
    }

    public void SetGameInfo(string name, int connectedPlayers, int maxPlayers, int batAmount)
    {
        gameName_Text.text = name;
        playerCounter_Text.text = string.Empty + connectedPlayers + "/" + maxPlayers;
        batAmount_Text.text = string.Empty + batAmount;
    }

    private bool isIamInPhotonList()
    {
        foreach (var item in PhotonNetwork.GetRoomList())
        {
            // A filter of 0 accepts any room size; any other value accepts only rooms whose
            // maxPlayers equals it exactly.
            if (GUIManager.Instance.gameListView.maxPlayerFilterForRoom == 0 || GUIManager.Instance.gameListView.maxPlayerFilterForRoom == item.maxPlayers)
            {
                if (item.open && this.gameObject.name.Equals(item.name))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void OnReceivedRoomListUpdatePhoton()
    {
        if (!isIamInPhotonList())
        {
            // The item is removed from the list view before it is destroyed, and the list then
            // re-sorts its remaining items.
            GUIManager.Instance.gameListView.gameItems.Remove(this.gameObject);
            Destroy(this.gameObject);
            GUIManager.Instance.gameListView.SortItemsPostion();
        }
        else
        {
            foreach (var item in PhotonNetwork.GetRoomList())
            {
                if (item.name.Equals(this.gameObject.name))
                {
                    // Expects an int "BatAmount" custom property on the room; a missing key or
                    // another type throws here.
                    SetGameInfo(item.name, item.playerCount, item.maxPlayers, (int)item.customProperties["BatAmount"]);
                }
            }
        }
    }

    public void OnJoinGame()
    {
        if (!GameManager.Instance.IsPlayAsGuest)
        {
            // The bet is read back from the text set by SetGameInfo, and int.Parse throws if that
            // text is not a number. For example, a bet of 500 with 300 coins shows the message and
            // returns without joining.
            if (int.Parse(batAmount_Text.text) > DataManager.Instance.UserData.UserCoins)
            {
                GUIManager.Instance.messageView.ShowView("Not Eougth Coins To \n Join This Room.");
                return;
            }
        }
        PhotonNetwork.JoinRoom(this.gameObject.name);
        GUIManager.Instance.loaderView.ShowView("Please Wait \n Joining Room..");
    }
}
