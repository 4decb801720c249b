/*
 * Plays the online game end to end against a local copy of the REST backend and a test Photon
 * folder. Each test passes its steps to Play, which boots a fresh game, connects to Photon and
 * signs in as a guest or by name, and launches the other players as second program starts. Saved
 * reads a player's record straight from the backend, so each test can check what was persisted,
 * not just what is in memory. Some tests call Play twice on one data folder, so the second start
 * reads what the first one saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// This folder must be initialized before Port. Static field initializers run in textual order,
    /// and StartRest uses this path.
    /// </summary>
    static readonly string RestData = Directory.CreateTempSubdirectory("bomberman-rest").FullName;
    /// <summary>
    /// The backend starts once per test run, the first time this class is used, and serves every
    /// test.
    /// </summary>
    static readonly int Port = StartRest();

    static int StartRest()
    {
        // Binding port 0 makes the system pick a free port. The listener is stopped at once, so
        // the backend can bind the same number.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        RestBackend.Server.Start(port, RestData);
        return port;
    }

    // Boots, opens the start screen, connects to Photon, then plays as a guest or signs in with the login's name. Each
    // other player is a second start of the program (with Photon rooms of this test alone) that signs in by a name of
    // its own on the start screen and goes on with its commands.
    static void Play(Action<Game> test, bool guest = false, string data = null, params string[][] others)
    {
        // These are set before the other starts are launched. Their start info copies this
        // process's environment, so they reach the same backend and Photon folder.
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "game-services.example=127.0.0.1:" + Port);
        Environment.SetEnvironmentVariable("UNITY_PHOTON_DIR", Directory.CreateTempSubdirectory("bomberman-photon").FullName);
        // Each other player signs in with a random eight-character suffix, so no two starts share
        // a backend player. Their output goes to a builder nobody reads.
        var starts = others.Select(commands => Game.StartOther(new StringBuilder(), new string[0], new[] { "wait 4", "call InitialView.ShowView",
            "call InitialView.ConnectToPhotonNetwork", "wait 2", "call InitialView.OnFBLogin", "type idText Other" + Guid.NewGuid().ToString("N").Substring(0, 8),
            "call LoginView.StartGame", "wait 3" }.Concat(commands).ToArray())).ToList();
        // The other players are already booting while this one starts, so their fixed waits
        // overlap this boot.
        var game = new Game(data);
        try
        {
            game.Boot();
            game.Call("InitialView.ShowView");
            game.Call("InitialView.ConnectToPhotonNetwork");
            // The login is only shown once the Photon lobby has been joined.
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
                // The name comes from the data folder, so a later Play on the same folder signs in
                // as the same backend player.
                game.Live<LoginView>().idText.text = "Player" + Path.GetFileName(game.Data);
                game.Call("LoginView.StartGame");
                // The backend may be slow, so up to 300 seconds are allowed before the profile
                // counts as loaded.
                game.RunUntil(() => DataManager.Instance.UserData != null && !GUIManager.Instance.loaderView.gameObject.activeSelf, 300);
            }
            test(game);
        }
        finally
        {
            // Cleanup runs even when the test fails: Photon is disconnected, the engine is reset,
            // and the other players are killed.
            PhotonNetwork.Disconnect();
            game.Dispose();
            starts.ForEach(s => s.Kill());
        }
    }

    // The player as the backend keeps it.
    static UserData Saved(string id)
    {
        // The backend takes the player id as a form field.
        var form = new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { ["FacebookID"] = id });
        var reply = new System.Net.Http.HttpClient().PostAsync("http://127.0.0.1:" + Port + "/bomberman/user/get_details", form).Result.Content.ReadAsStringAsync().Result;
        // The player record arrives as a JSON string inside the data field, so it is parsed a
        // second time.
        return Newtonsoft.Json.JsonConvert.DeserializeObject<UserData>((string)Newtonsoft.Json.Linq.JObject.Parse(reply)["data"]["JSONData"]);
    }

    static void StartMatch(Game game)
    {
        // P starts the match, then input scheme 0 binds the keys the tests press.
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
            // The guest name is Guest followed by five digits.
            Assert.Matches("^Welcome Guest\\d{5}$", menu.welcomeText.text);
            Assert.Equal("0", menu.totalCoinsText.text);
            Assert.False(menu.shopButton.activeSelf || menu.achievementButton.activeSelf || menu.createGame_Button.enabled);
            // The welcome prefix has eight characters, so the rest is the name Photon uses.
            Assert.Equal(PhotonNetwork.playerName, menu.welcomeText.text.Substring(8));
            var confirm = GUIManager.Instance.confirmationView; // a prompt with one action drops the No of the one before
            confirm.ShowView("Leave?", null, () => menu.welcomeText.text = "");
            confirm.ShowViewWithAction("Exit?");
            // Closing must not run the action handed to the earlier prompt, which would empty the
            // welcome text.
            confirm.OnClose();
            Assert.NotEmpty(menu.welcomeText.text);
        }, guest: true);
    }

    [Fact]
    public void NameLoginAddsTheBackendPlayerAndTheNextStartReadsItBack()
    {
        string data = null, id = null;
        Play(game =>
        {
            (data, id) = (game.Data, DataManager.Instance.UserID);
            // The user id is the name typed at login.
            Assert.Equal("Player" + Path.GetFileName(data), id);
            Assert.Equal("1000", GUIManager.Instance.mainView.totalCoinsText.text);
            Assert.Equal("Profile Loaded Succefully", GUIManager.Instance.messageView.messageText.text);
            Assert.True(GUIManager.Instance.topBarView.gameObject.activeSelf && GUIManager.Instance.bottomBarView.gameObject.activeSelf);
            Assert.Equal(FacebookManager.Instance.user.profilePictureLink, PhotonNetwork.player.customProperties["Profile_Picture_URL"]);
            // The new player's starting coins are in the backend, not only on screen.
            Assert.Equal(1000, Saved(id).UserCoins);
        });
        Play(game =>
        {
            // The second start signs in with the same name and reads back the coins saved by the
            // first.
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
            // Bet choice 0 makes a room tagged with a 200 bet and room for 14 players.
            Assert.Equal("BET-200", PhotonNetwork.room.customProperties["RoomType"]);
            Assert.Equal(14, PhotonNetwork.room.maxPlayers);
            Assert.Equal("YOUR BET AMOUNT : 200", lobby.betAmount_Text.text);
            Assert.Equal(1, lobby.scrollableList.transform.childCount);
            Assert.Equal("WIN % : N/A", lobby.scrollableList.GetComponentsInChildren<PlayerItem>()[0].gamesWinPer_Text.text);
            lobby.chat_InputField.text = "hello";
            game.Call("GameJoiningView.OnChat");
            // The chat line ends with the sender label and the message on its own line.
            Assert.EndsWith("Me : </color></b>\n      hello", lobby.chatHistory_Text.text);
            game.Call("GameJoiningView.OnShieldPurchase");
            // Buying a shield adds 15 to the bet shown.
            Assert.Equal("YOUR BET AMOUNT : 215", lobby.betAmount_Text.text);
            // With the chat field focused, a P typed into it is text, not a start.
            lobby.chat_InputField.isFocused = true; // a P typed into the chat starts nothing
            Engine.HoldKey(KeyCode.P, 0.1f);
            game.Run(0.5f);
            Assert.False(GUIManager.Instance.gamePlayView.gameObject.activeSelf);
            lobby.chat_InputField.isFocused = false;

            StartMatch(game);
            Assert.False(PhotonNetwork.room.open);
            Assert.Single(GameManager.Instance.connectedPlayers);
            // The first of the three in-game powers is the shield bought in the lobby.
            Assert.Equal(new[] { 1, 0, 0 }, GUIManager.Instance.gamePlayView.inGamePowers);
            Assert.Equal(700, DataManager.Instance.UserData.UserCoins);
            // The backend may lag memory, so the test waits up to 300 seconds for it to show 700
            // too.
            game.RunUntil(() => Saved(DataManager.Instance.UserID).UserCoins == 700, 300);
            Assert.Equal(1, DataManager.Instance.UserData.UserAchievements.AchievementsCollected["TOTAL_GAMES_PLAYED"]);

            game.Call("GamePlayView.LeaveGame");
            game.RunUntil(() => PhotonNetwork.room == null);
            game.Call("MainView.OnPlay");
            // With the coins left after the stake, bet choice 2 is refused and no room is joined.
            game.Call("BetSelectionView.OnBet", "2");
            Assert.Equal("Sorry! \n Not enougth coins", GUIManager.Instance.messageView.messageText.text);
            Assert.Null(PhotonNetwork.room);
        });
    }

    // The other player quick-bets the same bet after this one: it joins this room, the master counts down and starts.
    [Fact]
    public void AQuickBetOfTheSameBetJoinsTheOpenRoomAndTheMasterStartsTheMatchAtZero()
    {
        Play(game =>
        {
            game.Call("MainView.OnPlay");
            game.Call("BetSelectionView.OnBet", "1");
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            var counter = GUIManager.Instance.topBarView.gameJoiningTopBarView.gameStartTimeCounter_Text;
            // The other player bets the same amount eight seconds later. The countdown reading 14
            // shows it has joined this room.
            game.RunUntil(() => counter.text == "14 SECONDS.", 60, true);
            Assert.Equal("BET-500", PhotonNetwork.room.customProperties["RoomType"]);
            Assert.Equal("CONNECTED PLAYERS (2)", GUIManager.Instance.gameJoiningView.connectedPlayers_Text.text);
            Assert.Equal(2, GUIManager.Instance.gameJoiningView.scrollableList.transform.childCount);
            game.RunUntil(() => GUIManager.Instance.gamePlayView.gameObject.activeSelf, 60, true);
            Assert.Equal("0 SECONDS.", counter.text);
            Assert.Equal(2, GameManager.Instance.connectedPlayers.Count);
            // Both bombers are spawned here, and just one belongs to this process.
            Assert.Equal(1, GameManager.Instance.connectedPlayers.Count(b => b.isMine));
        }, others: new[] { new[] { "wait 8", "call MainView.OnPlay", "call BetSelectionView.OnBet 1", "wait 60" } });
    }

    // One other player creates a game, another holds a quick-bet room open, a third plays its created game: the list shows
    // the open created game alone, with its bet, and joining it shows and charges that bet.
    [Fact]
    public void ACreatedGameIsListedWithItsBetBesideAQuickBetRoomAndJoinedWhenCoinsSufficeForItsBet()
    {
        Play(game =>
        {
            // There are three rooms, and one is closed, because the third player has already
            // started its game.
            game.RunUntil(() => PhotonNetwork.GetRoomList().Length == 3 && PhotonNetwork.GetRoomList().Any(r => !r.open), 60, true);
            game.Call("MainView.OnJoinGame");
            game.Run(0.1f);
            var list = GUIManager.Instance.gameListView;
            // Only the open created game is listed. The quick-bet room and the started game are
            // left out.
            var item = Assert.Single(list.content_RectTransform.GetComponentsInChildren<GameItem>());
            Assert.Equal(new[] { "BobsGame", "1/4", "100" }, new[] { item.name, item.playerCounter_Text.text, item.batAmount_Text.text });
            // The player filter must match the room's maximum of 4, so 2 empties the list and 4
            // brings it back.
            list.OnRoomPlayerFilterSelect(2);
            game.Run(0.1f);
            Assert.Empty(list.content_RectTransform.GetComponentsInChildren<GameItem>());
            list.OnRoomPlayerFilterSelect(4);
            game.Run(0.1f);
            item = Assert.Single(list.content_RectTransform.GetComponentsInChildren<GameItem>());
            // 99 coins are one short of the listed bet of 100.
            DataManager.Instance.UserData.UserCoins = 99;
            item.OnJoinGame();
            Assert.Equal("Not Eougth Coins To \n Join This Room.", GUIManager.Instance.messageView.messageText.text);
            DataManager.Instance.UserData.UserCoins = 1000;
            item.OnJoinGame();
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            Assert.Equal("BobsGame", PhotonNetwork.room.name);
            Assert.Equal("YOUR BET AMOUNT : 100", GUIManager.Instance.gameJoiningView.betAmount_Text.text);
            Engine.HoldKey(KeyCode.P, 0.1f); // only the master starts early; this player waits for its countdown
            game.Run(0.5f);
            Assert.False(GUIManager.Instance.gamePlayView.gameObject.activeSelf);
            game.RunUntil(() => GUIManager.Instance.gamePlayView.gameObject.activeSelf, 60, true);
            // The joining charge shows in memory, then in the backend within 300 seconds.
            Assert.Equal(800, DataManager.Instance.UserData.UserCoins);
            game.RunUntil(() => Saved(DataManager.Instance.UserID).UserCoins == 800, 300);
        }, others: new[]
        {
            new[] { "call MainView.OnCreateGame", "type gameNameInput BobsGame", "type maxPlayerInput 4", "call CreateGameView.OnMaxPlayerValueEditComplete", "call CreateGameView.OnCreateGame", "wait 180" },
            new[] { "call MainView.OnPlay", "call BetSelectionView.OnBet 0", "wait 60" },
            new[] { "call MainView.OnCreateGame", "type gameNameInput AnnsGame", "type maxPlayerInput 4", "call CreateGameView.OnMaxPlayerValueEditComplete", "call CreateGameView.OnCreateGame", "wait 2", "key P 0.1", "wait 60" },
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
            // With this player alone in the match, its own bomb ends the match in a tie.
            Engine.HoldKey(KeyCode.Space, 0.1f);
            var results = GUIManager.Instance.gameStateView;
            game.RunUntil(() => results.gameObject.activeSelf);
            Assert.Equal("Its Tie", results.winnerHead_Text.text);
            int bricks = (int)PhotonNetwork.player.customProperties["BricksBroken"];
            Assert.Equal(bricks, DataManager.Instance.UserData.UserAchievements.AchievementsCollected["BRICKS"]);
            Assert.Equal(bricks > 0 ? "Brick Breaker : " + PhotonNetwork.playerName : "Brick Breaker : N/A", results.totalBricksBrokenHead_Text.text);
            // Each broken brick pays 2 coins on top of 700. For example, 3 bricks give 706.
            Assert.Equal(700 + 2 * bricks, DataManager.Instance.UserData.UserCoins);
            game.RunUntil(() => Saved(DataManager.Instance.UserID).UserCoins == 700 + 2 * bricks, 300);

            game.Call("GameStateView.OnQuit");
            game.Call("MainView.OnAchievementView");
            var row = GUIManager.Instance.achievementsView.items.Single(i => i.type == AchievementsType.BRICKS);
            // The achievements row shows the same brick count as text.
            Assert.Equal("" + bricks, row.value_Text.text);
        });
    }

    // The other player joins with the keys chosen and bombs itself when the match starts: this one wins, and its profile
    // counts the game won and the coins won.
    [Fact]
    public void TheWinnerOfAMatchHasTheGameWonAndTheCoinsWonInItsProfile()
    {
        Play(game =>
        {
            game.Call("MainView.OnPlay");
            game.Call("BetSelectionView.OnBet", "0");
            game.RunUntil(() => GUIManager.Instance.gameJoiningView.gameObject.activeSelf);
            // The other player is in, and it bombs itself as soon as the match starts.
            game.RunUntil(() => PhotonNetwork.room.playerCount == 2, 60, true);
            Engine.HoldKey(KeyCode.P, 0.1f);
            var results = GUIManager.Instance.gameStateView;
            game.RunUntil(() => results.gameObject.activeSelf, 60, true);
            Assert.Equal("The Winner : " + PhotonNetwork.playerName, results.winnerHead_Text.text);
            game.Call("GameStateView.OnQuit");
            game.Call("BottomBarView.OnProfile");
            var profile = GUIManager.Instance.playerProfileView;
            // The profile fills from the backend, so the test waits for the coin total of 850.
            game.RunUntil(() => profile.noOfCoins_Text.text == "850", 300);
            // The profile shows one game played, one won, a 100% win rate and 150 coins won.
            Assert.Equal(new[] { "1", "1", "100 %", "150" }, new[] { profile.gamesPlayed_Text.text, profile.gamesWon_Text.text, profile.winningPercentage_Text.text, profile.noOfCoinsWon_Text.text });
            // The same win and coins are read back from the backend record.
            game.RunUntil(() => Saved(DataManager.Instance.UserID) is var saved && saved.TotalGamesWon == 1 && saved.CoinsWon == 150, 300);
        }, others: new[] { new[] { "call InputSettingView.OnInput 0", "wait 8", "call MainView.OnPlay", "call BetSelectionView.OnBet 0" }
            .Concat(Enumerable.Repeat(new[] { "key Space 0.1", "wait 1" }, 40).SelectMany(c => c)).ToArray() });
    }

    [Fact]
    public void ProfileShopAndLifetimePacksSpendCoinsAndSaveThem()
    {
        Play(game =>
        {
            game.Call("BottomBarView.OnProfile");
            // The profile opens only after the backend's coin total of 1000 has loaded.
            game.RunUntil(() => GUIManager.Instance.playerProfileView.noOfCoins_Text.text == "1000", 300);
            Assert.Equal(DataManager.Instance.UserID.ToUpper(), GUIManager.Instance.playerProfileView.playerName_Text.text);

            game.Call("MainView.OnShop");
            var items = GUIManager.Instance.shopView.shopItems;
            // At 1000 coins, the game-changer upgrade is refused.
            items[3].OnGameChangerBuy();
            Assert.Equal("Not enough coins to upgrade this item.", GUIManager.Instance.messageView.messageText.text);
            DataManager.Instance.UserData.UserCoins = 20000;
            items[0].OnBuy();
            items[3].OnGameChangerBuy();
            // From 20000, the two purchases leave 2500. The profile power and the game-changer
            // power each reach level 1.
            Assert.Equal((1, 1, 2500L), (DataManager.Instance.UserData.ProfileChangerPowers["INITIAL_BOMBS"], DataManager.Instance.UserData.GameChangerPowers["SHIELD"], DataManager.Instance.UserData.UserCoins));
            // The first item's price is now shown as 30000.
            Assert.Equal("30000", items[0].coin_Text.text);

            game.Call("ShopView.OnLifeTimePack");
            game.RunUntil(() => GUIManager.Instance.lifeTimePackShopView.items.Count == 4);
            var packs = GUIManager.Instance.lifeTimePackShopView.items;
            packs[3].OnBuy();
            // The fourth pack is refused at the coins left.
            Assert.Equal("Sorry ! \n Not enough coin", GUIManager.Instance.messageView.messageText.text);
            packs[1].OnBuy();
            // The bought pack shows as in use, while the packs not bought keep their buy button.
            Assert.True(packs[1].usingText.activeSelf && !packs[1].buyButton.activeSelf && packs[0].buyButton.activeSelf);
            // The backend stores the pack id as 2 for the second pack, and stores coins as 1000.
            game.RunUntil(() => Saved(DataManager.Instance.UserID) is var saved && saved.LifeTimePowerPackID == 2 && saved.UserCoins == 1000, 300);
        });
    }

    // The keys are chosen in the input settings at one start; at the next, the bonus round plays with them.
    [Fact]
    public void BonusRoundPlaysWithTheSavedControlOnABrickGridForThreeMinutesThenBackToTheMenu()
    {
        string data = null;
        Play(game =>
        {
            data = game.Data;
            // The first start only chooses input scheme 0, which the second start on this folder
            // must use.
            game.Call("InputSettingView.OnInput", "0");
        });
        Play(game =>
        {
            game.Call("MainView.OnBonusRound");
            var bar = GUIManager.Instance.topBarView.bonusRoundBar;
            Assert.True(bar.gameObject.activeInHierarchy && GameManager.Instance.isBonusRound && GameManager.Instance.isGameRunning);
            Assert.NotEmpty(GridGenerator.Instance.generatedDynamicWalls);
            var grid = GridGenerator.Instance;
            var man = grid.gamePlayObjectParent.GetComponentsInChildren<BomberManPhoton>().Single();
            Engine.HoldKey(KeyCode.RightArrow, 0.3f);
            game.Run(0.3f);
            // 0.3 seconds of the right arrow moves the bomber to row 1, column 2.
            Assert.Equal(new[] { 1, 2 }, grid.GetRowColumn(man.transform.localPosition));
            Engine.HoldKey(KeyCode.Space, 0.1f);
            game.Run(0.1f);
            // The bomb is placed in the cell the bomber stands on.
            Assert.True(grid.cellInfos[1, 2].IsBombCell);
            Engine.HoldKey(KeyCode.LeftArrow, 0.3f);
            game.Run(0.3f);
            Engine.HoldKey(KeyCode.DownArrow, 0.3f);
            game.Run(0.5f);
            Assert.Equal(new[] { 2, 1 }, grid.GetRowColumn(man.transform.localPosition));
            // A few seconds in, the three-minute clock reads 2:59.
            Assert.Equal("2:59", bar.bonusRoundTimeText.text);
            // The round lasts three minutes, so 200 seconds leave room for it to end.
            game.RunUntil(() => !GameManager.Instance.isGameRunning, 200);
            Assert.Equal("0:0", bar.bonusRoundTimeText.text);
            game.Call("TopBarView.OnBonusRoundBack");
            Assert.True(GUIManager.Instance.mainView.gameObject.activeSelf && GUIManager.Instance.bottomBarView.gameObject.activeSelf);
            Assert.False(GameManager.Instance.isBonusRound);
        }, data: data);
    }

    [Fact]
    public void TheLevelsButtonListsTheLevelsAndATapPlaysTheOneChosenThenNextAndRestart()
    {
        Play(game =>
        {
            game.Call("MainView.OnLevelsPlay");
            game.Run(0.1f);
            var items = GUIManager.Instance.levelSelectionView.levelItemParent.GetComponentsInChildren<LevelItemView>();
            // There are three levels, numbered from 1.
            Assert.Equal(new[] { "1", "2", "3" }, items.Select(i => i.levelNo_Text.text));
            items[1].OnSelectLevel();
            game.Run(1);
            var status = GUIManager.Instance.levelStatusView;
            Assert.False(GUIManager.Instance.levelSelectionView.gameObject.activeSelf);
            Assert.Equal("LEVEL : 2", status.levelTitel_Text.text);
            // Level 2 has an 11 by 13 grid with two AI bombers.
            Assert.Equal((11, 13, 2), (LevelManager.Instance.currentRunningLevel.gridConfigs.rows, LevelManager.Instance.currentRunningLevel.gridConfigs.columns, GameManager.Instance.connectedPlayers.Count(b => b.isAIMan)));
            game.Call("LevelManager.LoadNextLevel");
            game.Run(1);
            Assert.Equal("LEVEL : 3", status.levelTitel_Text.text);
            game.Call("LevelManager.RestartCurrentLevel");
            game.Run(0.5f);
            Assert.Equal("LEVEL : 3", status.levelTitel_Text.text);
            // A restart keeps level 3 and resets its clock to 2:59.
            Assert.Equal("Time = <color=red>2 : 59</color>", status.levelTime_Text.text);
        }, guest: true);
    }

    [Fact]
    public void MinorGamesAnalyticsAndPhotonStatCounters()
    {
        using (var game = new Game())
        {
            game.Boot();
            var wheel = game.Live<SpinWheel>();
            wheel.gameObject.SetActive(true);
            wheel.SpinTheWheel();
            // The panel is closed mid-spin, and the next spin must start from scratch.
            wheel.gameObject.SetActive(false); // the panel closed mid-spin: the wheel spins again
            wheel.gameObject.SetActive(true);
            wheel.SpinTheWheel();
            // The button stays off until the spin is over.
            Assert.False(wheel.spinButton.interactable);
            game.RunUntil(() => wheel.spinButton.interactable);
            // The reward shown is one of the prize descriptions.
            Assert.Contains(wheel.rewardedPrizeDescription.text, wheel.prize.Select(p => p.description));

            var gifts = game.Live<SelectGift>();
            var boxes = gifts.GetComponentsInChildren<Gift>();
            // The second box gives 100 coins, and opening it again is refused.
            gifts.OnOpenGift(boxes[1]);
            Assert.Equal("Congratulations....!!!! You Won 100 Coins", gifts.prizeText.text);
            gifts.OnOpenGift(boxes[1]);
            Assert.Equal("It's already open Choose some other gift.", gifts.prizeText.text);
            gifts.OnOpenGift(boxes[0]);
            gifts.OnOpenGift(boxes[2]);
            Assert.Equal("Congratulations....!!!! You Won 1 FreeSpin", gifts.prizeText.text);
            gifts.OnOpenGift(boxes[2]);
            // With all three boxes open, any further tap gets the all-opened message.
            Assert.Equal("You have Opend all the available gifts.", gifts.prizeText.text);

            var upDown = game.Live<UpSideDown>();
            upDown.OnChoiceSelection(1);
            game.Run(3);
            // After three seconds, the number shown is between 1 and 10.
            Assert.InRange(int.Parse(upDown.textNumber.text), 1, 10);

            var log = new StringWriter();
            var console = Console.Out;
            // Console output is captured to read the analytics line. It is restored in finally, so
            // later output still goes to the console.
            Console.SetOut(log);
            try
            {
                AnalyticsManager.Instance.LogEvent("Menu", "Open", "Shop");
            }
            finally
            {
                Console.SetOut(console);
            }
            // The logged event ends with a count of 1.
            Assert.Contains("Analytics event: Menu, Open, Shop, 1", log.ToString());

            // After the start event, two kills and one power-up show as 2, 1 and 0 bricks in the
            // Photon player's properties.
            GameManager.RaiseOnGameStart();
            GameManager.RaiseOnManKilled();
            GameManager.RaiseOnManKilled();
            GameManager.RaiseOnPowerUpCollect(Power.SHIELD);
            Assert.Equal((2, 1, 0), ((int)PhotonNetwork.player.customProperties["ManKilled"], (int)PhotonNetwork.player.customProperties["PowerUpsCollected"], (int)PhotonNetwork.player.customProperties["BricksBroken"]));
        }
    }
}
