using Bomberman;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

public class MainView : BaseView
{
    public Text welcomeText;
    public Text totalCoinsText;
    public GameObject shopButton;
    public GameObject achievementButton;
    public Button createGame_Button;

    void Start() {
        if (!GameManager.Instance.IsPlayAsGuest) {
            GUIManager.Instance.loaderView.ShowView("Fetching UserData");
            DataManager.Instance.GetUserInfo(DataManager.Instance.UserID);
        }
        else {
            createGame_Button.enabled = false;
            createGame_Button.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f);
        }
        SetButtons();
        SetPlayerProperties();

    }

    private void OnEnable() {
        SetCoins();

        DataManager.onUserDataReceived += OnUserDataReceived;
        DataManager.onUserDataNotFound += OnUserDataNotFound;
        DataManager.onFailedToGetUserData += OnFailedToGetUserData;
        DataManager.onUserDataUpdated += OnUserDataUpdated;
        DataManager.onFailToUpdateData += OnFailToUpdateData;
        DataManager.networkErrorOnUpdate += NetworkErrorOnUpdate;
        DataManager.onDefaulDataAdded += OnDefaulDataAdded;
        DataManager.onLifeTimePackReceived += OnLifetimePackReceived;

        LifePackShopView.onPackUpdated += SetPlayerProperties;
    }

    private void OnDisable() {
        DataManager.onUserDataReceived -= OnUserDataReceived;
        DataManager.onUserDataNotFound -= OnUserDataNotFound;
        DataManager.onFailedToGetUserData -= OnFailedToGetUserData;
        DataManager.onUserDataUpdated -= OnUserDataUpdated;
        DataManager.onFailToUpdateData -= OnFailToUpdateData;
        DataManager.networkErrorOnUpdate -= NetworkErrorOnUpdate;
        DataManager.onDefaulDataAdded -= OnDefaulDataAdded;
        DataManager.onLifeTimePackReceived -= OnLifetimePackReceived;

        LifePackShopView.onPackUpdated -= SetPlayerProperties;
    }

    public void SetPlayerName(string name) {
        welcomeText.text = "Welcome " + name;
        PhotonNetwork.playerName = name;
    }

    void SetPlayerProperties() {
        Hashtable playerProperty = new Hashtable();
        playerProperty.Add("UserID", DataManager.Instance.UserID);
        playerProperty.Add("ManKilled", 0);
        playerProperty.Add("PowerUpsCollected", 0);
        playerProperty.Add("BricksBroken", 0);

        if (DataManager.Instance.UserData != null && !GameManager.Instance.IsPlayAsGuest) {
            PowerUpPack pack = DataManager.Instance.GetCurrentPowerPack();
            playerProperty.Add("Profile_Picture_URL", FacebookManager.Instance.user.profilePictureLink);
            playerProperty.Add("InitialSpeed", pack.Speed);
            playerProperty.Add("InitialBomb", pack.NoOfBombs);
            playerProperty.Add("InitialFlame", pack.FlameSize);
            playerProperty.Add("TotalGamesWon", DataManager.Instance.UserData.TotalGamesWon);
            playerProperty.Add("TotalGamesPlayed", DataManager.Instance.UserData.TotalGamesPlayed);
            playerProperty.Add("PlayerLevel", DataManager.Instance.UserData.PlayerLevel);
        }
        else {
            playerProperty.Add("InitialSpeed", 0);
            playerProperty.Add("InitialBomb", 0);
            playerProperty.Add("InitialFlame", 0);
            playerProperty.Add("Profile_Picture_URL", string.Empty);
            playerProperty.Add("TotalGamesWon", 0);
            playerProperty.Add("TotalGamesPlayed", 0);
            playerProperty.Add("PlayerLevel", 0);
        }
        PhotonNetwork.player.SetCustomProperties(playerProperty, null, false);
    }

    private void SetButtons() {
        shopButton.SetActive(GameManager.Instance.IsPlayAsGuest ? false : true);
        achievementButton.SetActive(GameManager.Instance.IsPlayAsGuest ? false : true);
    }

    private void SetCoins() {
        if (DataManager.Instance.UserData != null) {
            totalCoinsText.text = string.Empty + DataManager.Instance.UserData.UserCoins;
        }
        else {
            totalCoinsText.text = string.Empty + 0;
        }
    }

    #region Join/Create Room

    private void CreateOrJoinRoom(string roomType) {
    }

    #endregion Join/Create Room

    #region Fire base User Data Database

    private void OnFailedToGetUserData(string error) {
        Debug.Log("Failde : " + error);

        DataManager.Instance.UserData = UserData.DefaulUserData(PlayerPrefs.GetString("ProfileName", "Guest"));

        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
        GUIManager.Instance.bottomBarView.ShowView();
    }

    private void OnUserDataNotFound() {
        Debug.Log("UserData Not Found");
        GUIManager.Instance.loaderView.ShowView("Initializing For The First Time");
        DataManager.Instance.AddDefaultData(FacebookManager.Instance.user.name);
    }

    private void OnUserDataReceived(UserData userData) {
        DataManager.Instance.UserData = userData;
#if UNITY_EDITOR
        DataManager.Instance.UserData.UserCoins += 5000;
#endif
        if (DataManager.Instance.IsLifeTimePackReceived) {
            GUIManager.Instance.loaderView.HideView();
            SetCoins();
            SetPlayerProperties();
            GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
            GUIManager.Instance.bottomBarView.ShowView();
        }
    }

    private void OnLifetimePackReceived() {
        if (DataManager.Instance.UserData != null) {
            GUIManager.Instance.loaderView.HideView();
            SetCoins();
            SetPlayerProperties();
            GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
            GUIManager.Instance.bottomBarView.ShowView();
        }
    }

    private void NetworkErrorOnUpdate(string error) {
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Network Error");
    }

    private void OnFailToUpdateData() {
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Fail To Update Data");
    }

    private void OnUserDataUpdated() {
        SetCoins();
    }

    private void OnDefaulDataAdded() {
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Profile Loaded Succefully");
        SetCoins();
        SetPlayerProperties();
        GUIManager.Instance.topBarView.ShowView(TopBarContent.MAIN_MENU);
        GUIManager.Instance.bottomBarView.ShowView();
    }

    #endregion Fire base User Data Database

    #region Button Call Backs

    public void OnOnlinePlay() {
    }

    public void OnOfflinePlay() {
        GUIManager.Instance.offlineGameOptionsView.ShowView();
    }

    public void OnLevelsPlay() {
        GUIManager.Instance.levelSelectionView.ShowView();
    }

    public void OnBonusRound() {
        if (!GridGenerator.Instance) {
            GameManager.Instance.gamePlay.SetActive(true);
        }
        GridGenerator.Instance.GenerateBonusLevel();
        InputManager.Instance.SetDefaultInput();
        GUIManager.Instance.bottomBarView.HideView();
        GUIManager.Instance.topBarView.HideView();
        GUIManager.Instance.topBarView.ShowView(TopBarContent.BONUS_ROUND);
        HideView();
    }

    public void OnPlay() {
        GUIManager.Instance.betSelectionView.ShowView();

    }

    public void OnCreateGame() {
        GUIManager.Instance.createGameView.ShowView();
        HideView();
    }

    public void OnJoinGame() {
        HideView();
        GUIManager.Instance.gameListView.ShowView();

    }

    public void OnShop() {
        HideView();
        GUIManager.Instance.shopView.ShowView();
    }

    public void OnAchievementView() {
        HideView();
        GUIManager.Instance.achievementsView.ShowView();
    }

    public void OnRoom(int roomID) {

        switch (roomID) {
            case 0:
                JoinOrCreateRoom("BET-200", 14);
                break;

            case 1:
                JoinOrCreateRoom("BET-500", 14);
                break;

            case 2:
                JoinOrCreateRoom("BET-1000", 14);
                break;

            default:
                break;

        }
    }

    string GetRoom(string roomProperties) {
        return string.Empty;
    }

    #endregion Button Call Backs

    #region Photon CallBacks

    void JoinOrCreateRoom(string roomType, int noOfPlayer) {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();

        foreach (RoomInfo room in rooms) {
            if (room.open) {
                if (room.customProperties != null) {
                    if (room.customProperties.ContainsKey("RoomType")) {
                        if (room.customProperties["RoomType"].ToString().Equals(roomType)) {

                            PhotonNetwork.JoinRoom(room.name);
                            GUIManager.Instance.loaderView.ShowView("Joining Game. \n Please Wait...");
                            return;
                        }
                    }
                }
            }
        }
        CreateNewRoom(roomType, noOfPlayer);
    }

    void CreateNewRoom(string roomType, int noOfPlayer) {
        Hashtable customRoomProperties = new Hashtable();
        customRoomProperties.Add(1, 1);
        customRoomProperties.Add("RoomType", roomType);

        RoomOptions roomOp = new RoomOptions() { isVisible = true, isOpen = true, maxPlayers = (byte)noOfPlayer, customRoomProperties = customRoomProperties, customRoomPropertiesForLobby = new string[] { "RoomType" } };

        if (PhotonNetwork.CreateRoom(string.Empty, roomOp, TypedLobby.Default)) {
            GUIManager.Instance.loaderView.ShowView("Joining Game. \n Please Wait...");
            Debug.Log("Creating Room");
        }
        else {
            GUIManager.Instance.messageView.ShowView("Please Wait for sometimes");
        }
    }

    void OnPhotonCreateRoomFailed() {
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Can't create game (game name maybe already used)");
    }

    void OnCreatedRoom() {
        HideView();
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.gameJoiningView.ShowView();
    }

    void OnJoinedRoom() {
        HideView();
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.gameJoiningView.ShowView();
    }

    void OnJoinRoomFailed() {
        GUIManager.Instance.loaderView.HideView();
        GUIManager.Instance.messageView.ShowView("Room Is Full \n or \n Not Exits");
    }

    #endregion Photon CallBacks

    public void Ctest() {

        GUIManager.Instance.confirmationView.ShowView("Do you want to exit from game",OnYes,OnNo);
    }

    public void OnYes() {
        Debug.Log("Yes");
    }

    public void OnNo() {
        Debug.Log("No");
    }

}
