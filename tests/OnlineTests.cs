using System;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    static readonly string RestData = Directory.CreateTempSubdirectory("bomberman-rest").FullName;
    static readonly int Port = StartRest();
    static readonly string Rooms = Directory.CreateTempSubdirectory("bomberman-photon").FullName;

    public OnlineTests() => Environment.SetEnvironmentVariable("UNITY_PHOTON_DIR", Rooms);

    static int StartRest()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        RestBackend.Server.Start(port, RestData);
        return port;
    }

    // Boots, opens the start screen, connects to Photon, then plays as a guest or signs in with the login's name.
    static void Play(Action<Game> test, bool guest = false, string data = null)
    {
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "game-services.example=127.0.0.1:" + Port);
        var game = new Game(data);
        try
        {
            game.Boot();
            game.Call("InitialView.ShowView");
            game.Call("InitialView.ConnectToPhotonNetwork");
            game.RunUntil(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
            if (guest)
            {
                game.Call("InitialView.OnPlayAsGuest");
                game.Call("InitialView.OnGuestStartGame");
                game.Run(1);
            }
            else
            {
                game.Call("InitialView.OnFBLogin");
                game.Live<LoginView>().idText.text = "Player" + Path.GetFileName(game.Data);
                game.Call("LoginView.StartGame");
                game.RunUntil(() => DataManager.Instance.UserData != null && !GUIManager.Instance.loaderView.gameObject.activeSelf, 300);
            }
            test(game);
        }
        finally
        {
            PhotonNetwork.Disconnect();
            game.Dispose();
        }
    }

    // The player as the backend keeps it.
    static UserData Saved(string id)
    {
        var form = new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { ["FacebookID"] = id });
        var reply = new System.Net.Http.HttpClient().PostAsync("http://127.0.0.1:" + Port + "/bomberman/user/get_details", form).Result.Content.ReadAsStringAsync().Result;
        return Newtonsoft.Json.JsonConvert.DeserializeObject<UserData>((string)Newtonsoft.Json.Linq.JObject.Parse(reply)["data"]["JSONData"]);
    }

    static Hashtable RemotePlayer() => new Hashtable { ["UserID"] = "remote", ["TotalGamesWon"] = 1, ["TotalGamesPlayed"] = 2 };

    static void StartMatch(Game game)
    {
        Engine.HoldKey(KeyCode.P, 0.1f);
        game.RunUntil(() => GUIManager.Instance.gamePlayView.gameObject.activeSelf);
        game.Call("GamePlayView.OnInputSetting");
        game.Call("InputSettingView.OnInput", "0");
    }

    [Fact]
    public void GuestPlayReachesTheGuestMenu()
    {
        Play(game =>
        {
            var menu = GUIManager.Instance.mainView;
            Assert.True(menu.gameObject.activeSelf);
            Assert.Matches("^Welcome Guest\\d{5}$", menu.welcomeText.text);
            Assert.Equal("0", menu.totalCoinsText.text);
            Assert.False(menu.shopButton.activeSelf || menu.achievementButton.activeSelf || menu.createGame_Button.enabled);
            Assert.Equal(PhotonNetwork.playerName, menu.welcomeText.text.Substring(8));
        }, guest: true);
    }

    [Fact]
    public void NameLoginAddsTheBackendPlayerAndTheNextStartReadsItBack()
    {
        string data = null, id = null;
        Play(game =>
        {
            (data, id) = (game.Data, DataManager.Instance.UserID);
            Assert.Equal("Player" + Path.GetFileName(data), id);
            Assert.Equal("1000", GUIManager.Instance.mainView.totalCoinsText.text);
            Assert.Equal("Profile Loaded Succefully", GUIManager.Instance.messageView.messageText.text);
            Assert.Equal(1000, Saved(id).UserCoins);
        });
        Play(game =>
        {
            Assert.Equal(1000, DataManager.Instance.UserData.UserCoins);
            Assert.True(GUIManager.Instance.topBarView.gameObject.activeSelf && GUIManager.Instance.bottomBarView.gameObject.activeSelf);
            Assert.Equal(id.ToUpper(), GUIManager.Instance.bottomBarView.userName.text);
            Assert.Equal(id, PhotonNetwork.player.customProperties["UserID"]);
            Assert.Equal(0, PhotonNetwork.player.customProperties["InitialBomb"]);
        }, data: data);
    }

    [Fact]
    public void QuickBetCreatesARoomChatsStartsTheMatchAndSavesTheStake()
    {
        Play(game =>
        {
            game.Call("MainView.OnPlay");
            game.Call("BetSelectionView.OnBet", "0");
            var lobby = GUIManager.Instance.gameJoiningView;
            game.RunUntil(() => lobby.gameObject.activeSelf);
            Assert.Equal("BET-200", PhotonNetwork.room.customProperties["RoomType"]);
            Assert.Equal("YOUR BET AMOUNT : 200", lobby.betAmount_Text.text);
            Assert.Equal(1, lobby.scrollableList.transform.childCount);
            lobby.chat_InputField.text = "hello";
            game.Call("GameJoiningView.OnChat");
            Assert.EndsWith("Me : </color></b>\n      hello", lobby.chatHistory_Text.text);
            game.Call("GameJoiningView.OnShieldPurchase");
            Assert.Equal("YOUR BET AMOUNT : 215", lobby.betAmount_Text.text);

            StartMatch(game);
            Assert.False(PhotonNetwork.room.open);
            Assert.Single(GameManager.Instance.connectedPlayers);
            Assert.Equal(new[] { 1, 0, 0 }, GUIManager.Instance.gamePlayView.inGamePowers);
            Assert.Equal(700, DataManager.Instance.UserData.UserCoins);
            game.RunUntil(() => Saved(DataManager.Instance.UserID).UserCoins == 700, 300);
            Assert.Equal(1, DataManager.Instance.UserData.UserAchievements.AchievementsCollected["TOTAL_GAMES_PLAYED"]);

            game.Call("GamePlayView.LeaveGame");
            game.RunUntil(() => PhotonNetwork.room == null);
            game.Call("MainView.OnPlay");
            game.Call("BetSelectionView.OnBet", "2");
            Assert.Equal("Sorry! \n Not enougth coins", GUIManager.Instance.messageView.messageText.text);
            Assert.Null(PhotonNetwork.room);
        });
    }

    [Fact]
    public void QuickBetJoinsAnOpenRoomOfThatBetAndTheMatchHasEveryPlayer()
    {
        Play(game =>
        {
            PhotonNetwork.TestRemoteRoom("other-1000", new RoomOptions { customRoomProperties = new Hashtable { ["RoomType"] = "BET-1000" }, customRoomPropertiesForLobby = new[] { "RoomType" } }, RemotePlayer());
            PhotonNetwork.TestRemoteRoom("other-500", new RoomOptions { customRoomProperties = new Hashtable { ["RoomType"] = "BET-500" }, customRoomPropertiesForLobby = new[] { "RoomType" } }, RemotePlayer());
            game.Call("BetSelectionView.OnBet", "1");
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            Assert.Equal("other-500", PhotonNetwork.room.name);
            Assert.Equal("CONNECTED PLAYERS (2)", GUIManager.Instance.gameJoiningView.connectedPlayers_Text.text);
            Assert.Equal(2, GUIManager.Instance.gameJoiningView.scrollableList.transform.childCount);
            StartMatch(game);
            Assert.Equal(2, GameManager.Instance.connectedPlayers.Count);
            Assert.Equal(1, GameManager.Instance.connectedPlayers.Count(b => b.isMine));
        });
    }

    [Fact]
    public void ASecondPlayerInTheRoomStartsTheCountdownAndTheMasterStartsTheMatchAtZero()
    {
        Play(game =>
        {
            game.Call("BetSelectionView.OnBet", "0");
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            PhotonNetwork.TestRemoteRoom(PhotonNetwork.room.name, null, RemotePlayer());
            var counter = GUIManager.Instance.topBarView.gameJoiningTopBarView.gameStartTimeCounter_Text;
            game.RunUntil(() => counter.text == "14 SECONDS.");
            Assert.Equal("CONNECTED PLAYERS (2)", GUIManager.Instance.gameJoiningView.connectedPlayers_Text.text);
            game.RunUntil(() => GUIManager.Instance.gamePlayView.gameObject.activeSelf);
            Assert.Equal("0 SECONDS.", counter.text);
            Assert.Equal(2, GameManager.Instance.connectedPlayers.Count);
        });
    }

    [Fact]
    public void ACreatedGameIsListedWithItsBetAndListedGamesAreJoinedWhenCoinsSuffice()
    {
        Play(game =>
        {
            game.Call("MainView.OnCreateGame");
            game.Call("CreateGameView.OnMaxPlayerValueEditComplete");
            game.Call("CreateGameView.OnCreateGame");
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            Assert.Equal(100, PhotonNetwork.GetRoomList().Single(r => r.name == PhotonNetwork.room.name).customProperties["BatAmount"]);
            game.Call("GameJoiningView.OnClose");
            game.RunUntil(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);

            PhotonNetwork.TestRemoteRoom("rich", new RoomOptions { maxPlayers = 4, customRoomProperties = new Hashtable { ["BatAmount"] = 5000 }, customRoomPropertiesForLobby = new[] { "BatAmount" } }, RemotePlayer());
            PhotonNetwork.TestRemoteRoom("cheap", new RoomOptions { maxPlayers = 2, customRoomProperties = new Hashtable { ["BatAmount"] = 100 }, customRoomPropertiesForLobby = new[] { "BatAmount" } }, RemotePlayer());
            game.Call("MainView.OnJoinGame");
            game.Run(0.1f);
            var items = GUIManager.Instance.gameListView.content_RectTransform.GetComponentsInChildren<GameItem>().ToDictionary(i => i.name);
            Assert.Equal(new[] { "1/4", "5000" }, new[] { items["rich"].playerCounter_Text.text, items["rich"].batAmount_Text.text });
            items["rich"].OnJoinGame();
            Assert.Equal("Not Eougth Coins To \n Join This Room.", GUIManager.Instance.messageView.messageText.text);
            GUIManager.Instance.gameListView.OnRoomPlayerFilterSelect(2);
            game.Run(0.1f);
            Assert.Equal(new[] { "cheap" }, GUIManager.Instance.gameListView.content_RectTransform.GetComponentsInChildren<GameItem>().Select(g => g.name));
            items["cheap"].OnJoinGame();
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            Assert.Equal("cheap", PhotonNetwork.room.name);
        });
    }

    [Fact]
    public void AMatchEndsInResultsWithPayoutsAndAchievementsSaved()
    {
        Play(game =>
        {
            game.Call("BetSelectionView.OnBet", "0");
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            StartMatch(game);
            Engine.HoldKey(KeyCode.Space, 0.1f);
            var results = GUIManager.Instance.gameStateView;
            game.RunUntil(() => results.gameObject.activeSelf);
            Assert.Equal("Its Tie", results.winnerHead_Text.text);
            int bricks = (int)PhotonNetwork.player.customProperties["BricksBroken"];
            Assert.Equal(bricks, DataManager.Instance.UserData.UserAchievements.AchievementsCollected["BRICKS"]);
            Assert.Equal(bricks > 0 ? "Brick Breaker : " + PhotonNetwork.playerName : "Brick Breaker : N/A", results.totalBricksBrokenHead_Text.text);
            Assert.Equal(700 + 2 * bricks, DataManager.Instance.UserData.UserCoins);
            game.RunUntil(() => Saved(DataManager.Instance.UserID).UserCoins == 700 + 2 * bricks, 300);

            game.Call("GameStateView.OnQuit");
            game.Call("MainView.OnAchievementView");
            var row = GUIManager.Instance.achievementsView.items.Single(i => i.type == AchievementsType.BRICKS);
            Assert.Equal("" + bricks, row.value_Text.text);
        });
    }

    [Fact]
    public void ProfileShopAndLifetimePacksSpendCoinsAndSaveThem()
    {
        Play(game =>
        {
            game.Call("BottomBarView.OnProfile");
            game.RunUntil(() => GUIManager.Instance.playerProfileView.noOfCoins_Text.text == "1000", 300);
            Assert.Equal(DataManager.Instance.UserID.ToUpper(), GUIManager.Instance.playerProfileView.playerName_Text.text);

            game.Call("MainView.OnShop");
            var items = GUIManager.Instance.shopView.shopItems;
            items[3].OnGameChangerBuy();
            Assert.Equal("Not enough coins to upgrade this item.", GUIManager.Instance.messageView.messageText.text);
            DataManager.Instance.UserData.UserCoins = 20000;
            items[0].OnBuy();
            items[3].OnGameChangerBuy();
            Assert.Equal((1, 1, 2500L), (DataManager.Instance.UserData.ProfileChangerPowers["INITIAL_BOMBS"], DataManager.Instance.UserData.GameChangerPowers["SHIELD"], DataManager.Instance.UserData.UserCoins));
            Assert.Equal("30000", items[0].coin_Text.text);

            game.Call("ShopView.OnLifeTimePack");
            game.RunUntil(() => GUIManager.Instance.lifeTimePackShopView.items.Count == 4);
            var packs = GUIManager.Instance.lifeTimePackShopView.items;
            packs[3].OnBuy();
            Assert.Equal("Sorry ! \n Not enough coin", GUIManager.Instance.messageView.messageText.text);
            packs[1].OnBuy();
            Assert.True(packs[1].usingText.activeSelf && !packs[1].buyButton.activeSelf && packs[0].buyButton.activeSelf);
            game.RunUntil(() => Saved(DataManager.Instance.UserID) is var saved && saved.LifeTimePowerPackID == 2 && saved.UserCoins == 1000, 300);
        });
    }

    [Fact]
    public void BonusRoundBuildsABrickGridForThreeMinutesThenBackToTheMenu()
    {
        Play(game =>
        {
            game.Call("MainView.OnBonusRound");
            var bar = GUIManager.Instance.topBarView.bonusRoundBar;
            Assert.True(bar.gameObject.activeInHierarchy && GameManager.Instance.isBonusRound && GameManager.Instance.isGameRunning);
            Assert.NotEmpty(GridGenerator.Instance.generatedDynamicWalls);
            game.Run(1.1f);
            Assert.Equal("2:59", bar.bonusRoundTimeText.text);
            game.RunUntil(() => !GameManager.Instance.isGameRunning, 200);
            Assert.Equal("0:0", bar.bonusRoundTimeText.text);
            game.Call("TopBarView.OnBonusRoundBack");
            Assert.True(GUIManager.Instance.mainView.gameObject.activeSelf);
            Assert.False(GameManager.Instance.isBonusRound);
        });
    }

    [Fact]
    public void LevelSelectionPlaysTheLevelDataThenNextAndRestart()
    {
        using (var game = new Game())
        {
            game.Boot();
            game.Call("LevelSelectionView.ShowView");
            game.Call("LevelSelectionView.OnSelectLevel", "0");
            game.Run(1);
            var status = GUIManager.Instance.levelStatusView;
            Assert.False(GUIManager.Instance.levelSelectionView.gameObject.activeSelf);
            Assert.Equal("LEVEL : 1", status.levelTitel_Text.text);
            Assert.Equal("Killed = <color=red>0/1</color>", status.noOfKilled_Text.text);
            game.Call("LevelManager.LoadNextLevel");
            game.Run(1);
            Assert.Equal((11, 13, 2), (LevelManager.Instance.currentRunningLevel.gridConfigs.rows, LevelManager.Instance.currentRunningLevel.gridConfigs.columns, GameManager.Instance.connectedPlayers.Count(b => b.isAIMan)));
            game.Call("LevelManager.RestartCurrentLevel");
            game.Run(0.5f);
            Assert.Equal("LEVEL : 2", status.levelTitel_Text.text);
            Assert.Equal("Time = <color=red>2 : 29</color>", status.levelTime_Text.text);
        }
    }

    [Fact]
    public void MinorGamesAnalyticsAndPhotonStatCounters()
    {
        using (var game = new Game())
        {
            game.Boot();
            var wheel = game.Live<SpinWheel>();
            wheel.SpinTheWheel();
            Assert.False(wheel.spinButton.interactable);
            game.RunUntil(() => wheel.spinButton.interactable);
            Assert.Contains(wheel.rewardedPrizeDescription.text, wheel.prize.Select(p => p.description));

            var gifts = game.Live<SelectGift>();
            var boxes = gifts.GetComponentsInChildren<Gift>();
            gifts.OnOpenGift(boxes[1]);
            Assert.Equal("Congratulations....!!!! You Won 100 Coins", gifts.prizeText.text);
            gifts.OnOpenGift(boxes[1]);
            Assert.Equal("It's already open Choose some other gift.", gifts.prizeText.text);
            gifts.OnOpenGift(boxes[0]);
            gifts.OnOpenGift(boxes[2]);
            Assert.Equal("Congratulations....!!!! You Won 1 FreeSpin", gifts.prizeText.text);
            gifts.OnOpenGift(boxes[2]);
            Assert.Equal("You have Opend all the available gifts.", gifts.prizeText.text);

            var upDown = game.Live<UpSideDown>();
            upDown.OnChoiceSelection(1);
            game.Run(3);
            Assert.InRange(int.Parse(upDown.textNumber.text), 1, 10);

            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                AnalyticsManager.Instance.LogEvent("Menu", "Open", "Shop");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Analytics event: Menu, Open, Shop, 1", log.ToString());

            GameManager.RaiseOnGameStart();
            GameManager.RaiseOnManKilled();
            GameManager.RaiseOnManKilled();
            GameManager.RaiseOnPowerUpCollect(Power.SHIELD);
            Assert.Equal((2, 1, 0), ((int)PhotonNetwork.player.customProperties["ManKilled"], (int)PhotonNetwork.player.customProperties["PowerUpsCollected"], (int)PhotonNetwork.player.customProperties["BricksBroken"]));
        }
    }
}
