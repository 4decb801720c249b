/*
 * Collects a room name, a player limit and a coin stake, then asks Photon to create a visible,
 * open room with the stake stored as the BatAmount room property. A loader is shown while waiting.
 * The network manager's created and failed events then either move on to the joining view or show
 * an error.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class CreateGameView : BaseView
{
	public InputField gameNameInput;
	public InputField maxPlayerInput;
    public Text batAmount_Text;

	void OnEnable()
	{
		// A default name is filled in as soon as the view opens.
		OnRoomNameValueEditComplete();
		PhotonNetworkManager.onCreatedRoom += OnCreatedRoom;
		PhotonNetworkManager.onPhotonCreateRoomFailed+=OnPhotonCreateRoomFailed;
	}

	void OnDisable()
	{
		PhotonNetworkManager.onCreatedRoom -= OnCreatedRoom;
		PhotonNetworkManager.onPhotonCreateRoomFailed-=OnPhotonCreateRoomFailed;
	}

	void OnPhotonCreateRoomFailed()
	{
		GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Can't create game (game name maybe already used)");
	}

	void OnCreatedRoom()
	{
		HideView ();
		GUIManager.Instance.loaderView.HideView();
		GUIManager.Instance.gameJoiningView.ShowView ();
	}

	public void OnClose()
	{
		GUIManager.Instance.mainView.ShowView();
        HideView();
	}

	public void OnMaxPlayerValueEditComplete()
	{
		if (maxPlayerInput.text.Equals (string.Empty)) {
			maxPlayerInput.text = "2";
		} else {
            // Example: 20 becomes 14 and 1 becomes 2; text that is not a number makes int.Parse
            // throw.
            maxPlayerInput.text = "" + Mathf.Clamp(int.Parse(maxPlayerInput.text), 2, 14);
		}
	}

	public void OnRoomNameValueEditComplete()
	{
		if (gameNameInput.text.Equals (string.Empty)) {
			// The default name adds a number from 0 to 499 to "Room".
			gameNameInput.text =""+"Room"+Random.Range(0,500);
		}
	}

	public void OnCreateGame()
	{
        // The stake text is parsed here and must not exceed the user's coins.
        if (int.Parse(batAmount_Text.text) <= DataManager.Instance.UserData.UserCoins)
        {
            ExitGames.Client.Photon.Hashtable h = new ExitGames.Client.Photon.Hashtable();
            h.Add("BatAmount",int.Parse(batAmount_Text.text));
            // The room's player limit comes from the input as clamped to 2–14, which fits in a
            // byte.
            RoomOptions options = new RoomOptions () { isVisible = true, isOpen = true, maxPlayers = (byte)int.Parse (maxPlayerInput.text),customRoomProperties=h, customRoomPropertiesForLobby = new string[] { "BatAmount" }};
            PhotonNetwork.CreateRoom (gameNameInput.text, options, TypedLobby.Default);
            GUIManager.Instance.loaderView.ShowView("Creating Game. \n Please Wait...");
        }
        else
        {
            GUIManager.Instance.messageView.ShowView("Not Enough Coins To\n Create This Game.");
        }
	}
}
