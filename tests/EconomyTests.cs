/*
 * Checks the game's economy end to end: chests won, unlocked, and opened for souls or for free;
 * the free, mission and zone chests; hero upgrades; the shop; and the ad rewards in a match. Each
 * test boots a new Game, calls UI handlers by full name, and advances time with Run before reading
 * the views and the progress. Stored times are moved back, and progress or GlobalConfig values are
 * set directly, instead of playing up to them. TapChest is the shared step that clears the reward
 * view a chest opening brings up, failing after 20 taps.
 */
using System.Linq;
using Bomberman.UI;
using Xunit;

public class EconomyTests
{
    /// <summary>
    /// Read anew on each use, so it follows PlayerData.Instance when a second Game replaces it.
    /// </summary>
    static PlayerProgress Progress => PlayerData.Instance.PlayerProgress;

    // Taps the chest, once it is there, until the reward view leaves.
    static void TapChest(Game game)
    {
        var view = game.Live<ChestRewardView>();
        // One second first lets the reward view appear; the loop then taps while the view is
        // active, and a twentieth tap fails the test rather than looping forever.
        game.Run(1);
        for (int taps = 0; view.gameObject.activeSelf; taps++)
        {
            Assert.True(taps < 20);
            game.Call("Bomberman.UI.ChestRewardView.OnClickChest");
            game.Run(1);
        }
    }

    [Fact]
    public void AChestWonIsLockedThenUnlocksOnServerTimeAndOpensWithItsRewards()
    {
        using (var game = new Game())
        {
            game.Boot();
            // A chest added by name lands in the first slot, locked, with its unlock button shown.
            game.Call("Bomberman.UI.ChestAreaView.AddNewCapsule", "LEVEL_CAPSULE_1");
            var slot = game.Live<ChestAreaView>().chestSlotViews[0];
            Assert.Equal(CapsuleStatus.LOCKED, slot.playerCapsule.CapsuleStatus);
            Assert.True(slot.unlockChestGO.activeInHierarchy);
            game.Call("Bomberman.UI.ChestSlotView.UnlockCapsule");
            // A minute into unlocking, the slot is in progress and reads 14 minutes left; 880 more
            // seconds, 940 in all, take it past its unlock time.
            game.Run(60);
            Assert.Equal(CapsuleStatus.IN_PROGRESS, slot.playerCapsule.CapsuleStatus);
            Assert.Equal("00 h 14 m", slot.chestProgressTimeText.text);
            game.Run(880);
            Assert.Equal(CapsuleStatus.OPEN, slot.playerCapsule.CapsuleStatus);
            // Coins and cards are counted before opening so the rewards can be measured as
            // differences: 10 to 20 coins and 1 to 3 cards.
            int coins = Progress.Coins, cards = Progress.XMans.Sum(x => x.Instances);
            game.Call("Bomberman.UI.ChestSlotView.OpenCapsule");
            Assert.Null(slot.playerCapsule);
            Assert.False(slot.chestContentGO.activeSelf);
            TapChest(game);
            Assert.InRange(Progress.Coins - coins, 10, 20);
            Assert.InRange(Progress.XMans.Sum(x => x.Instances) - cards, 1, 3);
            Assert.Equal((coins = Progress.Coins).ToString(), game.Live<HeaderView>().coinsText.text);
            // A second Game on the same data folder reloads the saved progress: the coins are kept
            // and the opened chest is gone.
            using (var again = new Game(game.Data))
            {
                again.Boot();
                Assert.Equal(coins, Progress.Coins);
                Assert.Empty(Progress.PlayerCapsuleData.PlayerCurrentCapsules);
            }
        }
    }

    [Fact]
    public void OpenNowCostsASoulPerTenMinutesLeftAndTooFewSoulsGoToTheShop()
    {
        using (var game = new Game())
        {
            game.Boot();
            game.Call("Bomberman.UI.ChestAreaView.AddNewCapsule", "LEVEL_CAPSULE_2");
            game.Call("Bomberman.UI.ChestSlotView.UnlockCapsule");
            game.Run(2);
            var slot = game.Live<ChestAreaView>().chestSlotViews[0];
            // With 4 souls, opening now from the mission chest description is refused and the main
            // view scrolls to page 0, the shop; nothing is spent and the chest stays.
            Progress.Souls = 4;
            game.Call("Bomberman.UI.MissionBoxView.OnInfoButtonClicked");
            game.Call("Bomberman.UI.MissionChestDescriptionView.OpenNow");
            Assert.Equal(0, game.Live<Bomberman.UI.MainView>().hScrollSnap.CurrentPage);
            Assert.Equal(4, Progress.Souls);
            Assert.NotNull(slot.playerCapsule);
            // With 6 souls the same chest opens from its preview for 6 - 1 = 5 souls.
            Progress.Souls = 6;
            game.Call("Bomberman.UI.ChestSlotView.OnProgressCapsule");
            game.Call("Bomberman.UI.ChestPreviewView.OpenNow");
            Assert.Equal(1, Progress.Souls);
            Assert.Null(slot.playerCapsule);
            TapChest(game);
            // The chest's time runs out with its preview open: opening it now is free.
            game.Call("Bomberman.UI.ChestAreaView.AddNewCapsule", "LEVEL_CAPSULE_1");
            game.Call("Bomberman.UI.ChestSlotView.UnlockCapsule");
            game.Call("Bomberman.UI.ChestSlotView.OnProgressCapsule");
            // Slot 0 is empty again after the first chest, so the new chest sits in the same slot;
            // moving its open time an hour back puts it past due, and the Run lets the open
            // preview notice.
            slot.playerCapsule.OpenTime = slot.playerCapsule.OpenTime.AddHours(-1);
            game.Run(2);
            game.Call("Bomberman.UI.ChestPreviewView.OpenNow");
            // Souls are still 1, so the overdue chest cost nothing.
            Assert.Equal(1, Progress.Souls);
            TapChest(game);
        }
    }

    // A chest gives up to its most cards; a chest box loaded again opens again and shows its cards to the end.
    [Fact]
    public void AChestGivesUpToItsMostCardsAndItsBoxLoadedAgainOpensToTheEnd()
    {
        using (var game = new Game())
        {
            game.Boot();
            // All card chances go to private cards and the reward's card instances run from 0 to
            // 1, so a single load may add no card.
            var capsule = GlobalConfig.GetCapsule(CapsuleType.LEVEL_CAPSULE_1);
            (capsule.PrivateCardInstancesPercentages, capsule.CommandoCardInstancesPercentages, capsule.MercenaryCardInstancesPercentages) = (100, 0, 0);
            var cards = GlobalConfig.GetCapsuleReward(CapsuleType.LEVEL_CAPSULE_1, 0).CardInstances;
            (cards.MinValue, cards.MaxValue) = (0, 1);
            game.Call("Bomberman.UI.ChestAreaView.AddNewCapsule", "LEVEL_CAPSULE_1");
            game.Call("Bomberman.UI.ChestSlotView.OpenCapsule");
            game.Run(1);
            // Each round reloads the box until a card is added, then taps it until isRewardOver;
            // the second round checks that a box loaded again still plays to its end, and both
            // loops fail after 20 tries.
            var box = game.Live<ChestBoxView>();
            for (int round = 0; round < 2; round++)
            {
                int had = Progress.XMans.Sum(x => x.Instances);
                for (int loads = 0; Progress.XMans.Sum(x => x.Instances) == had; loads++)
                {
                    Assert.True(loads < 20);
                    box.Load(CapsuleType.LEVEL_CAPSULE_1, 0);
                }
                for (int taps = 0; !box.isRewardOver; taps++)
                {
                    Assert.True(taps < 20);
                    box.OnChestClick();
                    game.Run(0.5f);
                }
            }
        }
    }

    // A spin that rolls a rarity of which no hero is unlocked still gives a hero to play.
    [Fact]
    public void ASpinRollingARarityWithNoHeroUnlockedStillGivesAHero()
    {
        using (var game = new Game())
        {
            game.Boot();
            // Locking every commando hero and raising each slot template's rare weight to 100000
            // is meant to make the spin roll a rarity with no hero unlocked; the test passes once
            // a match runs anyway.
            Progress.XMans.Where(x => GlobalConfig.GetPlayerCardType(x.PlayerType) == CardType.COMMANDO).ToList().ForEach(x => x.IsUnlocked = false);
            foreach (var template in GlobalConfig.Instance.RandomHeroData.AllSlotData.Values)
                template.RarePercentage = 100000;
            game.Call("Bomberman.UI.HomeView.OnPlay");
            game.Run(1);
            game.SpinAndStart();
            game.RunUntil(() => GameManager.Instance.isGameRunning);
        }
    }

    [Fact]
    public void TheFreeChestOpensWhenItsTimeHasPassedAndRestartsItsTimer()
    {
        using (var game = new Game())
        {
            game.Boot();
            var free = game.Live<FreeBoxView>();
            // At boot the free chest is ready to open.
            Assert.True(free.goOpen.activeSelf);
            int coins = Progress.Coins;
            game.Call("Bomberman.UI.FreeBoxView.OnOpen");
            TapChest(game);
            Assert.InRange(Progress.Coins - coins, 10, 20);
            // Once opened, the view shows its timer again, and a text starting 03:59: means just
            // under four hours are left on a restarted timer.
            Assert.True(free.goInProgress.activeSelf);
            Assert.StartsWith("03:59:", free.textRemainingTime.text);
        }
    }

    [Fact]
    public void TheMissionChestCountsKillsToFifteenAndTheZoneChestWaitsForItsZone()
    {
        using (var game = new Game())
        {
            game.Boot();
            var mission = game.Live<MissionBoxView>();
            Assert.True(mission.missionCompleteContent.activeSelf);
            // The mission chest is complete at boot, and taking its reward starts its cool-down.
            game.Call("Bomberman.UI.MissionBoxView.OnMissionCapsuleReward");
            TapChest(game);
            Assert.True(mission.timeProgressContent.activeSelf);
            Progress.MissionCapsule.TimeStartDateAndTime = FirebaseManager.currentDateTime.AddHours(-2); // the cool-down has passed
            game.Run(2);
            Assert.True(mission.missionProgressContent.activeSelf);
            // Kills are passed as a string count: 9 shows 9/15, and 6 more reach 15, completing
            // the mission.
            game.Call("Bomberman.UI.MissionBoxView.UpdateMissionChest", "9");
            Assert.Equal("9/15", mission.missionCounter_Text.text);
            game.Call("Bomberman.UI.MissionBoxView.UpdateMissionChest", "6");
            Assert.True(mission.missionCompleteContent.activeSelf);

            var zone = game.Live<ZoneBoxView>();
            Assert.False(zone.goContent.activeSelf);
            // With no Run in between, setting skulls alone shows the zone chest, so the view
            // follows the progress value; 150 skulls reaches its zone.
            Progress.Skulls = 150;
            Assert.True(zone.goContent.activeSelf);
            game.Call("Bomberman.UI.ZoneBoxView.OnOpen");
            Assert.False(zone.goContent.activeSelf);
            // Opening it hides the zone chest and gives the reward view a LEVEL_CAPSULE_3 chest.
            Assert.Equal(CapsuleType.LEVEL_CAPSULE_3, game.Live<ChestRewardView>().currentChest.CapsuleType);
            TapChest(game);
        }
    }

    [Fact]
    public void AHeroUpgradesWithEnoughCardsAndCoinsAndIsRefusedWithTooFew()
    {
        using (var game = new Game())
        {
            game.Boot();
            var hero = Progress.XMans.First(x => x.IsUnlocked && GlobalConfig.GetPlayerCardType(x.PlayerType) == CardType.PRIVATE).PlayerType;
            // One card is too few: the upgrade is refused, leaving index 0 and 200 coins.
            Progress.AddPlayerInstances(hero, 1);
            game.Call("Bomberman.UI.HerosView.OnHeroItemClick", hero.ToString());
            game.Call("Bomberman.UI.HerosUpgradeView.OnClickUpgrade");
            Assert.Equal(0, Progress.GetCurrentUpgradeIndex(hero));
            Assert.Equal(200, Progress.Coins);
            // With a second card the upgrade goes through: 200 - 150 = 50 coins and both cards are
            // spent, and index 1 gives flame 1, an X power time value of 6, and the label "LVL
            // 2".
            Progress.AddPlayerInstances(hero, 1);
            game.Call("Bomberman.UI.HerosUpgradeView.OnClickUpgrade");
            Assert.Equal(1, Progress.GetCurrentUpgradeIndex(hero));
            Assert.Equal(150, Progress.Coins);
            Assert.Equal(0, Progress.GetPlayerInstances(hero));
            Assert.Equal(1, Progress.GetFlameUpgradeValue(hero));
            Assert.Equal(6, Progress.GetXPowerTimeUpgradeValue(hero));
            // The hero's item is found among the container's children by its hero type.
            Assert.Equal("LVL  2", game.Live<HerosView>().herosContainer.Cast<UnityEngine.Transform>()
                .Select(t => t.GetComponent<HeroItemView>()).First(h => h.heroType == hero).heroLevelText.text);
        }
    }

    [Fact]
    public void TheShopSellsCoinsAndChestsForSoulsAndSoulsOnlyWhenTheStorePays()
    {
        using (var game = new Game())
        {
            game.Boot();
            game.Call("Bomberman.UI.MainView.GoToShop");
            // The store does not pay here, so buying 85 fails with a message and souls stay at 50.
            Program.Press("85");
            game.Run(1);
            Assert.Equal(50, Progress.Souls);
            Assert.Equal("Purchase Fail.", game.Live<MessageDialogView>().messageText.text);
            // Buying 600 asks for confirmation, and Yes leaves 30 souls and 800 coins, so 20 of
            // the 50 souls were spent.
            Program.Press("600");
            game.Call("Bomberman.UI.ConfirmationView.OnYes");
            Assert.Equal((30, 800), (Progress.Souls, Progress.Coins));
            // The Silver chest takes the remaining 30 souls and opens a reward view to tap
            // through.
            Program.Press("Silver");
            game.Call("Bomberman.UI.ConfirmationView.OnYes");
            Assert.Equal(0, Progress.Souls);
            TapChest(game);
            // With no souls left, 3500 is refused with a message and no confirmation.
            Program.Press("3500");
            Assert.Equal("Not enough souls", game.Live<MessageDialogView>().messageText.text);
            Assert.False(game.Live<Bomberman.UI.ConfirmationView>().gameObject.activeSelf);
            var confirm = game.Live<Bomberman.UI.ConfirmationView>(); // a prompt with one action drops the No of the one before
            int noes = 0;
            // ShowView is given a No callback; ShowViewWithAction with only a message then
            // replaces the prompt, and its No must not run the earlier callback, so noes stays 0.
            confirm.ShowView("Rematch?", null, () => noes++);
            confirm.ShowViewWithAction("Leave?");
            confirm.OnNo();
            Assert.Equal(0, noes);
            int souls = Progress.Souls;
            // The store is set to answer paid, then reset in finally so other tests keep the
            // failing store.
            Soomla.Store.SoomlaStore.TestMarketAnswersPaid = true;
            try
            {
                Program.Press("450");
                game.Run(1);
            }
            finally
            {
                Soomla.Store.SoomlaStore.TestMarketAnswersPaid = false;
            }
            Assert.Equal(souls + 450, Progress.Souls);
            Assert.Equal(Progress.Souls.ToString(), game.Live<HeaderView>().soulsText.text);
        }
    }

    [Fact]
    public void TheHeaderFollowsTheProgressAndItsButtonsOpenTheShop()
    {
        using (var game = new Game())
        {
            game.Boot();
            var header = game.Live<HeaderView>();
            // Setting progress fields updates the header with no Run: 60 XP shows as 2 and 20
            // skulls as 20.
            Progress.XP = 60;
            Progress.Skulls = 20;
            Assert.Equal(("2", "20"), (header.xpText.text, header.skulsText.text));
            // The souls button scrolls the main view to page 0, the shop.
            game.Call("Bomberman.UI.HeaderView.OnSoulsShopClick");
            Assert.Equal(0, game.Live<Bomberman.UI.MainView>().hScrollSnap.CurrentPage);
        }
    }

    [Fact]
    public void AdsGiveTheBoostTheReviveAndTheExtraTime()
    {
        // ZoneTests.Play starts a match, and the AIs are stopped so only the player's own actions
        // decide it.
        using (var game = ZoneTests.Play(new Game()))
        {
            var me = GameManager.Instance.connectedPlayers[0];
            foreach (var ai in GameManager.Instance.aiPlayers)
                ai.GetComponent<BomberManAI>().enabled = false;
            (int bombs, int flame) = (me.noOfBomb, me.flame_Size);
            me.OnCollectAdPower(); // what the AD pick-up does
            Assert.True(AdPower.Instance.goButton.activeSelf);
            // Half a second after the ad is used, the player has one more bomb and one more flame
            // size, the time scale is 1, and the button is gone.
            game.Call("AdPower.OnUseAdPower");
            game.Run(0.5f);
            Assert.Equal((bombs + 1, flame + 1, 1f), (me.noOfBomb, me.flame_Size, UnityEngine.Time.timeScale));
            Assert.False(AdPower.Instance.goButton.activeSelf);

            // With the AIs stopped, the player's own bomb brings up the revive offer within 5
            // seconds; taking the ad keeps the match running 7 seconds later with no lost view.
            me.OnBombPlaceCommand();
            var revive = game.Live<ReviveView>();
            game.RunUntil(() => revive.gameObject.activeInHierarchy, 5);
            game.Call("Bomberman.UI.ReviveView.OnClickYesAd");
            game.Run(7);
            Assert.True(GameManager.Instance.isGameRunning);
            Assert.False(game.Live<GameLostView>().gameObject.activeInHierarchy);

            var timeOver = game.Live<TimeOverView>();
            // The match is left to reach its time limit within 130 seconds, and the extra-time ad
            // keeps it going 10 seconds on.
            game.RunUntil(() => timeOver.gameObject.activeInHierarchy, 130);
            game.Call("Bomberman.UI.TimeOverView.OnClickYesAd");
            game.Run(10);
            Assert.True(GameManager.Instance.isGameRunning);
            Assert.False(game.Live<GameLostView>().gameObject.activeInHierarchy);
        }
    }
}
