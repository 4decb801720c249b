/*
 * Runs the pre-game lobby for a Photon room: it lists connected players, relays chat, prices and
 * sells three one-use powers, and counts down to the game start. Player join and leave events
 * refresh the list, recompute prices from the bet factor and player count, and call StartTimer.
 * Only the master client starts the countdown, closes the room late in the count and launches the
 * game. Other clients follow the master's remaining seconds through OnNetworkStartGameTimeCounter.
 * When GameManager.onGameStart fires, the chosen powers and the bet go to the play view and the
 * coins are charged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameJoiningView : BaseView
{
	public ScrollableList scrollableList;
	public Text chatHistory_Text;
	public GameObject startGame_Button;
	public RectTransform chatHistory_RectTransform;
	public InputField chat_InputField;
	public GameJoiningTopBar gameJoiningTopBar;
	public GameObject powerDeactiveObject;
	public Text binoculerPrice_Text;
	public Text invisiblePrice_Text;
	public Text shieldPrice_Text;
	public Text connectedPlayers_Text;
	public Text betAmount_Text;
	public Button[] powerUpButtons;
	/// <summary>
	/// Indices are 0 shield, 1 invisible and 2 binocular, matching the price texts and the purchase
	/// handlers; isPowerPurchased uses the same indices.
	/// </summary>
	int[] powerupPrices = new int[3];
	bool[] isPowerPurchased = new bool[3];
	bool isCounterRunning;
	/// <summary>
	/// Remaining countdown in seconds, set to 15 by StartTimer on the master or taken from the
	/// network, then decremented by StartTimerCounter.
	/// </summary>
	int seconds = 90;
	/// <summary>
	/// Base price per power index; the charged price is this value times the bet factor times the
	/// player count.
	/// </summary>
	int[] priceMultiplyer = { 15, 10, 5 };
	int roomBetAmount;
	public float gameStartWaitTime = 30f;

	private void OnEnable()
	{
		// Node : STOP MULTIPLAYER NETWORK FROM FETCHING EXTERNAL MULTIPLAYER NETWORK EVENTS AT THIS STATE
		MultiPlayerGameManager.Instance.SetNetwork(false);
		PhotonNetworkManager.onPhotonPlayerConnected += OnPhotonPlayerConnected;
		PhotonNetworkManager.onPhotonPlayerDisconnected += OnPhotonPlayerDisconnected;
		PhotonNetworkManager.onMasterClientSwitched += OnMasterClientSwitched;
		GameManager.onGameStart += OnGameStart;
		ChatManager.onChatMessage += OnChatMessage;
		scrollableList.SetPlayers(PhotonNetwork.playerList);
		isCounterRunning = false;
		GUIManager.Instance.topBarView.gameJoiningTopBarView.ActivateWaitingText();
		MultiPlayerGameManager.onNetworkStartGameTimeCounter += OnNetworkStartGameTimeCounter;
		// Purchase state is reset each time the view is shown, so powers chosen in an earlier room
		// do not carry over.
		powerupPrices = new int[3];
		isPowerPurchased = new bool[3];
		SetPowerUpsValues(roomBetAmount, PhotonNetwork.playerList.Length);
		SetRoomBetAmount();
		SetGameValues();
	}

	private void Update()
	{
		// Master-only shortcut: P starts the game at once, but not while the chat field is
		// focused, so the letter can still be typed.
		if(PhotonNetwork.isMasterClient && !chat_InputField.isFocused && Input.GetKeyDown(KeyCode.P))
			OnStartGame();
	}

	private void OnDisable()
	{
		GameManager.onGameStart -= OnGameStart;
		PhotonNetworkManager.onPhotonPlayerConnected -= OnPhotonPlayerConnected;
		PhotonNetworkManager.onPhotonPlayerDisconnected -= OnPhotonPlayerDisconnected;
		PhotonNetworkManager.onMasterClientSwitched -= OnMasterClientSwitched;
		ChatManager.onChatMessage -= OnChatMessage;
		MultiPlayerGameManager.onNetworkStartGameTimeCounter -= OnNetworkStartGameTimeCounter;
	}

	private void SetRoomBetAmount()
	{
		roomBetAmount = GetBetAmount();
		betAmount_Text.text = "YOUR BET AMOUNT : " + GetTotalAmount();
	}

	private void SetGameValues()
	{
		connectedPlayers_Text.text = "CONNECTED PLAYERS (" + PhotonNetwork.room.playerCount + ")";
	}

	/// <summary>
	/// Example: roomBetAmount 500 gives factor 3, so with 4 players shield costs 15*3*4 = 180,
	/// invisible 10*3*4 = 120 and binocular 5*3*4 = 60.
	/// </summary>
	private void SetPowerUpsValues(int betAmount, int connectedPlayers)
	{
		int factor = GetBetMultiplyer();
		powerupPrices[0] = priceMultiplyer[0] * factor * connectedPlayers;
		powerupPrices[1] = priceMultiplyer[1] * factor * connectedPlayers;
		powerupPrices[2] = priceMultiplyer[2] * factor * connectedPlayers;

		binoculerPrice_Text.text = string.Empty + powerupPrices[2];
		invisiblePrice_Text.text = string.Empty + powerupPrices[1];
		shieldPrice_Text.text = string.Empty + powerupPrices[0];
	}

	/// <summary>
	/// Adds to the bet the price of each bought power, recomputed from the room's current player
	/// count rather than read from powerupPrices.
	/// </summary>
	private long GetTotalAmount()
	{
		int totalAmount = roomBetAmount;
		int betMultiplyerFactor = GetBetMultiplyer();
		for(int i=0; i<3; i++)
		{
			if(isPowerPurchased[i])
			{
				totalAmount += priceMultiplyer[i]*betMultiplyerFactor*(PhotonNetwork.room.playerCount);
			}
		}
		return totalAmount;
	}

	/// <summary>
	/// Maps the bet to a price factor: 500 gives 3, 1000 gives 7, and any other value, including
	/// 200 or 0, gives 1.
	/// </summary>
	private int GetBetMultiplyer()
	{
		int factor = 1;
		if(roomBetAmount == 500)
		{
			factor = 3;
		}else if(roomBetAmount == 1000)
		{
			factor = 7;
		}

		return factor;
	}

	private int GetBetAmount()
	{
		// A numeric BatAmount room property takes priority, and the cast expects it stored as an
		// int; otherwise a RoomType label is mapped, and no properties or an unknown label give 0.
		if(PhotonNetwork.room.customProperties != null && PhotonNetwork.room.customProperties.ContainsKey("BatAmount"))
		{
			return (int)PhotonNetwork.room.customProperties["BatAmount"];
		}
		if(PhotonNetwork.room.customProperties != null && PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
		{
			string roomType = PhotonNetwork.room.customProperties["RoomType"].ToString();
			if(roomType.Equals("BET-200"))
			{
				return 200;
			}else if(roomType.Equals("BET-500"))
			{
				return 500;
			}else if(roomType.Equals("BET-1000"))
			{
				return 1000;
			}
		}
		return 0;
	}

	/// <summary>
	/// Each purchased flag becomes a count of 1 at the same index, so the play view gets shield,
	/// invisible and binocular at 0, 1 and 2.
	/// </summary>
	private void OnGameStart()
	{
		UpdatePlayerProfile();
		GUIManager.Instance.gamePlayView.inGamePowers = new System.Collections.Generic.List<int>() { 0, 0, 0 };
		GameManager.Instance.betAmount = roomBetAmount;
		int index = 0;
		foreach (bool flag in isPowerPurchased)
		{
			GUIManager.Instance.gamePlayView.inGamePowers[index++] = flag ? 1 : 0;
		}
		HideView();
		GUIManager.Instance.loaderView.HideView();
		GUIManager.Instance.topBarView.HideView();
		GUIManager.Instance.gamePlayView.ShowView();
	}

	private void UpdatePlayerProfile()
	{
		// The bet is read again from the room properties here, and the profile is saved only after
		// all three counters change.
		DataManager.Instance.UserData.TotalGamesPlayed++;
		DataManager.Instance.UserData.UserCoins -= GetBetAmount();
		DataManager.Instance.UserData.CoinsSpent += GetBetAmount();
		DataManager.Instance.UpdateData();
	}

	private void OnMasterClientSwitched(PhotonPlayer player)
	{
		SetGameValues();
	}

	private void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		scrollableList.SetPlayers(PhotonNetwork.playerList);
		SetGameValues();
		// After a leave, StartTimer handles a drop to one player by reopening the room, stopping
		// the countdown and resetting purchases.
		StartTimer();
		SetPowerUpsValues(GetBetAmount(), PhotonNetwork.playerList.Length);
		SetGameValues();
		SetRoomBetAmount();
	}

	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		scrollableList.SetPlayers(PhotonNetwork.playerList);
		SetGameValues();
		StartTimer();
		// StartTimer skips a countdown that is already running, so the master also sends the
		// current seconds straight to the joining player to keep their counter in step.
		if (PhotonNetwork.room.playerCount > 2 && PhotonNetwork.isMasterClient)
		{
			MultiPlayerGameManager.Instance.SendGameStartTime(seconds, player);
		}
		SetPowerUpsValues(GetBetAmount(), PhotonNetwork.playerList.Length);
		SetGameValues();
		SetRoomBetAmount();
	}

	private void OnChatMessage(string sender, string message)
	{
		// Messages from the local player name are labelled Me; afterwards the text rect grows to
		// the text's preferred height so the whole history stays visible.
		chatHistory_Text.text += "\n\n";
		// If sender is me set text color to cyan
		if (sender.Equals(PhotonNetwork.playerName))
			chatHistory_Text.text += "<b><color=cyan>Me : </color></b>";
		// Else set text color to yellow
		else
			chatHistory_Text.text += "<b><color=yellow>" + sender + " : </color></b>";
		chatHistory_Text.text += "\n      " + message;
		chatHistory_RectTransform.sizeDelta = new Vector2(chatHistory_RectTransform.sizeDelta.x, chatHistory_Text.preferredHeight);
	}

	/// <summary>
	/// Clears purchases and prices and makes every power button interactable; it runs when a
	/// countdown starts and when the room falls back to one player.
	/// </summary>
	private void ActivePowerPurchase()
	{
		isPowerPurchased = new bool[3];
		powerupPrices = new int[3];
		foreach (Button btn in powerUpButtons)
		{
			btn.interactable = true;
		}
		powerDeactiveObject.SetActive(true);
	}

	/// <summary>
	/// Bet plus the stored prices of powers already bought; a purchase goes through only while this
	/// total does not exceed the user's coins.
	/// </summary>
	private int GetAlreadyPurchasePowerAmount()
	{
		int totalAmount = roomBetAmount;
		for (int i = 0; i < 3; i++)
		{
			if(isPowerPurchased[i])
				totalAmount += powerupPrices[i];
		}
		return totalAmount;
	}

	/// <summary>
	/// Each purchase handler sets its flag, disables its button and refreshes the displayed total;
	/// a second tap is ignored by the flag check.
	/// </summary>
	public void OnBinocularPurchase()
	{
		if (GetAlreadyPurchasePowerAmount() <= DataManager.Instance.UserData.UserCoins && !isPowerPurchased[2])
		{
			isPowerPurchased[2] = true;
			powerUpButtons[2].interactable = false;
			SetRoomBetAmount();
		}
	}

	public void OnInvisiblePurchase()
	{
		if (GetAlreadyPurchasePowerAmount() <= DataManager.Instance.UserData.UserCoins && !isPowerPurchased[1])
		{
			powerUpButtons[1].interactable = false;
			isPowerPurchased[1] = true;
			SetRoomBetAmount();
		}
	}

	public void OnShieldPurchase()
	{
		if (GetAlreadyPurchasePowerAmount() <= DataManager.Instance.UserData.UserCoins && !isPowerPurchased[0])
		{
			isPowerPurchased[0] = true;
			powerUpButtons[0].interactable = false;
			SetRoomBetAmount();
		}
	}

	/// <summary>
	/// The countdown starts only on the master, only if it is not already running and only with at
	/// least two players; it restarts at 15 seconds and broadcasts that value to everyone.
	/// </summary>
	public void StartTimer()
	{
		if (PhotonNetwork.isMasterClient && !isCounterRunning && PhotonNetwork.room.playerCount > 1)
		{
			StopCoroutine("StartTimerCounter");
			seconds = 15;
			StartCoroutine("StartTimerCounter");
			MultiPlayerGameManager.Instance.SendGameStartTime(seconds, null);
		}else if(PhotonNetwork.room.playerCount == 1)
		{
			PhotonNetwork.room.open = true;
			GUIManager.Instance.topBarView.gameJoiningTopBarView.ActivateWaitingText();
			isCounterRunning = false;
			StopCoroutine("StartTimerCounter");
			ActivePowerPurchase();
		}
	}

	public void OnClose()
	{
		PhotonNetwork.LeaveRoom();
		GUIManager.Instance.mainView.ShowView();
		HideView();
	}

	/// <summary>
	/// Shows the loader and asks the multiplayer manager to start; the views change only later,
	/// when onGameStart fires and OnGameStart runs.
	/// </summary>
	public void OnStartGame()
	{
		GUIManager.Instance.loaderView.ShowView("Starting Game \n Please Wait...");
		MultiPlayerGameManager.Instance.StartPhotonGame();
	}

	public void OnChat()
	{
		// Empty input is not sent, and the field is cleared after a send.
		if (!chat_InputField.text.Equals(string.Empty))
		{
			ChatManager.Instance.SendChat(chat_InputField.text);
			chat_InputField.text = string.Empty;
		}
	}

	/// <summary>
	/// Clients take the master's remaining time and restart their own countdown from it.
	/// </summary>
	private void OnNetworkStartGameTimeCounter(int seconds)
	{
		this.seconds = seconds;
		StopCoroutine("StartTimerCounter");
		StartCoroutine("StartTimerCounter");
	}

	/// <summary>
	/// Resets purchases, shows the timer and keeps the room open; with under 16 seconds left
	/// powerDeactiveObject is hidden at once, otherwise at 7 seconds, when the master also closes
	/// the room. At zero only the master starts the game.
	/// </summary>
	IEnumerator StartTimerCounter()
	{
		ActivePowerPurchase();
		GUIManager.Instance.topBarView.gameJoiningTopBarView.ActiveTimerText();
		PhotonNetwork.room.open = true;
		isCounterRunning = true;
		if(seconds< 16)
			powerDeactiveObject.SetActive(false);
		while (seconds > 0)
		{
			yield return new WaitForSeconds(1f);
			seconds--;
			GUIManager.Instance.topBarView.gameJoiningTopBarView.gameStartTimeCounter_Text.text = string.Empty + seconds + " SECONDS.";
			if (seconds == 7)
			{
				if(PhotonNetwork.isMasterClient)
				{
					PhotonNetwork.room.open = false;
				}
				powerDeactiveObject.SetActive(false);
			}
		}
		if (PhotonNetwork.isMasterClient)
		{
			GUIManager.Instance.gameJoiningView.OnStartGame();
		}
		isCounterRunning = false;
	}

	IEnumerator WaitAndStartGame()
	{
		yield return new WaitForSeconds(5f);
		if (PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount > 1)
			OnStartGame();
	}
}
