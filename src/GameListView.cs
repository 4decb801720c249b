/*
 * Shows a scrolling list of joinable rooms, optionally filtered by their maximum player count. On
 * enable the list is rebuilt from Photon's room list, and later room-list updates only append
 * rooms not already shown, matched by name. Items are stacked vertically and the content height
 * follows the item count. Join success swaps to the joining view, and join failure shows a
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameListView : BaseView
{
	public GameObject gameItem;
	public GameObject noRoomFoundInstruction;
	public RectTransform content_RectTransform;
	public float positionStepInY;
	/// <summary>
	/// 0 means no filter; otherwise only rooms whose maxPlayers equals this value are listed.
	/// </summary>
	public int maxPlayerFilterForRoom;
	public Text selectBox_Text;
	internal List<GameObject> gameItems = new List<GameObject>();

	private void OnEnable()
	{
		OnRoomPlayerFilterSelect(0);
		SetGameItems();
		PhotonNetworkManager.onReceivedRoomListUpdatePhoton += OnReceivedRoomListUpdatePhoton;
		PhotonNetworkManager.onPhotonJoinRoomFailed += OnJoinRoomFailed;
		PhotonNetworkManager.onJoinedRoom += OnJoinedRoom;
	}

	private void OnDisable()
	{
		PhotonNetworkManager.onReceivedRoomListUpdatePhoton -= OnReceivedRoomListUpdatePhoton;
		PhotonNetworkManager.onPhotonJoinRoomFailed -= OnJoinRoomFailed;
		PhotonNetworkManager.onJoinedRoom -= OnJoinedRoom;
	}

	private void SetGameItems()
	{
		ClearAllContent();
		if (PhotonNetwork.GetRoomList().Length != 0)
		{
			foreach (RoomInfo info in PhotonNetwork.GetRoomList())
			{
				if(maxPlayerFilterForRoom == 0 || (maxPlayerFilterForRoom == info.maxPlayers))
					AddGameItem(info);
			}
			SortItemsPostion();
			noRoomFoundInstruction.SetActive(false);
		}else
		{
			noRoomFoundInstruction.SetActive(true);
		}
	}

	/// <summary>
	/// The item list is emptied at once, while Unity destroys the child objects at the end of the
	/// frame.
	/// </summary>
	private void ClearAllContent()
	{
		gameItems.Clear();
		for (int i = 0; i < content_RectTransform.transform.childCount; i++)
		{
			Destroy(content_RectTransform.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Example: with positionStepInY 100 and three items, they sit at y 0, -100 and -200, and the
	/// content height becomes 300.
	/// </summary>
	public void SortItemsPostion()
	{
		Vector3 position = Vector3.zero;
		// Destroyed Unity objects compare equal to null, so such entries are dropped before
		// layout.
		gameItems.RemoveAll(item => item == null);
		foreach (GameObject gameItem in gameItems)
		{
			gameItem.transform.localPosition = position;
			position.y -= positionStepInY;
		}
		content_RectTransform.sizeDelta = new Vector2(content_RectTransform.sizeDelta.x, positionStepInY * gameItems.Count);
	}

	private void AddGameItem(RoomInfo info)
	{
		// Closed rooms and rooms without a BatAmount property are skipped, so the cast below
		// always has a key to read.
		if (!info.open || !info.customProperties.ContainsKey("BatAmount"))
			return;
		GameObject gameObj = GameObject.Instantiate(gameItem);
		gameObj.GetComponent<GameItem>().SetGameInfo(info.name, info.playerCount, info.maxPlayers, (int )info.customProperties["BatAmount"]);
		// Assigning parent keeps the world scale, so the local scale is set back to one under the
		// content rect.
		gameObj.transform.parent = content_RectTransform.transform;
		gameObj.transform.localScale = Vector3.one;
		// Naming the item after the room lets isGameInList detect a room that is already listed.
		gameObj.name = info.name;
		gameItems.Add(gameObj);
	}

	bool isGameInList(string gameName)
	{
		foreach (GameObject gameObj in gameItems)
		{
			if (gameObj.name.Equals(gameName))
				return true;
		}
		return false;
	}

	private void OnJoinedRoom()
	{
		HideView();
		GUIManager.Instance.loaderView.HideView();
		GUIManager.Instance.gameJoiningView.ShowView();
	}

	private void OnJoinRoomFailed()
	{
		GUIManager.Instance.loaderView.HideView();
		GUIManager.Instance.messageView.ShowView("Room Is Full \n or \n Not Exits");
	}

	private int GetRoomsCountBasedOnFilter()
	{
		int count = 0;
		foreach (RoomInfo info in PhotonNetwork.GetRoomList())
		{
			if(maxPlayerFilterForRoom == 0 || (maxPlayerFilterForRoom == info.maxPlayers))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Unlike SetGameItems, this keeps existing entries and appends only matching rooms whose names
	/// are not yet listed.
	/// </summary>
	private void OnReceivedRoomListUpdatePhoton()
	{
		if(GetRoomsCountBasedOnFilter() == 0)
		{
			noRoomFoundInstruction.SetActive(true);
		}else
		{
			noRoomFoundInstruction.SetActive(false);

			foreach (RoomInfo info in PhotonNetwork.GetRoomList())
			{
				if(maxPlayerFilterForRoom == 0 || (maxPlayerFilterForRoom == info.maxPlayers))
					if (!isGameInList(info.name))
						AddGameItem(info);
			}
			SortItemsPostion();
		}
	}

	public void OnClose()
	{
		GUIManager.Instance.mainView.ShowView();
		HideView();
	}

	public void OnRoomPlayerFilterSelect(int value)
	{
		maxPlayerFilterForRoom = value;
		// The selector shows All for 0 and the number otherwise, and the raised update refreshes
		// the list with the new filter.
		selectBox_Text.text = (value == 0) ?"All": string.Empty + value;
		PhotonNetworkManager.RaiseOnReceivedRoomListUpdatePhoton();
	}
}
