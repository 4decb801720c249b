/*
 * Plays zone levels through the UI by calling view handlers by name. Play boots the game, presses
 * play, spins, waits for the game to run and can choose an input scheme. Saved reads the player's
 * progress back from the JSON file under game.Data, so tests can compare what was saved against
 * PlayerData in memory. Win makes every AI bomb itself, and NoEndsTheOfferAtOnce checks that
 * declining a revive or time-over offer ends the game cleanly. Shown reports whether a view's live
 * instance is active.
 */
using System.IO;
using System.Linq;
using Bomberman.UI;
using UnityEngine;
using Xunit;

// Zone play from Home, as a player presses it.
public class ZoneTests
{
    // Home → hero spin → start: the zone's level with its AI bombers, played with the control scheme chosen (the keys, or
    // none to keep the saved one); returns the started game.
    public static Game Play(Game game, string input = "0")
    {
        game.Boot();
        game.Call("Bomberman.UI.HomeView.OnPlay");
        game.Run(1);
        game.SpinAndStart();
        // No timeout is given, so a game that never starts running holds the test here.
        game.RunUntil(() => GameManager.Instance.isGameRunning);
        if (input != null)
            game.Call("Bomberman.UI.InputSettingView.OnInput", input);
        game.Run(0.5f);
        return game;
    }

    /// <summary>
    /// This returns false when Live&lt;T&gt; gives null or an object that is not a Component.
    /// </summary>
    static bool Shown<T>(Game game) where T : Object => game.Live<T>() is Component c && c.gameObject.activeInHierarchy;

    // The player's progress as the database stand-in keeps it in its file.
    public static Newtonsoft.Json.Linq.JObject Saved(Game game) => Newtonsoft.Json.Linq.JObject.Parse((string)Newtonsoft.Json.Linq.JObject
        .Parse(File.ReadAllText(Path.Combine(game.Data, "firebase.json")))["Players"][FirebaseManager.PlayerUniqueKey]["PlayerProgress"]);

    [Fact]
    public void PlayAZoneLevelAndWin()
    {
        using (var game = Play(new Game()))
        {
            // After the spin and start, 45 souls must already be written to the file.
            Assert.Equal(45, (int)Saved(game)["Souls"]);
            Assert.Equal("Zone 1", game.Live<ZoneGamePlayView>().title.text);
            var me = GameManager.Instance.connectedPlayers[0];
            Assert.Equal("You", me.playerInfo.playerName.text);
            Assert.All(GameManager.Instance.aiPlayers, ai => Assert.StartsWith("AI ", ai.playerInfo.playerName.text));
            Vector3 start = me.myCell;
            Engine.HoldKey(KeyCode.RightArrow, 0.3f);
            game.Run(0.5f);
            // A 0.3 s hold moves the player exactly one cell (8 units).
            Assert.Equal(start + Vector3.right * 8, me.myCell);
            Engine.HoldKey(KeyCode.UpArrow, 0.5f);
            game.Run(0.6f);
            Assert.Equal(start + Vector3.right * 8, me.myCell); // the border stops it

            int skulls = PlayerData.Instance.PlayerProgress.Skulls;
            Win(game);
            Assert.True(PlayerData.Instance.PlayerProgress.Skulls > skulls);
            // A win must remove the saved failed level.
            Assert.False(PlayerPrefs.HasKey("LastFailedLevel"));
            game.Run(3);
            // The three seconds give the save time to reach the file.
            Assert.Equal(PlayerData.Instance.PlayerProgress.Skulls, (int)Saved(game)["Skulls"]);
            game.Call("Bomberman.UI.GameWinView.OnClickBack");
            game.Run(1);
            Assert.True(Shown<HomeView>(game));
        }
    }

    // Every AI bombs itself: the level is won.
    static void Win(Game game)
    {
        // ToList iterates a snapshot, so the loop does not depend on aiPlayers staying unchanged.
        foreach (var ai in GameManager.Instance.aiPlayers.ToList())
        {
            ai.GetComponent<BomberManAI>().enabled = false;
            // The AI gets an extra bomb so the command can place one. With flame size 2 and the AI
            // standing still, the blast catches the AI itself.
            ai.noOfBomb++;
            ai.flame_Size = 2;
            ai.OnAIBombPlaceCommand();
        }
        game.RunUntil(() => Shown<GameWinView>(game), 10);
    }

    [Fact]
    public void ZonesMarkTheCurrentOneAndAWinPastItsSkullsMovesUp()
    {
        using (var game = new Game())
        {
            game.Boot();
            // With 95 skulls, the win pushes the player past the skull count for zone 1.
            PlayerData.Instance.PlayerProgress.Skulls = 95;
            Play(game);
            Win(game);
            game.Run(3);
            game.Call("Bomberman.UI.GameWinView.OnClickBack");
            game.Run(1);
            var home = game.Live<HomeView>();
            // Home first shows zone 1. It changes to 2 only once the confirmation is shown.
            Assert.Equal("1", home.zoneNumberText.text);
            game.RunUntil(() => Shown<Bomberman.UI.ConfirmationView>(game), 10);
            Assert.Equal("2", home.zoneNumberText.text);
            game.Call("Bomberman.UI.HomeView.OnZone");
            game.Run(1);
            var zones = game.Live<ZoneSelectionView>();
            Assert.Equal("Zone 15", zones.zoneItemViews[14].zoneNameText.text);
            // The current-selection marker sits three parents below the second zone item, which is
            // zone 2.
            Assert.Equal(zones.zoneItemViews[1].transform, zones.rtCurrentSelection.parent.parent.parent);
        }
    }

    [Fact]
    public void TooFewSoulsRefuseTheSpin()
    {
        using (var game = new Game())
        {
            game.Boot();
            // Two souls are too few, so the spin must not start or spend any.
            PlayerData.Instance.PlayerProgress.Souls = 2;
            game.Call("Bomberman.UI.HomeView.OnPlay");
            game.Run(1);
            game.Call("Bomberman.UI.RandomSlotView.OnSpin");
            game.Run(1);
            Assert.False(game.Live<RandomHeroView>().isSpinning);
            Assert.Equal(2, PlayerData.Instance.PlayerProgress.Souls);
        }
    }

    [Fact]
    public void LoseThenReplayTheSameLevel()
    {
        using (var game = Play(new Game()))
        {
            // Starting a level stores it as JSON under LastFailedLevel.
            string level = PlayerPrefs.GetString("LastFailedLevel");
            var me = GameManager.Instance.connectedPlayers[0];
            // The player's own bomb kills the player, which brings up the revive offer.
            me.OnBombPlaceCommand();
            game.RunUntil(() => Shown<ReviveView>(game), 5);
            game.Run(5.5f); // a revive for souls with less than the view's hide delay left on the countdown
            game.Call("Bomberman.UI.ReviveView.OnClickYesSoul");
            game.Run(2);
            Assert.True(GameManager.Instance.isGameRunning && !Shown<GameLostView>(game));
            GameManager.Instance.connectedPlayers[0].OnBombPlaceCommand();
            game.RunUntil(() => Shown<ReviveView>(game), 10);
            NoEndsTheOfferAtOnce<ReviveView>(game);
            // Declining keeps the same failed level stored.
            Assert.Equal(level, PlayerPrefs.GetString("LastFailedLevel"));
            game.Run(3);
            game.Call("Bomberman.UI.GameLostView.OnClickReplay");
            game.Run(1);
            game.SpinAndStart();
            game.RunUntil(() => GameManager.Instance.isGameRunning);
            Assert.Equal(level, PlayerPrefs.GetString("LastFailedLevel"));
            // The replayed level must match the stored one, and its brick percentage is the value
            // compared.
            Assert.Equal(Newtonsoft.Json.JsonConvert.DeserializeObject<LevelConfig>(level).gridConfigs.dynamicWallPercentages, LevelManager.Instance.currentRunningLevel.gridConfigs.dynamicWallPercentages);
        }
    }

    [Fact]
    public void TimeOverEndsInTheLostView()
    {
        using (var game = Play(new Game()))
        {
            foreach (var ai in GameManager.Instance.aiPlayers)
                ai.GetComponent<BomberManAI>().enabled = false;
            // With the AIs idle, the 130 s wait lets the clock run out.
            game.RunUntil(() => Shown<TimeOverView>(game), 130);
            // A zone level's time-over goes straight to its own view, with no play-again
            // confirmation.
            Assert.False(Shown<Bomberman.UI.ConfirmationView>(game));
            NoEndsTheOfferAtOnce<TimeOverView>(game);
        }
    }

    // An older level's time over stops it and asks to play again; yes plays it again.
    [Fact]
    public void AnOlderLevelsTimeOverAsksToPlayAgain()
    {
        using (var game = new Game())
        {
            game.Boot();
            // An older level is started by its index, with no hero spin.
            game.Call("LevelManager.StartLevel", "0");
            game.Run(1);
            foreach (var ai in GameManager.Instance.aiPlayers)
                ai.GetComponent<BomberManAI>().enabled = false;
            game.RunUntil(() => Shown<Bomberman.UI.ConfirmationView>(game), 130);
            // The confirmation appears with the game stopped. Yes on the confirmation restarts it.
            Assert.False(GameManager.Instance.isGameRunning);
            game.Call("Bomberman.UI.ConfirmationView.OnYes");
            game.Run(1);
            Assert.True(GameManager.Instance.isGameRunning);
        }
    }

    // No on an offer: the lost view comes at once with the skulls and XP saved, and the countdown doesn't run on behind it.
    static void NoEndsTheOfferAtOnce<T>(Game game) where T : Object
    {
        var progress = PlayerData.Instance.PlayerProgress;
        int xp = progress.XP;
        // The decline handler is named from the view type's full name plus OnClickNo.
        game.Call(typeof(T).FullName + ".OnClickNo");
        // Declining must show the lost view at once and add XP.
        Assert.True(Shown<GameLostView>(game) && progress.XP > xp);
        Assert.Equal(1, Time.timeScale);
        (int skulls, xp) = (progress.Skulls, progress.XP);
        // Seven seconds is longer than the offer's countdown. The offer must stay hidden, and
        // skulls and XP must not change, either in memory or in the file.
        game.Run(7);
        Assert.False(Shown<T>(game));
        Assert.Equal((skulls, xp), (progress.Skulls, progress.XP));
        Assert.Equal((skulls, xp), ((int)Saved(game)["Skulls"], (int)Saved(game)["XP"]));
    }

    // The left-hand arrows chosen in a level move the bomber with their buttons and no longer with the keys; the choice is
    // saved, and the next level starts with it.
    [Fact]
    public void TheChosenControlsMoveThePlayerInThisLevelAndTheNext()
    {
        using (var game = Play(new Game(), "1"))
        {
            for (int level = 0; level < 2; level++)
            {
                // On the second pass, the player leaves to the menu and plays again with input
                // null, so the saved scheme is used.
                if (level > 0)
                {
                    game.Call("Bomberman.UI.ZoneGamePlayView.OnMainMenu");
                    game.Call("Bomberman.UI.ConfirmationView.OnYes");
                    Play(game, null);
                }
                var me = GameManager.Instance.connectedPlayers[0];
                Vector3 start = me.myCell;
                Engine.HoldKey(KeyCode.RightArrow, 0.3f);
                game.Run(0.5f);
                // With scheme "1", the arrow key must not move the player.
                Assert.Equal(start, me.myCell);
                // The button is pressed with "1" and released with "0". Holding it for 0.3 s moves
                // one cell.
                game.Call("ArrowInput.OnLeftAndRigth", "1");
                game.Run(0.3f);
                game.Call("ArrowInput.OnLeftAndRigth", "0");
                game.Run(0.2f);
                Assert.Equal(start + Vector3.right * 8, me.myCell);
                Assert.Equal(1, PlayerPrefs.GetInt("InputMode"));
            }
        }
    }

    [Fact]
    public void QuitToMenuUsesUpTheHeroCard()
    {
        using (var game = Play(new Game()))
        {
            var hero = GameManager.Instance.pType;
            int cards = PlayerData.Instance.PlayerProgress.GetPlayerInstances(hero);
            game.Call("Bomberman.UI.ZoneGamePlayView.OnMainMenu");
            game.Call("Bomberman.UI.ConfirmationView.OnYes");
            game.Run(1);
            Assert.True(Shown<HomeView>(game));
            // One hero card is used up, and the count never drops below zero.
            Assert.Equal(System.Math.Max(0, cards - 1), PlayerData.Instance.PlayerProgress.GetPlayerInstances(hero));
            // The -1 default shows that InputMode is stored, and its value is 0 after Play chose
            // scheme "0".
            Assert.Equal(0, PlayerPrefs.GetInt("InputMode", -1));
        }
    }
}
