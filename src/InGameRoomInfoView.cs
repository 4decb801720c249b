/*
 * Shows the current Photon room's players, player count and bet amount each time it is enabled. It
 * lets the player close the view, or leave the game after a confirmation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class InGameRoomInfoView : BaseView
{

    public ScrollableList scrollableList;
    public Text playerCount_Text;
    public Text betAmount_Text;

    private void OnEnable()
    {
        scrollableList.SetPlayers(PhotonNetwork.playerList);

        SetRoomInfo();
    }

    private int GetBetAmount()
    {
        // The bet comes from the room's "RoomType" property: "BET-200", "BET-500" and "BET-1000"
        // map to 200, 500 and 1000. A missing property or any other value gives 0.
        if (PhotonNetwork.room.customProperties != null && PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
        {
            string str = PhotonNetwork.room.customProperties["RoomType"].ToString();
            if (str.Equals("BET-200"))
            {
                return 200;
            }
            else if (str.Equals("BET-500"))
            {
                return 500;
            }
            else if (str.Equals("BET-1000"))
            {
                return 1000;
            }
        }
        return 0;
    }

    private void SetRoomInfo()
    {
        playerCount_Text.text = "PLAYERS : " + PhotonNetwork.room.playerCount;
        betAmount_Text.text = "AMOUNT : " + GetBetAmount();
    }

    public void OnClose()
    {
        HideView();
    }

    public void OnLeave()
    {
        GUIManager.Instance.confirmationView.ShowView("Are you sure you want to leave from game.", OnYesAction, OnNoAction);
    }

    /// <summary>
    /// Level data is cleared before leaving the room; then the main menu bars and view are shown
    /// and this view is hidden.
    /// </summary>
    private void OnYesAction()
    {
        GridGenerator.Instance.ClearLevelData();
        PhotonNetwork.LeaveRoom();
        GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
        GUIManager.Instance.bottomBarView.ShowView();
        GUIManager.Instance.mainView.ShowView();
        HideView();
    }

    /// <summary>
    /// Answering no leaves the view open as it is.
    /// </summary>
    private void OnNoAction()
    {

    }
}
