/*
 * Drives a two-step pre-match screen: first the player picks a hero from a shuffled grid of
 * character items, then buys a power upgrade level with souls before hosting or joining. The
 * choices are stored through static properties backed by PlayerPrefs, so other code can read
 * SelectedPlayerID and UpgradeLevel without a reference to this view. InitPlayers builds the grid
 * and maps each special power to its item's highlight image, and OnPlayerSelect toggles those
 * images. ActiveRandomCharactors instead shows two random player objects and selects one of them.
 * After ten seconds it sends the player's name and upgrade level to the multiplayer manager and
 * hides the view.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerSelectionView : MonoBehaviour {
	/// <summary>
	/// Soul cost of each upgrade step, where index i buys level i+1. Start fills textPrices from
	/// this list in the same order, so this list must be at least as long as textPrices.
	/// </summary>
	public List<int> upPrices = new List<int>{ 1, 3, 5 };
	public List<Text> textPrices = new List<Text>();
	public List<int> slotPrices = new List<int>{ 0, 2, 5, 10 };
	public List<GameObject> playerSelectedImages;

	private static int _selectedPlayerID, _upgradeLevel,_characterSlots;

	public GameObject[] players;
	public Transform content;
	public GameObject characterItem;
	public Text soulText;

	public int upgradeLevel;
	public List<Button> upButtons;
	public GameObject characterSlection;
	public GameObject powerUpgrades;
	public bool isJointReqeust;
	public List<SpecialPowerConfigs> configs;
	/// <summary>
	/// Highlight image for each special power. InitPlayers fills it and OnPlayerSelect reads it.
	/// </summary>
	Dictionary<PlayerType, GameObject> playerSelectedImagesByPower;

	public static int SelectedPlayerID{
		get{ 
			return PlayerPrefs.GetInt("SelectedPlayerID");
		}

		set{
			PlayerPrefs.SetInt("SelectedPlayerID",value);
		}
	}

	public static int UpgradeLevel{
		get{ 
			return PlayerPrefs.GetInt("UpgradeLevel");
		}

		set{
			PlayerPrefs.SetInt("UpgradeLevel",value);
		}
	}

	public static int CharacterSlots{
		get{ 
			return PlayerPrefs.GetInt("_characterSlots1",0);
		}

		set{
			PlayerPrefs.SetInt("_characterSlots1",value);
		}
	}
	// Use this for initialization
	void Awake () 
	{
    }

    void Start () 
	{
		// Start clears the stored slot count and upgrade level, so a bought upgrade does not
		// outlive this object.
		CharacterSlots = 0;
		UpgradeLevel = 0;
		for (int i = 0; i < textPrices.Count; i++) {
			textPrices [i].text = "" + upPrices[i];
		}

		InitPlayers();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The text is refreshed every frame so the soul count stays current after OnUpgarde spends
		// souls.
		soulText.text="SOULS : "+DataManager.NoOfSouls;
	}

	void OnEnable()
	{
		// The view always reopens on the character step, with the upgrade panel hidden.
		characterSlection.SetActive(true);
		powerUpgrades.SetActive(false);
 
	}

	public void ShowSelection(bool isJoinRequest)
	{
        isJointReqeust = isJoinRequest;
		gameObject.SetActive(true);
	}

	public void OnUpgarde(int upIndex)
	{
		// Example: with 4 souls and upIndex 1 the price is 3. The level becomes 2, 1 soul is left,
		// and buttons 0 and 1 are disabled, so the same or lower levels cannot be bought again.
		if (DataManager.NoOfSouls >= upPrices [upIndex]) {
			Debug.Log ("Here");
			UpgradeLevel = upIndex + 1;
			DataManager.NoOfSouls -= upPrices [upIndex];
			for (int i = 0; i < upIndex+1; i++) {
				upButtons [i].interactable = false;
			}

			AnalyticsManager.Instance.LogEvent("PowerUpgradeLevel",""+UpgradeLevel,""+UpgradeLevel,1);

		} else {
			GUIManager.Instance.messageView.ShowView ("Not enought souls");
		}
    }

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void OnNext()
	{
		// The isJointReqeust flag is set by ShowSelection and decides whether Next joins a game or
		// hosts one.
		if (isJointReqeust) {
			GUIManager.Instance.offlineGameOptionsView.OnJoinGame ();
		} else {
			GUIManager.Instance.offlineGameOptionsView.OnHostGame ();
		}

		Close ();
	}

	public void OnSelectionNext()
	{
		characterSlection.SetActive(false);
		powerUpgrades.SetActive(true);

	}

	public void InitPlayers()
	{
		// The configs are copied so that the removal and shuffle below never change GameManager's
		// own list.
		configs = new List<SpecialPowerConfigs>(GameManager.Instance.specialPowerConfigs);
		playerSelectedImages = new List<GameObject> ();
		playerSelectedImagesByPower=new Dictionary<PlayerType, GameObject> ();
		// Every power gets a null entry first, so OnPlayerSelect can turn off all images; only the
		// heroes actually shown get a real image.
		foreach (var cnf in configs) {
			playerSelectedImages.Add (null);
			playerSelectedImagesByPower.Add (cnf.specialPower, null);
		}

		// The config at index 8 is dropped, then the rest are shuffled and the first 13 kept. The
		// list needs at least 14 entries or GetRange throws.
		configs.RemoveAt (8);
		if (!GridGenerator.Instance) {
			GameManager.Instance.gamePlay.SetActive (true);
		}
		GridGenerator.Instance.Shuffle (configs);
		configs=configs.GetRange (0, 13);
		int slotID = 0;

		foreach (var cnf in configs) {
			
			GameObject item = Instantiate (characterItem);
			item.transform.parent = content;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.GetComponent<PlayerSelectionItem> ().characterID = (int)cnf.specialPower;
			item.GetComponent<PlayerSelectionItem> ().slotID = slotID++;
			item.GetComponent<PlayerSelectionItem> ().Initialize ();
			playerSelectedImagesByPower [cnf.specialPower] = item.GetComponent<PlayerSelectionItem> ().playerSelectedImage;
			item.SetActive (true);
		}

		// The first shuffled hero is preselected, so a choice always exists.
		OnPlayerSelect ((int)configs [0].specialPower);
	}

	public void OnPlayerSelect(int playerID)
	{
		foreach (var playerImg in playerSelectedImagesByPower.Values) {
			if (playerImg != null) {
				playerImg.SetActive (false);
			}
		}
		// playerID must belong to a displayed hero; any other power has a null image in this
		// dictionary.
		playerSelectedImagesByPower [(PlayerType)playerID].SetActive (true);
		SelectedPlayerID = playerID;
		GameManager.Instance.pType = (PlayerType)playerID;
	}

	public void ActiveRandomCharactors()
	{
		foreach (var p in players) {
			p.SetActive (false);
		}

		List<int> randomCharacters = new List<int> ();

		System.Random rand = new System.Random ();

		// Indexes are drawn until two distinct ones are found, so players needs at least two
		// entries for this loop to end.
		while (randomCharacters.Count != 2) {
			int rn = rand.Next (0, players.Length);

			if(!randomCharacters.Contains(rn))
			{
				randomCharacters.Add (rn);
			}
		}

		// The first drawn index picks the selected hero among the shown heroes' configs.
		SelectedPlayerID = (int)configs [randomCharacters [0]].specialPower;
		OnPlayerSelect (SelectedPlayerID);

		for (int i = 0; i < randomCharacters.Count; i++) {
			players [randomCharacters [i]].SetActive (true);
		}
        gameObject.SetActive(true);
		StartCoroutine ("WaitAndDeactiveThread");
	}

	IEnumerator WaitAndDeactiveThread()
	{
		yield return new WaitForSeconds (10);
        MultiPlayerGameManager mpgm= MultiPlayerGameManager.Instance;
        // After the ten-second wait the player is registered under Network.player's string, with
        // type NORMAL and the stored upgrade level.
        mpgm.UpdateMyNetworkNames(Network.player.ToString(),new BManNetworkPlayer { playerName = PlayerPrefs.GetString("ProfileName","Guest"), playerType = PlayerType.NORMAL, upgradeLevel = UpgradeLevel});
        gameObject.SetActive (false);

	}
}
