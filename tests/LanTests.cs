/*
 * Runs LAN matches end to end: this process boots the game, picks a hero through the same UI calls
 * a player's taps make, and hosts, while a second start of the program joins by replaying a timed
 * list of commands. Hosting and joining meet through a shared temporary folder, where the host's
 * hotspot shows up as a file and the joiner reads the list. The rest of the tests drive single
 * screens, payouts and server discovery in this process alone. Each test tears down the network
 * state it opened in a finally block, so the next test starts without a running server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Bomberman.UI;
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;
using Xunit;

// Wi-Fi (LAN) matches: this process hosts, a second start of the program joins, both through the game's own code.
public class LanTests
{
    /// <summary>
    /// One folder for the whole class. The host writes hotspot files here and the joiner looks
    /// here, so both processes must name the same path. Tests run one at a time by the assembly's
    /// attribute, so one test's files never meet another test's while it runs.
    /// </summary>
    static readonly string Wifi = Directory.CreateTempSubdirectory("bomberman-wifi").FullName;

    /// <summary>
    /// xUnit builds a new instance for each test, so this sets the variable before every test,
    /// ahead of the Game that reads it.
    /// </summary>
    public LanTests() => Environment.SetEnvironmentVariable("UNITY_WIFI_DIR", Wifi);

    // Multiplayer → hero spin → start: the hero is picked and the entry-fee view is up (or the join starts).
    static void PickHero(Game game, string room)
    {
        // The room name picks the mode: individual or team creation, or, in the joiner's script, a
        // join.
        game.Call("Bomberman.UI.MultiplayerView." + room);
        // Half a second lets the hero-spin screen come up before the spin is tapped.
        game.Run(0.5f);
        game.SpinAndStart();
    }

    // A second start of the program, as Cleo, joins the listed hotspot with a spun hero; its output goes to the builder.
    static Process Join(StringBuilder output)
    {
        // The waits are seconds of the joiner's own clock, sized to boot, sign-in, the spin
        // animation and the host's hotspot appearing. The last wait keeps the process alive until
        // the test kills it. The settings point it at the same hotspot folder and give it a
        // signed-in name of its own.
        return Game.StartOther(output, new[] { "UNITY_WIFI_DIR=" + Wifi, "UNITY_FB_USER=7:Cleo" }, "wait 4", "call Bomberman.UI.LoginFbButton.OnLogin", "wait 2",
            "call Bomberman.UI.MultiplayerView.OnJoinRoom", "wait 0.5", "call Bomberman.UI.RandomSlotView.OnSpin", "wait 6.5",
            "call Bomberman.UI.RandomHeroSelectedView.OnStart", "wait 3", "call Bomberman.UI.WifiListItem.OnConnect", "wait 30");
    }

    [Fact]
    public void AHostAndAJoinerStartAMatch()
    {
        using (var game = new Game())
        {
            game.Boot();
            PickHero(game, "OnCreateRoomIndividual");
            game.Call("Bomberman.UI.OfflineEntryFeeView.OnEntryFees", "100");
            // Paced runs keep the wall clock in step, so the sockets and the second process keep
            // up.
            game.RunUntil(() => Network.isServer && game.Live<OfflineGameJoiningView>().gameObject.activeInHierarchy, 40, paced: true);
            // The host's advertised hotspot exists as a file named after it.
            Assert.True(File.Exists(Path.Combine(Wifi, "PB-GUEST-001000")));

            var client = new StringBuilder();
            using (var joiner = Join(client))
            {
                try
                {
                    var players = MultiPlayerGameManager.Instance;
                    // Both players are connected and both have heroes, so the host may start.
                    game.RunUntil(() => players.networkConnectedPlayers.Count == 2 && players.networkConnectedPlayers.Values.All(p => p.isHeroSelected), 40, paced: true);
                    // The host's entry comes first, then the joiner's.
                    Assert.Equal(new[] { "GUEST", "Cleo" }, players.networkConnectedPlayers.Values.Select(p => p.playerName));
                    Assert.True(game.Live<OfflineGameJoiningView>().gameStartButton.interactable);

                    game.Call("OfflineGameJoiningView.OnStartGameClick");
                    game.RunUntil(() => GameManager.Instance.isGameRunning, 40, paced: true);
                    Assert.Equal(2, GameManager.Instance.connectedPlayers.Count);
                    // The fee has been taken by now. Memory and the saved progress must agree.
                    Assert.Equal(100, PlayerData.Instance.PlayerProgress.Coins);
                    Assert.Equal(100, (int)ZoneTests.Saved(game)["Coins"]);
                    // The joiner prints the gameplay top-bar content once its match is running.
                    game.RunUntil(() => { lock (client) return client.ToString().Contains("OFFLINE_GAMEPLAY_VIEW"); }, 40, paced: true);
                    // The joiner found the server under the same hotspot name the host advertised.
                    Assert.Contains("Server Found PB-GUEST-001000", client.ToString());

                    // Leaving to the main menu shuts the host down. The joiner sees the
                    // disconnect, and the hotspot file is removed.
                    game.Call("Bomberman.UI.OfflineGamePlayTopBar.GoToMainMenu");
                    game.RunUntil(() => { lock (client) return client.ToString().Contains("Disconnected from server."); }, 40, paced: true);
                    Assert.False(Network.isServer);
                    Assert.False(File.Exists(Path.Combine(Wifi, "PB-GUEST-001000")));
                    Assert.True(game.Live<HomeView>().gameObject.activeInHierarchy);
                }
                finally
                {
                    // The joiner is killed even when an assert fails. The server is closed only if
                    // it is still up, so the next test starts without one.
                    joiner.Kill();
                    if (Network.isServer)
                        NetworkManager.Instance.DisconnectFromNetwork();
                }
            }
        }
    }

    // Team mode: the host's bomber is put on the crown in the middle, then on its team's home (its next move sends the
    // spot to the other side); both sides see the team win, and the holder gets 10% of the pot on top of the team's 70%.
    [Fact]
    public void CarryingTheCrownHomeWinsTheTeamMatch()
    {
        using (var game = new Game())
        {
            game.Boot();
            PickHero(game, "OnCreateRoomTeam");
            game.Call("Bomberman.UI.TeamModeEntryFeeView.OnEntryFees", "100");
            game.RunUntil(() => Network.isServer && game.Live<OfflineGameTeamJoiningView>().gameObject.activeInHierarchy, 40, paced: true);
            var client = new StringBuilder();
            using (var joiner = Join(client))
            {
                try
                {
                    var players = MultiPlayerGameManager.Instance.networkConnectedPlayers;
                    game.RunUntil(() => players.Count == 2 && players.Values.All(p => p.isHeroSelected), 40, paced: true);
                    // Moving a player to the other team leaves one on each side, which the start
                    // button waits for.
                    game.Call("TeamPlayerItem.OnChangeTeam");
                    game.RunUntil(() => game.Live<OfflineGameTeamJoiningView>().gameStartButton.interactable, 40, paced: true);
                    game.Call("OfflineGameTeamJoiningView.OnStartGameClick");
                    game.RunUntil(() => GameManager.Instance.isGameRunning, 40, paced: true);
                    // Choosing input scheme 0 binds the arrow keys used below.
                    game.Call("Bomberman.UI.InputSettingView.OnInput", "0");
                    var me = GameManager.Instance.connectedPlayers.First(b => b.isMine);
                    var grid = GridGenerator.Instance;
                    // The bomber is placed directly on the crown. A short key press then makes it
                    // move, which lets the game register the pickup.
                    me.transform.position = grid.gamePlayCrown.transform.position;
                    Engine.HoldKey(KeyCode.UpArrow, 0.1f);
                    game.RunUntil(() => me.HasCrown, 2, paced: true);
                    Assert.Equal("GUEST", GUIManager.Instance.topBarView.offlineGamePlayView.textCrownHolder.text);
                    // Two paced seconds pass before the next step.
                    Engine.Run(2, true);
                    // Only one home is active. It is the one the bomber must reach.
                    me.transform.position = grid.homes.Single(h => h.activeSelf).transform.position;
                    Engine.HoldKey(KeyCode.UpArrow, 0.1f);
                    game.RunUntil(() => !GameManager.Instance.isGameRunning, 2, paced: true);
                    // The expected message follows the host's team id: 0 gives team one, otherwise
                    // team two.
                    string won = GameManager.Instance.localPlayerTeamId == 0 ? "TEAM ONE WIN THE GAME." : "TEAM TWO WIN THE GAME.";
                    Assert.StartsWith(won, game.Live<Bomberman.UI.ConfirmationView>().messageText.text);
                    // With two fees of 100, the pot is 200. The team's 70% is 140 and the holder's
                    // 10% is 20, so 100 + 160.
                    Assert.Equal(100 + 160, PlayerData.Instance.PlayerProgress.Coins);
                    game.RunUntil(() => { lock (client) return client.ToString().Contains(won); }, 40, paced: true);
                }
                finally
                {
                    joiner.Kill();
                    // Going to the main menu shuts the host down even if an assert failed.
                    game.Call("Bomberman.UI.OfflineGamePlayTopBar.GoToMainMenu");
                }
            }
        }
    }

    // The older LAN screens: the options' host goes through the hero pick and an upgrade bought with souls (a dearer one
    // is refused) to the joining view, where the host stands with that hero and level.
    [Fact]
    public void TheOlderScreensPickAHeroAndAnUpgradeThenHost()
    {
        using (var game = new Game())
        {
            game.Boot();
            // Four souls are enough for the cheaper upgrade but not the dearer one.
            DataManager.NoOfSouls = 4;
            game.Call("MainView.OnOfflinePlay");
            Assert.True(game.Live<OfflineGameOptionsView>().gameObject.activeInHierarchy);
            game.Call("PlayerSelectionView.ShowSelection", "False");
            game.Run(0.5f);
            var selection = game.Live<PlayerSelectionView>(); // the random pair: both shown, one of the heroes selected
            // Two bare objects stand as the random pair, so showing them can be checked through
            // activeSelf.
            selection.players = new[] { new GameObject("A"), new GameObject("B") };
            selection.ActiveRandomCharactors();
            // The selected id must match the special power of one of the configs.
            Assert.True(selection.players.All(p => p.activeSelf) && selection.configs.Any(c => (int)c.specialPower == PlayerSelectionView.SelectedPlayerID));
            // The item picked is one not yet marked, so the test can see its marker turn on.
            var hero = UnityEngine.Object.FindObjectsOfType<PlayerSelectionItem>().First(i => !i.playerSelectedImage.activeSelf);
            hero.OnPlayerSelect();
            Assert.True(hero.playerSelectedImage.activeSelf);
            game.Call("PlayerSelectionView.OnSelectionNext");
            game.Call("PlayerSelectionView.OnUpgarde", "2");
            Assert.Equal("Not enought souls", game.Live<MessageView>().messageText.text);
            // The accepted upgrade spends three of the four souls, leaving one.
            game.Call("PlayerSelectionView.OnUpgarde", "1");
            Assert.Equal(1, DataManager.NoOfSouls);
            game.Call("PlayerSelectionView.OnNext");
            try
            {
                game.RunUntil(() => game.Live<OfflineGameJoiningView>().gameObject.activeInHierarchy, 10, paced: true);
                var me = MultiPlayerGameManager.Instance.networkConnectedPlayers.Values.Single();
                // The host's entry carries the chosen hero and level 2, from the upgrade called
                // with 1.
                Assert.Equal(((PlayerType)hero.characterID, 2), (me.playerType, me.upgradeLevel));
            }
            finally
            {
                NetworkManager.Instance.DisconnectFromNetwork();
            }
        }
    }

    // The older Wi-Fi screen: once the hotspot chosen from the list is joined, the screen closes and the join goes on.
    [Fact]
    public void TheOlderWifiScreenClosesWhenTheChosenHotspotIsJoined()
    {
        using (var game = new Game())
        {
            game.Boot();
            string hotspot = Path.Combine(Wifi, "PB-Host-001000");
            // An empty file in the folder is enough to list a hotspot under that name.
            File.WriteAllText(hotspot, "");
            try
            {
                game.Call("Bomberman.UI.MultiplayerView.OnOffLinePlay");
                game.Run(0.5f);
                WifiListView.RaiseOnJoinWIFI("PB-Host-001000");
                // The limit is five seconds of unpaced game time.
                game.RunUntil(() => !game.Live<WifiStarterView>().gameObject.activeSelf, 5);
            }
            finally
            {
                File.Delete(hotspot);
                // Only the client socket opened by the join is closed, and only if one exists.
                NetworkManager.Instance.clientUDP?.Close();
            }
        }
    }

    [Fact]
    public void AnEntryFeeAboveTheCoinsIsRefused()
    {
        using (var game = new Game())
        {
            game.Boot();
            PickHero(game, "OnCreateRoomTeam");
            // An entry fee of 500 is more than the coins, so it is refused.
            game.Call("Bomberman.UI.TeamModeEntryFeeView.OnEntryFees", "500");
            game.Run(3);
            Assert.Equal("Not enough coins", game.Live<MessageDialogView>().messageText.text);
            Assert.False(Network.isServer);
            // A refused fee must neither start a server nor advertise a hotspot.
            Assert.Empty(Directory.GetFiles(Wifi));
        }
    }

    // The match's end: the winner takes 80% of the pot, a tie gives 80% of the fee back, a winning team shares 70%.
    [Fact]
    public void TheTopBarPaysOutByTheMatchsResult()
    {
        using (var game = new Game())
        {
            game.Boot();
            var players = MultiPlayerGameManager.Instance.networkConnectedPlayers;
            // Two entries make a pot of two fees. The entry under key 1 is on team 1, like the
            // local player.
            players["0"] = new BManNetworkPlayer { playerName = "GUEST" };
            players["1"] = new BManNetworkPlayer { playerName = "Cleo", teamID = 1 };
            var body = new GameObject("Me");
            // The body is kept inactive. It is only there to give the game manager a local player
            // with a team id.
            body.SetActive(false);
            var me = body.AddComponent<BomberManPhoton>();
            me.playerInfo = me.gameObject.AddComponent<PlayerInfo>();
            me.playerInfo.teamID = 1;
            GameManager.Instance.connectedPlayers = new System.Collections.Generic.List<BomberManPhoton> { me };
            (GameManager.Instance.entryFee, GameManager.Instance.localPlayerViewID, GameManager.Instance.localPlayerTeamId) = (100, 1, 1);
            GUIManager.Instance.topBarView.ShowView(TopBarContent.OFFLINE_GAMEPLAY_VIEW);
            var coins = PlayerData.Instance.PlayerProgress;
            int before = coins.Coins;

            // The pot is 200, and the winner takes 80%, which is 160. The message uses the winning
            // entry's name in upper case.
            GameManager.RaiseOnGameStop(false, 1);
            Assert.Equal(before += 160, coins.Coins);
            Assert.Equal("CLEO WON THE GAME.\nREMATCH?", game.Live<Bomberman.UI.ConfirmationView>().messageText.text);
            // In a tie, 80% of this player's fee of 100 comes back, which is 80.
            GameManager.RaiseOnGameStop(true, -1);
            Assert.Equal(before += 80, coins.Coins);
            GameManager.Instance.multiplayerGameMode = MultiplayerGameMode.TEAM;
            GameManager.Instance.localPlayerViewID = 0;
            // In team mode, winner 1 is matched against local team 1. The winning team's share is
            // 70% of 200, which is 140.
            GameManager.RaiseOnGameStop(false, 1);
            Assert.Equal(before += 140, coins.Coins);
            // One second of running lets the saved progress catch up before it is read.
            game.Run(1);
            Assert.Equal(before, (int)ZoneTests.Saved(game)["Coins"]);
        }
    }

    [Fact]
    public void AFoundServerIsAnnouncedOnce()
    {
        using (var game = new Game())
        {
            game.Boot();
            int found = 0;
            // The handler counts each announcement. It is kept in a variable so the same delegate
            // can be unsubscribed.
            NetworkManager.OnServerFound count = server => found++;
            NetworkManager.onServerFound += count;
            try
            {
                NetworkManager.Instance.InitializeServer("PB-Host-001000", 14, 25000, 15000);
                NetworkManager.Instance.RefreshServers(15001);
                game.RunUntil(() => found > 0, 5, paced: true);
                // A further paced second gives any repeat announcement time to arrive.
                Engine.Run(1, true);
                Assert.Equal(1, found);
            }
            finally
            {
                // The event is static and outlives this test, so the handler is removed, and the
                // listener and server are stopped.
                NetworkManager.onServerFound -= count;
                NetworkManager.Instance.StopBroadcastListener();
                NetworkManager.Instance.DisconnectFromNetwork();
            }
        }
    }
}
