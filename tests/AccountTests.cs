/*
 * Drives the whole game from boot through its account flows. Each test starts a Game on a data
 * folder, calls UI handlers by their full names, and advances time with Run or RunUntil. It then
 * checks live views, the statics PlayerData and FirebaseManager, and the database file
 * firebase.json kept in that folder. Start clears the static player and the Facebook sign-in
 * first, so a Game built on an earlier folder behaves like a second launch on that device. An
 * empty firebase-offline file in the folder cuts the database off, and sign-in users and the app
 * version come from environment variables, each reset in a finally block.
 */
using System;
using System.IO;
using Bomberman.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class AccountTests
{
    [Fact]
    public void FirstBootCreatesAGuestAndTheNextBootReadsItBack()
    {
        // Key and souls are carried out of the first launch so the second, on the same data
        // folder, can be checked against them.
        string key, data;
        int souls;
        using (var game = Start())
        {
            game.Boot();
            key = FirebaseManager.PlayerUniqueKey;
            Assert.NotEmpty(key);
            FirebaseManager.Instance.AddPlayerCapsuleData(key); // a push to another node leaves the player's key
            game.Run(1);
            Assert.Equal(key, FirebaseManager.PlayerUniqueKey);
            Assert.Equal("GUEST", PlayerData.Instance.UserName);
            Assert.True(game.Live<HomeView>().gameObject.activeInHierarchy);
            Assert.Equal(PlayerData.Instance.PlayerProgress.Coins.ToString(), game.Live<HeaderView>().coinsText.text);
            souls = PlayerData.Instance.PlayerProgress.Souls;
            // Playing opens the random slot view; a spin there is expected to cost souls, and that
            // lower count is what the next launch must read back.
            game.Call("Bomberman.UI.HomeView.OnPlay");
            game.Run(2);
            game.Call("Bomberman.UI.RandomSlotView.OnSpin");
            game.Run(1);
            Assert.True(PlayerData.Instance.PlayerProgress.Souls < souls);
            souls = PlayerData.Instance.PlayerProgress.Souls;
            data = game.Data;
        }
        // Starting on the first game's folder is a relaunch on the same device: the saved key must
        // be reused, so the database still holds a single player.
        using (var again = Start(data))
        {
            again.Boot();
            Assert.Equal(key, FirebaseManager.PlayerUniqueKey);
            Assert.Equal(souls, PlayerData.Instance.PlayerProgress.Souls);
            Assert.Equal(souls.ToString(), again.Live<HeaderView>().soulsText.text);
            Assert.Single(Players(again.Data));
        }
    }

    [Fact]
    public void WithoutConnectionRetryBootsOnceTheDatabaseIsReachableAndQuitEnds()
    {
        // The folder is made here, not by Game, so the offline file exists before the first boot.
        string data = Directory.CreateTempSubdirectory("bomberman-test").FullName, offline = Path.Combine(data, "firebase-offline");
        // An empty firebase-offline file makes the database unreachable until it is deleted.
        File.WriteAllText(offline, "");
        using (var game = Start(data))
        {
            var view = game.Live<NoConnectionView>();
            game.RunUntil(() => view.gameObject.activeInHierarchy);
            // Three more seconds with no retry must not move on: the no-connection view stays over
            // the loading view.
            game.Run(3);
            Assert.True(view.gameObject.activeInHierarchy && game.Live<LoadingView>().gameObject.activeInHierarchy);
            game.Call("Bomberman.UI.NoConnectionView.OnRetry");
            // Retry while still offline first hides the view for another attempt, which then fails
            // and shows it again.
            game.RunUntil(() => !view.gameObject.activeInHierarchy);
            game.RunUntil(() => view.gameObject.activeInHierarchy);

            // Only once the file is gone does a retry finish the boot and give the player a key.
            File.Delete(offline);
            game.Call("Bomberman.UI.NoConnectionView.OnRetry");
            game.Boot();
            Assert.NotEmpty(FirebaseManager.PlayerUniqueKey);
            Assert.False(view.gameObject.activeInHierarchy);
            game.Call("Bomberman.UI.NoConnectionView.OnQuit");
            Assert.True(Engine.Quit);
        }
    }

    [Fact]
    public void ADatabaseLostLaterInTheBootShowsNoConnectionAndRetryKeepsThePlayer()
    {
        string data = Directory.CreateTempSubdirectory("bomberman-test").FullName, offline = Path.Combine(data, "firebase-offline");
        // key starts empty because in the first round the cut comes before the new guest is
        // stored; each later round must find the key that the retry before it produced.
        string cut = null, key = "";
        // These handlers run on the static events raised as the global config and the server time
        // stamp arrive, and write the offline file only in the round whose step is named in cut.
        FirebaseManager.OnGlobalConfigReceived config = json => { if (cut == "config") File.WriteAllText(offline, ""); };
        FirebaseManager.OnServerTimeStamp time = stamp => { if (cut == "time") File.WriteAllText(offline, ""); };
        FirebaseManager.onGlobalConfigReceived += config;
        FirebaseManager.onServerTimeStamp += time;
        try
        {
            // Down after the time stamp (the new guest's push fails), after the config (the time stamp fails), after the
            // time stamp again (the player's get fails).
            foreach (string step in new[] { "time", "config", "time" })
            {
                cut = step;
                // Every round reuses the same folder, so after the first round the boot must find
                // the player already made rather than a new one.
                using (var game = Start(data))
                {
                    var view = game.Live<NoConnectionView>();
                    game.RunUntil(() => !view.gameObject.activeInHierarchy); // shown at load, it hides itself
                    game.RunUntil(() => view.gameObject.activeInHierarchy);
                    Assert.Equal(key, FirebaseManager.PlayerUniqueKey);
                    // cut is cleared before the file is deleted so the retry's own config and time
                    // stamp do not cut the database again.
                    cut = null;
                    File.Delete(offline);
                    game.Call("Bomberman.UI.NoConnectionView.OnRetry");
                    game.Boot();
                    key = FirebaseManager.PlayerUniqueKey;
                }
            }
            // One player after three rounds shows that no failed boot left a second guest behind.
            Assert.Single(Players(data));
        }
        finally
        {
            // The events are static, so the handlers are removed even when an assert fails, or
            // they would cut the database in other tests.
            FirebaseManager.onGlobalConfigReceived -= config;
            FirebaseManager.onServerTimeStamp -= time;
        }
    }

    [Fact]
    public void AForcedVersionStopsTheBootAndAMultiplayerOneBlocksWifi()
    {
        try
        {
            // This version is expected to be below the forced one: the boot stops at the
            // force-update view and never makes a player.
            Environment.SetEnvironmentVariable("UNITY_APP_VERSION", "0.9");
            using (var game = Start())
            {
                game.RunUntil(() => game.Live<ForceUpdateView>().gameObject.activeInHierarchy);
                game.Run(5);
                Assert.True(game.Live<ForceUpdateView>().gameObject.activeInHierarchy && game.Live<LoadingView>().gameObject.activeInHierarchy);
                Assert.Empty(FirebaseManager.PlayerUniqueKey);
                game.Call("Bomberman.UI.ForceUpdateView.OnQuit");
                Assert.True(Engine.Quit);
            }
            // This version boots but is expected to be out of date: loading shows that an update
            // is available, and creating a multiplayer room is refused with a message instead of
            // opening hero selection.
            Environment.SetEnvironmentVariable("UNITY_APP_VERSION", "0.95");
            using (var game = Start())
            {
                game.Boot();
                Assert.True(game.Live<LoadingView>().textUpdateAvailable.gameObject.activeInHierarchy);
                game.Call("Bomberman.UI.MultiplayerView.OnCreateRoomIndividual");
                game.Run(1);
                Assert.True(game.Live<MessageDialogView>().gameObject.activeInHierarchy);
                Assert.False(game.Live<RandomHeroView>().gameObject.activeInHierarchy);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_APP_VERSION", null);
        }
    }

    [Fact]
    public void FacebookLinksTheGuestAndLogsOutAndWithoutAUserNothingChanges()
    {
        bool loggedOut = false;
        // The handler keeps the state the logout event reports, so the test can check that
        // unlinking raised it.
        FacebookManager.OnFacebookLogout onLogout = state => loggedOut = state;
        FacebookManager.onFacebookLogout += onLogout;
        try
        {
            Link("Bomberman.UI.LoginFbButton.OnLogin", "UNITY_FB_USER", "FBID", () => PlayerData.Instance.FBID);
        }
        finally
        {
            FacebookManager.onFacebookLogout -= onLogout;
        }
        Assert.True(loggedOut);
    }

    [Fact]
    public void EncryptReadsBackWhatItWrote()
    {
        // The text is longer than one block, so the round trip spans more than one block.
        string text = "A message longer than one block of the cipher.";
        Assert.Equal(text, Encrypt.DecryptString(Encrypt.EncryptString(text, "pass phrase"), "pass phrase"));
    }

    [Fact]
    public void GooglePlayLinksTheGuestAndLogsOutAndWithoutAUserNothingChanges()
    {
        Link("Bomberman.UI.LoginGpgButton.OnLogin", "UNITY_GPG_USER", "GPlusID", () => PlayerData.Instance.GPlusID);
    }

    [Fact]
    public void AFreshDeviceFindsTheFacebookPlayerAndLoadsItOrKeepsItsOwn()
    {
        try
        {
            // The value is an id and a display name joined by a colon; every device in this test
            // signs in as this user.
            Environment.SetEnvironmentVariable("UNITY_FB_USER", "1001:Ann Lee");
            string data = Directory.CreateTempSubdirectory("bomberman-test").FullName;
            // The first device links its guest to the Facebook user, and its key is the one the
            // later devices find already linked.
            string linked = Device(data, game =>
            {
                game.Call("Bomberman.UI.LoginFbButton.OnLogin");
                game.RunUntil(() => PlayerData.Instance.FBID == "1001");
            });

            // Yes: the scene reloads with the linked player; the guest made on this device is removed.
            string guest = Device(data, game =>
            {
                Confirm(game, "Bomberman.UI.ConfirmationView.OnYes");
                game.RunUntil(() => game.Live<LoadingView>().gameObject.activeInHierarchy);
                game.Boot();
                Assert.Equal(linked, FirebaseManager.PlayerUniqueKey);
                Assert.Equal("Ann Lee", game.Live<HeaderView>().nameText.text);
            });
            // Players gives null for a key no longer in the database, so this checks that the
            // second device's guest was removed.
            Assert.Null(Players(data)[guest]);

            // No: this device's guest keeps its progress and takes the Facebook user; the other player is removed.
            string kept = Device(data, game =>
            {
                Confirm(game, "Bomberman.UI.ConfirmationView.OnNo");
                game.Run(1);
                Assert.Equal("Ann Lee", game.Live<HeaderView>().nameText.text);
            });
            // After No the earlier linked player is gone and this device's guest holds the
            // Facebook id.
            Assert.Null(Players(data)[linked]);
            Assert.Equal("1001", (string)Players(data)[kept]["FBID"]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_FB_USER", null);
        }
    }

    // Signs in to the Facebook user that another player is linked to: the dialog asks which progress to keep.
    static void Confirm(Game game, string answer)
    {
        game.Call("Bomberman.UI.LoginFbButton.OnLogin");
        game.RunUntil(() => game.Live<Bomberman.UI.ConfirmationView>().gameObject.activeInHierarchy);
        // The dialog is still waiting for an answer, so nothing is linked yet.
        Assert.Empty(PlayerData.Instance.FBID);
        game.Call(answer);
    }

    // A device that has only the database (its local data cleared) boots a guest and runs the steps; gives the guest's key.
    static string Device(string data, Action<Game> steps)
    {
        // Deleting playerprefs.json drops the local data, so the boot makes a new guest while the
        // database keeps the other players.
        File.Delete(Path.Combine(data, "playerprefs.json"));
        using (var game = Start(data))
        {
            game.Boot();
            string key = FirebaseManager.PlayerUniqueKey;
            steps(game);
            return key;
        }
    }

    /// <summary>
    /// Takes one sign-in button through three presses on a fresh device. With no user set, pressing
    /// changes nothing. With the setting as 77:Bo Kim, it links the guest and shows the name.
    /// Pressing again signs out and stores an empty id. id reads the linked id from PlayerData, and
    /// field names the same id in the player's database entry.
    /// </summary>
    static void Link(string button, string setting, string field, Func<string> id)
    {
        using (var game = Start())
        {
            game.Boot();
            string key = FirebaseManager.PlayerUniqueKey;
            game.Call(button);
            game.Run(3);
            Assert.Empty(id());
            Assert.Equal("GUEST", game.Live<HeaderView>().nameText.text);
            Assert.False(game.Live<Bomberman.UI.LoaderView>().gameObject.activeInHierarchy);
            try
            {
                Environment.SetEnvironmentVariable(setting, "77:Bo Kim");
                game.Call(button);
                // RunUntil waits for the link to arrive, and one more second passes before the
                // header and the database entry are checked.
                game.RunUntil(() => id() == "77");
                game.Run(1);
                Assert.Equal("Bo Kim", game.Live<HeaderView>().nameText.text);
                Assert.Equal("77", (string)Players(game.Data)[key][field]);
                game.Call(button);
                game.Run(3);
                Assert.Empty(id());
                Assert.Equal("", (string)Players(game.Data)[key][field]);
            }
            finally
            {
                Environment.SetEnvironmentVariable(setting, null);
            }
        }
    }

    // A new start of the program: nothing of the last one in memory (the player and the Facebook sign-in are statics).
    static Game Start(string data = null)
    {
        PlayerData.Instance = null;
        Facebook.Unity.FB.LogOut();
        return new Game(data);
    }

    /// <summary>
    /// Reads the Players node of the database file; indexing the result with a missing key gives
    /// null, which the tests use to see that a player was removed.
    /// </summary>
    static JObject Players(string data) => (JObject)JObject.Parse(File.ReadAllText(Path.Combine(data, "firebase.json")))["Players"];
}
